// Stand-in for the product's application server: function locks (mutex), the cache and the
// operation log, kept in the system data.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Ufida.T.EAP.Cache.Interface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.SM.CommonInterface;

namespace AppServer
{
    /// <summary>
    /// Keeps function locks, a key-value cache and an operation log as rows of the system data's
    /// Mutex, Cache and OperationLog tables, changing them inside DataStore.Update and reading them
    /// through DataStore.Read. A lock row holds user ID, user name, account number, url and code.
    /// Registering first deletes the same user's row for that url and code, so a repeated
    /// registration leaves one row. CheckUserFunction throws MutexException as soon as any row for
    /// the account belongs to a different user.
    /// </summary>
    public class SystemServer : IMutex, ICacheService, IOperationLogService
    {
        private static string CurrentUserId
        {
            get
            {
                UserInfo user = DataStore.CurrentUser;
                return user == null ? string.Empty : user.UserID;
            }
        }

        public void RegisterFunction(string url, string menuCode)
        {
            UserInfo user = DataStore.CurrentUser;
            RegisterFunction(url, user == null ? string.Empty : user.AccountNum, menuCode);
        }

        /// <summary>
        /// The signed-in user now works in this function of the account.
        /// </summary>
        public void RegisterFunction(string url, string accNum, string tag)
        {
            UserInfo user = DataStore.CurrentUser;
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                RemoveMutex(data, r => Convert.ToString(r["UserID"]) == CurrentUserId && Convert.ToString(r["Url"]) == url && Convert.ToString(r["Code"]) == tag);
                data.Tables["Mutex"].Rows.Add(CurrentUserId, user == null ? string.Empty : user.UserName, accNum, url, tag);
            });
        }

        public void LogoutFunction(string url, string menuCode)
        {
            DataStore.Update(DataStore.SYSTEM, data => RemoveMutex(data, r => Convert.ToString(r["UserID"]) == CurrentUserId
                && Convert.ToString(r["Url"]) == url && Convert.ToString(r["Code"]) == menuCode));
        }

        public void LogoutFunction(string url, string accNum, string menuCode)
        {
            DataStore.Update(DataStore.SYSTEM, data => RemoveMutex(data, r => Convert.ToString(r["UserID"]) == CurrentUserId
                && Convert.ToString(r["Url"]) == url && DataStore.SameNum(r["AccNum"], accNum) && Convert.ToString(r["Code"]) == menuCode));
        }

        /// <summary>
        /// Throws while another user works in a function of the account.
        /// </summary>
        public void CheckUserFunction(string accNum)
        {
            DataRow other = DataStore.Read(DataStore.SYSTEM).Tables["Mutex"].Rows.Cast<DataRow>()
                .FirstOrDefault(r => DataStore.SameNum(r["AccNum"], accNum) && Convert.ToString(r["UserID"]) != CurrentUserId);
            if (other != null)
            {
                throw new MutexException(string.Format("用户[{0}]正在使用账套[{1}]的功能[{2}]，请稍后再试。", other["UserName"], other["AccNum"], other["Code"]));
            }
        }

        /// <summary>
        /// The codes the signed-in user holds under this menu.
        /// </summary>
        public List<string> GetFunctionCodes(string menuCode)
        {
            return DataStore.Read(DataStore.SYSTEM).Tables["Mutex"].Rows.Cast<DataRow>()
                .Where(r => Convert.ToString(r["UserID"]) == CurrentUserId && Convert.ToString(r["Code"]).StartsWith(menuCode ?? string.Empty))
                .Select(r => Convert.ToString(r["Code"])).Distinct().ToList();
        }

        public void ClearApplyAsFunctions(string url, List<string> functions)
        {
            DataStore.Update(DataStore.SYSTEM, data => RemoveMutex(data, r => Convert.ToString(r["UserID"]) == CurrentUserId
                && functions.Contains(Convert.ToString(r["Code"]))));
        }

        public void ClearMutex(string name, string code)
        {
            DataStore.Update(DataStore.SYSTEM, data => RemoveMutex(data, r => Convert.ToString(r["Code"]) == code));
        }

        public void ClearApplyAsUser()
        {
            DataStore.Update(DataStore.SYSTEM, data => RemoveMutex(data, r => Convert.ToString(r["UserID"]) == CurrentUserId));
        }

        private static void RemoveMutex(DataSet data, Func<DataRow, bool> match)
        {
            DataStore.Delete(data.Tables["Mutex"], match);
        }

        public void Set(string key, object value, DataType type)
        {
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                DataRow row = data.Tables["Cache"].Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToString(r["Key"]) == key);
                if (row == null)
                {
                    data.Tables["Cache"].Rows.Add(key, Convert.ToString(value), (int)type);
                }
                else
                {
                    row["Value"] = Convert.ToString(value);
                    row["Type"] = (int)type;
                }
            });
        }

        public object Get(string key, DataType type)
        {
            DataRow row = DataStore.Read(DataStore.SYSTEM).Tables["Cache"].Rows.Cast<DataRow>()
                .FirstOrDefault(r => Convert.ToString(r["Key"]) == key && (int)r["Type"] == (int)type);
            return row == null ? null : row["Value"];
        }

        internal void RemoveCache(string prefix)
        {
            DataStore.Update(DataStore.SYSTEM, data => DataStore.Delete(data.Tables["Cache"], r => Convert.ToString(r["Key"]).StartsWith(prefix)));
        }

        public void AddLog(BringType bringType, string module, string menuCode, string text, Status status, string objectCode, string objectName, string machineName = null)
        {
            UserInfo user = DataStore.CurrentUser;
            DataStore.Update(DataStore.SYSTEM, data => data.Tables["OperationLog"].Rows.Add(DateTime.Now, user == null ? string.Empty : user.UserName,
                module, menuCode, text, status.ToString(), machineName ?? Environment.MachineName));
        }

        /// <summary>
        /// The account's operation-log backups go to the default backup folder again.
        /// </summary>
        public void ResetLogBakPathAuto(string dsName)
        {
            AccountServer.SetOption(dsName, "LogBakPath", new AccountServer().GetDefaultBackUpPath().BackUpPath);
        }
    }
}
