using System;
using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.EAP.AccountUpdate
{
    /// <summary>
    /// What a backup file says of the account it holds.
    /// </summary>
    [Serializable]
    public class BackupFileAdditionalInfo
    {
        public string AccountNum { get; set; }
        public string AccountName { get; set; }
        public string DsName { get; set; }
        public string AccountPath { get; set; }
        public Guid AccountId { get; set; }
        public int OpenCloudAppState { get; set; }
        public string VersionNum { get; set; }
        public string Version { get; set; }
        public string AccountType { get; set; }
    }

    public interface IUpdate
    {
        /// <summary>
        /// The info of a backup zip (folder: where the caller unpacks it); null when the zip holds none.
        /// </summary>
        BackupFileAdditionalInfo GetLocalBackupFileAdditionalInfo(string zipFile, string folder);
        BackupFileAdditionalInfo GetBackupFileAdditionalInfo(string zipFile, string folder);
    }

    public interface IVersionUpdate
    {
        void SetUserInfo(UserInfo userInfo);
        /// <summary>
        /// 1 for a backup file this server can restore, 0 otherwise.
        /// </summary>
        int CheckFileIsValidate(string serverFilePath);
    }
}
