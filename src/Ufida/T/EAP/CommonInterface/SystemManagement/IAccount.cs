using Ufida.T.EAP.AccountUpdate;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Account;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.AccountInfo.DTO;

namespace Ufida.T.EAP.CommonInterface.SystemManagement
{
    /// <summary>
    /// The registry of accounts and their databases.
    /// </summary>
    public interface IAccount
    {
        string GetRemoteDBDataPath(string server);
        string GetAccountDBPath(string accNum);
        DefaultBackUpPathInfo GetDefaultBackUpPath();
        /// <summary>
        /// Null when the folder can be used, else why not.
        /// </summary>
        string CheckDBDataPath(string path);
        string CheckRemotePath(string path, string server);
        /// <summary>
        /// Accounts of the tenant: Version, cAcc_Num, cAcc_Name, DSName.
        /// </summary>
        UFTable GetTenantVersionAllAccount(string tenantId, string productFlag, bool includeDisabled, bool includeOther);
        void UpdateAccount(string accNum, BackupFileAdditionalInfo info);
        void UpdateAccountStatus(string dsName, string versionNum);
        void CreateAccount(BackupFileAdditionalInfo info);
        void DeleteAccountDB(string dsName);
        AccountStruct GetAccountByDSName(string dsName);
        void UpdateProductLine(string dsName);
        bool CheckIfExistAccount(string accNum);
        void SetSession(UserInfo userInfo);
        /// <summary>
        /// The account row with this number (any version type when versionType is null).
        /// </summary>
        UFTable GetCurrentAccount(string accNum, string versionType);
    }

    /// <summary>
    /// Options of the current account.
    /// </summary>
    public interface AccountInfo
    {
        AccountInfoDTO GetAccountInfo(string dsName, string name);
    }
}
