/*
 * Backs the message-center settings page. It loads the stored email, SMS and host-address settings
 * into the form, and exposes AjaxPro methods that the page script calls to save, delete or test
 * each group. Each Ajax method builds a settings object from its arguments and passes it to the
 * message-center service resolved once per page instance. It returns an empty string on success,
 * or a message text for the browser to show. Saving and deleting first pass CheckEditAuth, and
 * each page load ends with SetControlState, which disables inputs for users without the Edit right
 * on SYS2530. SMS handling branches on whether the channel name is "lanmeria", and each branch
 * turns the service's raw result string into a resource message.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.EAP.UIP.Base;
using System.Text.RegularExpressions;
using AjaxPro;
using System.Data.SqlClient;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Privilege.Interface;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.SM.CommonInterface;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.UIP.Base.ExceptionHandler;


    /// <summary>
    /// 消息中心设置页面
    /// </summary>
[AjaxNamespace("MessageSetting")]
public class MessageCenter_MessageSetting : BasePage, System.Web.SessionState.IRequiresSessionState
{
    protected HtmlHead Head1;
    protected HtmlInputRadioButton radio_huaxin;
    protected HtmlInputRadioButton radio_lanmeria;
    protected TextBox huaxin_txtEnterpriseId;
    protected TextBox huaxin_txtSmsLoginName;
    protected TextBox huaxin_txtSmsLoginPwd;
    protected TextBox huaxin_txtSmsPhoneNumber;
    protected TextBox huaxin_txtCompanyName;
    protected TextBox lanmeria_txtSmsLoginName;
    protected TextBox lanmeria_txtSmsLoginPwd;
    protected TextBox lanmeria_txtSmsPhoneNumber;
    protected TextBox lanmeria_txtCompanyName;
    protected HtmlInputRadioButton radioMarketing;
    protected HtmlInputRadioButton radioIndustry;
    protected Button btnSmsAccCheck;
    protected Button btnSmsConneCheck;
    protected Button btnSmsConsHistoryCheck;
    protected Button btnSmsGetAccBalance;
    protected CheckBox chkSendEmailTosForOneorMore;
    protected HtmlInputText txtSendServer;
    protected HtmlInputText txtSmtpPort;
    protected HtmlInputText txtSenderAddress;
    protected HtmlInputText txtReceiveEmail;
    protected TextBox txtSenderPassword;
    protected TextBox txtEmailPassword;
    protected CheckBox cbIsSenderSSL;
    protected Button btnEmailConnection;
    protected HtmlGenericControl divEmail;
    protected CheckBox chkFixIP;
    protected CheckBox chkDynDomainName;
    protected TextBox txtDomainName;
    protected HtmlGenericControl divHostSetting;
    protected Button btnSave;
    protected Button btnClear;
    protected Button btnExit;
    protected Ufida.T.EAP.WebControls.Calculator Calculator1;
    protected HiddenField hfSmshuaxin;
    protected HiddenField hfSmslanmeria;
    protected HiddenField hfSelectDiv;
    protected HtmlForm form1;

    private string _themes = String.Empty;
    /// <summary>
    /// Resolved once when the page object is constructed and shared by InitData and every Ajax
    /// method. The as cast yields null if the returned service does not implement
    /// IMessageCenterService, and every call through the field would then throw.
    /// </summary>
    private IMessageCenterService messageCenterService = ServiceFactory.getService() as IMessageCenterService;

    protected string senderPassword = string.Empty;
    /// <summary>
    /// Starts as "1", but Page_Load overwrites it on every request with the "_currentShowIndex"
    /// value read through HttpGetter with the Get method.
    /// </summary>
    protected string currentShowIndex = "1";

    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    protected HttpApplication ApplicationInstance
    {
        get { return Context.ApplicationInstance; }
    }

    public string Themes
    {
        get { return this._themes; }
        set { this._themes = value; }
    }

    protected override void OnPreRender(EventArgs e)
    {
        base.OnPreRender(e);

        // The base pre-render runs first; a page that is not visible skips the theme default
        // below.
        if (!this.Visible)
            return;

        // An empty theme is replaced by a fixed default name, so after a visible render Themes is
        // never empty.
        if (this.Themes == "")
        {
            this.Themes = "Ufida";
        }
    }

    /// <summary>
    /// 根据角色权限设置控件状态
    /// </summary>
    private void SetControlState()
    {
        // A session user is required, and without one SessionException is thrown. Page_Load calls
        // this method outside its try block, so that exception is not routed through
        // HandleException.
        UserInfo user = null;
        if (user == null && System.Web.HttpContext.Current != null)
        {
            user = System.Web.HttpContext.Current.Session["UserInfo"] as UserInfo;
        }
        if (user == null)
        {
            throw new Ufida.T.EAP.ErrorInfo.SessionException();
        }

        //用户消息中心设置权限 SYS2530
        IOperationAuthService rmcsv = ServiceFactory.getService() as IOperationAuthService;
        // Without the Edit operation on SYS2530 the form becomes read-only. Only the login,
        // password and phone boxes of one channel are disabled: the huaxin boxes when radio_huaxin
        // is checked, otherwise the lanmeria boxes.
        if (!rmcsv.IsHasAuth(user.UserID, "SYS2530", "Edit"))
        {
            if (this.radio_huaxin.Checked)
            {
                this.huaxin_txtSmsLoginName.Enabled = false;
                this.huaxin_txtSmsLoginPwd.Enabled = false;
                this.huaxin_txtSmsPhoneNumber.Enabled = false; 
            }
            else
            {
                this.lanmeria_txtSmsLoginName.Enabled = false;
                this.lanmeria_txtSmsLoginPwd.Enabled = false;
                this.lanmeria_txtSmsPhoneNumber.Enabled = false;
            }
            // HTML input controls are switched off through Disabled, while server TextBox,
            // CheckBox and Button controls use Enabled. This only affects the rendered form; the
            // Ajax save and delete methods recheck the same right on the server through
            // CheckEditAuth.
            this.txtSendServer.Disabled = true;
            this.txtSmtpPort.Disabled = true;
            this.chkSendEmailTosForOneorMore.Enabled = false;
            this.txtSenderAddress.Disabled = true;
            this.txtSenderPassword.Enabled = false;
            this.btnEmailConnection.Enabled = false;


            this.btnSave.Enabled = false;
            this.btnClear.Enabled = false;
            this.btnSmsConneCheck.Enabled = false;
        }

    }

    /// <summary>
    /// 没有消息中心设置的编辑权限 SYS2530 时，不能保存或删除设置
    /// </summary>
    private void CheckEditAuth()
    {
        // Server-side guard called first inside each Ajax save or delete method. Both exceptions
        // it throws are caught there, and their Message is returned to the browser as the result
        // text.
        UserInfo user = Session["UserInfo"] as UserInfo;
        if (user == null)
        {
            throw new Ufida.T.EAP.ErrorInfo.SessionException();
        }
        IOperationAuthService rmcsv = ServiceFactory.getService() as IOperationAuthService;
        if (!rmcsv.IsHasAuth(user.UserID, "SYS2530", "Edit"))
        {
            throw new PermissionException("您没有权限访问此接口！");
        }
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // AjaxPro registration runs on every request, postback or not, so the page script can
        // reach the AjaxMethod members under the MessageSetting namespace.
        try
        {
            //Ajax注册一定要写在OnLoad中
            AjaxPro.Utility.RegisterTypeForAjaxNonDefaultScript(typeof(MessageCenter_MessageSetting));

            RegisterEvent();

            this.InitControls();
            this.currentShowIndex = Ufida.T.EAP.UFWeb.UI.HttpGetter.GetString("_currentShowIndex", Ufida.T.EAP.UFWeb.UI.HttpGetter.HttpMethod.Get);
            // Stored settings are loaded into the controls only on the first GET; on postback the
            // controls keep their posted values.
            if (!IsPostBack)
            {
                this.InitData();

            }
            if (!string.IsNullOrEmpty(Request.Form["__EVENTTARGET"]))
            {
                string evenTarget = Request.Form["__EVENTTARGET"];
                string[] strs = evenTarget.Split(new char[] { '#' });
                string _method = strs[0];
            }
        }
        catch (Ufida.T.EAP.ErrorInfo.BusinessException bex)
        {
            // BusinessException and any other exception both go to HandleException, which picks a
            // handler by exception type.
            this.HandleException(bex);
        }
        catch (Exception ex)
        {
            this.HandleException(ex);
        }

        // Runs after the try block whether loading succeeded or not, so permission-based disabling
        // is applied even when InitData threw.
        this.SetControlState();

    }

    private void RegisterEvent()
    {
    }


    private void InitControls()
    {
    }

    /// <summary>
    /// 获取当前登陆单位简称
    /// </summary>
    /// <returns></returns>
    private string GetCurrentCompanyAbbr()
    {
        // Result is the CompanyAbbre column of the first row of the current account table. It is
        // empty when there is no context user or the table has no rows, and Convert.ToString also
        // turns a DBNull cell into an empty string.
        string companyAbbr = string.Empty;
        UserInfo userInfo = Ufida.T.EAP.DataStruct.Context.TPContext.Current.User as UserInfo;
        if (userInfo != null)
        {
            IAccount ac = ServiceFactory.getService() as IAccount;
            UFTable table = ac.GetCurrentAccount(userInfo.AccountNum, userInfo.VersionType.ToString());
            if (table.DataTable != null && table.DataTable.Rows.Count > 0)
            {
                companyAbbr = Convert.ToString(table.DataTable.Rows[0]["CompanyAbbre"]);
            }
        }
        return companyAbbr;
    }
    /// <summary>
    /// 初始化显示消息中心设置
    /// </summary>
    private void InitData()
    {
        // Each settings group is fetched by its type. A null result leaves the related controls as
        // the markup rendered them, except the SMS company-name boxes, which are filled below.
        EmailSettings emailsetting = messageCenterService.GetSettings(typeof(EmailSettings)) as EmailSettings;
        SMSettings smssetting = messageCenterService.GetSettings(typeof(SMSettings)) as SMSettings;
        HostAddressSetting hostaddrsetting = messageCenterService.GetSettings(typeof(HostAddressSetting)) as HostAddressSetting;

        if (emailsetting != null)
        {          
            this.txtSendServer.Value = emailsetting.StmpAddress;
            this.txtSenderAddress.Value = emailsetting.SenderEmailAddress;
            // Passwords go into the value attribute directly, because ASP.NET does not render the
            // Text of a password-mode TextBox; this is how a stored password reappears in the box.
            this.txtSenderPassword.Attributes["Value"] = emailsetting.SenderPassword;
            int port = messageCenterService.GetSmtpPortFromCfg();
            // A stored SmtpPort of 0 means none was saved, so the port from configuration is shown
            // instead. For example, stored 0 with a configured 25 shows "25", while stored 465
            // shows "465".
            this.txtSmtpPort.Value = emailsetting.SmtpPort == 0 ? port.ToString() : emailsetting.SmtpPort.ToString();
            this.chkSendEmailTosForOneorMore.Checked = emailsetting.SendEmailTosForOneorMore;
            this.cbIsSenderSSL.Checked = emailsetting.EnableSsl;

            this.txtReceiveEmail.Value = emailsetting.ReceiverEmailAddress;
            // txtEmailPassword gets both Text and the value attribute, so the value shows whatever
            // TextMode the box uses.
            this.txtEmailPassword.Text = emailsetting.ReceiverPassword;
            this.txtEmailPassword.Attributes["Value"] = emailsetting.ReceiverPassword;
        }

        // Computed even when SMS settings exist; it prefills the company box of the channel that
        // is not stored.
        string companyAbbr = GetCurrentCompanyAbbr();
        if (smssetting != null)
        {
            // Only "huaxin" selects the first channel. Any other ChannelName, including null or
            // empty, is loaded into the lanmeria fields.
            if (smssetting.ChannelName == "huaxin")
            {
                this.radio_huaxin.Checked = true;
                this.huaxin_txtSmsLoginName.Text = smssetting.ProxyUserName;
                this.huaxin_txtSmsLoginPwd.Attributes["Value"] = smssetting.ProxyPassword;
                this.huaxin_txtSmsPhoneNumber.Text = smssetting.PhoneNumber;
                this.huaxin_txtCompanyName.Text = smssetting.CompanyId;
                this.huaxin_txtEnterpriseId.Text = smssetting.EnterpriseId;
                // The company box of the channel not in use gets the account abbreviation, so
                // switching channels in the form shows a default.
                this.lanmeria_txtCompanyName.Text = companyAbbr;
                // AccType 0 checks the marketing radio and 1 checks the industry radio; any other
                // value leaves both as the markup rendered them.
                switch (smssetting.AccType)
                {
                    case 0:
                        this.radioMarketing.Checked = true;
                        break;
                    case 1:
                        this.radioIndustry.Checked = true;
                        break;
                    default:
                        // 未知
                        break;
                }
            }
            else
            {
                this.radio_lanmeria.Checked = true;
                this.lanmeria_txtSmsLoginName.Text = smssetting.ProxyUserName;
                this.lanmeria_txtSmsLoginPwd.Attributes["Value"] = smssetting.ProxyPassword;
                this.lanmeria_txtSmsPhoneNumber.Text = smssetting.PhoneNumber;
                this.lanmeria_txtCompanyName.Text = smssetting.CompanyId;
                this.huaxin_txtCompanyName.Text = companyAbbr;
            }

        }
        else
        {
            // With no stored SMS settings, both channels' company boxes start with the account
            // abbreviation.
            this.huaxin_txtCompanyName.Text = companyAbbr;
            this.lanmeria_txtCompanyName.Text = companyAbbr;
        }

        if (hostaddrsetting != null)
        {
            this.chkFixIP.Checked = hostaddrsetting.IsFixIP;
            this.chkDynDomainName.Checked = hostaddrsetting.IsDynDomainName;
            this.txtDomainName.Text = hostaddrsetting.DomainName;
        }
    }


    /// <summary>
    /// 清除数据，按名称清除对应的邮件设置或主机地址设置数据
    /// </summary>
    /// <param name="actionName"></param>
    private void ClearData(string actionName)
    {               
        // Only resets controls; nothing is saved or deleted through the service. An actionName
        // other than the two cases changes nothing.
        switch (actionName)
        {
            //如果是清空邮件设置
            case "DeleteEmail":
                this.txtSendServer.Value = string.Empty;
                this.txtSenderAddress.Value = string.Empty;
                this.txtSenderPassword.Attributes["Value"] = string.Empty;
                this.txtSmtpPort.Value = string.Empty;
                this.txtReceiveEmail.Value = string.Empty;
                this.txtEmailPassword.Text = string.Empty;
                this.txtEmailPassword.Attributes["Value"] = string.Empty;
                break;
            //如果清空主机地址设置
            case "DeleteHostAddr":
                // Clearing the host address returns to fixed-IP mode, with the dynamic domain off
                // and an empty domain name.
                this.chkFixIP.Checked = true;
                this.chkDynDomainName.Checked = false;
                this.txtDomainName.Text = string.Empty;               
                break;
        }
    }

    /// <summary>
    /// 校验是哪个类型端口不通，提示升级版本
    /// </summary>
    /// <param name="result"></param>
    /// <param name="servicetype"></param>
    /// <returns></returns>
    private bool ExchangeErr(string result, int servicetype)
    {
        // Registers a MsgAlert script and returns true only for the pairs ("-4444", service type
        // 1) and ("-5555", service type 2). Any other combination registers nothing and returns
        // false.
        bool flag = false;
        if (result == "-4444" && servicetype == 1)
        {
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), null, "MsgAlert('" + Resources.MessageCenter.msgcenter0186 + "<br/>');", true);
            flag = true;
        }
        else if (result == "-5555" && servicetype == 2)
        {
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), null, "MsgAlert('" + Resources.MessageCenter.msgcenter0185 + "<br/>');", true);
            flag = true;
        }

        return flag;
    }

    /// <summary>
    /// Geter（货币当前企业公司简称）
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string GetDefaultCompName()
    {
        // Returns the account abbreviation only while no SMS settings are stored, so the client
        // gets a default company name for first-time setup; once settings exist it returns an
        // empty string.
        SMSettings smssetting = messageCenterService.GetSettings(typeof(SMSettings)) as SMSettings;

        if (smssetting == null)
        {
            return GetCurrentCompanyAbbr();
        }
        return string.Empty;
    }

    /// <summary>
    ///保存（短信）
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string SaveSms(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType = 0)
    {
        // An empty msg means saved, and any other text is shown to the user. The account is tested
        // with TestSmsAcc first, and the settings are saved only when that result passes the
        // channel's rule below.
        string msg = string.Empty;
        try
        {
            CheckEditAuth();
            SMSettings smsset = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName, accType);
            string result = messageCenterService.TestSmsAcc(smsset);
            if (smsset.ChannelName == "lanmeria")
            {
                // For lanmeria the test passes only with a non-empty result whose first character
                // is not '-'. For example, "1234" saves, while "-2" or null is turned into a
                // message by TestSmsAcc_lanmeria_tip. ServiceType is 2 here because GetSmsSetting
                // sets it from the same channel name.
                if (!String.IsNullOrEmpty(result) && smsset.ServiceType == 2 && result.Substring(0, 1) != "-")
                {
                    // ExtCode is cleared before saving, as it is before deleting in
                    // DeleteSMSSetting.
                    smsset.ExtCode = null;
                    messageCenterService.SaveSettings(smsset);//保存短信设置信息
                    AddLog(true);//记录操作日志
                    msg = string.Empty;
                }
                else
                {
                    msg = TestSmsAcc_lanmeria_tip(result);
                }
            }
            else
            {
                // For any channel other than lanmeria, an empty or whitespace result is success.
                // Any text at all is reported as the generic msgcenter0250 message, without its
                // content.
                if (!String.IsNullOrWhiteSpace(result))
                {
                    msg = Resources.MessageCenter.msgcenter0250;
                }
                else
                {
                    smsset.ExtCode = null;
                    messageCenterService.SaveSettings(smsset);//保存短信设置信息
                    AddLog(true);//记录操作日志
                }
            }


        }
        catch (Exception ex)
        {
            // The permission or session exception from CheckEditAuth lands here too, so its
            // message becomes the return value.
            msg = ex.Message;
        }

        return msg;
    }

    /// <summary>
    ///获得短信设置信息
    /// </summary>
    /// <returns></returns>
    private SMSettings GetSmsSetting(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName)
    {
        // Six-argument overload used by DeleteSMSSetting. It fills the same fields as the
        // seven-argument one except AccType, which keeps the SMSettings default.
        SMSettings smsset = new SMSettings();
        smsset.Name = "SMSSettings";
        smsset.ChannelName = channelName;
        smsset.EnterpriseId = enterpriseId;
        smsset.ProxyUserName = userName;
        smsset.ProxyPassword = password;
        smsset.PhoneNumber = phoneNumber;
        smsset.CompanyId = companyId;
        smsset.ErrorCode = "0";
        // "lanmeria" gets ServiceType 2 and every other channel gets 0; SaveSms relies on this
        // value to accept a lanmeria test result.
        smsset.ServiceType = channelName == "lanmeria" ? 2 : 0;

        return smsset;
    }

    /// <summary>
    ///获得短信设置信息（华信）
    /// </summary>
    /// <returns></returns>
    private SMSettings GetSmsSetting(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType)
    {
        // Used by the save, account test, balance and test-send methods. The client's accType, 0
        // when omitted, is carried into AccType, which InitData maps back to the marketing or
        // industry radio.
        SMSettings smsset = new SMSettings();
        smsset.Name = "SMSSettings";
        smsset.ChannelName = channelName;
        smsset.EnterpriseId = enterpriseId;
        smsset.ProxyUserName = userName;
        smsset.ProxyPassword = password;
        smsset.PhoneNumber = phoneNumber;
        smsset.CompanyId = companyId;
        smsset.ErrorCode = "0";
        smsset.ServiceType = channelName == "lanmeria" ? 2 : 0;
        smsset.AccType = accType;

        return smsset;
    }

    /// <summary>
    /// 【lanmeria】测试短信账户渠道结果提示
    /// </summary>
    /// <returns></returns>
    private string TestSmsAcc_lanmeria_tip(string result)
    {
        string resultTip = string.Empty;

        // Maps a lanmeria result that failed the success rule to a resource message. Only null is
        // matched explicitly, so an empty or whitespace result falls to the default msgcenter0250
        // text, like any unlisted code.
        switch (result)
        {
            case "-2":
                resultTip = Resources.MessageCenter.msgcenter0135;
                break;
            case "-3":
            case "-10000":
                resultTip = Resources.MessageCenter.msgcenter0136;
                break;
            case "-100":
            case null:
                resultTip = Resources.MessageCenter.msgcenter0264;//"请输入正确的TALUS平台底下的手机、密码等账户信息!";
                break;
            default:
                resultTip = Resources.MessageCenter.msgcenter0250;//"短信账户验证失败，请检查账户信息！";
                break;
        }

        return resultTip;
    }

    /// <summary>
    /// 【华信】测试短信账户渠道结果提示
    /// </summary>
    /// <returns></returns>
    private string TestSmsAcc_huaxin_tip(string result)
    {
        // Returns the raw result unchanged.
        return result;
    }

    /// <summary>
    ///删除短信账户设置
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string DeleteSMSSetting(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName)
    {
        // An empty msg is returned both when the deletion runs and when nothing was stored or the
        // channel did not match, so the result alone does not show whether anything was deleted.
        string msg = string.Empty;
        try
        {
            CheckEditAuth();
            SMSettings smssetting = messageCenterService.GetSettings(typeof(SMSettings)) as SMSettings;
            if (smssetting != null)
            {
                // Deletes only the stored channel's settings. The requested channel must equal the
                // stored ChannelName, or the stored name must be blank and "lanmeria" requested,
                // matching how InitData shows a blank name under lanmeria.
                if (smssetting.ChannelName == channelName || (string.IsNullOrWhiteSpace(smssetting.ChannelName) && channelName == "lanmeria"))
                {
                    // The object passed to DeleteSettings is built from the client's arguments,
                    // not from the stored settings just read.
                    SMSettings smsset = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName);
                    smsset.ExtCode = null;
                    messageCenterService.DeleteSettings(smsset);//删除短信设置信息
                    AddLog(true);//记录操作日志
                }
            }
        }
        catch (Exception ex)
        {
            msg = ex.Message;
        }
        return msg;
    }

    /// <summary>
    ///保存（邮箱）
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string SaveEmail(string sendServer, string receiveServer, string senderAddress, string senderPassword, string smtpPort, bool sendEmailTosForOneorMore)
    {
        // Trim is called on each string argument, so a null from the client throws, and the
        // exception message is returned.
        string msg = string.Empty;
        try
        {
            CheckEditAuth();
            EmailSettings settings = new EmailSettings();
            settings.Name = "Email";
            settings.StmpAddress = sendServer.Trim();
            settings.SenderEmailAddress = senderAddress.Trim();
            settings.SenderPassword = senderPassword.Trim();
            // SSL is stored as off and the receiver address and password as empty, whatever the
            // form holds. This differs from GetEmailSettings, which reads the SSL checkbox and
            // receiver fields.
            settings.EnableSsl = false;
            settings.Pop3Address = receiveServer.Trim();
            // A port that fails to parse is stored as 0, which InitData later displays as the
            // configured port.
            int port = 0; int.TryParse(smtpPort, out port);
            settings.SmtpPort = port;
            settings.SendEmailTosForOneorMore = sendEmailTosForOneorMore;
            settings.ReceiverEmailAddress = string.Empty;
            settings.ReceiverPassword = string.Empty;

            messageCenterService.SaveSettings(settings);

            // false selects the email-settings label for the operation log.
            AddLog(false);//记录操作日志

        }
        catch (Exception ex)
        {
            // The exception text is returned with each occurrence of the word for "server"
            // replaced by a longer phrase naming the task-scheduling server; a blank message
            // becomes an empty string.
            msg = string.IsNullOrWhiteSpace(ex.Message) ? string.Empty : ex.Message.Replace("服务器","Tplus任务调度服务器");
        }
        return msg;
    }

    /// <summary>
    ///删除邮箱账户设置
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string DeleteEmailSetting(string sendServer, string receiveServer, string senderAddress, string senderPassword, string smtpPort, bool sendEmailTosForOneorMore)
    {
        string msg = string.Empty;
        try
        {
            CheckEditAuth();
            // Builds the same object SaveEmail would from these arguments and hands it to
            // DeleteSettings, so the service decides from this object what is removed.
            EmailSettings settings = new EmailSettings();
            settings.Name = "Email";
            settings.StmpAddress = sendServer.Trim();
            int port = 0; int.TryParse(smtpPort, out port);
            settings.SmtpPort = port;
            settings.SendEmailTosForOneorMore = sendEmailTosForOneorMore;
            settings.SenderEmailAddress = senderAddress.Trim();
            settings.SenderPassword = senderPassword.Trim();
            settings.EnableSsl = false;
            settings.Pop3Address = receiveServer.Trim();
            settings.ReceiverEmailAddress = string.Empty;
            settings.ReceiverPassword = string.Empty;

            messageCenterService.DeleteSettings(settings);

            AddLog(false);//记录操作日志

        }
        catch (Exception ex)
        {
            msg = ex.Message;
        }
        return msg;
    }

    /// <summary>
    /// 获得主机地址信息
    /// </summary>
    /// <returns></returns>
    private HostAddressSetting GetHostAddrInfo()
    {
        // Reads the host-address choice from the server controls, whereas the overload below takes
        // the values sent by the Ajax call.
        HostAddressSetting setting = new HostAddressSetting();
        setting.Name = "HostAddressSetting";
        setting.IsFixIP = this.chkFixIP.Checked;
        setting.IsDynDomainName = this.chkDynDomainName.Checked;
        setting.DomainName = this.txtDomainName.Text;
        return setting;
    }

    /// <summary>
    /// 获得主机地址信息
    /// </summary>
    /// <returns></returns>
    private HostAddressSetting GetHostAddrInfo(bool isFixIP, bool isDynDomainName, string domainName)
    {
        HostAddressSetting setting = new HostAddressSetting();
        setting.Name = "HostAddressSetting";
        setting.IsFixIP = isFixIP;
        setting.IsDynDomainName = isDynDomainName;
        setting.DomainName = domainName;
        return setting;
    }

    /// <summary>
    ///保存（主机地址）
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string SaveHostAddr(bool isFixIP, bool isDynDomainName, string domainName)
    {
        string msg = string.Empty;
        try
        {
            // Host-address saves and deletes log with isShortMsg true, so they are recorded under
            // the SMS-settings label.
            CheckEditAuth();
           HostAddressSetting hostAddrInfo = GetHostAddrInfo(isFixIP,isDynDomainName,domainName);
           messageCenterService.SaveSettings(hostAddrInfo);//保存连通主机地址信息

           AddLog(true);//记录操作日志
        }
        catch (Exception ex)
        {
            msg = ex.Message;
        }
        return msg;
    }

    /// <summary>
    ///删除主机地址账户设置
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string DeleteHostAddr(bool isFixIP, bool isDynDomainName, string domainName)
    {
        string msg = string.Empty;
        try
        {
            CheckEditAuth();
            HostAddressSetting hostAddrInfo = GetHostAddrInfo(isFixIP, isDynDomainName, domainName);
            messageCenterService.DeleteSettings(hostAddrInfo);//删除连通主机地址信息

            AddLog(true);//记录操作日志
        }
        catch (Exception ex)
        {
            msg = ex.Message;
        }
        return msg;
    }


    /// <summary>
    /// 添加日志
    /// </summary>
    /// <param name="isShortMsg">是否短信设置</param>
    private void AddLog(bool isShortMsg)
    {
        // Logs a successful operation under the fixed "SMS" and "SMS001" codes. The session user
        // only decides whether the machine name is included, so logging also happens without a
        // user.
        UserInfo user = Session["userInfo"] as UserInfo;
        IOperationLogService iOperationLogService = (IOperationLogService)ServiceFactory.getService();
        string logName = string.Empty;
        if (isShortMsg)
        {
            logName = Resources.MessageCenter.msgcenter0067;//"短信设置";
        }
        else
        {
            logName = Resources.MessageCenter.msgcenter0068; //"邮箱设置";
        }
        if (user != null)
        {
            iOperationLogService.AddLog(BringType.User, "SMS", "SMS001", logName, Status.Success, "", "", user.MachineName);
        }
        else
        {
            iOperationLogService.AddLog(BringType.User, "SMS", "SMS001", logName, Status.Success, "", "");
        }
    }

    private int GetLength(string str)
    {
        // Counts length with non-ASCII characters weighted double. ASCIIEncoding turns each
        // character outside ASCII into '?', byte 63, which adds one extra. For example, "ab"
        // followed by one Chinese character gives bytes 'a', 'b', '?' and a length of 4; a literal
        // '?' also counts as 2.
        System.Text.ASCIIEncoding n = new System.Text.ASCIIEncoding();
        byte[] b = n.GetBytes(str);
        int length = 0;
        for (int i = 0; i <= b.Length - 1; i++)
        {
            if (b[i] == 63)
            {
                length++;
            }//如果是汉字显示？所以要再加1
            length++;
        }
        return length;
    }

    /// <summary>
    /// 保存前的校验
    /// </summary>
    /// <param name="isShortMsg">是否短信设置</param>
    private void Pre_Save_Validate(bool isShortMsg)
    {

        if (isShortMsg)
        {
            // SMS settings need no checks; only the email fields below are validated.
            return;
        }


        //发送邮件服务器 
        //非空
        if (this.txtSendServer.Value.Trim().Length == 0)
        {
            // Checks run in the order server, sender address, password. The first failure is
            // thrown as an Exception whose message is the named MessageCenter resource.
            throw new Exception(this.GetGlobalResourceObject("MessageCenter", "msgcenter0038").ToString());
        }
        //最大长度：100
        if (GetLength(this.txtSendServer.Value.Trim()) > 100)
        {
            // The 100 and 50 limits use GetLength, so non-ASCII characters count double; for
            // example, 50 Chinese characters already reach 100.
            throw new Exception(this.GetGlobalResourceObject("MessageCenter", "msgcenter0075").ToString());
        }
        //邮箱地址
        //非空
        if (this.txtSenderAddress.Value.Trim().Length == 0)
        {
            throw new Exception(this.GetGlobalResourceObject("MessageCenter", "msgcenter0040").ToString());
        }

        //格式检测逻辑
        Regex r = new Regex(@"^([\.]?[a-zA-Z0-9_-]+)*[a-zA-Z0-9]+@[a-zA-Z0-9_-]+(\.[a-zA-Z0-9_-]+)+$", RegexOptions.IgnoreCase);

        // Apostrophes are removed before matching. The local part must end in a letter or digit
        // and may hold dot-led segments, followed by '@' and a domain with at least one dot, so a
        // host name without a dot fails.
        if (!r.IsMatch(this.txtSenderAddress.Value.ToString().Replace("'", "").Trim()))
        {
            throw new Exception(this.GetGlobalResourceObject("MessageCenter", "msgcenter0081").ToString());
        }
        //最大长度：100
        if (GetLength(this.txtSenderAddress.Value.Trim()) > 100)
        {
            throw new Exception(this.GetGlobalResourceObject("MessageCenter", "msgcenter0079").ToString());
        }
        //邮箱密码
        //非空
        if (this.txtSenderPassword.Text.Trim().Length == 0)
        {
            throw new Exception(this.GetGlobalResourceObject("MessageCenter", "msgcenter0042").ToString());
        }

        //最大长度：50
        if (GetLength(this.txtSenderPassword.Text.Trim()) > 50)
        {
            throw new Exception(this.GetGlobalResourceObject("MessageCenter", "msgcenter0083").ToString());
        }

    }

    protected void HandleException(Exception e)
    {
        // The handler is chosen by the exception's type and handles it against this page.
        ExceptionHandlerFactory.GetExceptionHandler(e).Handle(this);
    }

    /// <summary>
    ///邮箱服务器连接测试
    /// </summary>
    private void EmailSendCheck()
    {
        // Server-side test for the form's own email fields, validated first. A validation
        // exception is not caught in this method and reaches its caller, while the test result is
        // shown by registering a MsgAlert script.
        Pre_Save_Validate(false);

        string sendServer = this.txtSendServer.Value.Trim();
        string senderAddress = this.txtSenderAddress.Value.Trim();
        string senderPassword = this.txtSenderPassword.Text.Trim();
        int port = 25;
        // int.TryParse writes 0 on failure, overwriting the initial 25, so the check for 0 is what
        // restores the default. For example, "" or "abc" becomes 25, while "587" stays 587.
        int.TryParse(this.txtSmtpPort.Value.Trim(), out port);
        if (port == 0)
        {
            port = 25;
        }

        try
        {
            // This overload ignores the bool returned by EmailSendCheck; only an exception leads
            // to the failure alert.
            messageCenterService.EmailSendCheck(sendServer, senderAddress, senderPassword, port);
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), null, "MsgAlert('" + String.Format(Resources.MessageCenter.msgcenter0086, senderAddress) + "');", true);
        }
        catch (Exception ex)
        {
            this.ClientScript.RegisterClientScriptBlock(this.GetType(), null, "MsgAlert('" + Resources.MessageCenter.msgcenter0087 + "<br/>" + ex.Message + "');", true);
        }

    }

    /// <summary>
    ///邮箱服务器连接测试
    /// </summary>
    [AjaxPro.AjaxMethod()]
    public string EmailSendCheck(string server, string add, string pwd, string smtpPort)
    {
        // Ajax variant of the check above. It takes its values from the client without
        // Pre_Save_Validate and returns the message text instead of registering a script.
        string sendServer = server;
        string senderAddress = add;
        string senderPassword = pwd;
        int port = 25;
        // Same port rule as above: unparsable input or 0 becomes 25.
        int.TryParse(smtpPort, out port);
        if (port == 0)
        {
            port = 25;
        }

        try
        {
            bool connFlag = messageCenterService.EmailSendCheck(sendServer, senderAddress, senderPassword, port);
            // A false return and an exception both produce the msgcenter0087 failure text, the
            // first with a fixed hint and the second with the exception message.
            if (!connFlag)
            {
                return Resources.MessageCenter.msgcenter0087 + "<br/>可能是发送邮件地址和授权码不正确，如确认无误，请尝试更换端口！" ;
            }
            return String.Format(Resources.MessageCenter.msgcenter0086, senderAddress);
        }
        catch (Exception ex)
        {
            return  Resources.MessageCenter.msgcenter0087 + "<br/>" + ex.Message ;
        }

    }

    /// <summary>
    ///短信账户连接测试
    /// </summary>
    [AjaxPro.AjaxMethod()]
    public string SmsCheckSmsAcc(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType = 0)
    {
        // Tests the entered credentials without saving anything. Any exception, including one
        // while building the channel, becomes msgcenter0142.
        string resultTip = string.Empty;
        try
        {
            SMSettings smsset = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName, accType);
            string result = messageCenterService.TestSmsAcc(smsset);
            if (smsset.ChannelName == "lanmeria")
            {
                // Same lanmeria success rule as SaveSms, without the ServiceType condition.
                if (!string.IsNullOrWhiteSpace(result) && result.Substring(0, 1) != "-")
                {
                    resultTip = Resources.MessageCenter.msgcenter0183;
                }
                else
                {
                    resultTip = TestSmsAcc_lanmeria_tip(result);
                }
            }
            else
            {
                // For other channels an empty result is success; otherwise the text after the
                // first ':' is shown. Split cuts at every colon, so "a:b:c" shows only "b", and a
                // result without a colon leaves resultTip empty.
                if (string.IsNullOrWhiteSpace(result))
                {
                    resultTip = Resources.MessageCenter.msgcenter0183;
                }
                else
                {
                    var tempStrs = result.Split(':');
                    if (tempStrs.Length > 1)
                    {
                        resultTip = tempStrs[1];
                    }
                }
            }
        }
        catch
        {
            resultTip = Resources.MessageCenter.msgcenter0142;//创建渠道失败
        }

        return resultTip;
    }

    /// <summary>
    ///短信剩余条数查询
    /// </summary>
    [AjaxPro.AjaxMethod()]
    public string SmsGetAccBalance(string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType = 0)
    {
        // Queries the remaining message count and formats the raw result with the channel-specific
        // tip method; any exception becomes msgcenter0137.
        string resultTip = string.Empty;
        try
        {
            SMSettings smsset = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName, accType);
            string result = messageCenterService.GetEffectiveBusinessSMSCount(smsset);
            if (smsset.ChannelName == "lanmeria")
            {
                resultTip = GetSmsGetAccBalance_lanmeria_tip(result);
            }
            else
            {
                resultTip = GetSmsGetAccBalance_huaxin_tip(result);
            }
        }
        catch
        {
            resultTip = Resources.MessageCenter.msgcenter0137;//当前渠道下短信剩余条数查询失败!
        }

        return resultTip;
    }

    /// <summary>
    /// 【lanmeria】获取短信账户剩余条数
    /// </summary>
    /// <returns></returns>
    private string GetSmsGetAccBalance_lanmeria_tip(string result)
    {
        // A lanmeria result not starting with '-' is a count put into msgcenter0134 in place of
        // "XX". An empty string throws at Substring, which the catch in SmsGetAccBalance turns
        // into msgcenter0137.
        if (result == null)
        {
            return Resources.MessageCenter.msgcenter0137; //"当前渠道下短信剩余条数查询失败!";
        }
        string resultTip = string.Empty;
        if (result != null && result.Substring(0, 1) != "-")
        {
            // A ".0" suffix is dropped by cutting the last two characters, so "120.0" becomes
            // "120", while "0" is left as is.
            if (result != "0" && result.Contains(".0"))
            {
                //去掉最后的“.0”
                result = result.Substring(0, result.Length - 2);
            }
            string effect = Resources.MessageCenter.msgcenter0134.Replace("XX", result);
            resultTip = effect; //"当前渠道下短信剩余条数：" + effect
        }
        else if (result != null && result == "-2")
        {
            // Negative codes map as in TestSmsAcc_lanmeria_tip for "-2", "-3" and "-10000"; any
            // other negative gets the query-failed text.
            resultTip = Resources.MessageCenter.msgcenter0135;
        }
        else if (result != null && (result == "-3" || result == "-10000"))
        {
            resultTip = Resources.MessageCenter.msgcenter0136;
        }
        else
        {
            resultTip = Resources.MessageCenter.msgcenter0137; //"当前渠道下短信剩余条数查询失败!";
        }

        return resultTip;
    }

    /// <summary>
    /// 【华信】获取短信账户剩余条数
    /// </summary>
    /// <returns></returns>
    private string GetSmsGetAccBalance_huaxin_tip(string result)
    {
        if (result == null)
        {
            return Resources.MessageCenter.msgcenter0137; //"当前渠道下短信剩余条数查询失败!";
        }
        string resultTip = string.Empty;
        // The huaxin result is read as "prefix:value". "error:text" returns the text, or stays
        // empty without a second piece. A prefix containing the msgcenter0265 resource text puts
        // the second piece into msgcenter0134, and anything else returns msgcenter0267.
        var tempStrs = result.Split(':');
        if (tempStrs[0] == "error")
        {
            if (tempStrs.Length > 1)
            {
                resultTip = tempStrs[1];
            }
        }
        else if (tempStrs[0].Contains(Resources.MessageCenter.msgcenter0265)/*剩余条数*/)
        {
            resultTip = Resources.MessageCenter.msgcenter0134.Replace("XX", tempStrs[1]);/*"当前渠道下短信剩余条数：" + tempStrs[1]*/
        }
        else
        {
            resultTip = Resources.MessageCenter.msgcenter0267; //"请输入正确的TALUS平台底下的手机、密码等账户信息!";
        }

        return resultTip;
    }

    /// <summary>
    /// 短信测试发送
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string SmsConneCheck( string enterpriseId, string userName, string password, string phoneNumber, string companyId, string channelName, int accType = 0)
    { 
        string resultTip = string.Empty;
        try
        {
             // Sends a test message with a resource body and sender to the entered phone number
             // through TestSendSms, using settings built from the arguments; nothing is saved. Any
             // exception becomes msgcenter0144.
             SMSettings smsset = GetSmsSetting(enterpriseId, userName, password, phoneNumber, companyId, channelName, accType);
            var message = new UFMessage
            {
                Type = MessageType.SMS,
                To = { new MessageAddress(phoneNumber) },
                Body = Resources.MessageCenter.msgcenter0145, //"测试消息",
                IsNeedReply = false,
                SendedDateTime = DateTime.Now,
                From = new MessageAddress(Resources.MessageCenter.msgcenter0146)
            };

            string result = messageCenterService.TestSendSms(smsset, message);
            if (smsset.ChannelName == "lanmeria")
            {
                resultTip = GetTestSendSms_lanmeria_tip(result, smsset);
            }
            else
            {
                resultTip = GetTestSendSms_huaxin_tip(result, smsset);
            }
        }
        catch (Exception)
        {
            resultTip = Resources.MessageCenter.msgcenter0144;
        }

        return resultTip;
    }

    /// <summary>
    /// 【lanmeria】短信测试发送结果提示
    /// </summary>
    /// <returns></returns>
    private string GetTestSendSms_lanmeria_tip(string result, SMSettings set)
    {
        string resultTip = string.Empty;
        // Null is failure, and any result starting with "0" is success, for example "0" or "0123".
        // Other values are matched exactly in the switch, and unlisted codes fall to
        // msgcenter0144.
        if (result == null)
        {
            resultTip = Resources.MessageCenter.msgcenter0144;//"短信测试发送失败!";
        }
        else if (result != null && result.Substring(0, 1).Equals("0"))
        {
            resultTip = Resources.MessageCenter.msgcenter0143.Replace("PhoneNumber", set.PhoneNumber);//"测试短信发送成功，请登录" + set.PhoneNumber + "手机，查看是否收到短信!";
        }
        else if (result != null)
        {
            switch (result)
            {
                case "3":
                    resultTip = Resources.MessageCenter.msgcenter0154; //网关不允许发送消息;
                    break;
                case "4":
                    resultTip = Resources.MessageCenter.msgcenter0155; //PushApiID不合法;
                    break;
                case "5":
                case "6":
                case "7":
                case "13":
                case "100":
                    resultTip = Resources.MessageCenter.msgcenter0156;
                    break;
                case "10":
                    resultTip = Resources.MessageCenter.msgcenter0157; //接收消息内容错误;
                    break;
                case "11":
                    resultTip = Resources.MessageCenter.msgcenter0158; //流控限制，每分钟只能发一次短信，60秒后重试;
                    break;
                case "12":
                    resultTip = Resources.MessageCenter.msgcenter0141;
                    break;
                case "17":
                    resultTip = Resources.MessageCenter.msgcenter0160; //帐号的SourceType非他
                    break;
                case "18":
                    resultTip = Resources.MessageCenter.msgcenter0161;//没有配置APPID/SIGN信息
                    break;
                case "19":
                    {
                        // Code "19" reruns TestSmsAcc and compares its text after the first two
                        // characters with set.ExtCode. msgcenter0162 is shown only when they
                        // differ; otherwise, or when the result has two characters or fewer,
                        // resultTip stays empty.
                        var resultStr = messageCenterService.TestSmsAcc(set);
                        if (resultStr.Length > 2 && resultStr.Substring(2) != set.ExtCode)
                        {
                            resultTip = Resources.MessageCenter.msgcenter0162;
                        }
                    }
                    break;
                default:
                    resultTip = Resources.MessageCenter.msgcenter0144;//"短信测试发送失败!"
                    break;
            }
        }

        return resultTip;
    }

    /// <summary>
    /// 【华信】短信测试发送结果提示
    /// </summary>
    /// <returns></returns>
    private string GetTestSendSms_huaxin_tip(string result, SMSettings set)
    {
        string resultTip = string.Empty;
        // Only exactly "0" is success. Otherwise the second ':'-separated piece is returned, empty
        // when there is no colon, and a null result throws at Split, which SmsConneCheck turns
        // into msgcenter0144.
        if (result == "0")
        {
            resultTip = Resources.MessageCenter.msgcenter0143.Replace("PhoneNumber", set.PhoneNumber);//"测试短信发送成功，请登录" + set.PhoneNumber + "手机，查看是否收到短信!";
        }
        else
        {
            var tempStrs = result.Split(':');

            if (tempStrs.Length > 1)
            {
                resultTip = tempStrs[1];
            }
        }

        return resultTip;
    }

    /// <summary>
    /// 获取短信发送历史记录地址
    /// </summary>
    /// <returns></returns>
    [AjaxPro.AjaxMethod()]
    public string GetSmsHistoryUrl(string channelName, int accType = 0)
    {
        // Passes the channel and account type straight to the service and returns its URL string.
        return messageCenterService.GetSmsHistoryUrl(channelName, accType);
    }

    /// <summary>
    /// 获取邮件设置
    /// </summary>
    /// <returns></returns>
    private EmailSettings GetEmailSettings()
    {
        // Builds email settings from the server controls, including the SSL checkbox and receiver
        // fields. Text values are trimmed, and an unparsable port is stored as 0.
        EmailSettings settings = new EmailSettings();
        settings.Name = "Email";
        settings.StmpAddress = this.txtSendServer.Value.Trim();
        settings.SenderEmailAddress = this.txtSenderAddress.Value.Trim();
        settings.SenderPassword = this.txtSenderPassword.Text.Trim();
        settings.EnableSsl = this.cbIsSenderSSL.Checked;
        settings.ReceiverEmailAddress = this.txtReceiveEmail.Value.Trim();
        settings.ReceiverPassword = this.txtEmailPassword.Text.Trim();
        int port = 0; int.TryParse(this.txtSmtpPort.Value.Trim(), out port);
        settings.SmtpPort = port;
        settings.SendEmailTosForOneorMore = this.chkSendEmailTosForOneorMore.Checked;
        return settings;
    }

    protected void btnRegister_Click(object sender, EventArgs e)
    {
    }

}
