<%@ Page Language="C#" Inherits="Ufida.T.CodeBehind.ST.Common.InvBarCodeImport" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>条码导入</title>
    <script src="../../js/MessageBox.js" type="text/javascript"></script>
    <script src="../../ajaxpro/Ufida.T.CodeBehind.ST.Common.InvBarCodeImport,Web.ashx" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <p>文件 <input type="file" name="file" /> 分隔符 <input id="txtDelimiter" name="txtDelimiter" type="text" />
            <input id="btnImport" type="submit" value="导入" /></p>
    </form>
    <script type="text/javascript">
        var r = _InvBarCodeImport.GetDynamicValues().value;
        if (r) {
            document.title = r.strTitle;
            document.getElementById('btnImport').value = r.strBtnName;
            if (!document.getElementById('txtDelimiter').value) { document.getElementById('txtDelimiter').value = r.defaultSeparator; }
        }
    </script>
</body>
</html>
