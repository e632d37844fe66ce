/*
 * Declares one app-store call, given an account's DS name, run after account recovery.
 */
namespace Ufida.T.EAP.AppStore.Interface
{
    public interface IAppStoreService
    {
        void AfterRecoveryAccount(string dsName);
    }
}
