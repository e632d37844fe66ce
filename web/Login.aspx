<%@ Page Language="C#" %>
<%@ Import Namespace="Ufida.T.EAP.Aop" %>
<%@ Import Namespace="Ufida.T.EAP.DataStruct.Context" %>
<%@ Import Namespace="Ufida.T.SM.Login.Interface" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            ddlAccount.DataSource = new Ufida.T.EAP.Login.Account().GetAccountInfo();
            ddlAccount.DataBind();
            ddlLanguage.DataSource = Ufida.T.EAP.Login.LanguageManager.GetLanguageList();
            ddlLanguage.DataBind();
        }
        panelSignedIn.Visible = Session["UserInfo"] != null;
    }

    protected void btnLogin_Click(object sender, EventArgs e)
    {
        UserInfo user = ServiceFactory.getService<ILogin>().Login(ddlAccount.SelectedValue, txtUserName.Text.Trim(), txtPassword.Text);
        if (user == null)
        {
            lblMessage.Text = "用户名或密码错误！";
            return;
        }
        Session["UserInfo"] = user;
        Response.Redirect(Request.QueryString["ReturnUrl"] ?? Request.RawUrl);
    }
</script>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>登录</title></head>
<body>
    <form id="form1" runat="server">
        <p>账套：<asp:DropDownList ID="ddlAccount" runat="server" DataTextField="Key" DataValueField="Value" /></p>
        <p>语言：<asp:DropDownList ID="ddlLanguage" runat="server" DataTextField="Key" DataValueField="Value" /></p>
        <p>用户名：<asp:TextBox ID="txtUserName" runat="server" /></p>
        <p>密码：<asp:TextBox ID="txtPassword" runat="server" TextMode="Password" /></p>
        <p><asp:Button ID="btnLogin" runat="server" Text="登录" OnClick="btnLogin_Click" /> <asp:Label ID="lblMessage" runat="server" ForeColor="Red" /></p>
        <asp:Panel ID="panelSignedIn" runat="server">
            <p>已登录：
                <a href="SM/BackUpRestore/AccBackTip.aspx">账套备份</a>
                <a href="SM/BackUpRestore/RestoreChoose.aspx">账套恢复</a>
                <a href="SM/MessageCenter/MessageSetting.aspx">消息中心设置</a>
                <a href="UA/InventoryRef.aspx">存货参照</a>
                <a href="UA/MultiBatch.aspx">多批次</a>
                <a href="ST/PSLocationOfInventory.aspx">存货查找</a>
                <a href="ST/StockPSUIResult.aspx">查找结果</a>
                <a href="ST/Common/InvBarCodeImport.aspx">条码导入</a>
            </p>
        </asp:Panel>
    </form>
</body>
</html>
