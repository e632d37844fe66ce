// Stand-in for the product's application server: users, their rights and sign-in, from the
// User table of the system data (a right is "menu:operation" in the user's Rights).
using System;
using System.Data;
using System.Linq;
using System.Web;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Privilege;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SM.Login.Interface;

namespace AppServer
{
    public class PrivilegeServer : IUserService, IGroupService, IHoldFunctionAuthService, IOperationAuthService, IPrivilegeCacheService, ILogin
    {
        private static DataRow FindUser(Func<DataRow, bool> match)
        {
            return DataStore.Read(DataStore.SYSTEM).Tables["User"].Rows.Cast<DataRow>().FirstOrDefault(match);
        }

        public UserDTO GetCurrentUser()
        {
            UserInfo user = DataStore.CurrentUser;
            return new UserDTO { ID = user.UserID, Name = user.UserName };
        }

        public bool IsAccountManager(string userId)
        {
            DataRow user = FindUser(r => Convert.ToString(r["ID"]) == userId);
            return user != null && (bool)user["IsAccountManager"];
        }

        /// <summary>
        /// The bought-user rule of the cloud product line: this stand-in of the billing side
        /// knows no purchase, so the account's users are limited to the free ones.
        /// </summary>
        public string ApplyBuyingUserRule(string accId, string userIds)
        {
            return "未购买用户数，仅账套主管可以登录";
        }

        public bool IsHasAuth(string userId, string menuCode, string operation)
        {
            DataRow user = FindUser(r => Convert.ToString(r["ID"]) == userId);
            return user != null && ((bool)user["IsAdmin"] || Convert.ToString(user["Rights"]).Split(';').Contains(menuCode + ":" + operation));
        }

        public void ClearPrivilegeCache(string dsName)
        {
            new SystemServer().RemoveCache("Privilege_" + dsName);
        }

        /// <summary>
        /// The user, signed in to the account, or null for a wrong name or password.
        /// </summary>
        public UserInfo Login(string accNum, string userName, string password)
        {
            DataRow user = FindUser(r => Convert.ToString(r["Name"]) == userName && Convert.ToString(r["Password"]) == (password ?? string.Empty));
            DataRow account = AccountServer.FindAccount(DataStore.Read(DataStore.SYSTEM), r => DataStore.SameNum(r["Num"], accNum));
            if (user == null || account == null)
            {
                return null;
            }
            UserInfo info = new UserInfo();
            info.UserID = Convert.ToString(user["ID"]);
            info.UserName = userName;
            info.PersonName = Convert.ToString(user["PersonName"]);
            info.UserType = (bool)user["IsAdmin"] ? "Admin" : "User";
            info.IsAdmin = (bool)user["IsAdmin"];
            info.IsAccountAdmin = (bool)user["IsAccountManager"];
            info.AccountNum = Convert.ToString(account["Num"]);
            info.Account = Convert.ToString(account["Name"]);
            info.AccountType = Convert.ToString(account["AccountType"]);
            info.DataSource = Convert.ToString(account["DSName"]);
            info.TenantId = Convert.ToString(account["TenantId"]);
            info.VersionType = (VersionTypeEnum)Enum.Parse(typeof(VersionTypeEnum), Convert.ToString(account["Version"]));
            info.AccountantYear = DateTime.Now.Year;
            info.LoginDate = DateTime.Now;
            info.MachineName = HttpContext.Current == null ? Environment.MachineName : HttpContext.Current.Request.UserHostAddress;
            return info;
        }

        /// <summary>
        /// Signs the user out: the functions the user held are released.
        /// </summary>
        public void UnRegister()
        {
            new SystemServer().ClearApplyAsUser();
        }
    }
}
