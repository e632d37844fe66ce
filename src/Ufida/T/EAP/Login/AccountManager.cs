using System;
using System.Configuration;
using System.Data;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.SM.CommonInterface;

namespace Ufida.T.EAP.Login
{
    /// <summary>
    /// Account facts of the application server: where it runs, its versions, data path and the
    /// database (DS) names of the accounts.
    /// </summary>
    public class AccountManager
    {
        /// <summary>
        /// Host and port of the application server on this machine: appSetting AppServerHostAndPort.
        /// </summary>
        public static string GetHostAndPort()
        {
            return ConfigurationManager.AppSettings["AppServerHostAndPort"];
        }

        public static string GetSetupVersion()
        {
            return GetPatchVersionNum();
        }

        public static string GetPatchVersionNum()
        {
            return ServiceFactory.getService<IBuildInfo>().GetPatchBuildInfo().PatchVersion;
        }

        /// <summary>
        /// The server's data folder, ending with a separator.
        /// </summary>
        public static string GPath
        {
            get
            {
                string path = ServiceFactory.getService<IAccount>().GetDefaultBackUpPath().BackUpPath;
                return path.EndsWith("\\") || path.EndsWith("/") ? path : path + "\\";
            }
        }

        /// <summary>
        /// DS name of the account with this number ("1" and "001" are one account), or "" when
        /// there is none.
        /// </summary>
        public string GetDsName(string accNum)
        {
            DataTable table = ServiceFactory.getService<IAccount>().GetCurrentAccount(accNum, null).DataTable;
            return table.Rows.Count > 0 ? Convert.ToString(table.Rows[0]["DSName"]) : string.Empty;
        }

        /// <summary>
        /// A DS name not used yet, for an account restored as a new database.
        /// </summary>
        public string GetNewDsName(string accNum)
        {
            return "UFTData" + accNum.PadLeft(3, '0') + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff");
        }
    }
}
