/*
 * Drives the pages over HTTP in the started site with a Browser, as a user would. It covers
 * sign-in, redirects when no one is signed in, and the backup and restore dialogs. It also covers
 * message settings, barcode import, and the staticized grid, search and resource files. The
 * collection attribute puts these tests in the StartedSite group. Pages are fetched and then
 * posted back with the form they carried, so each post follows a get of the same page. Ajax calls
 * a method of a type in the Web assembly, and Workbook builds an .xlsx in memory for the upload
 * test.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// The pages, opened in the started site as a browser opens them.
/// </summary>
[Collection("StartedSite")]
public class PageTests
{
    [Fact]
    public void SignInListsAccountsAndLanguagesRefusesWrongPasswordAndReturns()
    {
        Browser browser = new Browser();
        string page = browser.Get("Login.aspx?ReturnUrl=%2fUA%2fMultiBatch.aspx");
        Assert.Contains("[001] 演示账套", page);
        Assert.Contains("简体中文", page);
        // The post goes back to the last URL with that page's form. A wrong password keeps the
        // user on sign-in and shows the error.
        string refused = browser.Post(browser.LastUrl, page, new Dictionary<string, string> { { "ddlAccount", "001" }, { "txtUserName", "manager" }, { "txtPassword", "bad" }, { "btnLogin", "登录" } });
        Assert.Contains("用户名或密码错误", refused);
        // After the correct password the browser follows ReturnUrl.
        browser.Post(browser.LastUrl, refused, new Dictionary<string, string> { { "ddlAccount", "001" }, { "txtUserName", "manager" }, { "txtPassword", "123" }, { "btnLogin", "登录" } });
        Assert.EndsWith("/UA/MultiBatch.aspx", browser.LastUrl);
    }

    [Fact]
    public void PageWithoutSignedInUserSendsBrowserToSignIn()
    {
        Browser browser = new Browser();
        // Each dialog redirects with its own path encoded as ReturnUrl.
        browser.Get("SM/BackUpRestore/AccBackTip.aspx");
        Assert.Contains("Login.aspx?ReturnUrl=%2fSM%2fBackUpRestore%2fAccBackTip.aspx", browser.LastUrl);
        browser.Get("SM/BackUpRestore/RestoreChoose.aspx");
        Assert.Contains("Login.aspx?ReturnUrl=%2fSM%2fBackUpRestore%2fRestoreChoose.aspx", browser.LastUrl);
    }

    [Fact]
    public void BackupDialogShowsFolderResourceScriptsAndUnloadScript()
    {
        string page = Browser.SignIn("manager").Get("SM/BackUpRestore/AccBackTip.aspx");
        Assert.Contains("<span id=\"Label2\">数据库备份到：</span>", page);
        Assert.Matches("name=\"TextBox1\"[^>]*|value=\"[^\"]*App_Data/AppServer/Data\"", page);
        Assert.Contains("/js/ResourceJs/Common.zh-CN.js", page);
        Assert.Contains("/js/ResourceJs/Account.zh-CN.js", page);
        Assert.Contains("DialogPageBase.ClearMutexAsClose('SYS0103'", page);
        // The demo user is refused the dialog.
        Assert.Contains("您没有权限访问此接口", Browser.SignIn("demo").Get("SM/BackUpRestore/AccBackTip.aspx"));
        // The apostrophe in the query is escaped in the script, just as in the backup dialog.
        Assert.Contains("RestoreChoose.ClearMutexAsClose('SYS0104','/SM/BackUpRestore/RestoreChoose.aspx?from=O\\u0027Neil')", Browser.SignIn("manager").Get("SM/BackUpRestore/RestoreChoose.aspx?from=O'Neil"));
    }

    /// <summary>
    /// A backup made in the dialog, restored from its record, from an upload and from the
    /// server's file; a new account stops at the licence.
    /// </summary>
    [Fact]
    public void RestoreDialogRestoresFromRecordUploadAndServerFileButNotAsNewAccount()
    {
        Browser browser = Browser.SignIn("admin", "admin");
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        Directory.CreateDirectory(folder);
        // The backup runs as admin into a new temporary folder. The zip path is the first quoted
        // string ending in .zip in the answer.
        string backup = Ajax(browser, "AccBackTip", "BackAccount", "{\"backPath\":\"" + folder + "\"}");
        string zip = Regex.Match(backup, "\"([^\"]+\\.zip)\"").Groups[1].Value;
        string page = browser.Get("SM/BackUpRestore/RestoreChoose.aspx");
        Assert.Contains("[002] 测试账套", page);
        // The account resource script must be included only once.
        Assert.Single(Regex.Matches(page, "Account\\.zh-CN\\.js"));
        // Finds the radio value of the grid row for the account name whose backup file name is the
        // zip's name; an empty match means the backup is not listed.
        string row = Regex.Match(page, "value=\"(\\d+)\" /></td><td>\\d+</td><td>演示账套</td><td>" + Path.GetFileNameWithoutExtension(zip)).Groups[1].Value;
        Assert.NotEqual(string.Empty, row);

        // Restores from the record over account 001, and the outcome is read from the text after
        // Label4.
        string restored = browser.Post("SM/BackUpRestore/RestoreChoose.aspx", page, new Dictionary<string, string> { { "RestorePlanGrid", row }, { "restoreTo", "rdoCoverAccount" }, { "ddlAccount", "001" }, { "hiddenType", "BackupRecordType" } });
        Assert.Contains("TalertOnServer('账套恢复成功！'", Regex.Match(restored, "Label4\">.*").Value);
        string system = Path.Combine(Site.WebFolder, "App_Data", "AppServer", "System.xml");
        // Counts the records with an empty DSName, so the refused restore as a new account can be
        // shown to add none.
        int unnamed = Regex.Matches(File.ReadAllText(system), "DSName=\"\"").Count;
        // Restoring as new account 009 is refused because the licence allows no more accounts.
        string asNew = browser.Post("SM/BackUpRestore/RestoreChoose.aspx", page, new Dictionary<string, string> { { "RestorePlanGrid", row }, { "restoreTo", "RButtNew" }, { "TxtBoxCode", "009" }, { "TxtBoxName", "新账套" }, { "hiddenType", "BackupRecordType" } });
        Assert.Contains("TalertOnServer('账套数已超出授权数，不能新建账套！'", asNew);
        Assert.Equal(unnamed, Regex.Matches(File.ReadAllText(system), "DSName=\"\"").Count);
        // The upload key joins the field name and the file name with a bar.
        string uploaded = browser.Post("SM/BackUpRestore/RestoreChoose.aspx", page, new Dictionary<string, string> { { "restoreTo", "rdoCoverAccount" }, { "ddlAccount", "002" }, { "hiddenType", "LoaclFileType" } },
            new Dictionary<string, byte[]> { { "localFileUpload|backup.zip", File.ReadAllBytes(zip) } });
        Assert.Contains("TalertOnServer('账套恢复成功！'", uploaded);
        // Restores from a path on the server, given in the hidden field.
        string fromServer = browser.Post("SM/BackUpRestore/RestoreChoose.aspx", page, new Dictionary<string, string> { { "restoreTo", "rdoCoverAccount" }, { "ddlAccount", "001" }, { "hiddenType", "DBServerType" }, { "uploadFilePathHidden", zip } });
        Assert.Contains("TalertOnServer('账套恢复成功！'", fromServer);
    }

    /// <summary>
    /// With the database server remote, a backup lies where its record says, and an uploaded
    /// backup restored as a new account stops at the licence.
    /// </summary>
    [Fact]
    public void RemoteBackupIsFoundByItsRecordAndNewAccountStopsAtTheLicence()
    {
        Browser browser = Browser.SignIn("admin", "admin");
        string system = Path.Combine(Site.WebFolder, "App_Data", "AppServer", "System.xml");
        // Switches the system config to a remote database server; the finally block switches it
        // back even when an assertion fails.
        File.WriteAllText(system, File.ReadAllText(system).Replace("<Config Name=\"IsLocal\" Value=\"true\" />", "<Config Name=\"IsLocal\" Value=\"false\" />"));
        try
        {
            // With an empty path the backup answer is an array: index 0 is the folder, 1 the file
            // name and 4 the full path, as used below.
            JToken backup = JObject.Parse(Ajax(browser, "AccBackTip", "BackAccount", "{\"backPath\":\"\"}"))["value"];
            // CheckAccount on the recorded folder and file must answer account 001.
            Assert.Equal("001", (string)JObject.Parse(Ajax(browser, "RestoreChoose", "CheckAccount", JsonConvert.SerializeObject(new { backPath = backup[0], fileName = backup[1] })))["value"]);
            string page = browser.Get("SM/BackUpRestore/RestoreChoose.aspx");
            string asNew = browser.Post("SM/BackUpRestore/RestoreChoose.aspx", page, new Dictionary<string, string> { { "restoreTo", "RButtNew" }, { "TxtBoxCode", "087" }, { "TxtBoxName", "新账套" }, { "hiddenType", "LoaclFileType" } },
                new Dictionary<string, byte[]> { { "localFileUpload|backup.zip", File.ReadAllBytes((string)backup[4]) } });
            Assert.Contains("TalertOnServer('账套数已超出授权数，不能新建账套！'", asNew);
            // CheckAccountNum answers false for code 087.
            Assert.False((bool)JObject.Parse(Ajax(browser, "RestoreChoose", "CheckAccountNum", "{\"accountNum\":\"087\"}"))["value"]);
        }
        finally
        {
            File.WriteAllText(system, File.ReadAllText(system).Replace("<Config Name=\"IsLocal\" Value=\"false\" />", "<Config Name=\"IsLocal\" Value=\"true\" />"));
        }
    }

    /// <summary>
    /// An uploaded backup of an existing account, restored as new once the user confirms; a
    /// damaged one fails with its reason and its uploaded copy is deleted.
    /// </summary>
    [Fact]
    public void ConfirmedRestoreOfDamagedBackupShowsWhyAndDeletesTheUpload()
    {
        Browser browser = Browser.SignIn("admin", "admin");
        string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";
        Directory.CreateDirectory(folder);
        string zip = (string)JObject.Parse(Ajax(browser, "AccBackTip", "BackAccount", "{\"backPath\":\"" + folder + "\"}"))["value"][4];
        // Removing the account data entry from the zip damages the backup.
        using (ZipArchive archive = ZipFile.Open(zip, ZipArchiveMode.Update))
        {
            archive.GetEntry("UFTData001.xml").Delete();
        }
        string page = browser.Get("SM/BackUpRestore/RestoreChoose.aspx");
        string asked = browser.Post("SM/BackUpRestore/RestoreChoose.aspx", page, new Dictionary<string, string> { { "restoreTo", "RButtNew" }, { "hiddenType", "LoaclFileType" } },
            new Dictionary<string, byte[]> { { "localFileUpload|damaged.zip", File.ReadAllBytes(zip) } });
        // Restoring an upload of an existing account as new first asks whether to overwrite.
        Assert.Contains("TalertOnServer('账套已存在，是否覆盖？'", asked);
        // Confirming posts again with UpLoadFileName=001 in the query and no file, so the server
        // works from the upload it kept.
        string restored = browser.Post("SM/BackUpRestore/RestoreChoose.aspx?UpLoadFileName=001", asked, new Dictionary<string, string> { { "restoreTo", "RButtNew" }, { "hiddenType", "LoaclFileType" } });
        string shown = Regex.Match(restored, "Label4\">.*").Value;
        Assert.Contains("TalertOnServer(", shown);
        // The result shows a message other than the question, and no damaged*.zip copy may remain
        // under App_Data.
        Assert.DoesNotContain("账套已存在", shown);
        Assert.Empty(Directory.GetFiles(Path.Combine(Site.WebFolder, "App_Data"), "damaged*.zip", SearchOption.AllDirectories));
    }

    [Fact]
    public void MessageSettingShowsSavedSettingsAndNeedsEditRight()
    {
        Browser browser = Browser.SignIn("manager");
        // A dynamic domain name is saved first, so the page must show it.
        Ajax(browser, "MessageCenter_MessageSetting", "SaveHostAddr", "{\"isFixIP\":false,\"isDynDomainName\":true,\"domainName\":\"host.example\"}");
        string page = browser.Get("SM/MessageCenter/MessageSetting.aspx");
        Assert.Matches("value=\"host.example\" name=\"txtDomainName\"", page);
        Assert.Contains("演示公司", page);
        // The manager can save, while the demo user sees a disabled button and is refused by the
        // Ajax method itself.
        Assert.DoesNotMatch("name=\"btnSave\"[^>]*disabled", page);
        Browser demo = Browser.SignIn("demo");
        Assert.Matches("name=\"btnSave\"[^>]*disabled", demo.Get("SM/MessageCenter/MessageSetting.aspx"));
        Assert.Equal("您没有权限访问此接口！", (string)JObject.Parse(Ajax(demo, "MessageCenter_MessageSetting", "SaveHostAddr", "{\"isFixIP\":true,\"isDynDomainName\":false,\"domainName\":\"\"}"))["value"]);
    }

    [Fact]
    public void BarcodeImportUploadReturnsCodesOfTextAndExcelFiles()
    {
        Browser browser = Browser.SignIn("manager");
        string page = browser.Get("ST/Common/InvBarCodeImport.aspx");
        // Lines are split on the posted delimiter, and the text file is encoded in GB2312.
        string text = browser.Post("ST/Common/InvBarCodeImport.aspx", page, new Dictionary<string, string> { { "txtDelimiter", "|" } },
            new Dictionary<string, byte[]> { { "file|codes.txt", Encoding.GetEncoding("gb2312").GetBytes("0101|条码1\r\n0102|B2|3\r\n") } });
        // The expected array holds one code per line; a line with three fields gives a differently
        // shaped code from one with two.
        Assert.Contains("toJSON([\"01012条码1\",\"0102##32B2\"])", text);
        // A client file name that includes a directory path is accepted and parsed the same way.
        string fullPath = browser.Post("ST/Common/InvBarCodeImport.aspx", page, new Dictionary<string, string> { { "txtDelimiter", "|" } },
            new Dictionary<string, byte[]> { { "file|/home/user/codes.txt", Encoding.GetEncoding("gb2312").GetBytes("0101|B1\r\n") } });
        Assert.Contains("toJSON([\"01012B1\"])", fullPath);
        // An .xlsx whose row holds two inline-string cells gives the same code as the text line
        // with those fields; no delimiter is posted.
        string excel = browser.Post("ST/Common/InvBarCodeImport.aspx", page, new Dictionary<string, string>(),
            new Dictionary<string, byte[]> { { "file|codes.xlsx", Workbook("<row><c t=\"inlineStr\"><is><t>0101</t></is></c><c t=\"inlineStr\"><is><t>B1</t></is></c></row>") } });
        Assert.Contains("toJSON([\"01012B1\"])", excel);
    }

    [Fact]
    public void InventoryGridFilesHoldTheColumnSetsColumns()
    {
        JToken values = JObject.Parse(Ajax(Browser.SignIn("manager"), "Ufida.T.UA.InventoryRef", "GetDynamicValues", "{}"))["value"];
        // The grid path is site-relative, so its leading slash is trimmed before joining it to the
        // web folder.
        string file = Path.Combine(Site.WebFolder, ((string)values["GridHtmlStaticizeFile"]).TrimStart('/'));
        Assert.Contains("<table id=\"TongGrid1\" class=\"TongGrid\"><thead><tr><th data-column=\"Code\">存货编码</th>", File.ReadAllText(file));
        // The .js twin, found by changing the extension, lists the column names of the column set
        // in order.
        Assert.Contains("new TongGrid('TongGrid1', [\"Code\",\"Name\",\"Specification\"], false)", File.ReadAllText(Path.ChangeExtension(file, ".js")));
    }

    [Fact]
    public void EditGridAndSearchPagesWriteTheirFiles()
    {
        Browser browser = Browser.SignIn("manager");
        JToken grid = JObject.Parse(Ajax(browser, "Ufida.T.CodeBehind._PriorityLevel", "GetDynamicValues", "{}"))["value"];
        // The edit grid's HTML and script paths are fetched over HTTP after trimming the leading
        // slash.
        Assert.Contains("<th data-column=\"StoreID\">被配送门店</th>", browser.Get(((string)grid["HtmlContent"]).TrimStart('/')));
        Assert.Contains("new TongGrid('ReplenishmentPriorityLevelTable', [\"StoreID\",\"PriorityLevel\"], true)", browser.Get(((string)grid["JsContent"]).TrimStart('/')));
        JToken search = JObject.Parse(Ajax(browser, "Ufida.T.CodeBehind.DR.Retail.Retail.RetailDataClear", "GetDynamicValues", "{}"))["value"];
        // The search page yields two script files: one holding the field's input markup, the other
        // listing the field names.
        Assert.Contains("<label for=\"retailf1_ClearDate\">清除截止日期</label> <input id=\"retailf1_ClearDate\" type=\"text\" style=\"width:160px\" />", browser.Get(((string)search["Gridjs"]).TrimStart('/')));
        Assert.Contains("fields: [\"ClearDate\"]", browser.Get(((string)search["baseGridjs"]).TrimStart('/')));
    }

    [Fact]
    public void ResourceScriptIsServedFromTheResources()
    {
        // The resource script is served even to a browser that has not signed in.
        Assert.Contains("var Common = {\"CommonDelete\":\"删除\"};", new Browser().Get("js/ResourceJs/Common.zh-CN.js"));
    }

    private static string Ajax(Browser browser, string type, string method, string json)
    {
        // Appends the Web assembly name to the type, forming the type name the Browser's Ajax call
        // is given.
        return browser.Ajax(type + ",Web", method, json);
    }

    /// <summary>
    /// The smallest .xlsx: one sheet of the given rows.
    /// </summary>
    private static byte[] Workbook(string rows)
    {
        // Holds the five parts a workbook needs: content types, package relationships, the
        // workbook, its relationship to sheet1, and the sheet holding the rows.
        Dictionary<string, string> parts = new Dictionary<string, string>
        {
            { "[Content_Types].xml", "<Types xmlns=\"http://schemas.openxmlformats.org/package/2006/content-types\"><Default Extension=\"rels\" ContentType=\"application/vnd.openxmlformats-package.relationships+xml\"/><Default Extension=\"xml\" ContentType=\"application/xml\"/><Override PartName=\"/xl/workbook.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.sheet.main+xml\"/><Override PartName=\"/xl/worksheets/sheet1.xml\" ContentType=\"application/vnd.openxmlformats-officedocument.spreadsheetml.worksheet+xml\"/></Types>" },
            { "_rels/.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/officeDocument\" Target=\"xl/workbook.xml\"/></Relationships>" },
            { "xl/workbook.xml", "<workbook xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\" xmlns:r=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships\"><sheets><sheet name=\"Sheet1\" sheetId=\"1\" r:id=\"rId1\"/></sheets></workbook>" },
            { "xl/_rels/workbook.xml.rels", "<Relationships xmlns=\"http://schemas.openxmlformats.org/package/2006/relationships\"><Relationship Id=\"rId1\" Type=\"http://schemas.openxmlformats.org/officeDocument/2006/relationships/worksheet\" Target=\"worksheets/sheet1.xml\"/></Relationships>" },
            { "xl/worksheets/sheet1.xml", "<worksheet xmlns=\"http://schemas.openxmlformats.org/spreadsheetml/2006/main\"><sheetData>" + rows + "</sheetData></worksheet>" }
        };
        MemoryStream stream = new MemoryStream();
        // leaveOpen true keeps the stream usable after the archive is disposed. Disposal writes
        // the zip's central directory, so the bytes are only complete after the using block.
        using (ZipArchive zip = new ZipArchive(stream, ZipArchiveMode.Create, true))
        {
            foreach (KeyValuePair<string, string> part in parts)
            {
                // Each part gets its own entry, and the writer is closed before the next entry is
                // created, since a ZipArchive in create mode allows one open entry at a time.
                using (StreamWriter writer = new StreamWriter(zip.CreateEntry(part.Key).Open()))
                {
                    writer.Write(part.Value);
                }
            }
        }
        return stream.ToArray();
    }
}
