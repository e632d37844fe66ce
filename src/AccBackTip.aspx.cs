/*
 * Lets an account manager or administrator back up the current account's database and check where
 * the backup is written. Page_Load checks the session and permission. It reads the first row of
 * the backup configuration table (IsLocal, DatabaseServer) to choose a local or a remote default
 * directory and fills the form with it. AjaxPro methods then serve the client: CheckPath validates
 * a chosen directory, BackAccount runs a backup within the request, and BackAccountAsync runs it
 * on a background task whose pipe-joined result is cached under a GUID that GetResult reads. Both
 * public backup methods call the private BackAccount overload first, because it sets the
 * BackPathReturn and BackFileName instance fields they read next.
 */
using System;
using System.Data;
using System.Web;
using Ufida.T.UIP.Base.ExceptionHandler;
using System.Collections.Generic;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.Aop;
using Context = Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.Privilege.Finder.CommonInterface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.Logging;
using Ufida.T.EAP.AccountUpdate;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Cache.Interface;
using System.Threading.Tasks;
using System.IO;
using Ufida.T.EAP.Login;

/// <summary>
/// Registers the class with AjaxPro under the client namespace AccBackTip, so the methods marked
/// AjaxMethod can be called from page script.
/// </summary>
[AjaxPro.AjaxNamespace("AccBackTip")]
public class AccBackTip : Ufida.T.EAP.DialogPageBase, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Controls bound from the markup. Label2 captions the destination, TextBox1 holds the backup
    /// directory, and BtnBrowser is enabled only for local configurations without a tenant.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label2;
    protected System.Web.UI.WebControls.TextBox TextBox1;
    protected System.Web.UI.WebControls.Button BtnBrowser;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnOk;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnCancel;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// 访问 账套内备份服务
    /// </summary>
    private IBack backAccount =
        Ufida.T.EAP.Aop.ServiceFactory.getService<IBack>();

    /// <summary>
    /// 访问 实施台账套管理服务
    /// </summary>
    private Ufida.T.EAP.CommonInterface.SystemManagement.IAccount account =
        Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount;

    /// <summary>
    /// 访问 编译信息服务
    /// </summary>
    private IBuildInfo buildInfoSvc =
        Ufida.T.EAP.Aop.ServiceFactory.getService() as IBuildInfo;

    /// <summary>
    /// 访问日志服务
    /// </summary>
    private IOperationLogService oprtLog =
        Ufida.T.EAP.Aop.ServiceFactory.getService<IOperationLogService>();

    /// <summary>
    /// 账套内备份日志
    /// </summary>
    private static ILog log = LogManager.GetLogger("BackAccount");

    /// <summary>
    /// 数据库文件夹名
    /// </summary>
    private string DBName;

    /// <summary>
    /// 返回需要复制备份文件的目标路径
    /// </summary>
    private string BackPathReturn;

    /// <summary>
    /// 返回需要复制备份文件的文件名
    /// </summary>
    private string BackFileName;

    /// <summary>
    /// 数据库路径
    /// </summary>
    protected string path = string.Empty;

    /// <summary>
    /// 用户配置
    /// </summary>
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            // Casts the request context's profile to DefaultProfile; the new modifier hides the
            // inherited Profile member.
            return (System.Web.Profile.DefaultProfile)(this.Context.Profile);
        }
    }

    /// <summary>
    /// 应用程序实例
    /// </summary>
    protected System.Web.HttpApplication ApplicationInstance
    {
        get
        {
            return this.Context.ApplicationInstance;
        }
    }

    /// <summary>
    /// Page_Load
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // An expiry of -1 marks the response as already expired, so the browser requests the
        // dialog again instead of reusing a cached copy.
        this.Response.Expires = -1;

        //注册被AJAX调用的方法
        AjaxPro.Utility.RegisterTypeForAjax(typeof(AccBackTip));

        //获取当前登录用户
        if (this.currentUserInfo == null)
        {
            // With no logged-in user, the platform exception handler gets a SessionException and
            // handles it against this page.
            ExceptionHandlerFactory.GetExceptionHandler(new Ufida.T.EAP.ErrorInfo.SessionException()).Handle(Page);
        }

        //如果不是客户经理或系统管理员，则无权限访问
        if (!IsAccountManager() && !this.currentUserInfo.IsAdmin)
        {
            // The page is limited to account managers and administrators; any other user gets a
            // PermissionException before any configuration is read.
            throw new Ufida.T.EAP.ErrorInfo.PermissionException("您没有权限访问此接口！");
        }

        //备份配置
        DataTable serverConfigTable = new DataTable();
        serverConfigTable = backAccount.GetConfigTable();

        // If the configuration table has no rows, the code keeps the local defaults: browsing
        // enabled, the local caption, and a path from the account database directory.
        bool IsLocal = true;//默认本地路径
        Label2.Text = ResourceHelper.GetResourceValue("Account", "Account1336"); //数据库备份到：.

        if (serverConfigTable.Rows.Count > 0)
        {
            IsLocal = Convert.ToBoolean(serverConfigTable.Rows[0]["IsLocal"]);
            // Browsing a directory only makes sense when the database server shares the web
            // server's file system, so the button follows IsLocal.
            BtnBrowser.Enabled = IsLocal;

            //如果是SaaS台或公有云，屏蔽这个选项
            if (this.currentUserInfo != null && !string.IsNullOrEmpty(this.currentUserInfo.TenantId))
            {
                // A non-empty TenantId disables browsing even for a local configuration.
                BtnBrowser.Enabled = false;
            }
            // For a remote server the path is fixed to the server's data directory, so the user
            // cannot edit it.
            TextBox1.ReadOnly = !IsLocal;

            //如果不是本地
            if (!IsLocal)
            {
                string dbServerName = Convert.ToString(serverConfigTable.Rows[0]["DatabaseServer"]);

                //远程时的默认备份地址
                Ufida.T.EAP.CommonInterface.SystemManagement.IAccount accountsvc = Ufida.T.EAP.Aop.ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount;
                // The default remote target is the data directory that the account service reports
                // for the configured DatabaseServer name.
                path = accountsvc.GetRemoteDBDataPath(dbServerName);

                Label2.Text = ResourceHelper.GetResourceValue("Account", "Account40001");//目标数据库远程备份到：.
            }
        }
        // Only the local case looks up the account's own database directory; the remote path set
        // above is kept otherwise.
        if (IsLocal)
        {
            //本地路径
            string AccNum = this.currentUserInfo.AccountNum;

            //警告：服务器和客户端的路径，是以DatabaseServer注册的数据库安装路径为准的
            path = this.account.GetAccountDBPath(AccNum);

            //不一定存在，如果不存在则用默认路径
            if (!Directory.Exists(path))
            {
                // Directory.Exists checks the web server's disk, so a missing account directory
                // falls back to the configured default backup path.
                Ufida.T.EAP.DataStruct.Account.DefaultBackUpPathInfo defaultBackUpPath = this.account.GetDefaultBackUpPath();

                //设置默认备份路径
                if (string.IsNullOrEmpty(defaultBackUpPath.BackUpPath))
                {
                    // With no configured default, the path is derived from the site root. For
                    // example, C:\site\web\ trims to C:\site\web, the last backslash is at index
                    // 7, and the result becomes C:\site\DBServer\data.
                    path = this.Server.MapPath("~/");

                    //取站点目录的上级目录
                    int pos = path.TrimEnd('\\').LastIndexOf("\\");
                    path = path.Substring(0, pos);

                    //目录：DBServer\data   警告：一定要和账套管理的绝对目录匹配
                    path += "\\DBServer\\data";
                }
                else
                {
                    path = defaultBackUpPath.BackUpPath;
                }
            }
        }

        TextBox1.Text = path;

        // SYS0103 is the same menu code that the operation log entries use for backups.
        MenuCode = "SYS0103";

        //记录URL
        RequestUrl = Request.RawUrl;

        //如果不是客户经理或系统管理员，则关闭窗口
        if (!IsAccountManager() && !this.currentUserInfo.IsAdmin)
        {
            // Emits a startup script that clears the opener and closes the dialog window when the
            // permission check fails.
            this.ClientScript.RegisterStartupScript(this.Page.GetType(), "",
                "<script language=javascript>window.opener=null;window.open('','_self').close();</script>");
        }

    }

    /// <summary>
    /// 是否为客户经理
    /// </summary>
    /// <returns></returns>
    private bool IsAccountManager()
    {
        // Any exception while resolving the user or the manager role is treated as "not a
        // manager", so the caller falls back to the IsAdmin check.
        try
        {
            //客户经理判题 增加异常处理
            if (string.Equals(this.currentUserInfo.DataSource, "UFTSystem", StringComparison.OrdinalIgnoreCase))
            {
                // Users whose DataSource equals UFTSystem (case-insensitive) are never treated as
                // account managers.
                return false;
            }
            IUserService service = ServiceFactory.getService<IUserService>();
            Ufida.T.EAP.Privilege.UserDTO user = service.GetCurrentUser();
            // The manager check is made with the current user's ID as a string.
            return service.IsAccountManager(user.ID.ToString());
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// 账套备份
    /// 此方法无法上传大数据，如果备份数据过大，请使用（BackAccountAsync）
    /// </summary>
    /// <param name="backPath">备份路径</param>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public string[] BackAccount(string backPath)
    {
        List<string> backMsg = new List<string>();
        // Trimming here is needed because Trim on a null backPath throws, so the client must
        // always send a string.
        backPath = backPath.Trim();

        if (this.currentUserInfo == null)
        {
            throw new Ufida.T.EAP.ErrorInfo.SessionException();
        }

        //如果不是客户经理或系统管理员，则无权限访问
        if (!IsAccountManager() && !this.currentUserInfo.IsAdmin)
        {
            throw new Ufida.T.EAP.ErrorInfo.PermissionException("您没有权限访问此接口！");
        }

        /// 账套编码  
        string AccountNum = this.currentUserInfo.AccountNum;
        /// 账套名称
        string AccountName = this.currentUserInfo.Account;
        /// 账套年度
        string AccountYear = Convert.ToString(this.currentUserInfo.AccountantYear);

        // Calls the private overload, which also sets BackPathReturn and BackFileName for the
        // lines below.
        backMsg = BackAccount(backPath, AccountNum, AccountName, AccountYear);

        // 返回值为空时，则没有备份返回；
        //1）普通备份 第一个值为，备份路径；第二个字符，为备份名称 其他值，不往客户端返回
        //2）多数据源备份，没有返回值
        if (backMsg == null)
        {
            // A null result is replaced by an empty list, so the array below always has at least
            // four slots.
            backMsg = new List<string>(1);
        }
        // The reply always starts with four slots: the directory with a trailing backslash, the
        // file name, the URL-encoded file name, and the URL-encoded download key. The service
        // messages follow from index 4. For example, one message gives a length of 5, with slot 4
        // taking that message.
        string[] result = backMsg.ToArray();
        //(1)返回结果调用方自己处理，服务端不负责生成默认备份名称和路径
        string[] appendMsg = new string[result.Length + 4];
        // With two or more messages the path and name slots are blank and slot 3 stays null; with
        // zero or one message the download fields are filled.
        if (backMsg.Count > 1)
        {
            //备份路径和文件名称在多数据源中作为正则表达式不起作用，所以置空
            appendMsg[0] = string.Empty;
            appendMsg[1] = string.Empty;
            appendMsg[2] = string.Empty;
        }
        else
        {
            //备份路径
            appendMsg[0] = BackPathReturn.EndsWith("\\") ? BackPathReturn : BackPathReturn + "\\";
            //备份名
            appendMsg[1] = BackFileName;
            // The download path is built from the encoded name: the directory plus the encoded
            // name plus .zip, such as D:\bak\ followed by the encoded name and .zip.
            appendMsg[2] = Server.UrlEncode(BackFileName);
            // A fresh GUID keys the cached download path, so the client can refer to the file by
            // key rather than by path.
            string guid = Guid.NewGuid().ToString();
            //guid作为key
            appendMsg[3] = Server.UrlEncode(guid);
            //backDownloadPath  备份的完整路径
            string backDownloadPath = appendMsg[0] + appendMsg[2] + ".zip";
            ICacheService IBackCache = ServiceFactory.getService() as ICacheService;
            //Set backDownloadPath guid 4表账套备份
            IBackCache.Set(guid, backDownloadPath, DataType.AccountBackup);
        }
        int index = 0;
        // Copies the messages after the four fixed slots. For example, three messages give a
        // length of 7, with i running from 4 to 6 and copying messages 0 to 2.
        for (int i = 4; i < appendMsg.Length; i++)
        {
            appendMsg[i] = backMsg[index];
            index++;
        }
        return appendMsg;

    }


    /// <summary>
    /// 账套备份(异步)
    /// 不会出现IIS超时的问题；且备份结果无限制
    /// </summary>
    /// <param name="backPath">备份路径</param>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public string BackAccountAsync(string backPath)
    {
        if (this.currentUserInfo == null)
        {
            throw new Ufida.T.EAP.ErrorInfo.SessionException();
        }
        //如果不是客户经理或系统管理员，则无权限访问
        if (!IsAccountManager() && !this.currentUserInfo.IsAdmin)
        {
            throw new Ufida.T.EAP.ErrorInfo.PermissionException("您没有权限访问此接口！");
        }
        // The key is returned before the backup finishes; the client then polls GetResult with it
        // until the cached result appears.
        string resultKey = Guid.NewGuid().ToString();//结果存在此键值，结果可放在redis等高速缓存
        try
        {
            /// 账套编码  
            string accountNum = this.currentUserInfo.AccountNum;
            /// 账套名称
            string accountName = this.currentUserInfo.Account;
            /// 账套年度
            string accountYear = Convert.ToString(this.currentUserInfo.AccountantYear);
            // Account details, the trimmed path and the session ID are all read on the request
            // thread, because the background task runs after this request may have ended.
            backPath = backPath.Trim();
            string sessionid = HttpContext.Current.Session.SessionID;
            log.Warn("开始账套内备份：backPath：" + backPath + ";accNum：" + accountNum + ";accName:" + accountName + "; accYear:" + accountYear);
            // The task is not awaited. Failures inside it are caught by BackAccountWrapper and
            // cached, so the try block here only covers the setup steps.
            Task.Run(() =>
            {
                // Stores the captured session ID in the worker thread's logical call context under
                // the key c_u_i_d before the backup starts.
                System.Runtime.Remoting.Messaging.CallContext.SetData("c_u_i_d", sessionid);
                BackAccountWrapper(resultKey, backPath, accountNum, accountName, accountYear);
            });

        }
        catch (Exception ex)
        {
            log.Error("账套内备份异常。Msg：" + ex.Message);
            log.Error("账套内备份异常。Stack：" + ex.StackTrace);
            // Logs the message and the stack trace, then rethrows to the AjaxPro caller.
            throw ex;
        }
        return resultKey;
    }

    /// <summary>
    /// 账套备份包装方法。（多线程-异步备份方法）
    /// 将备份结果赋值与一个Key。(在调用多数据源的备份的时候，如果发现数据源下的数据库没有看得到的话，估计多线程上下文传递会出问题导致出现二次认证的问题。)
    /// 为避免IIS超时导致的不可预期的问题
    /// </summary>
    /// <param name="backPath">备份路径</param>
    /// <returns></returns>
    private void BackAccountWrapper(string resultKey, string backPath, string accountNum, string accountName, string accountYear)
    {
        // The cache service is fetched before the try block, so the catch block can write the
        // failure under the same result key.
        ICacheService IBackCache = ServiceFactory.getService() as ICacheService;
        try
        {
            List<string> backMsg = new List<string>();//返回结果,[备份路径、数据库名]
            backPath = backPath.Trim();
            // Does the same packing as the synchronous method, except that the URL encoding uses
            // HttpUtility instead of the page's Server object.
            backMsg = BackAccount(backPath, accountNum, accountName, accountYear);

            // 返回值为空时，则没有备份返回；
            //1）普通备份 第一个值为，备份路径；第二个字符，为备份名称 其他值，不往客户端返回
            //2）多数据源备份，没有返回值
            if (backMsg == null)
            {
                backMsg = new List<string>(1);
            }
            string[] result = backMsg.ToArray();
            //(1)返回结果调用方自己处理，服务端不负责生成默认备份名称和路径
            string[] appendMsg = new string[result.Length + 4];
            if (backMsg.Count > 1)
            {
                //备份路径和文件名称在多数据源中作为正则表达式不起作用，所以置空
                appendMsg[0] = string.Empty;
                appendMsg[1] = string.Empty;
                appendMsg[2] = string.Empty;
            }
            else
            {
                //备份路径
                appendMsg[0] = BackPathReturn.EndsWith("\\") ? BackPathReturn : BackPathReturn + "\\";
                //备份名
                appendMsg[1] = BackFileName;
                appendMsg[2] = HttpUtility.UrlEncode(BackFileName);
                string guid = Guid.NewGuid().ToString();
                //guid作为key
                appendMsg[3] = HttpUtility.UrlEncode(guid);
                //backDownloadPath  备份的完整路径
                string backDownloadPath = appendMsg[0] + appendMsg[2] + ".zip";
                //Set backDownloadPath guid 4表账套备份
                IBackCache.Set(guid, backDownloadPath, DataType.AccountBackup);
            }
            int index = 0;
            for (int i = 4; i < appendMsg.Length; i++)
            {
                appendMsg[i] = backMsg[index];
                index++;
            }
            // Joins the slots with "|" to form one cache string. String.Join writes null slots,
            // such as slot 3 in the multi-message case, as empty text.
            string msg = string.Join("|", appendMsg);
            IBackCache.Set(resultKey, msg, DataType.AccountBackup);
        }
        catch (Exception ex)
        {
            // On failure the result key holds a single text that starts with the backup-error
            // prefix and contains no "|". GetResult then returns it as a one-element array.
            IBackCache.Set(resultKey, "备份异常：" + ex.Message, DataType.AccountBackup);
            log.Error("账套内异步备份异常。Msg：" + ex.Message, ex);

        }
    }
    /// <summary>
    /// 用于异步获取备份结果
    /// </summary>
    /// <param name="resultKey"></param>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public string[] GetResult(string resultKey)
    {
        try
        {
            // Returns null while the background backup has not yet stored anything, or while the
            // stored value is blank.
            string[] result = null;

            ICacheService IBackCache = ServiceFactory.getService() as ICacheService;
            var r = IBackCache.Get(resultKey, DataType.AccountBackup);
            if (r != null && !string.IsNullOrWhiteSpace(r.ToString()))
            {
                // Splits on "|" to undo the join in BackAccountWrapper, which gives back the four
                // fixed slots and then the messages.
                result = r.ToString().Split('|');
            }
            return result;
        }
        catch (Exception ex)
        {
            log.Error("账套内备份结果异常。Msg：" + ex.Message);
            log.Error("账套内备份结果异常。Stack：" + ex.StackTrace);
            // Logs the message and the stack trace, then rethrows to the AjaxPro caller.
            throw ex;
        }
    }

    /// <summary>
    /// 当前登录信息
    /// </summary>
    private UserInfo currentUserInfo
    {
        get
        {
            // Read fresh on each access. The as cast gives null when the context user is not a
            // UserInfo, and that is what the session checks test.
            return TPContext.Current.User as UserInfo;
        }
    }

    /// <summary>
    /// 检查文件名
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    [AjaxPro.AjaxMethod]
    public string CheckPath(string path)
    {
        DataTable serverConfigTable = new DataTable();
        serverConfigTable = backAccount.GetConfigTable();

        string dbServerName = string.Empty;
        // Uses the same configuration rule as Page_Load: with no rows, the path is checked as a
        // local directory.
        bool IsLocal = true;//默认本地路径

        if (serverConfigTable.Rows.Count > 0)
        {
            IsLocal = Convert.ToBoolean(serverConfigTable.Rows[0]["IsLocal"]);
            dbServerName = Convert.ToString(serverConfigTable.Rows[0]["DatabaseServer"]);
        }

        if (IsLocal)
        {
            // The directory must exist on the web server before the database service is asked
            // about it.
            if (Directory.Exists(path))
            {
                return this.CheckLocal(path);
            }
            else
            {
                // Returns a localized "directory does not exist" text instead of calling the
                // service.
                return ResourceHelper.GetResourceValue("Account", "Account1464");//目录不存在，请重新选择！
            }
        }
        else
        {
            // Remote paths cannot be checked from the web server's disk, so the check is handed to
            // the account service together with the server name.
            return CheckRemote(path, dbServerName);
        }
    }

    /// <summary>
    /// 检测本地路径
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private string CheckLocal(string path)
    {
        // The account service is reached through the host and port that AccountManager reports,
        // and it returns its own message text.
        string args = AccountManager.GetHostAndPort();
        Ufida.T.EAP.CommonInterface.SystemManagement.IAccount itest = ServiceFactory.getService<Ufida.T.EAP.CommonInterface.SystemManagement.IAccount>(new CallParas(args));
        string msg = itest.CheckDBDataPath(path);
        return msg;
    }

    /// <summary>
    /// 检测远程路径
    /// </summary>
    /// <param name="path"></param>
    /// <returns></returns>
    private string CheckRemote(string path, string serverName)
    {
        Ufida.T.EAP.CommonInterface.SystemManagement.IAccount itest = ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount;
        // A null return from the service means the directory passed the check.
        string msg = itest.CheckRemotePath(path, serverName);	//检查失败时，返回错误信息
        if (msg == null)
        {
            return null;
        }
        else
        {
            // Any non-null service message is replaced by one localized "directory not found on
            // the database server" text.
            return ResourceHelper.GetResourceValue("Account", "Account1455"); //"数据库服务器中未找到该目录或目录不存在，请重新选择！";
        }
    }

    /// <summary>
    /// 备份账套
    /// </summary>
    /// <param name="path"></param>
    private List<string> BackAccount(string backPath, string AccNum, string AccName, string AccYear)
    {
        List<string> backMsg = new List<string>();

        try
        {
            DataTable serverConfigTable = new DataTable();
            serverConfigTable = backAccount.GetConfigTable();

            bool IsLocal = true;//默认本地路径
            if (serverConfigTable.Rows.Count > 0)
            {
                IsLocal = Convert.ToBoolean(serverConfigTable.Rows[0]["IsLocal"]);
                // For a remote server, the path sent by the client is replaced by the server's
                // data directory, so the client's choice is ignored.
                if (!IsLocal) //如果是本地安装的DB Service就不从这以路径上获取
                {
                    Ufida.T.EAP.CommonInterface.SystemManagement.IAccount accountsvc = ServiceFactory.getService() as Ufida.T.EAP.CommonInterface.SystemManagement.IAccount;
                    string dbServerName = Convert.ToString(serverConfigTable.Rows[0]["DatabaseServer"]);
                    backPath = accountsvc.GetRemoteDBDataPath(dbServerName); //确认远程数据库路径
                }
            }
            // Makes sure the path ends with a backslash so that the file name can be appended
            // directly.
            backPath = backPath.EndsWith("\\") ? backPath : backPath + "\\";

            //年月日时分秒,固定14个字符
            string datetime = System.DateTime.Now.ToString("yyyyMMddHHmmss");

            // 备份文件名采用完整规格，是备份产生的CAB文件 的依据
            // 注要：如果中间界面在Session上下文中企图获取这个路径，下载备份文件，将带来
            //       干扰，X次备份后，在Session敏感的下载环境，获得了上次备份的文件下载名称。
            //       所以：引入变量， 将引起备份下载的文件名和备份方法的返回值分离。
            string backDownloadName = backPath + AccNum + AccName + datetime;

            // 压缩数据库文件名，yyyyMMddHHmmss区分不同备份
            string backFileName = AccNum + AccName + datetime;

            // Names combine the account number, the account name and a 14-digit yyyyMMddHHmmss
            // stamp. For account 001 named Demo the name is 001Demo followed by the stamp, so
            // backups made at least a second apart get different names.
            AccountManager accountManager = new AccountManager();
            string dsName = accountManager.GetDsName(AccNum);

            // DBName keeps the data source name of the account's database for the rest of the
            // backup.
            DBName = dsName;            //数据库文件夹名	如：contx	为服务库名
            DateTime backupTime = System.DateTime.Now;          //备份日期
            string args = AccountManager.GetHostAndPort();
            //更新DbVersion            
            IVersionUpdate iupgrade = ServiceFactory.getService<IVersionUpdate>(new CallParas(args));//获取当前 DataStruct.Context.UserInfo 服务。
            // Passes the current user to the version-update service at the same host and port
            // before the backup runs.
            iupgrade.SetUserInfo(this.currentUserInfo);

            //执行备份
            IBack backInterface = ServiceFactory.getService<IBack>(new CallParas(args));
            // Backs up the data source into the full path plus name and returns the list of
            // messages that the public methods append after the fixed slots.
            backMsg = backInterface.BackupDatabaseWithImpersonation(dsName, backDownloadName, backFileName);

            // Records the backup time, the account name, the file name, the directory and the
            // operator's person name through the backup service.
            backAccount.InsertBackup(dsName, backupTime, AccName, backFileName, backPath.EndsWith("\\") ? backPath : backPath + "\\", this.currentUserInfo.PersonName, 1);

            // These fields are read by the public callers right after this method returns, so they
            // hold the result of the most recent call on this instance.
            BackPathReturn = backPath;          //返回需要复制备份文件的目标路径
            BackFileName = backFileName;        //返回需要复制备份文件的目标文件名

            oprtLog.AddLog(BringType.User, "SYS", "SYS0103", ResourceHelper.GetResourceValue("Account", "Account1334"), Status.FINE, "", ""); //备份账套               

        }
        catch (Ufida.T.EAP.ErrorInfo.PlatformException pex)
        {
            // Platform errors become a plain Exception whose text is the localized resource for
            // the error code. Only that text is passed on.
            throw new Exception(ResourceHelper.GetResourceValue("Account", pex.ErrorCode)); //抛出带有额外信息的异常
        }
        catch (Exception ex)
        {
            // A message containing the resource text for a database-service start failure is
            // rewritten to name the service. The name is a fixed prefix plus the first three
            // characters of the setup version string.
            if (ex.Message.Contains(ResourceHelper.GetResourceValue("Account", "AccountServerStr")))//启动 DB服务失败
            {
                string ServiceName = "Ufida_T_LocalDBService_" + AccountManager.GetSetupVersion().ToString().Substring(0, 3);

                string msg = string.Format(ResourceHelper.GetResourceValue("Account", "AccountServerStart"), ServiceName); //启动{0}服务失败
                // This path throws without writing an error entry to the operation log.
                throw new Exception(msg);
            }

            string FailMsg = ex.Message;
            // The log entry keeps at most 24 characters of the message. For example, a
            // 40-character message is cut to its first 24.
            FailMsg = (FailMsg.Length > 24) ? FailMsg.Substring(0, 24) : FailMsg;

            //备份账套失败
            oprtLog.AddLog(BringType.User, "SYS", "SYS0103", FailMsg, Status.ERROR, "", "");

            // Every other exception is logged as a failure and then rethrown.
            throw ex;  //其他异常直接抛出
        }

        return backMsg;
    }

    /// <summary>
    /// 数字补零至三位
    /// </summary>
    /// <param name="Num"></param>
    /// <returns></returns>
    private string AddZero(int Num)
    {
        string s = Num.ToString();
        // Pads values from 0 to 99 to three digits. For example, 7 becomes 007 and 42 becomes 042,
        // while 100 and above, and negatives such as -5, are returned unchanged.
        if (Num >= 0 && Num <= 9)
        {
            s = "00" + Num.ToString();
        }
        else if (Num >= 10 && Num <= 99)
        {
            s = "0" + Num.ToString();
        }

        return s;
    }
}
