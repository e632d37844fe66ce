// Stand-in for the product's application server: backup and restore of account databases. A
// backup is a zip of the account's data file and BackupFileAdditionalInfo.xml.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.AccountUpdate;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;

namespace AppServer
{
    public class BackServer : IBack, IUpdate, IVersionUpdate
    {
        private const string INFO_ENTRY = "BackupFileAdditionalInfo.xml";

        private static XmlSerializer infoSerializer = new XmlSerializer(typeof(BackupFileAdditionalInfo));

        public DataTable GetConfigTable()
        {
            DataTable table = new DataTable();
            table.Columns.Add("IsLocal", typeof(bool));
            table.Columns.Add("DatabaseServer");
            table.Rows.Add(Convert.ToBoolean(DataStore.Config("IsLocal")), DataStore.Config("DatabaseServer"));
            return table;
        }

        /// <summary>
        /// Writes backDownloadName.zip (over an older one of that name); answers its full path.
        /// </summary>
        public List<string> BackupDatabaseWithImpersonation(string dsName, string backDownloadName, string backFileName)
        {
            DataRow account = AccountServer.FindAccount(DataStore.Read(DataStore.SYSTEM), r => Convert.ToString(r["DSName"]) == dsName);
            BackupFileAdditionalInfo info = new BackupFileAdditionalInfo();
            info.AccountNum = Convert.ToString(account["Num"]);
            info.AccountName = Convert.ToString(account["Name"]);
            info.DsName = dsName;
            info.AccountId = new Guid(Convert.ToString(account["AccountId"]));
            info.Version = Convert.ToString(account["Version"]);
            info.VersionNum = Convert.ToString(account["VersionNum"]);
            info.AccountType = Convert.ToString(account["AccountType"]);
            string zipFile = backDownloadName + ".zip";
            File.Delete(zipFile);
            using (ZipArchive zip = ZipFile.Open(zipFile, ZipArchiveMode.Create))
            {
                zip.CreateEntryFromFile(DataStore.DatabaseFile(dsName), dsName + ".xml");
                using (Stream entry = zip.CreateEntry(INFO_ENTRY).Open())
                {
                    infoSerializer.Serialize(entry, info);
                }
            }
            return new List<string> { zipFile };
        }

        public void InsertBackup(string dsName, DateTime backDate, string accName, string backFileName, string backPath, string personName, int backType)
        {
            DataStore.Update(DataStore.SYSTEM, data => data.Tables["Backup"].Rows.Add(dsName, backDate, accName, backFileName, backPath, personName, backType));
        }

        public UFTable GetBackupFileAsDBName(string dsName)
        {
            return Backups(r => Convert.ToString(r["DSName"]) == dsName);
        }

        /// <summary>
        /// Every backup record, newest first.
        /// </summary>
        public UFTable GetBackupFile(string filter, string versionType, string tenantId)
        {
            return Backups(r => true);
        }

        private static UFTable Backups(Func<DataRow, bool> match)
        {
            DataTable table = new DataTable();
            foreach (string column in new[] { "BackPath", "backDate", "cAcc_Name", "BackName" })
            {
                table.Columns.Add(column);
            }
            foreach (DataRow row in DataStore.Read(DataStore.SYSTEM).Tables["Backup"].Rows.Cast<DataRow>().Where(match).OrderByDescending(r => (DateTime)r["backDate"]))
            {
                table.Rows.Add(row["BackPath"], ((DateTime)row["backDate"]).ToString("yyyy/MM/dd HH:mm:ss"), row["cAcc_Name"], row["BackName"]);
            }
            return new UFTable { DataTable = table };
        }

