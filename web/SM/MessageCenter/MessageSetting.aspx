<%@ Page Language="C#" AutoEventWireup="true" Inherits="MessageCenter_MessageSetting" %>
<!DOCTYPE html>
<html>
<head id="Head1" runat="server"><meta charset="utf-8" /><title>消息中心设置</title>
    <script src="../../js/MessageBox.js" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <div id="divSms">
            <p><input id="radio_huaxin" runat="server" type="radio" name="channel" /> 华信
                <input id="radio_lanmeria" runat="server" type="radio" name="channel" /> 蓝美
                <input id="radioMarketing" runat="server" type="radio" name="accType" /> 营销短信
                <input id="radioIndustry" runat="server" type="radio" name="accType" /> 行业短信</p>
            <p>华信：企业号 <asp:TextBox ID="huaxin_txtEnterpriseId" runat="server" /> 账号 <asp:TextBox ID="huaxin_txtSmsLoginName" runat="server" />
                密码 <asp:TextBox ID="huaxin_txtSmsLoginPwd" runat="server" TextMode="Password" /> 手机 <asp:TextBox ID="huaxin_txtSmsPhoneNumber" runat="server" />
                公司 <asp:TextBox ID="huaxin_txtCompanyName" runat="server" /></p>
            <p>蓝美：账号 <asp:TextBox ID="lanmeria_txtSmsLoginName" runat="server" /> 密码 <asp:TextBox ID="lanmeria_txtSmsLoginPwd" runat="server" TextMode="Password" />
                手机 <asp:TextBox ID="lanmeria_txtSmsPhoneNumber" runat="server" /> 公司 <asp:TextBox ID="lanmeria_txtCompanyName" runat="server" /></p>
            <p><asp:Button ID="btnSmsAccCheck" runat="server" Text="验证账户" OnClientClick="sms('SmsCheckSmsAcc');return false;" />
                <asp:Button ID="btnSmsConneCheck" runat="server" Text="测试发送" OnClientClick="sms('SmsConneCheck');return false;" />
                <asp:Button ID="btnSmsConsHistoryCheck" runat="server" Text="发送历史" OnClientClick="history();return false;" />
                <asp:Button ID="btnSmsGetAccBalance" runat="server" Text="剩余条数" OnClientClick="sms('SmsGetAccBalance');return false;" /></p>
        </div>
        <div id="divEmail" runat="server">
            <p>发送服务器 <input id="txtSendServer" runat="server" type="text" /> 端口 <input id="txtSmtpPort" runat="server" type="text" />
                <asp:CheckBox ID="cbIsSenderSSL" runat="server" Text="SSL" /></p>
            <p>邮箱地址 <input id="txtSenderAddress" runat="server" type="text" /> 密码 <asp:TextBox ID="txtSenderPassword" runat="server" TextMode="Password" />
                <asp:CheckBox ID="chkSendEmailTosForOneorMore" runat="server" Text="群发" /></p>
            <p>接收邮箱 <input id="txtReceiveEmail" runat="server" type="text" /> 密码 <asp:TextBox ID="txtEmailPassword" runat="server" TextMode="Password" />
                <asp:Button ID="btnEmailConnection" runat="server" Text="测试连接" OnClientClick="emailCheck();return false;" /></p>
        </div>
        <div id="divHostSetting" runat="server">
            <p><asp:CheckBox ID="chkFixIP" runat="server" Text="固定IP" /> <asp:CheckBox ID="chkDynDomainName" runat="server" Text="动态域名" />
                <asp:TextBox ID="txtDomainName" runat="server" /></p>
        </div>
        <p><asp:Button ID="btnSave" runat="server" Text="保存" OnClientClick="save();return false;" />
            <asp:Button ID="btnClear" runat="server" Text="清除" OnClientClick="clearAll();return false;" />
            <asp:Button ID="btnExit" runat="server" Text="退出" OnClientClick="CloseWin(false);return false;" /></p>
        <tp:Calculator ID="Calculator1" runat="server" />
        <asp:HiddenField ID="hfSmshuaxin" runat="server" />
        <asp:HiddenField ID="hfSmslanmeria" runat="server" />
        <asp:HiddenField ID="hfSelectDiv" runat="server" />
    </form>
    <script type="text/javascript">
        function val(id) { return document.getElementById(id).value; }
        function checked(id) { return document.getElementById(id).checked; }
        function smsArgs() {
            var ch = checked('radio_huaxin') ? 'huaxin' : 'lanmeria';
            return [ch == 'huaxin' ? val('huaxin_txtEnterpriseId') : '', val(ch + '_txtSmsLoginName'), val(ch + '_txtSmsLoginPwd'),
                val(ch + '_txtSmsPhoneNumber'), val(ch + '_txtCompanyName'), ch, checked('radioIndustry') ? 1 : 0];
        }
        function show(result) { MsgAlert(result.error ? result.error.Message : (result.value || '操作成功！')); }
        function sms(method) { show(MessageSetting[method].apply(MessageSetting, smsArgs())); }
        function history() { var a = smsArgs(); var r = MessageSetting.GetSmsHistoryUrl(a[5], a[6]); if (r.value) { window.open(r.value); } }
        function emailArgs() { return [val('txtSendServer'), '', val('txtSenderAddress'), val('txtSenderPassword'), val('txtSmtpPort'), checked('chkSendEmailTosForOneorMore')]; }
        function emailCheck() { show(MessageSetting.EmailSendCheck(val('txtSendServer'), val('txtSenderAddress'), val('txtSenderPassword'), val('txtSmtpPort'))); }
        function hostArgs() { return [checked('chkFixIP'), checked('chkDynDomainName'), val('txtDomainName')]; }
        function save() {
            var msg = MessageSetting.SaveSms.apply(MessageSetting, smsArgs()).value || MessageSetting.SaveEmail.apply(MessageSetting, emailArgs()).value
                || MessageSetting.SaveHostAddr.apply(MessageSetting, hostArgs()).value;
            MsgAlert(msg || '保存成功！');
        }
        function clearAll() {
            MessageSetting.DeleteSMSSetting.apply(MessageSetting, smsArgs().slice(0, 6));
            MessageSetting.DeleteEmailSetting.apply(MessageSetting, emailArgs());
            MessageSetting.DeleteHostAddr.apply(MessageSetting, hostArgs());
            window.location.reload();
        }
    </script>
</body>
</html>
