namespace Ufida.T.SM.Interface
{
    public interface IAccountService
    {
        void AutoCreateBackupPlan(int accNum, string accName);
        /// <summary>
        /// Whether the licensed number of accounts is used up.
        /// </summary>
        bool IsAccountExcessive(bool includeDisabled);
    }
}