        /// <summary>
        /// Deletes the backup file and its record.
        /// </summary>
        public void DeleteBackup(string backPath, string accName, string backName)
        {
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                DataRow row = data.Tables["Backup"].Rows.Cast<DataRow>().First(r => Convert.ToString(r["BackName"]) == backName && Convert.ToString(r["cAcc_Name"]) == accName);
                File.Delete(Convert.ToString(row["BackPath"]) + backName + ".zip");
                row.Delete();
            });
        }

        public void GetPathConfig()
        {
            Directory.CreateDirectory(DataStore.DataFolder(DataStore.Folder));
        }

        /// <summary>
        /// Puts the backup's data file back as the database dsName. The backup is sourcePath,
        /// with or without .zip, or backupName. A database is named for its account,
        /// UFTData&lt;num&gt;[_&lt;time&gt;]: one for a new account needs the licence.
        /// </summary>
        public void RestoreDatabaseForWebCreate(string dsName, string accountPath, string sourcePath, string backupName)
        {
            new AccountServer().CheckLicence(dsName.Substring("UFTData".Length).Split('_')[0]);
            using (FileStream stream = File.OpenRead(new[] { sourcePath + ".zip", sourcePath, backupName }.First(File.Exists)))
            {
                RestoreFrom(dsName, stream);
            }
        }

        public void RestoreDatabaseWithoutDel(string dsName, string sourcePath, string backName)
        {
            RestoreDatabaseForWebCreate(dsName, null, sourcePath, backName);
        }

        /// <summary>
        /// Restores from the stream; a new account is registered under accNum and accName.
        /// </summary>
        public void RestoreDatabaseForCreate(string dsName, Stream backFile, string fileName, string accNum, string accName, bool isNew)
        {
            AccountServer accounts = new AccountServer();
            bool create = isNew && !accounts.CheckIfExistAccount(accNum);
            if (create)
            {
                accounts.CheckLicence(accNum);
            }
            BackupFileAdditionalInfo info = RestoreFrom(dsName, backFile);
            info.DsName = dsName;
            if (create)
            {
                info.AccountNum = accNum;
                info.AccountName = accName;
                info.AccountId = Guid.NewGuid();
                accounts.CreateAccount(info);
            }
            else
            {
                accounts.UpdateAccount(accNum, info);
            }
        }

        private static BackupFileAdditionalInfo RestoreFrom(string dsName, Stream backFile)
        {
            using (ZipArchive zip = new ZipArchive(backFile, ZipArchiveMode.Read, true))
            {
                zip.Entries.First(e => e.Name != INFO_ENTRY).ExtractToFile(DataStore.DatabaseFile(dsName), true);
                using (Stream entry = zip.GetEntry(INFO_ENTRY).Open())
                {
                    return (BackupFileAdditionalInfo)infoSerializer.Deserialize(entry);
                }
            }
        }

        public void AfterRestoreDatabaseForCreate(BackupFileAdditionalInfo info)
        {
            new AccountServer().UpdateAccountStatus(info.DsName, info.VersionNum);
        }

        public void UpdatePrintAdditionalInfoForNewAcount(string dsName)
        {
            AccountServer.SetOption(dsName, "PrintAdditionalInfo", "1");
        }

        public BackupFileAdditionalInfo GetLocalBackupFileAdditionalInfo(string zipFile, string folder)
        {
            return GetBackupFileAdditionalInfo(zipFile, folder);
        }

        /// <summary>
        /// The info of a backup zip; null when the zip holds none.
        /// </summary>
        public BackupFileAdditionalInfo GetBackupFileAdditionalInfo(string zipFile, string folder)
        {
            using (ZipArchive zip = ZipFile.OpenRead(zipFile))
            {
                ZipArchiveEntry entry = zip.GetEntry(INFO_ENTRY);
                if (entry == null)
                {
                    return null;
                }
                using (Stream stream = entry.Open())
                {
                    return (BackupFileAdditionalInfo)infoSerializer.Deserialize(stream);
                }
            }
        }

        /// <summary>
        /// The server works for this user on this thread from now on.
        /// </summary>
        public void SetUserInfo(UserInfo userInfo)
        {
            DataStore.ThreadUser = userInfo;
        }

        public int CheckFileIsValidate(string serverFilePath)
        {
            try
            {
                using (ZipArchive zip = ZipFile.OpenRead(serverFilePath))
                {
                    return zip.GetEntry(INFO_ENTRY) != null && zip.Entries.Count == 2 ? 1 : 0;
                }
            }
            catch (Exception)
            {
                return 0;
            }
        }
    }
}
