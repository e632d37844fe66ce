namespace Chanjet.TP.EAP.Cloud.Interface
{
    /// <summary>
    /// Cloud apps bound to an account, told when its database is restored.
    /// </summary>
    public interface ICloudAppService
    {
        void BeforeRestoreAccount(string dsName);
        void AfterRestoreAccount(string dsName);
    }
}
