<%@ Page Language="C#" Inherits="Ufida.T.UA.MultiBatch" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>多批次</title>
    <script src="../js/MessageBox.js" type="text/javascript"></script>
    <script src="../ajaxpro/Ufida.T.UA.MultiBatch,Web.ashx" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <pre id="result"></pre>
    </form>
    <script type="text/javascript">ShowResult('result', MultiBatch.GetDynamicValues());</script>
</body>
</html>
