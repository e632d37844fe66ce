/*
 * Restores an account database from a backup and registers the result as an account record. There
 * are three sources: a backup record picked in the grid, an uploaded local zip, or a file already
 * on the database server. Page_Load checks permissions, claims or releases the function mutex and
 * rebuilds the account dropdown. On postback it dispatches on the posted hiddenType value, and
 * each path reads the backup's additional info, validates it in CheckEnvirement, restores through
 * BackService, then runs AfterRestore, SetUserRule and AddMultiCompanyClass. Shared state is the
 * accInfo field, which AfterRestore and BeforeRestoreDBForCloudApp read, and the
 * _restoreSuccess/_account* fields, which decide an automatic backup plan. When an administrator
 * overwrites an existing account, the upload is parked in Session and a later postback finishes it
 * in RestoreByRecoverTheSameNameAccount.
 */
using System;
using System.Data;
using System.IO;
using System.Management;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Smart.Web.UI.WebControls;
using Ufida.T.EAP;
using Ufida.T.EAP.Account.Interface;
using Ufida.T.EAP.AccountUpdate;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Aop.Server;
using Ufida.T.EAP.AppStore.Interface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.GZQ.Interface;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.Mutex.Interface;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.SM.AccountOption.Interface;
using Ufida.T.SM.CommonInterface;
using Ufida.T.SM.Interface;
using Ufida.T.SM.Interface.MultiCompany;
using Ufida.T.SM.Login.Interface;
using Ufida.T.SM.Login.UIP;
using Ufida.T.SM.UIP;
using BackupFileAdditionalInfo = Ufida.T.EAP.AccountUpdate.BackupFileAdditionalInfo;
using IAccount = Ufida.T.EAP.CommonInterface.SystemManagement.IAccount;
using IAccountService = Ufida.T.SM.Interface.IAccountService;

