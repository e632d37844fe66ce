/*
 * Data of the signed-in user: identity, tenant, current account and data source, roles, version
 * type and login date. TPContext.User returns it from the session, or looks it up by session id
 * for work started from a request.
 */
using System;

namespace Ufida.T.EAP.DataStruct.Context
{
    /// <summary>
    /// The signed-in user, kept in Session["UserInfo"].
    /// </summary>
    [Serializable]
    public class UserInfo
    {
        public string UserID { get; set; }
        public string UserName { get; set; }
        public string PersonName { get; set; }
        public string UserType { get; set; }
        public string TenantId { get; set; }
        public string AccountNum { get; set; }
        public string Account { get; set; }
        public string AccountType { get; set; }
        public int AccountantYear { get; set; }
        public string DataSource { get; set; }
        public string MachineName { get; set; }
        public bool IsAdmin { get; set; }
        public bool IsAccountAdmin { get; set; }
        /// <summary>
        /// VersionTypeEnum has three values: Std, Pro and Ent. Std is 0, so it is the default.
        /// </summary>
        public VersionTypeEnum VersionType { get; set; }
        public int OpenCloudAppState { get; set; }
        public DateTime LoginDate { get; set; }
    }

    public enum VersionTypeEnum
    {
        Std,
        Pro,
        Ent
    }
}
