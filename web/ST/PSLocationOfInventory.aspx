<%@ Page Language="C#" Inherits="Ufida.T.ST.PSLocationOfInventory" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>存货查找</title>
    <script src="../js/MessageBox.js" type="text/javascript"></script>
    <script src="../ajaxpro/Ufida.T.ST.PSLocationOfInventory,Web.ashx" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <p>存货编码 <input id="txtInvCode" type="text" /> <input type="button" value="查找" onclick="ShowResult('result', StockPSUIFind.FindInventoryDtoByCode(document.getElementById('txtInvCode').value))" /></p>
        <pre id="result"></pre>
    </form>
    <script type="text/javascript">ShowResult('result', StockPSUIFind.GetDynamicValues());</script>
</body>
</html>
