<%@ Page Language="C#" Inherits="Ufida.T.ST.StockPSUIResult" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>查找结果</title>
    <script src="../js/MessageBox.js" type="text/javascript"></script>
    <script src="../ajaxpro/Ufida.T.ST.StockPSUIResult,Web.ashx" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <div id="result"></div>
    </form>
    <script type="text/javascript">
        var key = /[?&]SessionKey=([^&]*)/.exec(window.location.search);
        var r = StockPSUIResult.GetDynamicValues(key ? decodeURIComponent(key[1]) : '');
        document.getElementById('result').innerHTML = r.error ? r.error.Message : r.value.html;
    </script>
</body>
</html>
