<%@ Page Language="C#" Inherits="Ufida.T.UA.InventoryRef" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>存货参照</title>
    <script src="../js/MessageBox.js" type="text/javascript"></script>
    <script src="../ajaxpro/Ufida.T.UA.InventoryRef,Web.ashx" type="text/javascript"></script>
    <script type="text/javascript">
        // The scripts and the staticized grid that GetDynamicValues names.
        var values = InventoryRef.GetDynamicValues().value;
        for (var i = 0; i < values.JsFiles.length; i++) {
            document.write('<script src="' + values.JsFiles[i] + '" type="text/javascript"><\/script>');
        }
        document.write('<script src="' + values.GridJsStaticizeFile + '" type="text/javascript"><\/script>');
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <p>条件 <input id="where" type="text" value="1=1" /> <input type="button" value="查询" onclick="Query()" /></p>
        <div id="grid"></div>
    </form>
    <script type="text/javascript">
        var request = new XMLHttpRequest();
        request.open('GET', values.GridHtmlStaticizeFile, false);
        request.send();
        document.getElementById('grid').innerHTML = request.responseText;

        function Query() {
            TongGrid1.fill(InventoryRef.GetData(document.getElementById('where').value).value);
        }
        Query();
    </script>
</body>
</html>
