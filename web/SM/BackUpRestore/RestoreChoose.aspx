<%@ Page Language="C#" AutoEventWireup="true" Inherits="RestoreChoose" %>
<!DOCTYPE html>
<html>
<head><meta charset="utf-8" /><title>账套恢复</title>
    <script src="../../js/MessageBox.js" type="text/javascript"></script>
</head>
<body>
    <form id="form1" runat="server" enctype="multipart/form-data">
        <asp:Panel ID="PanelRestoreNew" runat="server">
            <p><asp:RadioButton ID="RButtNew" runat="server" GroupName="restoreTo" Text="恢复为新账套" />
                <asp:Label ID="LabelAccountCode" runat="server" Text="账套号" /> <asp:TextBox ID="TxtBoxCode" runat="server" />
                <asp:CustomValidator ID="CustomValidatorAccountNum" runat="server" />
                <asp:Label ID="LabelAccountName" runat="server" Text="账套名称" /> <asp:TextBox ID="TxtBoxName" runat="server" />
                <asp:CustomValidator ID="CustomValidatorAccountName" runat="server" /></p>
            <p><asp:RadioButton ID="rdoCoverAccount" runat="server" GroupName="restoreTo" Text="覆盖账套" Checked="true" />
                <tp:RefComboBox ID="ddlAccount" runat="server" /></p>
        </asp:Panel>
        <p><input id="radioBackupRecord" runat="server" type="radio" name="source" onclick="setType('BackupRecordType')" /> 从备份记录恢复
            <input id="radioLocalFile" runat="server" type="radio" name="source" onclick="setType('LoaclFileType')" /> 从本地文件恢复
            <input id="radioDBServerFile" runat="server" type="radio" name="source" onclick="setType('DBServerType')" />
            <span id="radioDBServerFileLabel" runat="server">从数据库服务器文件恢复</span></p>
        <div id="localFileUploadDiv" runat="server" style="display:none">
            <asp:Label ID="Label3" runat="server" Text="备份文件：" /> <asp:FileUpload ID="localFileUpload" runat="server" />
            <asp:CustomValidator ID="CustomValidator1" runat="server" />
        </div>
        <div id="backupRecordDiv" runat="server">
            <tp:TongGrid ID="RestorePlanGrid" runat="server">
                <Columns>
                    <tp:GridColumn Name="rowidNum" HeaderText="序号" />
                    <tp:GridColumn Name="cAcc_Name" HeaderText="账套名称" />
                    <tp:GridColumn Name="BackName" HeaderText="备份名称" />
                    <tp:GridColumn Name="backDate" HeaderText="备份时间" />
                    <tp:GridColumn Name="BackPath" HeaderText="备份路径" />
                    <tp:LinkColumn Name="ImageButton" HeaderText="删除" />
                </Columns>
            </tp:TongGrid>
        </div>
        <div id="dbServerFileUploadDiv" runat="server" style="display:none">
            <asp:Label ID="Label1" runat="server" Text="服务器上的备份文件：" /> <asp:TextBox ID="dbServerRestorePath" runat="server" Width="400" />
            <asp:Button ID="selectDBServerPath" runat="server" Text="选择" OnClientClick="return false;" />
            <input id="uploadFilePathHidden" runat="server" type="hidden" />
        </div>
        <asp:Panel ID="Panel1" runat="server">
            <asp:Label ID="Label6" runat="server" />
            <input id="hiddenType" runat="server" type="hidden" />
            <asp:HiddenField ID="txtValue" runat="server" />
            <input id="HiddenFileName" runat="server" type="hidden" />
            <tp:DropDownComboList ID="DropDownComboList1" runat="server" />
        </asp:Panel>
        <div id="ProcessBar" style="display:none">正在恢复，请稍候……</div>
        <p><input id="btnLoding" runat="server" type="button" value="上传" style="display:none" />
            <input id="btnRestore" runat="server" type="button" value="恢复" onclick="restore()" />
            <input id="btnCancel" runat="server" type="button" value="取消" onclick="CloseWin(false)" />
            <asp:Button ID="btnAdd" runat="server" Text="刷新" OnClick="btnAdd_Click" /></p>
        <asp:Label ID="Label4" runat="server" />
    </form>
    <script type="text/javascript">
        function setType(type) {
            document.getElementById('hiddenType').value = type;
            document.getElementById('localFileUploadDiv').style.display = type == 'LoaclFileType' ? 'block' : 'none';
            document.getElementById('backupRecordDiv').style.display = type == 'BackupRecordType' ? 'block' : 'none';
            document.getElementById('dbServerFileUploadDiv').style.display = type == 'DBServerType' ? 'block' : 'none';
        }
        function restore() {
            document.getElementById('uploadFilePathHidden').value = document.getElementById('dbServerRestorePath').value;
            document.getElementById('ProcessBar').style.display = '';
            document.forms[0].submit();
        }
    </script>
</body>
</html>
