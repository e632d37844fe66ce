// Stand-in for the product's application server: the account registry, account options, build
// information, languages and the licence check.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using Ufida.T.EAP.AccountUpdate;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Account;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.GZQ.Interface;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.SystemObject;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Interface.MultiCompany;

namespace AppServer
{
    public class AccountServer : IAccount, AccountInfo, IAccountService, IAccountOptionService, IMultiCompanyClass, ICSPService, IBuildInfo, IProductPolicy, ILanguageService
    {
        /// <summary>
        /// The database server is this machine, so its data path is the local one; the backup
        /// appends its file name to it.
        /// </summary>
        public string GetRemoteDBDataPath(string server)
        {
            return DataStore.DataFolder(DataStore.Folder) + Path.DirectorySeparatorChar;
        }

        public string GetAccountDBPath(string accNum)
        {
            return DataStore.DataFolder(DataStore.Folder);
        }

        public DefaultBackUpPathInfo GetDefaultBackUpPath()
        {
            DefaultBackUpPathInfo info = new DefaultBackUpPathInfo();
            info.BackUpPath = Path.Combine(DataStore.Folder, "Backup");
            Directory.CreateDirectory(info.BackUpPath);
            return info;
        }

        /// <summary>
        /// Null when the folder exists and a file can be written in it.
        /// </summary>
        public string CheckDBDataPath(string path)
        {
            try
            {
                string probe = Path.Combine(path, Guid.NewGuid().ToString("N") + ".tmp");
                File.WriteAllText(probe, string.Empty);
                File.Delete(probe);
                return null;
            }
            catch (Exception ex)
            {
                return "目录不存在或不能写入：" + path + " " + ex.Message;
            }
        }

        public string CheckRemotePath(string path, string server)
        {
            return CheckDBDataPath(path);
        }

        public UFTable GetTenantVersionAllAccount(string tenantId, string productFlag, bool includeDisabled, bool includeOther)
        {
            DataTable table = new DataTable();
            table.Columns.Add("Version");
            table.Columns.Add("cAcc_Num");
            table.Columns.Add("cAcc_Name");
            table.Columns.Add("DSName");
            foreach (DataRow row in DataStore.Read(DataStore.SYSTEM).Tables["Account"].Rows)
            {
                if (Convert.ToString(row["TenantId"]) == (tenantId ?? string.Empty))
                {
                    table.Rows.Add(row["Version"], row["Num"], row["Name"], row["DSName"]);
                }
            }
            return new UFTable { DataTable = table };
        }

        public UFTable GetCurrentAccount(string accNum, string versionType)
        {
            DataTable accounts = DataStore.Read(DataStore.SYSTEM).Tables["Account"];
            DataTable table = accounts.Clone();
            foreach (DataRow row in accounts.Rows)
            {
                if (DataStore.SameNum(row["Num"], accNum) && (versionType == null || string.Equals(Convert.ToString(row["Version"]), versionType, StringComparison.OrdinalIgnoreCase)))
                {
                    table.ImportRow(row);
                }
            }
            return new UFTable { DataTable = table };
        }