/// <summary>
/// The AjaxPro namespace name is what generated client script calls, as in
/// RestoreChoose.UnRegisterPage, RestoreChoose.ClearSession and RestoreChoose.ClearMutexAsClose.
/// IRequiresSessionState gives the page the read-write session that the parked restore state and
/// the skin setting depend on.
/// </summary>
[AjaxPro.AjaxNamespace("RestoreChoose")]
public class RestoreChoose : BasePage, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// When checked by an administrator for an account number that does not yet exist, the restore
    /// creates a new account record instead of updating an existing one.
    /// </summary>
    protected System.Web.UI.WebControls.RadioButton RButtNew;
    protected System.Web.UI.WebControls.Label LabelAccountCode;
    protected System.Web.UI.WebControls.CustomValidator CustomValidatorAccountNum;
    protected System.Web.UI.WebControls.TextBox TxtBoxCode;
    protected System.Web.UI.WebControls.Label LabelAccountName;
    protected System.Web.UI.WebControls.CustomValidator CustomValidatorAccountName;
    protected System.Web.UI.WebControls.TextBox TxtBoxName;
    /// <summary>
    /// When checked, RestoreAccountChoose takes the target account number from ddlAccount. Its
    /// state also decides whether BeforeRestoreDBForCloudApp runs and which registration
    /// ClearMutexAsClose logs out.
    /// </summary>
    protected System.Web.UI.WebControls.RadioButton rdoCoverAccount;
    protected Ufida.T.EAP.WebControls.RefComboBox ddlAccount;
    /// <summary>
    /// Shown only to administrators; Page_Load hides it for account administrators.
    /// </summary>
    protected System.Web.UI.WebControls.Panel PanelRestoreNew;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton radioBackupRecord;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton radioLocalFile;
    protected System.Web.UI.HtmlControls.HtmlInputRadioButton radioDBServerFile;
    protected System.Web.UI.HtmlControls.HtmlGenericControl radioDBServerFileLabel;
    protected System.Web.UI.WebControls.Label Label3;
    protected System.Web.UI.WebControls.FileUpload localFileUpload;
    protected System.Web.UI.WebControls.CustomValidator CustomValidator1;
    protected System.Web.UI.HtmlControls.HtmlGenericControl localFileUploadDiv;
    /// <summary>
    /// Lists the recorded backups; BackupRecordRestore restores from the first selected row.
    /// </summary>
    protected Ufida.T.EAP.WebControls.Grid.TongGrid RestorePlanGrid;
    protected System.Web.UI.HtmlControls.HtmlGenericControl backupRecordDiv;
    protected System.Web.UI.WebControls.Label Label1;
    /// <summary>
    /// Holds the server-side backup path for the database-server source; on postback it is refilled
    /// from uploadFilePathHidden.
    /// </summary>
    protected System.Web.UI.WebControls.TextBox dbServerRestorePath;
    protected System.Web.UI.WebControls.Button selectDBServerPath;
    protected System.Web.UI.HtmlControls.HtmlGenericControl dbServerFileUploadDiv;
    protected System.Web.UI.HtmlControls.HtmlInputHidden uploadFilePathHidden;
    protected System.Web.UI.WebControls.Panel Panel1;
    protected System.Web.UI.WebControls.Label Label6;
    /// <summary>
    /// Carries the chosen source between client and server. The recognised values are
    /// "BackupRecordType", "LoaclFileType" and "DBServerType", compared exactly as spelled.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlInputHidden hiddenType;
    /// <summary>
    /// Holds the account number to preselect in ddlAccount on first load.
    /// </summary>
    protected System.Web.UI.WebControls.HiddenField txtValue;
    /// <summary>
    /// Every outcome is reported by putting a script block into this label's text. HandleResore
    /// treats an empty text as "nothing reported yet in this request", so RestoreAccountChoose
    /// clears it first.
    /// </summary>
    protected System.Web.UI.WebControls.Label Label4;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnLoding;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnRestore;
    protected System.Web.UI.HtmlControls.HtmlInputButton btnCancel;
    protected System.Web.UI.WebControls.Button btnAdd;
    /// <summary>
    /// Set by CheckEnvirement to the uploaded file's path when it asks to confirm overwriting an
    /// existing account. A non-empty value tells RestoreFromClientUpFile to park the restore state
    /// in Session.
    /// </summary>
    protected System.Web.UI.HtmlControls.HtmlInputHidden HiddenFileName;
    protected Ufida.T.EAP.WebControls.DropDownComboList DropDownComboList1;
    protected System.Web.UI.HtmlControls.HtmlForm form1;

    /// <summary>
    /// The fields from _accountNum to _accountType are written only after a restore succeeds.
    /// RestoreAccountChoose reads them afterwards to decide whether to create an automatic backup
    /// plan.
    /// </summary>
    private string _accountNum;
    private string _accountName;
    private bool _restoreSuccess;
    private string _accountVersion;
    private string _accountType;
    /// <summary>
    /// Backup info of the restore in progress. AfterRestore and BeforeRestoreDBForCloudApp read its
    /// DsName, so each restore path assigns it before calling them.
    /// </summary>
    private BackupFileAdditionalInfo accInfo;

    /// <summary>
    /// These start as resource keys; ReadResources replaces them with localized text on every
    /// request before any restore path uses them.
    /// </summary>
    string restorationSuccess = "RestorationSuccess";
    string choiceRestorationFile = "ChoiceRestorationFile";
    string noIdentifyFailed = "NoIdentifyFailed";
    string fileNoExistFailed = "FileNoExistFailed";
    string noDedicatedRestore = "NoDedicatedRestore";

    /// <summary>
    /// Success text used instead of restorationSuccess when ICSPService reports that the restored
    /// account has an organisation.
    /// </summary>
    private string restorationSuccessCsp=string.Empty;
    /// <summary>
    /// Passed as call parameters when BackService is created while IsLocal reports a local database
    /// server.
    /// </summary>
    string hostAndPort = AccountManager.GetHostAndPort();

    /// <summary>
    /// AccountServer, accountUpdate and oprtLog are obtained from ServiceFactory when the page
    /// object is constructed, once per request.
    /// </summary>
    IAccount AccountServer = (IAccount)ServiceFactory.getService();

    //帐套升级及帐套新增更新接口
    IUpdate accountUpdate = ServiceFactory.getService() as IUpdate;
    IOperationLogService oprtLog = (IOperationLogService)ServiceFactory.getService();

    /// <summary>
    /// Function code used both for mutex registration and logout and to recognise a restore in
    /// CheckMutex.
    /// </summary>
    string MenuCode = "SYS0104";
    /// <summary>
    /// Overwritten with the raw URL in Page_Load. It is sent to the client in the onbeforeunload
    /// script and passed back to ClearMutexAsClose.
    /// </summary>
    string RequestUrl = "SM/BackUpRestore/RestoreChoose.aspx#800:400";
    /// <summary>
    /// Every mutex register and logout call in this page uses this fixed key, not the URL arguments
    /// the callers pass in.
    /// </summary>
    string curMutexUrl = "/SM/BackUpRestore/RestoreChoose.aspx?taskID=%u6062%u590D%u8D26%u5957";
    /// <summary>
    /// Public so the markup can read it; Page_Load points it at different help pages for
    /// administrators and account administrators.
    /// </summary>
    public string helpLink = string.Empty;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return this.Context.ApplicationInstance; }
    }

    /// <summary>
    /// Throws SessionException when the context user is missing or has a blank UserID, so any
    /// caller either gets a populated user or aborts with that exception.
    /// </summary>
    private UserInfo CurrentUser
    {
        get
        {
            UserInfo userInfo = TPContext.Current.User as UserInfo;
            if (userInfo == null || string.IsNullOrWhiteSpace(userInfo.UserID))
            {
                UIPLogManager.Log("上下文UserInfo为空，请重新登陆。");
                throw new SessionException();
            }
            return userInfo;
        }
    }
    string theme = "Ufida";
    /// <summary>
    /// A skin stored in Session overrides the default theme field.
    /// </summary>
    public override string Theme
    {
        get
        {
            if (Session["Skin"] != null)
            {
                return Session["Skin"].ToString();
            }
            else
            {
                return theme;
            }
        }
    }
    /// <summary>
    /// Loads controls and, on postback, runs the restore. Any exception, including the permission
    /// failure, ends in the catch block at the bottom, which reports it through Label4.
    /// </summary>
    protected void Page_Load(object sender, System.EventArgs e)
    {
        try
        {
            // Only account administrators and system administrators may use the page.
            if (CurrentUser.IsAccountAdmin == false && CurrentUser.IsAdmin == false)
            {
                throw new PermissionException("您没有权限访问此接口！");
            }

            ((Ufida.T.EAP.WebControls.Grid.LinkColumn)this.RestorePlanGrid.ColumnFromName("ImageButton")).LinkText = null;
            ((Ufida.T.EAP.WebControls.Grid.LinkColumn)this.RestorePlanGrid.ColumnFromName("ImageButton")).OnClientClick = "void";

            // Registers the client-side "Account" script resources the page relies on.
            string[] m_scriptURLs = new string[] { "Account" };
            ResourceHelper.RegisterJSResource(this.Page, m_scriptURLs);

            // A negative expiry keeps the browser from caching the page, so each visit reaches the
            // server.
            Response.Expires = -1;
            ReadResources();

            this.RequestUrl = Request.RawUrl;

            // Account administrators take the function mutex: any existing registration under the
            // mutex key is logged out first and then registered again. They also lose the
            // new-account panel and get a taller grid.
            if (!CurrentUser.IsAdmin)
            {
                IMutex impl = (IMutex)ServiceFactory.getService();
                var url = curMutexUrl;
                impl.LogoutFunction(url, this.MenuCode);
                impl.RegisterFunction(url, this.MenuCode);
                helpLink = "../../webhelp/T3Help.htm#navigate=SYS\\AccountManage\\RecoverAccount.htm";
                PanelRestoreNew.Visible = false;
                this.RestorePlanGrid.Height = new Unit(250);
            }
            else
            {
                RestorePlanGrid.Height = new Unit(170);
                PanelRestoreNew.Visible = true;
                helpLink = "../../Adminhelp/T3SysHelp.htm#navigate=AccountManage\\MaintenanceAccount.htm";
            }
            // Registers the page with AjaxPro so the client proxy named RestoreChoose exists for
            // the Ajax methods below.
            AjaxPro.Utility.RegisterTypeForAjax(typeof(RestoreChoose));

            // Runs on every request, postbacks included, so ddlAccount has its items again before
            // RestoreAccountChoose reads its value.
            LoadAccounts();


            // First load: binds the grid, preselects an account and emits a script that clicks the
            // new-account radio once the document is complete.
            if (!Page.IsPostBack)
            {
                this.BindGridData();
                if (!CurrentUser.IsAdmin)
                {
                    this.txtValue.Value = CurrentUser.AccountNum;
                }
                // The script re-schedules itself with a zero timeout through arguments.callee
                // until readyState is "complete". The null check skips the click when the radio
                // was not rendered, as happens when its panel is hidden.
                string check = "(function(){if(document.readyState=='complete'){var rb = ";
                // Adding string.Empty turns a missing parameter into "", so only a non-empty name
                // parameter overrides txtValue and selects the matching dropdown item.
                if (Request.Params["name"] + string.Empty != string.Empty)
                {
                    this.txtValue.Value = Request.Params["name"].ToString();
                    SelectItem(this.txtValue.Value);
                }
                check += "document.getElementById('" + this.RButtNew.ClientID + "');";
                check += "if(rb!= null){rb.click();}}else{window.setTimeout(arguments.callee,0);}})();";
                this.Page.ClientScript.RegisterClientScriptBlock(this.GetType(), "Check", check, true);
                // The backup-record source is the default on first load.
                hiddenType.Value = "BackupRecordType";
                this.btnCancel.Focus();
            }
            else
            {
                // sign turns false only when this postback completes a parked overwrite, which
                // suppresses the normal control reset and restore below.
                bool sign = true;
                // The parked case needs both an UpLoadFileName query value and the
                // IsRestoreAfterRefresh flag that RestoreFromClientUpFile stores with the other
                // Session entries.
                if (Request.QueryString["UpLoadFileName"] != null && Convert.ToBoolean(Session["IsRestoreAfterRefresh"]))
                {
                    // accInfo is restored from Session first, because
                    // RestoreByRecoverTheSameNameAccount updates DsName only when accInfo is
                    // non-null, and AfterRestore reads it.
                    accInfo = Session["accountInfo"] as BackupFileAdditionalInfo;

                    RestoreByRecoverTheSameNameAccount();
                    // The keys removed here are the same eight that RestoreFromClientUpFile adds,
                    // so a finished overwrite leaves no parked state behind.
                    Session.Remove("databaseName");
                    Session.Remove("tempFile");
                    Session.Remove("backName");
                    Session.Remove("accountInfo");
                    Session.Remove("temNum");
                    Session.Remove("tempPath");
                    Session.Remove("IsRestoreAfterRefresh");
                    Session.Remove("IsNew");
                    sign = false;
                }
                // Keeps the enabled state of the inputs consistent with the chosen radio: new
                // account enables code and name, cover enables the dropdown.
                if (this.RButtNew.Visible)
                {
                    if (sign)
                    {
                        if (this.RButtNew.Checked == true)
                        {
                            this.ddlAccount.Enabled = false;
                            this.TxtBoxCode.Enabled = true;
                            this.TxtBoxName.Enabled = true;
                        }
                        else
                        {
                            this.ddlAccount.Enabled = true;
                            this.TxtBoxCode.Enabled = false;
                            this.TxtBoxName.Enabled = false;
                        }
                    }
                }
                // Ordinary postback: re-apply the chosen source to the controls, then run the
                // restore it selects.
                if (sign)
                {
                    RestoreInitControls();
                    RestoreAccountChoose();
                }
            }
            if (CurrentUser.IsAccountAdmin == false && CurrentUser.IsAdmin == false)
            {
                this.ClientScript.RegisterStartupScript(Page.GetType(), "", "<script language=javascript>window.opener=null;window.open('','_self').close();</script>");
            }
        }
        catch (Exception ex)
        {
            // Line breaks and spaces are removed and backslashes doubled so the text fits inside
            // the single-quoted script literal; for example "C:\a b" becomes "C:\\ab".
            string errmsg = ex.Message;
            errmsg = errmsg.Replace("\r\n", "").Replace(" ", "");
            errmsg = errmsg.Replace("\\", @"\\");
            this.Label4.Text = "<script language='javascript'>HideProcessBar();" + "TalertOnServer('" + errmsg + "',5);" + "</script>";
        }
    }

    /// <summary>
    /// Redirects to the current URL, so the next request is a GET and the page starts again in its
    /// first-load state.
    /// </summary>
    protected void btnAdd_Click(object sender, EventArgs e)
    {
        Response.Redirect(Request.Url.ToString());
    }

    /// <summary>
    /// Runs after Page_Load, so it sees the final user state. It registers DialogPageBase for Ajax
    /// and adjusts what account administrators and tenant users see.
    /// </summary>
    protected override void OnLoadComplete(EventArgs e)
    {
        base.OnLoadComplete(e);
        AjaxPro.Utility.RegisterTypeForAjax(typeof(DialogPageBase));

        UserInfo userInfo = CurrentUser;
        if (userInfo != null)
        {
            // For account administrators, leaving the page calls the Ajax ClearMutexAsClose with
            // MenuCode and the JavaScript-encoded RequestUrl to drop the mutex registration taken
            // in Page_Load.
            if (!userInfo.IsAdmin)
            {
                StringBuilder script = new StringBuilder();
                script.Append("<script>");
                script.Append("window.onbeforeunload = function() {");
                script.Append("RestoreChoose.ClearMutexAsClose(");
                script.Append("'" + MenuCode + "'");
                script.Append(",");
                script.Append("'" + HttpUtility.JavaScriptStringEncode(RequestUrl) + "'");
                script.Append(");");
                script.Append("}");
                script.Append("</script>");
                // Response.Write during the load phase puts the script into the output ahead of
                // the rendered page markup.
                this.Page.Response.Write(script.ToString());
            }

            // Users with a tenant id cannot choose the database-server file source; the option is
            // shown only when TenantId is empty.
            if (!string.IsNullOrEmpty(userInfo.TenantId))
            {
                this.radioDBServerFile.Visible = false;
                this.radioDBServerFileLabel.Visible = false;
            }
            else
            {
                this.radioDBServerFile.Visible = true;
                this.radioDBServerFileLabel.Visible = true;
            }
        }
    }
    /// <summary>
    /// Cache for BackService; null until the first access in this request.
    /// </summary>
    Ufida.T.EAP.Account.Interface.IBack backService;
    /// <summary>
    /// Created lazily. When IsLocal is true the service is built with hostAndPort call parameters,
    /// otherwise with the default ServiceFactory call. The choice then holds for the rest of the
    /// request.
    /// </summary>
    private Ufida.T.EAP.Account.Interface.IBack BackService
    {
        get
        {
            if (backService == null)
            {
                if (IsLocal())
                {
                    backService = (IBack)ServiceFactory.getService(new CallParas(hostAndPort));
                }
                else
                {
                    backService = (IBack)ServiceFactory.getService();
                }
            }
            return backService;
        }
    }

    /// <summary>
    /// Reads IsLocal from the first row of the backup service's config table. It defaults to true
    /// when the table is null or has no rows, and it uses its own service instance rather than
    /// BackService.
    /// </summary>
    private bool IsLocal()
    {
        var configService = ServiceFactory.getService() as IBack;
        DataTable dt = configService.GetConfigTable();
        bool isLocal = true;
        if (dt != null && dt.Rows.Count > 0)
        {
            isLocal = Convert.ToBoolean(dt.Rows[0]["IsLocal"]);
        }

        return isLocal;
    }

    /// <summary>
    /// Builds the grid source. Account administrators see backups for their own account's data
    /// source name, while administrators get the list from GetBackupFile for their version type and
    /// tenant.
    /// </summary>
    private void BindGridData()
    {
        UserInfo userInfo = CurrentUser;
        if (userInfo == null)
        {
            return;
        }
        // The name parameter is replaced by the user's own account number for account
        // administrators, so they cannot list another account.
        string accountNum = Convert.ToString(Request.Params["name"]);
        if (!userInfo.IsAdmin)
        {
            accountNum = userInfo.AccountNum;
        }
        UFTable ufTable;

        if (!userInfo.IsAdmin)
        {
            AccountManager accManager = new AccountManager();
            // Converting through Int32 drops leading zeros before GetDsName, for example "003"
            // becomes "3"; a non-numeric number throws here.
            int num = Convert.ToInt32(accountNum);
            string dsname = accManager.GetDsName(Convert.ToString(num));
            ufTable = BackService.GetBackupFileAsDBName(dsname);
        }
        else
        {
            ufTable = BackService.GetBackupFile("abc", userInfo.VersionType.ToString(), userInfo.TenantId);
        }

        DataTable dt = ufTable.DataTable;
        // rowidNum is a 1-based row counter filled by the loop below.
        dt.Columns.Add("rowidNum");

        int i = 1;
        foreach (DataRow row in ufTable.DataTable.Rows)
        {
            row["rowidNum"] = i;
            // Backslashes are doubled because BackPath is embedded in the delete button's script
            // string; for example "D:\Bak\" becomes "D:\\Bak\\".
            row["BackPath"] = row["BackPath"].ToString().Replace(@"\", @"\\");
            i++;
        }

        DataColumn keColumn = new DataColumn();
        keColumn.ColumnName = "ImageButton";
        dt.Columns.Add(keColumn);

        if (dt != null && dt.Rows.Count > 0)
        {
            foreach (DataRow item in dt.Rows)
            {
                // Every '/' in the backup date text becomes '-'.
                item["backDate"] = item["backDate"].ToString().Replace('/', '-');
                // The ImageButton cell holds a delete icon whose onclick calls the client
                // DeleteRow with the grid id, the escaped path, the account name and the backup
                // name. Single quotes in the names are backslash-escaped to keep the script string
                // intact.
                item["ImageButton"] = "<img border='0' src='jpg/Del.gif' onclick=\"DeleteRow(" + this.RestorePlanGrid.ClientID + ",'" + item["BackPath"] + "','" + item["cAcc_Name"].ToString().Replace("'", @"\'") + "','" + item["BackName"].ToString().Replace("'", @"\'") + "')\" alt='" + ResourceHelper.GetResourceValue("Common", "CommonDelete") + "' style='cursor:hand'/>";
            }
        }

        RestorePlanGrid.DataSource = dt;
    }

    /// <summary>
    /// Fills ddlAccount with the tenant's accounts for the current product flag, keeping only rows
    /// whose Version equals the user's version type, compared case-insensitively.
    /// </summary>
    private void LoadAccounts()
    {
        var tenantId = (TPContext.Current.User as UserInfo).TenantId;
        IBuildInfo buildInfo = ServiceFactory.getService() as IBuildInfo;
        ProductBuildInfo productInfo = buildInfo.GetProductBuildInfo();
        DataTable tb = AccountServer.GetTenantVersionAllAccount(tenantId, productInfo.ProductFlag, false, false).DataTable;

        // A fresh list on every call keeps the items from piling up across postbacks, since this
        // runs on each request.
        this.ddlAccount.EnumItems = new System.Collections.Generic.List<Ufida.T.EAP.Domains.EnumItem>();
        this.ddlAccount.EnumItems.Clear();
        var userInfo = CurrentUser;

        foreach (DataRow row in tb.Rows)
        {
            var version = row["Version"].ToString().ToLowerInvariant();
            if (userInfo.VersionType.ToString().ToLowerInvariant().Equals(version))
            {
                var num = row["cAcc_Num"].ToString();
                var name = row["cAcc_Name"].ToString();
                // Numbers are left-padded to three digits, for example "7" becomes "007" and shows
                // as "[007] Name". SelectItem pads the same way so the ids match.
                num = (num).PadLeft(3, '0');

                var enumItem = new Ufida.T.EAP.Domains.EnumItem();
                enumItem.Name = "[" + num + "] " + name;
                enumItem.Id = num;
                this.ddlAccount.EnumItems.Add(enumItem);
            }
        }
    }
    /// <summary>
    /// 获取语言资源
    /// </summary>
    private void ReadResources()
    {
        // Each field that held a resource key is replaced by the text from the "Account" global
        // resources.
        restorationSuccess = GetGlobalResourceObject("Account", "RestorationSuccess").ToString();
        restorationSuccessCsp = GetGlobalResourceObject("Account", "RestorationSuccessCsp").ToString();
        choiceRestorationFile = GetGlobalResourceObject("Account", "ChoiceRestorationFile").ToString();
        noIdentifyFailed = GetGlobalResourceObject("Account", "NoIdentifyFailed").ToString();
        fileNoExistFailed = GetGlobalResourceObject("Account", "FileNoExistFailed").ToString();
        noDedicatedRestore = GetGlobalResourceObject("Account", "NoDedicatedRestore").ToString();
    }

    #region 恢复按钮事件

    /// <summary>
    /// Chooses between restoring a previously uploaded file on a separate database server and
    /// restoring the selected grid record. Both session values are cleared afterwards so the next
    /// request starts clean.
    /// </summary>
    private void RestoreFromServer(string accountNum)
    {
        // "remote" is stored by RestoreFromClientUpFile when the database server is separate.
        // Together with a source other than the backup record it sends the restore through
        // AppServerAndDataBaseServer.
        if (Session["location"] != null && Convert.ToString(Session["location"]) == "remote" && Request.Form["hiddenType"] != "BackupRecordType")
        {
            AppServerAndDataBaseServer(accountNum);
        }
        else
        {
            BackupRecordRestore(accountNum);
        }
        this.Session["location"] = null;
        this.Session["TempPath"] = null;
    }

    /// <summary>
    /// Restores the zip whose path is stored in Session["TempPath"] by streaming it to BackService.
    /// Nothing happens when that entry is null. The argument is used only as the label passed to
    /// HideProcessBar.
    /// </summary>
    private void AppServerAndDataBaseServer(string accountName)
    {
        if (Session["TempPath"] != null)
        {
            string tempPath = Session["TempPath"].ToString();
            // Strips ".zip" to get the extraction folder, for example "C:\T\a.zip" becomes
            // "C:\T\a"; the info is then read into that folder with a trailing backslash.
            string tempFile = Regex.Replace(tempPath, ".zip", string.Empty);
            BackupFileAdditionalInfo info = new BackupFileAdditionalInfo();
            info = accountUpdate.GetLocalBackupFileAdditionalInfo(tempPath, tempFile + "\\");
            string accountNum = info.AccountNum;
            string accName = info.AccountName;
            AccountManager accManager = new AccountManager();
            // A new data source name is generated for the backup's own account number. accInfo is
            // set to this info before BeforeRestoreDBForCloudApp and AfterRestore read it.
            string dsname = accManager.GetNewDsName(info.AccountNum);
            info.DsName = dsname;
            accInfo = info;
            string strMsg = string.Empty;
            if (File.Exists(tempPath))
            {
                //公有云时需要后台检查
                bool isOpenCloudProLine = ServerConstants.GetProductlineType() == TPDeployment.ProductLine.OpenCloud;
                // On the open-cloud product line only backups whose OpenCloudAppState is 1 may be
                // restored; anything else ends with the noDedicatedRestore message.
                if (isOpenCloudProLine && info.OpenCloudAppState != 1)
                {
                    this.Label4.Text = "<script language='javascript'>" + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');" + "TalertOnServer('" + noDedicatedRestore + "',5);" + "</script>";
                    return;
                }

                try
                {
                    FileInfo backFileInfo = new FileInfo(tempPath);
                    // The backup is streamed with read sharing and passed to
                    // RestoreDatabaseForCreate with the new-account flag true. Disposal closes the
                    // stream before the account record is touched.
                    using (Stream backFileStream = new FileStream(tempPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                    {
                        UIPLogManager.Log("开始恢复帐套：BackService.RestoreDatabaseForCreate");
                        BeforeRestoreDBForCloudApp(dsname);
                        BackService.RestoreDatabaseForCreate(dsname, backFileStream, backFileInfo.Name, accountNum, accName, true);
                        backFileStream.Flush();
                    }
                    // The order matters: the account record is updated, the post-create step runs,
                    // the status is set to the backup's version, and only then do user rules,
                    // multi-company classing and AfterRestore run against the restored data
                    // source.
                    AccountServer.UpdateAccount(info.AccountNum, info);
                    BackService.AfterRestoreDatabaseForCreate(info);
                    AccountServer.UpdateAccountStatus(info.DsName, info.VersionNum);
                    string limitMes = SetUserRule(info.DsName) ?? String.Empty;
                    AddMultiCompanyClass(info.DsName);
                    AfterRestore();
                    var cspService = (ICSPService)ServiceFactory.getService();
                    if (cspService.CheckAccountHasOrg(info.DsName))
                    {
                        strMsg = restorationSuccessCsp + limitMes;
                    }
                    else
                    {
                        strMsg = restorationSuccess + limitMes;
                    }
                    // Account administrators get a closeTalert handler that unregisters the
                    // session through UnRegisterPage and sends the parent window to the login
                    // page. Administrators get an OK handler that just closes.
                    if (!CurrentUser.IsAdmin)
                    {
                        this.Label4.Text = "<script language='javascript'>"
                            + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                            + "TalertOnServer('" + strMsg + "',5);"
                            + "closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../login.html');}"
                            + "</script>";
                    }
                    else
                    {
                        //管理员恢复后跳到帐套管理界面
                        this.Label4.Text = "<script language='javascript'>"
                            + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                            + "TalertOnServer('" + strMsg + "',5);"
                            + "clickok=function(){ this.close(); }"
                            + "</script>";
                    }
                    // Recording the result lets RestoreAccountChoose create a backup plan when the
                    // version matches.
                    _restoreSuccess = true;
                    _accountNum = accountNum;
                    _accountName = accName;
                    _accountVersion = info.VersionNum;
                    _accountType = info.Version;
                }
                catch (PlatformException ex)
                {
                    this.Label4.Text = "<script language='javascript'>"
                         + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                         + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", ex.ErrorCode) + "',5);"
                         + "</script>";
                }
                catch (Exception ex)
                {
                    this.Label4.Text = "<script language='javascript'>"
                         + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                         + "TalertOnServer('" + ex.Message.Replace("\r\n", "").Replace(" ", "").Replace(@"\", @"\\") + "',3);"
                         + "</script>";
                }
                finally
                {
                    // The uploaded temp file is deleted whether the restore succeeded or not; a
                    // failed delete is only logged.
                    try
                    {
                        File.Delete(tempPath);
                    }
                    catch (Exception er)
                    {
                        UIPLogManager.Log(er.Message);
                    }
                }
            }
            else
            {
                this.Label4.Text = "<script language='javascript'>"
                           + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                           + "TalertOnServer('" + fileNoExistFailed + "',5);"
                           + "</script>";
            }
        }
    }

    /// <summary>
    /// Restores from the first selected grid row, using its BackName, cAcc_Name and BackPath. With
    /// no selection it asks the user to choose a file and stops.
    /// </summary>
    private void BackupRecordRestore(string accountNum)
    {
        if (RestorePlanGrid.SelectedRows.Length == 0)
        {
            this.Label4.Text = "<script language='javascript'>TalertOnServer('" + choiceRestorationFile + "',3);</script>";
            return;
        }
        var temProgramme = RestorePlanGrid.SelectedRows[0];
        string backName = temProgramme["BackName"].ToString();
        string accountName = temProgramme["cAcc_Name"].ToString();
        string backPath = temProgramme["BackPath"].ToString();

        HandleResore(accountNum, accountName, backName, backPath);
    }

    /// <summary>
    /// Restores a backup folder or zip identified by path and name, then applies user rules and
    /// multi-company classing and reports through Label4.
    /// </summary>
    private void HandleResore(string accountNum, string accountName, string fileName, string backPath)
    {
        AccountManager accManager = new AccountManager();
        int num = 0;
        string tempdsname = string.Empty;
        try
        {
            // Any failure here is only logged and leaves tempdsname empty, which ResoreByBackPath
            // treats as "generate a new data source name". For example accountNum "" throws in
            // ToInt32 and gives an empty name.
            num = Convert.ToInt32(accountNum);
            tempdsname = accManager.GetDsName(Convert.ToString(num));
        }
        catch (Exception er)
        {
            UIPLogManager.Log(er.Message);
            UIPLogManager.Log(er.StackTrace);
        }

        try
        {
            // tempdsname goes in both by value and by ref. ResoreByBackPath writes the final data
            // source name back through the ref, so SetUserRule and the CSP check below use the
            // name actually restored.
            bool signResoreSuccess = ResoreByBackPath(tempdsname, accountNum, accountName, fileName, backPath, ref tempdsname);
            string strMsg = string.Empty;
            if (signResoreSuccess)
            {
                var limitStr = SetUserRule(tempdsname) ?? String.Empty;
                AddMultiCompanyClass(tempdsname);

                ICSPService cpsService = (ICSPService)ServiceFactory.getService();
                if (!string.IsNullOrEmpty(tempdsname) && cpsService.CheckAccountHasOrg(tempdsname))
                {
                    strMsg = restorationSuccessCsp + limitStr;
                }
                else
                {
                    strMsg = restorationSuccess + limitStr;
                }
                if (!CurrentUser.IsAdmin)
                {
                    this.Label4.Text = "<script language='javascript'>"
                        + "HideProcessBar('" + accountNum.Replace("'", @"\'") + "');"
                        + "TalertOnServer('" + strMsg + "',5);"
                        + "closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../login.html');}"
                        + "</script>";
                }
                else
                {
                    this.Label4.Text = "<script language='javascript'>"
                        + "HideProcessBar('" + accountNum.Replace("'", @"\'") + "');"
                        + "TalertOnServer('" + strMsg + "',5);"
                        + "clickok=function(){ CloseWin(true); }"
                        + "</script>";
                }
            }
            else if (this.Label4.Text == string.Empty)
            {
                this.Label4.Text = "<script language='javascript'>"
                        + "HideProcessBar('" + accountNum.Replace("'", @"\'") + "');"
                        + "TalertOnServer('" + fileNoExistFailed + "',5);"
                        + "</script>";
            }
        }
        catch (PlatformException ex)
        {
            this.Label4.Text = "<script language='javascript'>"
                        + "HideProcessBar('" + accountNum.Replace("'", @"\'") + "');"
                        + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", ex.ErrorCode) + "',5);"
                        + "</script>";
        }
        catch (Exception ex)
        {
            // Besides the usual cleanup, single quotes become a full-width quote so the text
            // cannot end the script string early.
            this.Label4.Text = "<script language='javascript'>"
                        + "HideProcessBar('" + accountNum.Replace("'", @"\'") + "');"
                        + "TalertOnServer('" + ex.Message.Replace("\r\n", "").Replace(" ", "").Replace(@"\", @"\\").Replace("'", "‘") + "',3);"
                        + "</script>";
        }
    }

    /// <summary>
    /// Restores one backup, either as a new account or over an existing one, and returns true on
    /// success. It returns false without restoring when the account limit is exceeded, and rethrows
    /// every other failure for HandleResore to report.
    /// </summary>
    private bool ResoreByBackPath(string accountDBName, string accountNum, string accountName, string fileName, string backPath, ref string dsName)
    {
        var dsname = accountDBName;
        // A trailing backslash is added only when missing. For example backPath "D:\Bak" and
        // fileName "A1" give sourcePath "D:\Bak\A1" and tempPath "D:\Bak\A1.zip"; a fileName that
        // already ends in ".zip" leaves tempPath equal to sourcePath.
        string sourcePath = (backPath.EndsWith(@"\") ? backPath : backPath + @"\") + fileName;
        string backupName = fileName;
        string tempPath = sourcePath;
        if (!sourcePath.EndsWith(".zip"))
        {
            tempPath = sourcePath + ".zip";
        }
        bool result = false;
        try
        {
            UserInfo currentUser = CurrentUser;
            if (currentUser == null)
            {
                return result;
            }
            // The info is read from the zip into the sourcePath folder; a null result means the
            // file is not a recognised backup.
            BackupFileAdditionalInfo info = accountUpdate.GetBackupFileAdditionalInfo(tempPath, sourcePath + @"\");
            if (info == null)
            {
                throw new Exception(ResourceHelper.GetResourceValue("Account", "Account1443"));
            }
            //公有云时需要后台检查
            bool isOpenCloudProLine = ServerConstants.GetProductlineType() == TPDeployment.ProductLine.OpenCloud;
            if (isOpenCloudProLine && info.OpenCloudAppState != 1)
            {
                throw new Exception(ResourceHelper.GetResourceValue("Account", "NoDedicatedRestore"));
            }
            // An empty account number adopts the backup's own number; otherwise the chosen number
            // is written into the info so the account record uses it.
            if (accountNum + string.Empty == string.Empty)
            {
                accountNum = info.AccountNum;
            }
            else
            {
                info.AccountNum = accountNum;
            }
            AccountManager accManager = new AccountManager();
            // New-account branch: the radio is checked, the user is an administrator and the
            // number is not yet registered. Every other case overwrites the account resolved from
            // accountDBName.
            if (RButtNew.Checked && currentUser.IsAdmin && !CheckAccountNum(accountNum))
            {
                // IsAccountOver writes its own message, so the false return is reported through
                // Label4 without further text.
                if (IsAccountOver())
                {
                    return false;
                }
                // A new account gets a fresh id. A typed code overrides the number, and the typed
                // name is cut to 50 characters, so a 60-character name keeps its first 50.
                info.AccountId = Guid.NewGuid();
                if (TxtBoxCode.Text.Trim().Length > 0)
                {
                    info.AccountNum = TxtBoxCode.Text.Trim();
                    if (this.TxtBoxName.Text.Trim().Length > 50)
                    {
                        info.AccountName = this.TxtBoxName.Text.Trim().Substring(0, 50);
                    }
                    else
                    {
                        info.AccountName = this.TxtBoxName.Text.Trim();
                    }
                }

                // The new data source name is returned to the caller through dsName and stored in
                // info before accInfo is set, because BeforeRestoreDBForCloudApp reads
                // accInfo.DsName.
                dsName = accManager.GetNewDsName(info.AccountNum);
                info.DsName = dsName;
                accInfo = info;
                accountNum = info.AccountNum;

                info.AccountPath = GetPath();

                try
                {
                    // Order: cloud pre-restore hook, database restore into the account path,
                    // account record creation, post-create step, status update, then AfterRestore.
                    BeforeRestoreDBForCloudApp(dsName);
                    BackService.RestoreDatabaseForWebCreate(dsName, info.AccountPath, sourcePath, backupName);
                    AccountServer.CreateAccount(info);
                    BackService.AfterRestoreDatabaseForCreate(info);
                    AccountServer.UpdateAccountStatus(info.DsName, info.VersionNum);
                    AfterRestore();
                }
                catch (Exception e)
                {
                    // 此种失败情况 需要删除账套DB
                    UIPLogManager.Log("RestoreDataBase:" + e.Message);
                    // A failed new-account restore drops the database created under dsName so no
                    // orphaned database remains.
                    if (info.AccountId + string.Empty != String.Empty && dsName + string.Empty != String.Empty)
                    {
                        AccountServer.DeleteAccountDB(dsName);
                    }
                    // A message containing the unique index name i_EAP_Account_01 is turned into
                    // "account number already exists" text; any other failure is rethrown
                    // unchanged.
                    if (e.Message.Contains("i_EAP_Account_01"))
                    {
                        throw new Exception(string.Format("账套号{0}已经存在，请换个账套号。", info.AccountNum));
                    }
                    throw;
                }
            }
            else
            {
                // Overwrite branch: the data source resolved by the caller is reused, and a new
                // one is generated only when none was found.
                if (string.IsNullOrEmpty(dsname))
                {
                    dsname = accManager.GetNewDsName(info.AccountNum);
                }
                info.DsName = dsname;
                accInfo = info;

                BeforeRestoreDBForCloudApp(dsname);
                BackService.RestoreDatabaseForWebCreate(dsname, GetPath(), sourcePath, tempPath);
                System.Threading.Thread.Sleep(1000);
                AccountServer.UpdateAccount(accountNum, info);
                BackService.AfterRestoreDatabaseForCreate(info);
                dsName = info.DsName;
                AfterRestore();
            }
            // Account administrators' restores are written to the operation log under function
            // SYS0104.
            if (!currentUser.IsAdmin)
            {
                //记录操作日志
                oprtLog.AddLog(BringType.Exist, "SYS", "SYS0104", ResourceHelper.GetResourceValue("Account", "Account1406"), Status.Normal, string.Empty, string.Empty);
            }
            result = true;

            _restoreSuccess = true;
            _accountNum = accountNum;
            _accountName = accountName;
            _accountVersion = info.VersionNum;
            _accountType = info.Version;

            return result;
        }
        catch (Exception err)
        {
            // The failure is logged and rethrown, and HandleResore turns it into the on-page
            // message.
            UIPLogManager.Log("RestoreDataBase:" + err.Message);
            throw err;
        }
        finally
        {
            // Runs on success and failure alike, releasing the mutex registration for whichever
            // account number the restore ended up using.
            ClearMutexAsClose(MenuCode, accountNum, RequestUrl);
        }

    }
    
    /// <summary>
    /// Runs after each restore. The product line update and adding the account to the default
    /// multi-company class happen only when the account's version equals the current patch version,
    /// while the print additional info is updated for every account.
    /// </summary>
    private void AddMultiCompanyClass(string dsName)
    {
        IBuildInfo buildInfo = ServiceFactory.getService() as IBuildInfo;
        PatchBuildInfo pi = buildInfo.GetPatchBuildInfo();
        
        IAccount accService = ServiceFactory.getService() as IAccount;
        // This local accInfo is the stored account record for the data source, not the page field
        // of the same name.
        AccountStruct accInfo = accService.GetAccountByDSName(dsName);

        if (pi.PatchVersion == accInfo.VersionNum)
        {
            accService.UpdateProductLine(dsName);
            IMultiCompanyClass companySrv = ServiceFactory.getService() as IMultiCompanyClass;
            companySrv.AddToDefaultClass(accInfo.AccountID.ToString(), accInfo.AccountNum.ToString(), accInfo.AccountName, string.Empty);
            UIPLogManager.Log("companySrv.AddToDefaultClass 结束");
        }

        IBack backSrv = ServiceFactory.getService() as IBack;
        backSrv.UpdatePrintAdditionalInfoForNewAcount(dsName);
        UIPLogManager.Log("打印辅助设置结束");
    }

    /// <summary>
    /// Returns extra text that callers append to the success message, or an empty string. The text
    /// is non-empty only on the open-cloud product line, for an account at the current patch
    /// version whose ProductLine option is not "Dec", when the user service reports a rule message.
    /// </summary>
    private string SetUserRule(string dsName)
    {
        string errorMessage = string.Empty;

        bool isOpenCloudProLine = ServerConstants.GetProductlineType() == TPDeployment.ProductLine.OpenCloud;
        if (!isOpenCloudProLine)
        {
            return errorMessage;
        }

        IBuildInfo buildInfo = ServiceFactory.getService() as IBuildInfo;
        PatchBuildInfo pi = buildInfo.GetPatchBuildInfo();

        IAccount accService = ServiceFactory.getService() as IAccount;
        AccountStruct accInfo = accService.GetAccountByDSName(dsName);

        if (pi.PatchVersion == accInfo.VersionNum)
        {
            IAccountOptionService accountService = ServiceFactory.getService() as IAccountOptionService;
            var accountInfo = accountService.GetAccountInfoByName(dsName, "ProductLine");
            string productLine = accountInfo.Value;

            // The "Dec" comparison ignores case, so "DEC" or "dec" also skips the user rule.
            if (!String.IsNullOrWhiteSpace(productLine) && productLine.ToLower() == "Dec".ToLower())
            {
                return errorMessage;
            }

            IUserService iUserService = ServiceFactory.getService() as IUserService;
            var userRuleMessage = iUserService.ApplyBuyingUserRule(accInfo.AccountID.ToString(), string.Empty);   //有规则检测
            if (!string.IsNullOrWhiteSpace(userRuleMessage))
            {
                // The account number is padded to six digits, for example 7 becomes "000007".
                errorMessage = string.Format("账套号：{0}：{1}。", accInfo.AccountNum.ToString().PadLeft(6, '0'), userRuleMessage);
            }
        }

        return errorMessage;
    }

    /// <summary>
    /// Mirrors the posted source choice onto the radios and the three panels. An unrecognised value
    /// leaves the controls as they are.
    /// </summary>
    private void RestoreInitControls()
    {
        string hType = Convert.ToString(Request.Form["hiddenType"]);
        hiddenType.Value = hType;
        switch (hType)
        {
            case "BackupRecordType":
                radioBackupRecord.Checked = true;
                localFileUploadDiv.Style.Add("display", "none");
                backupRecordDiv.Style.Add("display", "block");
                dbServerFileUploadDiv.Style.Add("display", "none");
                break;
            case "LoaclFileType":
                radioLocalFile.Checked = true;
                localFileUploadDiv.Style.Add("display", "block");
                backupRecordDiv.Style.Add("display", "none");
                dbServerFileUploadDiv.Style.Add("display", "none");
                break;
            case "DBServerType":
                radioDBServerFile.Checked = true;
                localFileUploadDiv.Style.Add("display", "none");
                backupRecordDiv.Style.Add("display", "none");
                dbServerFileUploadDiv.Style.Add("display", "block");
                // The server path comes back from the posted hidden field, not from the textbox's
                // own post value.
                dbServerRestorePath.Text = Convert.ToString(Request.Form["uploadFilePathHidden"]);
                break;
        }
    }

    /// <summary>
    /// Works out the target account number and name from the user and controls, runs the restore
    /// for the posted source, and may then create a backup plan. The finally block always releases
    /// the mutex.
    /// </summary>
    private void RestoreAccountChoose()
    {
        try
        {
            // Clearing Label4 first is what lets HandleResore tell whether a message was already
            // written during this request.
            Label4.Text = string.Empty;
            UIPLogManager.Log("开始执行帐套恢复");
            string accountNum = Convert.ToString(Request.Params["name"]);
            string accountName = string.Empty;

            // Account administrators always restore into their own account; only administrators
            // choose between cover and new.
            if (!CurrentUser.IsAdmin)
            {
                accountNum = CurrentUser.AccountNum;
            }
            else
            {
                if (rdoCoverAccount.Checked)
                {
                    try
                    {
                        // The dropdown id is normalised through Int32, for example "007" becomes
                        // "7". A failure here is only logged and leaves the earlier values in
                        // place.
                        accountNum = Convert.ToInt32(ddlAccount.Value).ToString();


                        accountName = ddlAccount.Text;
                        if (accountName.Length > 0)
                        {
                            // With the padded dropdown text the search usually misses: for value
                            // "007" the number is "7", the text "[007] Name" has no "[7]", and
                            // accountName stays "[007] Name".
                            int index = accountName.IndexOf("[" + accountNum + "]");
                            if (index > -1)
                            {
                                accountName = accountName.Substring(index, accountName.Length);
                            }
                        }

                    }
                    catch (Exception er)
                    {
                        UIPLogManager.Log(er.Message);
                        UIPLogManager.Log(er.StackTrace);
                    }
                }
                // New-account choice: number from the code box and name from the name box, cut to
                // 50 characters.
                if (!this.rdoCoverAccount.Checked)
                {
                    accountNum = TxtBoxCode.Text.Trim();
                    if (this.TxtBoxName.Text.Trim().Length > 50)
                    {
                        accountName = this.TxtBoxName.Text.Trim().Substring(0, 50);
                    }
                    else
                    {
                        accountName = this.TxtBoxName.Text.Trim();
                    }

                }
            }

            // Dispatches on the posted source; a value matching none of the three restores
            // nothing.
            if (Convert.ToString(Request.Form["hiddenType"]) == "BackupRecordType")
            {
                RestoreFromServer(accountNum);
            }
            else if (Convert.ToString(Request.Form["hiddenType"]) == "LoaclFileType")
            {
                RestoreFromClientUpFile(accountNum, accountName);
            }
            else if (Convert.ToString(Request.Form["hiddenType"]) == "DBServerType")
            {
                RestoreByDBServerFile(accountNum, accountName);
            }

            // A backup plan is created only after a successful restore whose version equals the
            // current patch version and whose type equals the product's version type, the latter
            // compared case-insensitively.
            IBuildInfo buildInfo = ServiceFactory.getService<IBuildInfo>();
            PatchBuildInfo patchInfo = buildInfo.GetPatchBuildInfo();
            ProductBuildInfo productInfo = buildInfo.GetProductBuildInfo();
            
            if (_restoreSuccess && _accountVersion == patchInfo.PatchVersion && _accountType.ToUpper() == productInfo.VersionType.ToString().ToUpper())
            {
                IAccountService accountService = ServiceFactory.getService<IAccountService>();
                int accountNumInt32 = Convert.ToInt32(_accountNum);
                accountService.AutoCreateBackupPlan(accountNumInt32, _accountName);
            }
        }
        catch (Exception er)
        {
            // Same cleanup as Page_Load: the message is made safe for the single-quoted script
            // string before being written to Label4.
            string errmsg = er.Message;
            errmsg = errmsg.Replace("\r\n", "").Replace(" ", "");
            errmsg = errmsg.Replace("\\", @"\\");
            this.Label4.Text = "<script language='javascript'>HideProcessBar();" + "TalertOnServer('" + errmsg + "',5);" + "</script>";
        }
        finally
        {
            // This is the two-argument Ajax overload. On the page it logs out the dropdown
            // account's registration only when the cover radio is checked.
            ClearMutexAsClose(MenuCode, RequestUrl);
        }

    }

    /// <summary>
    /// Restores a backup that already sits on the database server. For example "D:\Bak\A1.zip"
    /// splits into directory "D:\Bak" and file "A1.zip", and since the name ends in ".zip"
    /// ResoreByBackPath uses it as both source and zip path.
    /// </summary>
    private void RestoreByDBServerFile(string accountNum, string accountName)
    {
        string sourceFilePath = dbServerRestorePath.Text;

        string fullPath = System.IO.Path.GetDirectoryName(sourceFilePath);
        string fileName = System.IO.Path.GetFileName(sourceFilePath);
        var tempFile = Path.GetFullPath(sourceFilePath);

        var info = new BackupFileAdditionalInfo();
        // The info object starts empty so CheckEnvirement reads the file itself. Passing false
        // keeps it from deleting the server's backup file when a check fails.
        var signEnvirement = CheckEnvirement(ref info, tempFile, tempFile.Replace(".zip", ""), accountName, false);
        if (signEnvirement)
        {
            // The restore runs only after every environment check passes; failed checks have
            // already written their message.
            HandleResore(accountNum, accountName, fileName, fullPath);
        }
    }

    /// <summary>
    /// Handles an uploaded zip. With a local database server the file is saved into the account
    /// path and restored from there; with a separate database server it is saved under the
    /// application's Templates folder and streamed to the backup service.
    /// </summary>
    private void RestoreFromClientUpFile(string accountNum, string accountName)
    {
        UIPLogManager.Log("本地文件恢复，开始上传附件");
        AccountManager accManager = new AccountManager();
        int num = 0;
        // num stays 0 when the number is empty or not numeric, and dsName is then looked up for
        // "0".
        if (!string.IsNullOrEmpty(accountNum))
        {
            try
            {
                num = Convert.ToInt32(accountNum);
            }
            catch (Exception er)
            {
                UIPLogManager.Log(er.Message);
                UIPLogManager.Log(er.StackTrace);
            }
        }
        var dsName = accManager.GetDsName(Convert.ToString(num));
        string fileName = localFileUpload.FileName;

        try
        {
            // The uploaded name is passed through GetCleanFileName before any path is built from
            // it; an exception from it propagates.
            fileName = Ufida.T.EAP.Utils.Security.RequestChecker.GetCleanFileName(fileName);
        }
        catch (Exception)
        {
            throw;
        }

        // An empty name means no file was chosen, so the user is asked to choose one.
        if (fileName.Length < 1)
        {
            this.Label4.Text = "<script language='javascript'>"
                + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                + "TalertOnServer('" + choiceRestorationFile + "',5)"
                + "</script>";
            return;
        }

        UIPLogManager.Log("本地文件恢复，附件所在的位置是：" + fileName);

        if (fileName != null && fileName != "")
        {
            // Only ".zip" files are accepted, with an exact, case-sensitive extension match;
            // anything else is reported as unidentified.
            if (Path.GetExtension(fileName) == ".zip")
            {
                StringBuilder strbuild = new StringBuilder(fileName);
                // backupName is the uploaded name with ".zip" removed, for example "A1.zip"
                // becomes "A1".
                var backupName = strbuild.Replace(".zip", string.Empty).ToString();

                BackService.GetPathConfig();
                var path = GetPath();
                // The file time in hex makes the temp name unique. For a file time of 255,
                // tempName is "ff.zip", tempPath is path + "A1ff.zip", backupName becomes "A1ff"
                // and tempFileName "A1ff_ff.zip".
                var tempName = DateTime.Now.ToFileTime().ToString("x") + ".zip";
                var tempPath = path + backupName + tempName;
                backupName = backupName + tempName.Substring(0, tempName.Length - 4);
                string tempFileName = backupName + "_" + tempName;

                bool isLocal = IsLocal();

                // The two branches differ in where the upload is stored, and "location" records
                // which one ran for RestoreFromServer.
                if (isLocal)
                {
                    Session["location"] = "local";
                    this.Session["TempPath"] = string.Empty;
                    UIPLogManager.Log("本地文件恢复，数据库服务器未分离");
                    // Free space on the temp path's drive must cover the upload plus 100 MB
                    // (104,857,600 bytes). A 50 MB upload therefore needs at least 150 MB free.
                    ulong locatDriveLeftSpace = GetDiskLeftSpace(Path.GetPathRoot(tempPath));
                    long uploadFileSpace = localFileUpload.FileContent.Length;
                    if (locatDriveLeftSpace < ((ulong)uploadFileSpace + (100 * 1024 * 1024)))
                    {
                        this.Label4.Text = "<script language='javascript'>"
                                + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                                + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1021") + "',5);"
                                + "</script>";
                        return;
                    }
                    UIPLogManager.Log("本地文件恢复，数据库服务器未分离");
                    try
                    {
                        UIPLogManager.Log("本地文件恢复，保存临时文件：" + tempPath);
                        // A failed save is reported as a missing read/write permission on the temp
                        // path.
                        localFileUpload.SaveAs(tempPath);
                    }
                    catch (Exception)
                    {
                        this.Label4.Text = "<script language='javascript'>HideProcessBar();" + "TalertOnServer('" + "文件上传失败，没有权限，请给" + tempPath + "授读写权限！',5);" + "</script>";
                        return;
                    }
                    UIPLogManager.Log("上传文件结束：" + tempPath + ".zip");
                    // tempFile is the extraction folder that GetBackupFileAdditionalInfo and
                    // RestoreDatabaseForWebCreate work in.
                    string tempFile = Regex.Replace(tempPath, ".zip", string.Empty);
                    string backupPath = path;
                    BackupFileAdditionalInfo info = new BackupFileAdditionalInfo();
                    UIPLogManager.Log("开始缓解检查");
                    // When the checks fail, a non-empty HiddenFileName means CheckEnvirement asked
                    // to confirm an overwrite. The restore state is then parked in Session for the
                    // follow-up postback that Page_Load detects; otherwise the message is already
                    // shown.
                    bool signEnvirement = CheckEnvirement(ref info, tempPath, tempFile, accountName);
                    if (!signEnvirement)
                    {
                        if (!string.IsNullOrEmpty(HiddenFileName.Value))
                        {
                            Session.Add("databaseName", info.DsName);
                            Session.Add("tempFile", tempFile);
                            Session.Add("backName", backupName);
                            Session.Add("accountInfo", info);
                            Session.Add("temNum", num);
                            Session.Add("tempPath", tempPath);
                            Session.Add("IsRestoreAfterRefresh", true);
                            Session.Add("IsNew", RButtNew.Checked);
                        }
                        return;
                    }
                    //判断一下 如果恢复帐套的弹出框没有输入账套名称 则以原账套名
                    if (accountName.Length == 0)
                    {
                        num = Convert.ToInt32(info.AccountNum);
                        accountName = info.AccountName;
                    }
                    try
                    {
                        // Same new-versus-overwrite decision as ResoreByBackPath, tested with num,
                        // which may have been replaced by the backup's number just above.
                        if (RButtNew.Checked && CurrentUser.IsAdmin && !CheckAccountNum(num.ToString()))
                        {
                            if (IsAccountOver())
                            {
                                return;
                            }
                            // The new account gets a fresh id; a typed name replaces the backup's,
                            // and a typed code replaces the number and name together.
                            info.AccountId = Guid.NewGuid();
                            if (accountName.Length > 0)
                            {
                                info.AccountName = accountName;
                            }
                            if (TxtBoxCode.Text.Trim().Length > 0)
                            {
                                info.AccountNum = TxtBoxCode.Text.Trim();
                                if (this.TxtBoxName.Text.Trim().Length > 50)
                                {
                                    info.AccountName = this.TxtBoxName.Text.Trim().Substring(0, 50);
                                }
                                else
                                {
                                    info.AccountName = this.TxtBoxName.Text.Trim();
                                }
                            }
                            try
                            {
                                // ToInt16 limits num to -32768..32767; a failed conversion is only
                                // logged and keeps the previous num.
                                num = Convert.ToInt16(info.AccountNum);
                            }
                            catch (Exception er)
                            {
                                UIPLogManager.Log(er.Message);
                                UIPLogManager.Log(er.StackTrace);
                            }

                            // The account path and a newly generated data source name are set, and
                            // accInfo assigned, before the cloud hook and AfterRestore read them.
                            info.AccountPath = GetPath();
                            string dsname = accManager.GetNewDsName(info.AccountNum);
                            info.DsName = dsname;
                            accInfo = info;
                            UIPLogManager.Log("恢复帐套：开始环境检查" + dsname + ":" + tempFile);

                            try
                            {
                                UIPLogManager.Log("恢复帐套：开始恢复创建2" + dsname + ":" + tempFile);
                                BeforeRestoreDBForCloudApp(dsname);
                                BackService.RestoreDatabaseForWebCreate(dsname, backupPath, tempFile, backupName);
                                AccountServer.CreateAccount(info);
                                BackService.AfterRestoreDatabaseForCreate(info);
                                AccountServer.UpdateAccountStatus(info.DsName, info.VersionNum);
                                AfterRestore();
                                _restoreSuccess = true;
                                _accountNum = info.AccountNum;
                                _accountName = info.AccountName;
                                _accountVersion = info.VersionNum;
                                _accountType = info.Version;
                            }
                            catch (System.Data.SqlClient.SqlException)
                            {
                                File.Delete(tempPath);
                                this.Label4.Text = "<script language='javascript'>" + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');" + "TalertOnServer('" + "恢复失败，数据库版本不兼容，请检查SQL SERVER数据库版本！" + "',5);" + "</script>";
                                return;
                            }
                            catch (PlatformException platformEx)
                            {
                                UIPLogManager.Log("恢复帐套：" + platformEx.StackTrace);
                                if (info.AccountId + string.Empty != String.Empty && dsname + string.Empty != String.Empty)
                                {
                                    AccountServer.DeleteAccountDB(dsname);
                                }
                                File.Delete(tempPath);
                                this.Label4.Text = "<script language='javascript'>"
                                                 + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                                                 + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", platformEx.ErrorCode) + "',5);"
                                                 + "</script>";
                                return;
                            }
                            catch (Exception er)
                            {
                                // Other errors follow the same cleanup, and the unique index name
                                // i_EAP_Account_01 is again turned into "account number already
                                // exists".
                                string errMessage = er.Message;
                                UIPLogManager.Log("恢复帐套：" + er.StackTrace);
                                if (info.AccountId + string.Empty != String.Empty && dsname + string.Empty != String.Empty)
                                {
                                    AccountServer.DeleteAccountDB(dsname);
                                }
                                if (er.Message.Contains("i_EAP_Account_01"))
                                {
                                    errMessage = string.Format("账套号{0}已经存在，请换个账套号。", info.AccountNum);
                                }
                                File.Delete(tempPath);
                                this.Label4.Text = "<script language='javascript'>"
                                    + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                                    + "TalertOnServer('" + errMessage.Replace("\r\n", "").Replace(" ", "").Replace(@"\", @"\\").Replace("'", @"\'") + "',5);"
                                    + "</script>";
                                return;
                            }

                        }
                        else
                        {
                            // Overwrite: the restore goes into the data source looked up from num
                            // at the start of the method, and the account record keyed by num is
                            // updated.
                            UIPLogManager.Log("恢复帐套：开始恢复创建3" + dsName + ":" + tempFile);
                            info.DsName = dsName;
                            accInfo = info;

                            BeforeRestoreDBForCloudApp(dsName);
                            BackService.RestoreDatabaseForWebCreate(dsName, backupPath, tempFile, backupName);
                            AccountServer.UpdateAccount(num.ToString(), info);
                            BackService.AfterRestoreDatabaseForCreate(info);
                            AccountServer.UpdateAccountStatus(info.DsName, info.VersionNum);
                            AfterRestore();

                            _restoreSuccess = true;
                            _accountNum = info.AccountNum;
                            _accountName = info.AccountName;
                            _accountVersion = info.VersionNum;
                            _accountType = info.Version;
                        }
                        // Account administrators' restores are written to the operation log.
                        if (!CurrentUser.IsAdmin)
                        {
                            //记录操作日志
                            oprtLog.AddLog(BringType.Exist, "SYS", "SYS0104", ResourceHelper.GetResourceValue("Account", "Account1406"), Status.Normal, string.Empty, string.Empty);
                        }

                        // The temp zip is deleted once the restore has succeeded, before the
                        // follow-up steps run.
                        File.Delete(tempPath);
                        string strMsg = string.Empty;
                        string limitMes = string.Empty;
                        // User rule text is appended to whichever success message the CSP check
                        // picks.
                        limitMes = SetUserRule(info.DsName) ?? String.Empty;
                        AddMultiCompanyClass(info.DsName);
                        ICSPService cspService = (ICSPService)ServiceFactory.getService();
                        if (cspService.CheckAccountHasOrg(info.DsName))
                        {
                            strMsg = restorationSuccessCsp + limitMes;
                        }
                        else
                        {
                            strMsg = restorationSuccess + limitMes;
                        }

                        // Account administrators are sent to the login page after closing the
                        // alert; administrators close the window through CloseWin(true).
                        if (!CurrentUser.IsAdmin)
                        {
                            this.Label4.Text = "<script language='javascript'>"
                                + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                                + "TalertOnServer('" + strMsg + "',5);"
                                + "closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../login.html');}"
                                + "</script>";
                        }
                        else
                        {
                            this.Label4.Text = "<script language='javascript'>"
                                + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                                + "TalertOnServer('" + strMsg + "',5);"
                                + "clickok=function(){ CloseWin(true); }"
                                + "</script>";
                        }
                    }
                    catch (PlatformException platformEx)
                    {
                        // Outer failures only try to delete the temp zip; a failed delete is
                        // logged and the original error is still reported.
                        UIPLogManager.Log("恢复帐套：" + platformEx.StackTrace);

                        try
                        {
                            if (File.Exists(tempPath))
                            {
                                File.Delete(tempPath);
                            }
                        }
                        catch (Exception err)
                        {
                            UIPLogManager.Log("恢复帐套：" + err.StackTrace);
                        }

                        this.Label4.Text = "<script language='javascript'>"
                             + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                             + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", platformEx.ErrorCode) + "',5);"
                             + "</script>";
                    }
                    catch (Exception er)
                    {
                        UIPLogManager.Log("恢复帐套：" + er.StackTrace);

                        try
                        {
                            if (File.Exists(tempPath))
                            {
                                File.Delete(tempPath);
                            }
                        }
                        catch (Exception exp)
                        {
                            UIPLogManager.Log(exp.Message);
                            UIPLogManager.Log(exp.StackTrace);
                        }

                        this.Label4.Text = "<script language='javascript'>"
                            + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                            + "TalertOnServer('" + er.Message.Replace("'", @"\'") + "',5);"
                            + "</script>";

                    }
                }
                else
                {
                    // Separate database server: the upload is stored on the application server and
                    // streamed, and "location" becomes "remote".
                    Session["location"] = "remote";
                    this.Session["TempPath"] = string.Empty;
                    UIPLogManager.Log("恢复帐套：数据库服务器分离状态");
                    string strMsg = string.Empty;
                    string restoreAccountNum = accountNum;
                    // Typed code and name take priority over the values passed in; the name is
                    // again cut to 50 characters.
                    if (TxtBoxCode.Text.Trim().Length > 0)
                    {
                        restoreAccountNum = TxtBoxCode.Text.Trim();
                    }
                    string restoreAccountName = accountName;
                    if (TxtBoxName.Text.Trim().Length > 0)
                    {
                        if (this.TxtBoxName.Text.Trim().Length > 50)
                        {
                            restoreAccountName = this.TxtBoxName.Text.Trim().Substring(0, 50);
                        }
                        else
                        {
                            restoreAccountName = this.TxtBoxName.Text.Trim();
                        }
                    }

                    try
                    {
                        // The upload goes to the application's Templates folder. Recording the
                        // path in Session["TempPath"] lets UnRegisterPage delete it later if it is
                        // left behind.
                        tempPath = Request.MapPath("~") + "\\Templates\\" + tempFileName;
                        try
                        {
                            localFileUpload.SaveAs(tempPath);
                            this.Session["TempPath"] = tempPath;
                        }
                        catch (Exception ex)
                        {
                            UIPLogManager.Log("恢复帐套：" + ex.StackTrace);
                            this.Label4.Text = "<script language='javascript'>"
                                + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                                + "TalertOnServer('" + ex.Message.Replace("'", @"\'") + "',5);"
                                + "</script>";
                            return;
                        }
                        string tempFile = Regex.Replace(tempPath, ".zip", string.Empty);
                        // The info is read here first, so CheckEnvirement skips its own read
                        // whenever this yields a number or name.
                        BackupFileAdditionalInfo info = accountUpdate.GetLocalBackupFileAdditionalInfo(tempPath, tempFile + "\\");
                        if (!CheckEnvirement(ref info, tempPath, tempFile, accountName))
                        {
                            if (!string.IsNullOrEmpty(HiddenFileName.Value))
                            {
                                Session.Add("databaseName", info.DsName);
                                Session.Add("tempFile", tempFile);
                                Session.Add("backName", tempFileName);
                                Session.Add("accountInfo", info);
                                Session.Add("temNum", num);
                                Session.Add("tempPath", tempPath);
                                Session.Add("IsRestoreAfterRefresh", true);
                                Session.Add("IsNew", RButtNew.Checked);
                            }
                            return;
                        }
                        // With no name given, the backup's own number and name are used for the
                        // new data source name and the streamed restore.
                        if (restoreAccountName.Length == 0)
                        {
                            restoreAccountNum = info.AccountNum;
                            restoreAccountName = info.AccountName;
                        }
                        string dsname = accManager.GetNewDsName(restoreAccountNum);
                        info.DsName = dsname;
                        accInfo = info;
                        using (Stream backFileStream = new FileStream(tempPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                        {
                            UIPLogManager.Log("开始恢复帐套：BackService.RestoreDatabaseForCreate");
                            BeforeRestoreDBForCloudApp(dsname);
                            // The new-account flag passed to the service is the state of RButtNew.
                            BackService.RestoreDatabaseForCreate(dsname, backFileStream, tempFileName, restoreAccountNum, restoreAccountName, RButtNew.Checked);
                            backFileStream.Flush();
                        }
                        BackService.AfterRestoreDatabaseForCreate(info);
                        AccountServer.UpdateAccountStatus(info.DsName, info.VersionNum);
                        File.Delete(tempPath);
                        string limitMes = SetUserRule(info.DsName) ?? String.Empty;
                        AddMultiCompanyClass(info.DsName);
                        AfterRestore();
                        ICSPService cspService = (ICSPService)ServiceFactory.getService();
                        if (cspService.CheckAccountHasOrg(info.DsName))
                        {
                            strMsg = restorationSuccessCsp + limitMes;
                        }
                        else
                        {
                            strMsg = restorationSuccess + limitMes;
                        }
                        _restoreSuccess = true;
                        _accountNum = info.AccountNum;
                        _accountName = info.AccountName;
                        _accountVersion = info.VersionNum;
                        _accountType = info.Version;
                    }
                    catch (Exception ex)
                    {
                        UIPLogManager.Log("开始恢复帐套：" + ex.StackTrace);
                        this.Label4.Text = "<script language='javascript'>"
                            + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                            + "TalertOnServer('" + ex.Message.Replace("'", @"\'") + "',5);"
                            + "</script>";
                        return;
                    }

                    if (!CurrentUser.IsAdmin)
                    {
                        // Success messages are shown only after the whole remote restore block has
                        // completed without an exception.
                        this.Label4.Text = "<script language='javascript'>"
                            + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                            + "TalertOnServer('" + strMsg + "',5);"
                            + "closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../Login.html');}"
                            + "</script>";
                    }
                    else
                    {
                        this.Label4.Text = "<script language='javascript'>"
                            + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                            + "TalertOnServer('" + strMsg + "',5);"
                            + "clickok=function(){ CloseWin(true); }"
                            + "</script>";
                    }
                }
            }
            else
            {
                // Reached for uploads that are not ".zip" files.
                this.Label4.Text = "<script language='javascript'>" + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');" + "TalertOnServer('" + noIdentifyFailed + "',5);" + "</script>";
            }
        }
        else
        {
            this.Label4.Text = "<script language='javascript'>" + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');" + "TalertOnServer('" + noIdentifyFailed + "',5);" + "</script>";
        }
    }

    /// <summary>
    /// Finishes an overwrite that the user confirmed after CheckEnvirement parked the upload in
    /// Session. It restores either from the extracted folder, on a local server, or by streaming
    /// the zip, on a separate server.
    /// </summary>
    private void RestoreByRecoverTheSameNameAccount()
    {
        try
        {
            // A missing session entry throws here and ends in the catch block, which reports the
            // error and clears the parked keys.
            string dataBaseRelated = Session["databaseName"].ToString();
            string sourcePath = Session["tempFile"].ToString();
            string backName = Session["backName"].ToString();
            BackupFileAdditionalInfo info = Session["accountInfo"] as BackupFileAdditionalInfo;
            int num = Convert.ToInt32(Session["temNum"].ToString());
            string tempPath = Session["tempPath"].ToString();
            // A missing IsNew entry counts as false, so the existing account's data source name is
            // used.
            bool isNew = Session["IsNew"] == null ? false : Convert.ToBoolean(Session["IsNew"].ToString());
            AccountManager accManager = new AccountManager();
            // A new account gets a freshly generated data source name; otherwise the name is
            // looked up from the backup's account number.
            if (isNew)
            {
                dataBaseRelated = accManager.GetNewDsName(info.AccountNum);
            }
            else
            {
                dataBaseRelated = accManager.GetDsName(info.AccountNum);
            }
            // Both info and accInfo receive the resolved name, because AfterRestore and the cloud
            // hooks read accInfo.DsName.
            if (accInfo != null)
            {
                info.DsName = dataBaseRelated;
                accInfo.DsName = dataBaseRelated;
            }

            UIPLogManager.Log("恢复帐套：开始恢复创建1" + dataBaseRelated + ":" + sourcePath);
            bool isLocal = IsLocal();
            // On a local server the restore reads the already extracted folder without deleting it
            // first, then updates the account record.
            if (isLocal)
            {
                BeforeRestoreDBForCloudApp(dataBaseRelated);
                BackService.RestoreDatabaseWithoutDel(dataBaseRelated, sourcePath, backName);
                AccountServer.UpdateAccount(info.AccountNum, info);
            }
            else
            {
                // On a separate server the zip is streamed and the account status is set to the
                // backup's version.
                using (Stream backFile = new FileStream(tempPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                {
                    UIPLogManager.Log("开始恢复帐套：BackService.RestoreDatabaseForCreate");
                    BeforeRestoreDBForCloudApp(dataBaseRelated);
                    BackService.RestoreDatabaseForCreate(dataBaseRelated, backFile, backName, info.AccountNum, info.AccountName, isNew);
                    backFile.Flush();
                }
                BackService.AfterRestoreDatabaseForCreate(info);
                AccountServer.UpdateAccountStatus(dataBaseRelated, info.VersionNum);

            }
            // The temp zip is removed once either branch has finished.
            File.Delete(tempPath);

            // Here AfterRestore runs before SetUserRule and AddMultiCompanyClass, which read the
            // account by info.DsName.
            AfterRestore();
            string strMsg = string.Empty;
            string limitMes = SetUserRule(info.DsName) ?? String.Empty;
            AddMultiCompanyClass(info.DsName);

            ICSPService cspService = (ICSPService)ServiceFactory.getService();
            if (cspService.CheckAccountHasOrg(dataBaseRelated))
            {
                strMsg = restorationSuccessCsp + limitMes;
            }
            else
            {
                strMsg = restorationSuccess + limitMes;
            }
            if (!CurrentUser.IsAdmin)
            {
                this.Label4.Text = "<script language='javascript'>"
                    + "HideProcessBar('" + info.AccountName + "');"
                    + "TalertOnServer('" + strMsg + "',5);"
                    + "closeTalert=function(){RestoreChoose.UnRegisterPage();window.parent.location.replace('../../login.html');}"
                    + "</script>";
            }
            else
            {
                this.Label4.Text = "<script language='javascript'>"
                    + "HideProcessBar('" + info.AccountName + "');"
                    + "TalertOnServer('" + strMsg + "',5);"
                    + "clickok=function(){ CloseWin(true); }"
                    + "</script>";
            }
        }
        catch (Exception ex)
        {
            // Failures log, try to delete the parked temp zip, report the cleaned message, and
            // drop all parked session keys through ClearSession.
            UIPLogManager.Log(ex.Message);
            UIPLogManager.Log(ex.StackTrace);
            try
            {
                File.Delete(Convert.ToString(Session["tempPath"]));
            }
            catch (Exception er)
            {
                UIPLogManager.Log(er.Message);
            }
            this.Label4.Text = "<script language='javascript'>HideProcessBar();" + "TalertOnServer('" + ex.Message.Replace("\r\n", "").Replace(" ", "").Replace(@"\", @"\\").Replace("'", @"\'") + "',5);" + "</script>";
            ClearSession();
            return;
        }

    }

    /// <summary>
    /// Returns true only when the backup may be restored by this user. Each false return writes a
    /// message to Label4. Most also delete the temp zip (only when isDeleteBackupFile is true) and
    /// the extraction folder. The overwrite confirmation is also a false return, with
    /// HiddenFileName set.
    /// </summary>
    private bool CheckEnvirement(ref BackupFileAdditionalInfo accountInfo, string tempPath, string tempFile, string accountName, bool isDeleteBackupFile = true)
    {
        try
        {
            // Info is read from the backup only when both number and name are null, as in an info
            // object with nothing set. Info the caller already read is kept.
            if (accountInfo.AccountNum == null && accountInfo.AccountName == null)
            {
                accountInfo = accountUpdate.GetBackupFileAdditionalInfo(tempPath, tempFile + @"\");
            }

            // A null info means the file is not a recognised backup, and the message comes from
            // resource Account1443.
            if (accountInfo == null)
            {
                throw new Exception(ResourceHelper.GetResourceValue("Account", "Account1443"));
            }
            //公有云时需要后台检查
            bool isOpenCloudProLine = ServerConstants.GetProductlineType() == TPDeployment.ProductLine.OpenCloud;
            // Open-cloud product line: only backups with OpenCloudAppState 1 are allowed.
            if (isOpenCloudProLine && accountInfo.OpenCloudAppState != 1)
            {
                throw new Exception(ResourceHelper.GetResourceValue("Account", "NoDedicatedRestore"));
            }
        }
        catch (PlatformException platformEx)
        {
            try
            {
                // Cleanup in the failure handlers deletes the zip only when allowed, and always
                // removes the extraction folder when it exists; cleanup errors are only logged.
                if (isDeleteBackupFile && File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                if (Directory.Exists(tempFile))
                {
                    Directory.Delete(tempFile, true);
                }
            }
            catch (Exception er)
            {
                UIPLogManager.Log(er.Message);
                UIPLogManager.Log(er.StackTrace);
            }
            this.Label4.Text = "<script language='javascript'>"
                    + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                    + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", platformEx.ErrorCode) + "',5);"
                    + "</script>";

            return false;
        }
        catch (Exception er)
        {
            try
            {
                if (isDeleteBackupFile && File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                if (Directory.Exists(tempFile))
                {
                    Directory.Delete(tempFile, true);
                }
            }
            catch (Exception exp)
            {
                UIPLogManager.Log(exp.Message);
                UIPLogManager.Log(exp.StackTrace);
            }
            this.Label4.Text = "<script language='javascript'>"
                + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                + "TalertOnServer('" + er.Message.Replace("\r\n", "").Replace(" ", "").Replace(@"\", @"\\").Replace("'", @"\'") + "',5);"
                + "</script>";
            return false;
        }

        //验证是否允许版本间相互恢复
        bool isCanRestoreVersion = false;
        // The product policy decides whether a backup of one version type may be restored under
        // the user's version type.
        IProductPolicy productBiz = ServiceFactory.getService() as IProductPolicy;
        try
        {
            // If the backup's Version text does not parse as a VersionTypeEnum name, the failure
            // is logged and the restore is refused as incompatible.
            Ufida.T.EAP.DataStruct.Context.VersionTypeEnum vte = (VersionTypeEnum)Enum.Parse(typeof(Ufida.T.EAP.DataStruct.Context.VersionTypeEnum), accountInfo.Version);
            isCanRestoreVersion = productBiz.CanRestore(vte, CurrentUser.VersionType);
        }
        catch (Exception era)
        {
            UIPLogManager.Log(era.Message);
            UIPLogManager.Log(era.StackTrace);
        }
        // An incompatible version type ends with resource message Account1444.
        if (!isCanRestoreVersion)
        {
            try
            {
                if (isDeleteBackupFile && File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                if (Directory.Exists(tempFile))
                {
                    Directory.Delete(tempFile, true);
                }
            }
            catch (Exception er)
            {
                UIPLogManager.Log(er.Message);
                UIPLogManager.Log(er.StackTrace);
            }
            this.Label4.Text = "<script language='javascript'>"
                + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1444") + "',5);"
                + "</script>";
            return false;
        }

        // A backup whose version string compares greater than the current patch version is
        // refused. For example "2" against "1" compares positive and is rejected with the version
        // shown in the message.
        if (string.Compare(accountInfo.VersionNum, AccountManager.GetPatchVersionNum()) > 0)
        {
            this.Label4.Text = "<script language='javascript'>"
                + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                + "TalertOnServer('" + string.Format(ResourceHelper.GetResourceValue("Account", "Account14531"), accountInfo.VersionNum) + "',5);"
                + "</script>";
            return false;
        }

        // Account administrators may only restore a backup of their own account: the number,
        // account type and data source name must all match the current user.
        if (!CurrentUser.IsAdmin)
        {

            try
            {
                if (accountInfo != null)
                {
                    // The empty block is the matching case, which lets the check continue.
                    if (CurrentUser.AccountNum == accountInfo.AccountNum
                        && CurrentUser.AccountType == accountInfo.AccountType
                        && CurrentUser.DataSource == accountInfo.DsName)
                    {

                    }
                    else
                    {
                        try
                        {
                            if (isDeleteBackupFile && File.Exists(tempPath))
                            {
                                File.Delete(tempPath);
                            }
                            if (Directory.Exists(tempFile))
                            {
                                Directory.Delete(tempFile, true);
                            }
                        }
                        catch (Exception er)
                        {
                            UIPLogManager.Log(er.Message);
                            UIPLogManager.Log(er.StackTrace);
                        }
                        this.Label4.Text = "<script language='javascript'>"
                            + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                            + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1445") + "',5);"
                            + "</script>";
                        return false;
                    }

                }
                else
                {

                    // A null info at this point only deletes the zip; the extraction folder is
                    // left in place.
                    try
                    {
                        if (isDeleteBackupFile && File.Exists(tempPath))
                        {
                            File.Delete(tempPath);
                        }
                    }
                    catch (Exception er)
                    {
                        UIPLogManager.Log(er.Message);
                        UIPLogManager.Log(er.StackTrace);
                    }
                    this.Label4.Text = "<script language='javascript'>"
                        + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                        + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1445") + "',5);"
                        + "</script>";
                    return false;
                }
            }
            catch
            {
                try
                {
                    if (isDeleteBackupFile && File.Exists(tempPath))
                    {
                        File.Delete(tempPath);
                    }
                }
                catch (Exception er)
                {
                    UIPLogManager.Log(er.Message);
                    UIPLogManager.Log(er.StackTrace);
                }
                this.Label4.Text = "<script language='javascript'>"
                    + "HideProcessBar('" + accountName.Replace("'", @"\'") + "');"
                    + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1445") + "',5);"
                    + "</script>";
                return false;
            }
        }

        // accInfo is assigned only after every check has passed, so later steps see validated
        // info.
        this.accInfo = accountInfo;

        //帐套id相同,管理员恢复覆盖原帐套
        if (RButtNew.Checked && CurrentUser.IsAdmin && string.IsNullOrEmpty(TxtBoxCode.Text) && AccountServer.CheckIfExistAccount(accountInfo.AccountNum))
        {
            // HiddenFileName takes the temp path so the caller parks the restore state. The OK
            // handler shows the progress bar and calls the client RestoreAccount with the backup's
            // number and name, while cancel clears the parked state through the Ajax ClearSession.
            HiddenFileName.Value = tempPath;
            this.Label4.Text = "<script language='javascript'>"
                    + "HideProcessBar('" + accountInfo.AccountNum + "');"
                    + "TalertOnServer('" + ResourceHelper.GetResourceValue("Account", "Account1458") + "',1);"
                        + "clickok=function(){    var div = document.getElementById('ProcessBar');div.style.display = '';div.style.visibility = 'visible';RestoreAccount('" + accountInfo.AccountNum + "','" + accountInfo.AccountName + "')};"
            + "clickcancel=function(){ RestoreChoose.ClearSession(); return false;};"
                    + "</script>";

            int localFileControlCount = localFileUpload.Controls.Count;
            return false;
        }

        return true;
    }

    /// <summary>
    /// Removes the eight parked restore keys when present; the client calls it when the user
    /// cancels the overwrite, and RestoreByRecoverTheSameNameAccount calls it on failure.
    /// </summary>
    [AjaxPro.AjaxMethodAttribute()]
    public void ClearSession()
    {
        if (Session["databaseName"] != null)
            Session.Remove("databaseName");
        if (Session["tempFile"] != null)
            Session.Remove("tempFile");
        if (Session["backName"] != null)
            Session.Remove("backName");
        if (Session["accountInfo"] != null)
            Session.Remove("accountInfo");
        if (Session["temNum"] != null)
            Session.Remove("temNum");
        if (Session["tempPath"] != null)
            Session.Remove("tempPath");
        if (Session["IsRestoreAfterRefresh"] != null)
            Session.Remove("IsRestoreAfterRefresh");
        if (Session["IsNew"] != null)
            Session.Remove("IsNew");

    }

    /// <summary>
    /// Pads the number to three digits like LoadAccounts, for example "7" becomes "007". The first
    /// item with that id becomes the selection, and nothing changes when no item matches or the
    /// list is null.
    /// </summary>
    private void SelectItem(string accountNum)
    {
        if (this.ddlAccount.EnumItems == null) return;
        accountNum = accountNum.PadLeft(3, '0');
        foreach (var enumItem in this.ddlAccount.EnumItems)
        {
            if (enumItem.Id == accountNum)
            {
                this.ddlAccount.Value = enumItem.Id;
                this.ddlAccount.Text = enumItem.Name;
                break;
            }
        }
    }

    /// <summary>
    /// Looks up free space through the WMI Win32_LogicalDisk class. A disk matches when the
    /// lowercased path root contains its lowercased name, for example "c:\" contains "c:".
    /// </summary>
    private ulong GetDiskLeftSpace(string pathRoot)
    {
        string name = pathRoot.ToLower();
        ulong diskLeftSpace = 0;
        ManagementClass diskClass = new ManagementClass("Win32_LogicalDisk");
        ManagementObjectCollection disks = diskClass.GetInstances();
        foreach (ManagementObject disk in disks)
        {
            if (disk["Name"] != null && name.Contains(disk["Name"].ToString().ToLower()))
            {
                diskLeftSpace = (ulong)disk["FreeSpace"];
                break;
            }
        }
        // Returns 0 when no disk matches, so the space checks in callers then fail.
        return diskLeftSpace;
    }

    /// <summary>
    /// Returns the system folder path; CheckSysDiskSpace takes its drive root.
    /// </summary>
    private string GetSysDisk()
    {
        return Environment.GetFolderPath(Environment.SpecialFolder.System);
    }

    #endregion


    /// <summary>
    /// The backup service's config decides the folder restored databases go to. A non-local first
    /// row gives the data path of the configured remote database server; an empty table or a local
    /// server gives AccountManager.GPath.
    /// </summary>
    private string GetPath()
    {
        DataTable dt = new DataTable();
        dt = BackService.GetConfigTable();
        bool isLocal = true;
        if (dt.Rows.Count > 0)
        {
            isLocal = Convert.ToBoolean(dt.Rows[0]["IsLocal"]);
            if (!isLocal)
            {
                IAccount accountService = ServiceFactory.getService() as IAccount;
                string server = Convert.ToString(dt.Rows[0]["DatabaseServer"]);
                string remoteDataPath = accountService.GetRemoteDBDataPath(server);
                return remoteDataPath;
            }
        }
        return AccountManager.GPath;
    }

    /// <summary>
    /// Returns true when the account count is excessive, and writes resource message Account1476 to
    /// Label4 so callers can simply stop.
    /// </summary>
    private bool IsAccountOver()
    {
        var service = ServiceFactory.getService() as IAccountService;
        var isExcessive = service.IsAccountExcessive(false);
        if (isExcessive)
        {
            var message = ResourceHelper.GetResourceValue("Account", "Account1476");
            UIPLogManager.Log(message);
            this.Label4.Text = "<script language='javascript'>" + "HideProcessBar();" + "TalertOnServer('" + message + "',5);" + "</script>";
        }
        return isExcessive;
    }

    /// <summary>
    /// Ajax check used before restoring. It always returns true for a separate database server; on
    /// a local server the system drive needs at least 100 MB (104,857,600 bytes) free.
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public bool CheckSysDiskSpace()
    {
        string SysDisk = GetSysDisk();
        bool isLocal = IsLocal();

        if (isLocal)
        {
            ulong locatDs = GetDiskLeftSpace(Path.GetPathRoot(SysDisk));
            if (locatDs < (100 * 1024 * 1024))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Ends the account administrator's session after a restore, called from the generated
    /// closeTalert handler. Any exception makes it return false after logging.
    /// </summary>
    [AjaxPro.AjaxMethod(AjaxPro.HttpSessionStateRequirement.ReadWrite)]
    public bool UnRegisterPage()
    {
        bool result = true;
        try
        {
            IMutex impl = (IMutex)ServiceFactory.getService();
            var sessionId = Session.SessionID;
            UserOnlineStatusHelp.DeleteUserOnlineInfBySessionId(sessionId);
            //清除未退出运行中的函数登记
            impl.ClearApplyAsUser();
            //清空皮肤，不存在时可能会抛异常
            this.Session["Skin"] = null;
            ILogin logView = (ILogin)ServiceFactory.getService();
            logView.UnRegister();
            // TempPath is read before Session.Clear wipes it, so a leftover upload and its
            // extraction folder can still be deleted afterwards.
            object tempPathValue = Session["TempPath"];
            FormsAuthentication.SignOut();
            Session.Clear();
            if (tempPathValue != null)
            {
                string tempPath = tempPathValue.ToString();
                if (File.Exists(tempPath))
                {
                    File.Delete(tempPath);
                }
                string tempFile = Regex.Replace(tempPath, ".zip", string.Empty);
                if (Directory.Exists(tempFile))
                {
                    Directory.Delete(tempFile, true);//客户环境检查后，需要删除临时的3个文件
                }
            }
        }
        catch (Exception ex)
        {
            result = false;
            UIPLogManager.Log(ex.Message);
            UIPLogManager.Log(ex.StackTrace);
        }
        return result;
    }


    /// <summary>
    /// Ajax delete for a grid row, guarded by the same permission check as Page_Load; a failed
    /// delete returns false after logging.
    /// </summary>
    [AjaxPro.AjaxMethod]
    public bool DeleteBackUp(string backPath, string accountName, string backName)
    {
        if (CurrentUser.IsAccountAdmin == false && CurrentUser.IsAdmin == false)
        {
            throw new PermissionException("您没有权限访问此接口！");
        }
        try
        {
            BackService.DeleteBackup(backPath, accountName, backName);
            return true;
        }
        catch (Exception ex)
        {
            UIPLogManager.Log(ex.Message);
            UIPLogManager.Log(ex.StackTrace);
            return false;
        }
    }

    /// <summary>
    /// Returns the backup's account number when an account with that number already exists,
    /// otherwise null. Unlike ResoreByBackPath it always appends ".zip", so "D:\Bak" with "A1"
    /// reads "D:\Bak\A1.zip".
    /// </summary>
    [AjaxPro.AjaxMethod]
    public string CheckAccount(string backPath, string fileName)
    {
        string sourcePath = (backPath.EndsWith(@"\") ? backPath : backPath + @"\") + fileName;
        string tempPath = sourcePath + ".zip";

        BackupFileAdditionalInfo info = accountUpdate.GetBackupFileAdditionalInfo(tempPath, sourcePath + @"\");
        if (info == null)
        {
            throw new Exception(ResourceHelper.GetResourceValue("Account", "Account1443"));
        }

        if (AccountServer.CheckIfExistAccount(info.AccountNum))
        {
            return info.AccountNum;
        }
        return null;

    }

    /// <summary>
    /// Also used on the server: a false result is one of the conditions for the new-account branch.
    /// </summary>
    [AjaxPro.AjaxMethod]
    public bool CheckAccountNum(string accountNum)
    {
        return AccountServer.CheckIfExistAccount(accountNum);
    }

    /// <summary>
    /// Ajax overload called on unload and from RestoreAccountChoose. When the cover radio exists
    /// and is checked, the dropdown account's registration is logged out. When the control is null,
    /// the menu-level registration is logged out. Errors return false.
    /// </summary>
    [AjaxPro.AjaxMethod]
    public bool ClearMutexAsClose(string mnuCode, string requestUrl)
    {
        bool result = true;
        try
        {
            IMutex impl = (IMutex)ServiceFactory.getService();
            //由于IE 8.0的onUnLoad方法不被执行，所以直接返回bool
            var url = curMutexUrl;

            if (rdoCoverAccount != null)
            {
                if (rdoCoverAccount.Checked)
                {
                    impl.LogoutFunction(url, ddlAccount.Value, mnuCode);
                }
            }
            else
            {
                impl.LogoutFunction(url, mnuCode);
            }
        }
        catch
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Releases the registration for one account number; ResoreByBackPath calls it in its finally
    /// block. Errors are swallowed and return false.
    /// </summary>
    public bool ClearMutexAsClose(string mnuCode, string accNum, string requestUrl)
    {
        bool result = true;
        try
        {
            IMutex impl = (IMutex)ServiceFactory.getService();
            impl.LogoutFunction(curMutexUrl, accNum, mnuCode);
        }
        catch
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Ajax mutex claim. It returns "" on success, the MutexException's MutexMessage for a lock
    /// conflict, or any other exception's message.
    /// </summary>
    [AjaxPro.AjaxMethod]
    public string CheckMutex(string url, string accNum, string functionTag)
    {
        IMutex impl = ServiceFactory.getService() as IMutex;
        try
        {
            try
            {
                // The number is normalised through Int16, for example "007" becomes "7", so
                // registrations match regardless of padding; a failed conversion keeps the text as
                // given.
                accNum = Convert.ToInt16(accNum).ToString();
            }
            catch (Exception er)
            {
                UIPLogManager.Log(er.Message);
                UIPLogManager.Log(er.StackTrace);
            }

            //如果帐套恢复，则判断其他功能是否申请了单据锁，进行检查
            //注册申请函数功能！        添加了恢复单据功能时判断帐套是否有用，有用不让备份
            if (string.Compare(functionTag, MenuCode, StringComparison.CurrentCultureIgnoreCase) == 0)
            {
                // Only for this page's own function code, compared ignoring case, does the service
                // check other users' functions on the account before registering.
                impl.CheckUserFunction(accNum);

            }
            // Registration always uses the fixed mutex key, whatever url the client passed.
            impl.RegisterFunction(curMutexUrl, accNum, functionTag);
        }
        catch (MutexException ex)
        {
            return ex.MutexMessage;
        }
        catch (Exception ex)
        {
            return ex.Message;
        }

        return "";

    }

    [AjaxPro.AjaxMethod]
    public void LogOutFunction(string url, string accNum, string functionTag)
    {
        IMutex impl = ServiceFactory.getService() as IMutex;
        if (impl != null)
        {
            try
            {
                accNum = Convert.ToInt16(accNum).ToString();
            }
            catch (Exception er)
            {
                UIPLogManager.Log(er.Message);
                UIPLogManager.Log(er.StackTrace);
            }
            // Logs out under the fixed mutex key with the normalised number, for example "007"
            // becomes "7".
            impl.LogoutFunction(curMutexUrl, accNum, functionTag);
        }
    }

    /// <summary>
    /// [重要描述]检查备份文件有效性
    /// </summary>
    [AjaxPro.AjaxMethod]
    public int CheckFileIsValidate(string serverFilePath)
    {
        // Returns the version update service's validity code for the server-side file unchanged.
        IVersionUpdate version = (IVersionUpdate)ServiceFactory.getService();
        return version.CheckFileIsValidate(serverFilePath);
    }

    

    #region  运行帐套恢复后置操作
    /// <summary>
    /// 运行帐套恢复后置操作
    /// </summary>
    private void AfterRestore()
    {
        // DsName is read from accInfo before the null check below, so every restore path must
        // assign accInfo first. Failures in the app-store and cloud hooks are only logged and do
        // not undo the restore.
        string DSName = this.accInfo.DsName;
        IOperationLogService operationLogService = ServiceFactory.getService() as IOperationLogService;
        operationLogService.ResetLogBakPathAuto(DSName);

        IAppStoreService appService = ServiceFactory.getService() as IAppStoreService;
        try
        {
            if (accInfo == null || string.IsNullOrEmpty(DSName))
            {
                UIPLogManager.Log("恢复帐套：恢复账套后置操作出错 AccountName为空");
                return;
            }
            appService.AfterRecoveryAccount(DSName);
            UIPLogManager.Log("恢复帐套：恢复账套后置操作 AccountName:" + accInfo.AccountName);

            AfterRestoreDBForCloudApp(DSName);
        }
        catch (Exception ex)
        {
            UIPLogManager.Log("恢复帐套：恢复账套后置操作失败 AccountName:" + accInfo.AccountName + "\r\n" + ex.Message);
        }

        // For account administrators, who are logged into the restored account, menu counts, the
        // session's OpenCloudAppState, cached vouchers, account options and privilege caches are
        // reset so they reflect the restored data.
        UserInfo currentUser = CurrentUser;
        if (!currentUser.IsAdmin)
        {
            //还原菜单、功能打开数
            Ufida.T.EAP.WebController.AjaxEnumService.Refresh();

            //还原账套打开状态
            currentUser.OpenCloudAppState = 0;
            //更新SESSION变量
            IAccount acc = ServiceFactory.getService() as IAccount;
            acc.SetSession(currentUser);
            //还原当前缓存的所有单据
            Ufida.T.EAP.WebController.VoucherHelper.Refresh();
            IAccountOptionService account = ServiceFactory.getService() as IAccountOptionService;
            account.ClearAccountInfoCache(accInfo.DsName);
            IPrivilegeCacheService privilegeService = ServiceFactory.getService() as IPrivilegeCacheService;
            privilegeService.ClearPrivilegeCache(accInfo.DsName);
        }
    }

    /// <summary>
    /// The cloud pre-restore hook runs only when overwriting, meaning the cover radio is visible
    /// and checked, or when neither radio is visible. It uses accInfo.DsName rather than its
    /// argument, and failures are only logged.
    /// </summary>
    private void BeforeRestoreDBForCloudApp(string dataSource)
    {
        //只有帐套覆盖录入的情况下做数据处理
        if ((rdoCoverAccount.Visible && rdoCoverAccount.Checked) || (!rdoCoverAccount.Visible && !RButtNew.Visible))
        {
            var ser = ServiceFactory.getService() as Chanjet.TP.EAP.Cloud.Interface.ICloudAppService;
            try
            {
                ser.BeforeRestoreAccount(accInfo.DsName);
            }
            catch (Exception er)
            {
                UIPLogManager.Log(er.Message);
            }
        }
    }

    /// <summary>
    /// Runs the cloud post-restore hook for accInfo.DsName; a failure is logged and does not stop
    /// AfterRestore.
    /// </summary>
    private void AfterRestoreDBForCloudApp(string dataSource)
    {
        Chanjet.TP.EAP.Cloud.Interface.ICloudAppService ser = ServiceFactory.getService() as Chanjet.TP.EAP.Cloud.Interface.ICloudAppService;
        try
        {
            ser.AfterRestoreAccount(accInfo.DsName);
        }
        catch (Exception er)
        {
            UIPLogManager.Log(er.Message);
        }
    }

    #endregion
}
