/*
 * Drives the Ajax methods of AccBackTip, RestoreChoose and DialogPageBase through Site, signed in
 * as demo, manager or admin, with each backup written to a fresh folder under the temp path.
 * Backups made by BackAccount are looked for on disk, then read back, checked for validity or
 * deleted, and the asynchronous backup is polled through GetResult. The lock tests take a function
 * lock for one user with CheckMutex and expect a second user on the same account to be refused
 * until LogOutFunction, ClearMutexAsClose or UnRegisterPage releases it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using Ufida.T.EAP;
using Xunit;

/// <summary>
/// The Ajax methods of the backup and restore dialogs, over the application server stand-in.
/// </summary>
public class BackupRestoreTests
{
    private static string NewFolder()
    {
        // The trailing "/" is kept on purpose, so that one test can pass the folder with its
        // separator and another without it (see the TrimEnd below).
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        Directory.CreateDirectory(folder);
        return folder;
    }

    [Fact]
    public void BackAccountWritesZipThatRestoreChooseReadsBack()
    {
        Site site = Site.SignIn("manager");
        string folder = NewFolder();
        // The reply is an array: item 0 is passed back as the backup folder, item 1 is the
        // backup's name (the file is that name plus ".zip", as the folder test asserts), and item
        // 4 is the full path of the file.
        JArray result = (JArray)site.Value(typeof(AccBackTip), "BackAccount", new { backPath = folder });
        Assert.True(File.Exists((string)result[4]));
        // CheckAccount reads the backup named by item 1 in that folder and answers the account
        // number it holds.
        Assert.Equal("001", (string)site.Value(typeof(RestoreChoose), "CheckAccount", new { backPath = folder, fileName = (string)result[1] }));
        // CheckFileIsValidate answers 1 for a readable backup file and 0 otherwise, as the
        // invalid-file test shows.
        Assert.Equal(1, (int)site.Value(typeof(RestoreChoose), "CheckFileIsValidate", new { serverFilePath = (string)result[4] }));
    }

    [Fact]
    public void BackAccountAsyncAnswersThroughTheCacheKey()
    {
        Site site = Site.SignIn("manager");
        string key = (string)site.Value(typeof(AccBackTip), "BackAccountAsync", new { backPath = NewFolder() });
        JToken result = null;
        // Polls up to 50 times, 200 ms apart (about 10 seconds), while GetResult answers null. If
        // it never answers, the loop ends on the null token and the assertion fails.
        for (int i = 0; i < 50 && (result = site.Value(typeof(AccBackTip), "GetResult", new { resultKey = key })).Type == JTokenType.Null; i++)
        {
            Thread.Sleep(200);
        }
        Assert.True(File.Exists((string)result[4]), result.ToString());
    }

    /// <summary>
    /// Only managers and admins back up, into the folder chosen, with or without its separator.
    /// </summary>
    [Fact]
    public void BackupNeedsManagerAndLandsInTheChosenFolder()
    {
        string folder = NewFolder();
        Site demo = Site.SignIn("demo");
        // Demo is neither a manager nor an admin, so both backup methods answer with an error
        // object rather than a value.
        Assert.Equal("您没有权限访问此接口！", (string)demo.Ajax(typeof(AccBackTip), "BackAccount", new { backPath = folder })["error"]["Message"]);
        Assert.Equal("您没有权限访问此接口！", (string)demo.Ajax(typeof(AccBackTip), "BackAccountAsync", new { backPath = folder })["error"]["Message"]);
        // The separator is trimmed here; the backup must still land in the folder itself, as the
        // next line checks.
        JArray result = (JArray)Site.SignIn("manager").Value(typeof(AccBackTip), "BackAccount", new { backPath = folder.TrimEnd('/') });
        // The fresh folder must hold exactly one file, named after the backup, so nothing was
        // written beside it.
        Assert.Equal(new[] { (string)result[1] + ".zip" }, Directory.GetFiles(folder).Select(Path.GetFileName));
    }

    [Fact]
    public void CheckPathNamesAMissingFolder()
    {
        Site site = Site.SignIn("manager");
        Assert.Equal("目录不存在，请重新选择！", (string)site.Value(typeof(AccBackTip), "CheckPath", new { path = "/no/such/folder" }));
        // A folder that exists gives a null value, meaning no message to show.
        Assert.Equal(JTokenType.Null, site.Value(typeof(AccBackTip), "CheckPath", new { path = NewFolder() }).Type);
    }

    [Fact]
    public void InvalidFileIsNoBackupAndCannotBeChecked()
    {
        // Admin signs in with password "admin" instead of the default "123".
        Site site = Site.SignIn("admin", "admin");
        string file = Path.Combine(NewFolder(), "x");
        File.WriteAllText(file + ".zip", "not a zip");
        Assert.Equal(0, (int)site.Value(typeof(RestoreChoose), "CheckFileIsValidate", new { serverFilePath = file + ".zip" }));
        // CheckAccount takes the folder and the file name without ".zip"; for a file that is not a
        // zip it answers an error.
        Assert.NotNull(site.Ajax(typeof(RestoreChoose), "CheckAccount", new { backPath = Path.GetDirectoryName(file), fileName = "x" })["error"]);
    }

    [Fact]
    public void DeleteBackUpRemovesFileAndRecord()
    {
        Site site = Site.SignIn("manager");
        string folder = NewFolder();
        JArray result = (JArray)site.Value(typeof(AccBackTip), "BackAccount", new { backPath = folder });
        // Demo may not delete, so the file must still exist afterwards.
        Assert.NotNull(Site.SignIn("demo").Ajax(typeof(RestoreChoose), "DeleteBackUp", new { backPath = (string)result[0], accountName = "演示账套", backName = (string)result[1] })["error"]);
        Assert.True(File.Exists((string)result[4]));
        Assert.True((bool)site.Value(typeof(RestoreChoose), "DeleteBackUp", new { backPath = (string)result[0], accountName = "演示账套", backName = (string)result[1] }));
        Assert.False(File.Exists((string)result[4]));
        // A second delete of the same backup answers false, once its file and record are gone.
        Assert.False((bool)site.Value(typeof(RestoreChoose), "DeleteBackUp", new { backPath = (string)result[0], accountName = "演示账套", backName = (string)result[1] }));
    }

    [Fact]
    public void CheckMutexRefusesSecondUserUntilFirstLogsOut()
    {
        Site demo = Site.SignIn("demo");
        Site manager = Site.SignIn("manager");
        // Demo takes SYS0103 on account "1". The test then expects the manager to be refused on
        // "001", so "1" must count as the same account as "001".
        Assert.Equal(string.Empty, (string)demo.Value(typeof(RestoreChoose), "CheckMutex", new { url = "", accNum = "1", functionTag = "SYS0103" }));
        // The refusal message names the user holding the lock.
        Assert.Contains("demo", (string)manager.Value(typeof(RestoreChoose), "CheckMutex", new { url = "", accNum = "001", functionTag = "SYS0104" }));
        demo.Value(typeof(RestoreChoose), "LogOutFunction", new { url = "", accNum = "001", functionTag = "SYS0103" });
        Assert.Equal(string.Empty, (string)manager.Value(typeof(RestoreChoose), "CheckMutex", new { url = "", accNum = "001", functionTag = "SYS0104" }));
        Assert.True((bool)manager.Value(typeof(RestoreChoose), "ClearMutexAsClose", new { mnuCode = "SYS0104", requestUrl = "" }));
    }

    [Fact]
    public void DialogClosingReleasesTheFunctionLocks()
    {
        Site demo = Site.SignIn("demo");
        demo.Value(typeof(RestoreChoose), "CheckMutex", new { url = "", accNum = "1", functionTag = "SYS0103" });
        // The lock was taken with an empty url, yet closing the AccBackTip page by its url is
        // expected to release it, as the manager's check below shows.
        Assert.True((bool)demo.Value(typeof(DialogPageBase), "ClearMutexAsClose", new { mnuCode = "SYS0103", requestUrl = "/SM/BackUpRestore/AccBackTip.aspx" }));
        Assert.Equal(string.Empty, (string)Site.SignIn("manager").Value(typeof(RestoreChoose), "CheckMutex", new { url = "", accNum = "001", functionTag = "SYS0104" }));
    }

    [Fact]
    public void UnRegisterPageSignsOutAndClearSessionForgetsTheRestore()
    {
        Site demo = Site.SignIn("demo");
        demo.Value(typeof(RestoreChoose), "CheckMutex", new { url = "", accNum = "1", functionTag = "SYS0103" });
        demo.Session["tempPath"] = "x";
        // ClearSession must drop the restore's "tempPath" session value.
        demo.Value(typeof(RestoreChoose), "ClearSession");
        Assert.Null(demo.Session["tempPath"]);
        // UnRegisterPage signs demo out: UserInfo leaves the session and demo's locks are
        // released, so the manager is no longer refused.
        Assert.True((bool)demo.Value(typeof(RestoreChoose), "UnRegisterPage"));
        Assert.Null(demo.Session["UserInfo"]);
        Assert.Equal(string.Empty, (string)Site.SignIn("manager").Value(typeof(RestoreChoose), "CheckMutex", new { url = "", accNum = "001", functionTag = "SYS0104" }));
    }
}
