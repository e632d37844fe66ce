using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Ufida.T.EAP.AccountUpdate;
using Ufida.T.EAP.Data;

namespace Ufida.T.EAP.Account.Interface
{
    /// <summary>
    /// Backup and restore of account databases.
    /// </summary>
    public interface IBack
    {
        /// <summary>
        /// One row: IsLocal (the database server is this machine) and DatabaseServer.
        /// </summary>
        DataTable GetConfigTable();
        List<string> BackupDatabaseWithImpersonation(string dsName, string backDownloadName, string backFileName);
        void InsertBackup(string dsName, DateTime backDate, string accName, string backFileName, string backPath, string personName, int backType);
        void RestoreDatabaseForCreate(string dsName, Stream backFile, string fileName, string accNum, string accName, bool isNew);
        void AfterRestoreDatabaseForCreate(BackupFileAdditionalInfo info);
        /// <summary>
        /// Backup records of one account database: BackPath, backDate, cAcc_Name, BackName.
        /// </summary>
        UFTable GetBackupFileAsDBName(string dsName);
        UFTable GetBackupFile(string filter, string versionType, string tenantId);
        void RestoreDatabaseForWebCreate(string dsName, string accountPath, string sourcePath, string backupName);
        void UpdatePrintAdditionalInfoForNewAcount(string dsName);
        void GetPathConfig();
        void RestoreDatabaseWithoutDel(string dsName, string sourcePath, string backName);
        void DeleteBackup(string backPath, string accName, string backName);
    }
}
