// Messages of the server's scripts, shown to the user; clickok and closeTalert are hooks the
// server's scripts may set to run when a message is closed.
var clickok = null, clickcancel = null, closeTalert = null;

function TalertOnServer(message, type) {
    var ok = type == 1 ? window.confirm(message) : (window.alert(message), true);
    var hook = ok ? (clickok || closeTalert) : clickcancel;
    if (hook) { hook(); }
}

function MsgAlert(message) {
    TalertOnServer(String(message).replace(/<br\s*\/?>/gi, '\n'), 5);
}

function HideProcessBar() {
    var bar = document.getElementById('ProcessBar');
    if (bar) { bar.style.display = 'none'; }
}

function CloseWin(refreshOpener) {
    if (refreshOpener && window.opener) { window.opener.location.reload(); }
    window.close();
}

function ShowResult(id, result) {
    document.getElementById(id).textContent = JSON.stringify(result.error || result.value, null, 1);
}

// Backup-record grid of the restore page: deletes one backup after the user agrees.
function DeleteRow(grid, backPath, accountName, backName) {
    if (window.confirm('删除备份 ' + backName + '？') && RestoreChoose.DeleteBackUp(backPath, accountName, backName).value) {
        window.location.reload();
    }
}

// Restores over the existing account once the user agreed to overwrite it.
function RestoreAccount(accountNum, accountName) {
    var form = document.forms[0];
    form.action = window.location.pathname + '?UpLoadFileName=' + encodeURIComponent(accountNum);
    form.submit();
}
