<%@ Page Language="C#" AutoEventWireup="true" Inherits="AccBackTip" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>账套备份</title>
    <script src="../../js/MessageBox.js" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <p><asp:Label ID="Label2" runat="server" /></p>
        <p><asp:TextBox ID="TextBox1" runat="server" Width="400" /> <asp:Button ID="BtnBrowser" runat="server" Text="浏览" OnClientClick="return false;" /></p>
        <p><input id="btnOk" runat="server" type="button" value="确定" onclick="backup()" />
            <input id="btnCancel" runat="server" type="button" value="取消" onclick="window.close()" /></p>
        <pre id="result"></pre>
    </form>
    <script type="text/javascript">
        function backup() {
            var path = document.getElementById('TextBox1').value;
            var check = AccBackTip.CheckPath(path);
            if (check.error || check.value) { ShowResult('result', check); return; }
            if (!/[\\\/]$/.test(path)) { path += path.indexOf('\\') >= 0 ? '\\' : '/'; }
            ShowResult('result', AccBackTip.BackAccount(path));
        }
    </script>
</body>
</html>
