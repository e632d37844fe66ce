<%@ Page Language="C#" Inherits="Ufida.T.UA.InventoryRef" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>存货参照</title>
    <script src="../js/MessageBox.js" type="text/javascript"></script>
    <script src="../ajaxpro/Ufida.T.UA.InventoryRef,Web.ashx" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server">
        <p>条件 <input id="where" type="text" value="1=1" /> <input type="button" value="查询" onclick="ShowResult('result', InventoryRef.GetData(document.getElementById('where').value))" /></p>
        <pre id="result"></pre>
    </form>
    <script type="text/javascript">ShowResult('result', InventoryRef.GetDynamicValues());</script>
</body>
</html>