        public void UpdateAccount(string accNum, BackupFileAdditionalInfo info)
        {
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                DataRow row = FindAccount(data, r => DataStore.SameNum(r["Num"], accNum));
                if (row == null)
                {
                    throw new InvalidOperationException("账套不存在：" + accNum);
                }
                row["DSName"] = info.DsName;
                row["VersionNum"] = info.VersionNum;
                row["Version"] = info.Version;
            });
        }

        public void UpdateAccountStatus(string dsName, string versionNum)
        {
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                DataRow row = FindAccount(data, r => Convert.ToString(r["DSName"]) == dsName);
                if (row != null)
                {
                    row["VersionNum"] = versionNum;
                    row["Status"] = "Normal";
                }
            });
        }

        /// <summary>
        /// Registers a new account; its number must be free (unique index i_EAP_Account_01).
        /// </summary>
        public void CreateAccount(BackupFileAdditionalInfo info)
        {
            CheckLicence(info.AccountNum);
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                if (FindAccount(data, r => DataStore.SameNum(r["Num"], info.AccountNum)) != null)
                {
                    throw new InvalidOperationException("违反了唯一索引 i_EAP_Account_01：" + info.AccountNum);
                }
                data.Tables["Account"].Rows.Add(info.AccountNum.PadLeft(3, '0'), info.AccountName, info.DsName, info.Version, info.VersionNum,
                    info.AccountName, string.Empty, info.AccountId.ToString(), info.AccountType, info.AccountPath, "Restoring");
            });
        }

        public void DeleteAccountDB(string dsName)
        {
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                DataRow row = FindAccount(data, r => Convert.ToString(r["DSName"]) == dsName);
                if (row != null)
                {
                    row.Delete();
                }
            });
            File.Delete(DataStore.DatabaseFile(dsName));
        }

        /// <summary>
        /// An empty AccountStruct for a DS name no account has.
        /// </summary>
        public AccountStruct GetAccountByDSName(string dsName)
        {
            DataRow row = FindAccount(DataStore.Read(DataStore.SYSTEM), r => Convert.ToString(r["DSName"]) == dsName);
            AccountStruct account = new AccountStruct();
            if (row == null)
            {
                return account;
            }
            account.AccountID = new Guid(Convert.ToString(row["AccountId"]));
            account.AccountNum = Convert.ToString(row["Num"]);
            account.AccountName = Convert.ToString(row["Name"]);
            account.VersionNum = Convert.ToString(row["VersionNum"]);
            return account;
        }

        public void UpdateProductLine(string dsName)
        {
            SetOption(dsName, "ProductLine", DataStore.Config("ProductFlag"));
        }

        public bool CheckIfExistAccount(string accNum)
        {
            return FindAccount(DataStore.Read(DataStore.SYSTEM), r => DataStore.SameNum(r["Num"], accNum)) != null;
        }

        public void SetSession(UserInfo userInfo)
        {
            HttpContext.Current.Session["UserInfo"] = userInfo;
        }

        internal static DataRow FindAccount(DataSet data, Func<DataRow, bool> match)
        {
            return data.Tables["Account"].Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && match(r));
        }

        /// <summary>
        /// The licence stand-in: the licence server cannot be reached, so the number of licensed
        /// accounts always counts as used up.
        /// </summary>
        public bool IsAccountExcessive(bool includeDisabled)
        {
            return true;
        }

        /// <summary>
        /// Refuses to add the account accNum while the licensed number of accounts is used up; an
        /// account that exists is not added.
        /// </summary>
        internal void CheckLicence(string accNum)
        {
            if (!CheckIfExistAccount(accNum) && IsAccountExcessive(false))
            {
                throw new InvalidOperationException("账套数已超出授权数，不能新建账套！");
            }
        }

        public void AutoCreateBackupPlan(int accNum, string accName)
        {
            DataStore.Update(DataStore.SYSTEM, data => data.Tables["BackupPlan"].Rows.Add(accNum.ToString().PadLeft(3, '0'), accName + "自动备份"));
        }

        /// <summary>
        /// dsName "" is the signed-in user's account.
        /// </summary>
        public AccountInfoDTO GetAccountInfo(string dsName, string name)
        {
            return GetAccountInfoByName(string.IsNullOrEmpty(dsName) ? DataStore.CurrentDsName : dsName, name);
        }

        public AccountInfoDTO GetAccountInfoByName(string dsName, string name)
        {
            DataRow row = FindOption(DataStore.Read(DataStore.SYSTEM), dsName, name);
            return new AccountInfoDTO { Name = name, Value = row == null ? null : Convert.ToString(row["Value"]) };
        }

        /// <summary>
        /// Drops what is cached of the account's options.
        /// </summary>
        public void ClearAccountInfoCache(string dsName)
        {
            new SystemServer().RemoveCache("AccountInfo_" + dsName);
        }

        private static DataRow FindOption(DataSet data, string dsName, string name)
        {
            return data.Tables["Option"].Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToString(r["DSName"]) == dsName && Convert.ToString(r["Name"]) == name);
        }

        internal static void SetOption(string dsName, string name, string value)
        {
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                DataRow row = FindOption(data, dsName, name);
                if (row == null)
                {
                    data.Tables["Option"].Rows.Add(dsName, name, value);
                }
                else
                {
                    row["Value"] = value;
                }
            });
        }

        public void AddToDefaultClass(string accId, string accNum, string accName, string className)
        {
            DataStore.Update(DataStore.SYSTEM, data => data.Tables["CompanyClass"].Rows.Add(accId, accNum, accName, string.IsNullOrEmpty(className) ? "默认分类" : className));
        }

        public bool CheckAccountHasOrg(string dsName)
        {
            return GetAccountInfoByName(dsName, "HasOrg").Value == "1";
        }

        public ProductBuildInfo GetProductBuildInfo()
        {
            return new ProductBuildInfo { ProductFlag = DataStore.Config("ProductFlag"), VersionType = DataStore.Config("VersionType") };
        }

        public PatchBuildInfo GetPatchBuildInfo()
        {
            return new PatchBuildInfo { PatchVersion = DataStore.Config("PatchVersion") };
        }

        /// <summary>
        /// A backup restores into the same or a larger edition (Std, Pro, Ent).
        /// </summary>
        public bool CanRestore(VersionTypeEnum backupVersion, VersionTypeEnum currentVersion)
        {
            return backupVersion <= currentVersion;
        }

        public IList<LanguageInfo> GetLanguages()
        {
            return DataStore.Read(DataStore.SYSTEM).Tables["Language"].Rows.Cast<DataRow>()
                .Select(r => new LanguageInfo { Code = Convert.ToString(r["Code"]), Name = Convert.ToString(r["Name"]) }).ToList();
        }
    }
}
