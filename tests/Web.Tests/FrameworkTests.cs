/*
 * Checks the framework pieces beneath the pages in-process: account and language lists, request
 * parameters kept in session, dialog and privilege pages, and exception handling with its log. It
 * also covers staticized file naming, grid selection from postback data, resource texts, a
 * boundary aspect and the AjaxPro proxy. Most tests first set up the current HttpContext with
 * Site.Request or Site.SignIn, then run a page or helper against HttpContext.Current. That setup
 * must come before the call. Two nested page classes expose load-time steps that the framework
 * normally drives itself.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Web;
using System.Web.UI;
using InjectSharp.PubLib;
using Newtonsoft.Json.Linq;
using Ufida.T.BAP.Web.PageStaticize;
using Ufida.T.EAP;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.EAP.Login;
using Ufida.T.EAP.WebControls.Grid;
using Ufida.T.ST;
using Ufida.T.UIP.Base.ExceptionHandler;
using Xunit;

/// <summary>
/// The framework under the pages: sign-in lists, request parameters, logs, errors, staticized
/// files, the grid, resources and the AjaxPro handler.
/// </summary>
public class FrameworkTests
{
    [Fact]
    public void AccountsAndLanguagesAreListedSortedByName()
    {
        Site.SignIn("manager");
        // Accounts are keyed by their code in brackets followed by the name, and the keys must
        // come out in that sorted order.
        Assert.Equal(new object[] { "[001] 演示账套", "[002] 测试账套" }, new Account().GetAccountInfo().Keys.Cast<object>());
        Assert.True(new Account().IsChecked());
        Assert.Equal("zh-CN", new Language().GetLanguageInfo()["简体中文"]);
        // The list maps display names to culture codes, kept sorted by key.
        SortedList languages = LanguageManager.GetLanguageList();
        Assert.Equal(new object[] { "English", "简体中文", "繁體中文" }, languages.Keys.Cast<object>());
        Assert.Equal("zh-TW", languages["繁體中文"]);
    }

    /// <summary>
    /// A page that runs a check while it is processed.
    /// </summary>
    private class ProbePage : Page
    {
        /// <summary>
        /// Must be set before ProcessRequest, because OnLoad invokes it directly.
        /// </summary>
        public Action<Page> Loaded;

        /// <summary>
        /// Replaces the base load step, so the check runs while the page's request and session are
        /// in place; base OnLoad is not called.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            Loaded(this);
        }
    }

    [Fact]
    public void PowerRequestReadsParametersOfTheSessionKey()
    {
        Site site = new Site();
        // The query string names the session key k and also carries its own Code.
        site.Request("UA/MultiBatch.aspx", "powerRequestKey=k&Code=fromQuery");
        // The session dictionary under that key holds the parameters, and Name includes a
        // backslash to test escaping.
        site.Session["k"] = new Dictionary<string, string> { { "Code", "a" }, { "Name", "b\\c" } };
        new ProbePage { Loaded = page =>
        {
            Assert.Equal("k", PowerRequest.GetPowerRequestKey(page));
            Assert.Equal("'Code','Name'", PowerRequest.GetPowerRequestDicKeysString(page));
            // Values come double-quoted with each backslash doubled, whereas keys come
            // single-quoted.
            Assert.Equal("\"a\",\"b\\\\c\"", PowerRequest.GetPowerRequestDicValuesString(page));
            // Code is taken from the query string before the session, Name falls back to the
            // session, and an unknown name gives an empty string.
            Assert.Equal("fromQuery", PowerRequest.QueryString(page, "Code"));
            Assert.Equal("b\\c", PowerRequest.QueryString(page, "Name"));
            Assert.Equal(string.Empty, PowerRequest.QueryString(page, "Other"));
        } }.ProcessRequest(HttpContext.Current);
        // A request without the key yields an empty key list.
        site.Request("UA/MultiBatch.aspx");
        new ProbePage { Loaded = page => Assert.Equal(string.Empty, PowerRequest.GetPowerRequestDicKeysString(page)) }.ProcessRequest(HttpContext.Current);
    }

    [Fact]
    public void DialogPageRaisesLoadCompleteAndQuotesItsUrlInTheUnloadScript()
    {
        StringWriter output = Site.SignIn("manager").Request("SM/BackUpRestore/AccBackTip.aspx", "from=O'Neil");
        // The page is built by hand with its menu code and a raw URL holding an apostrophe. It is
        // made the current handler before it is processed.
        DialogPageBase page = new DialogPageBase { MenuCode = "SYS0103", RequestUrl = HttpContext.Current.Request.RawUrl, AppRelativeVirtualPath = "~/SM/BackUpRestore/AccBackTip.aspx" };
        bool loadComplete = false;
        page.LoadComplete += delegate { loadComplete = true; };
        HttpContext.Current.Handler = page;
        page.ProcessRequest(HttpContext.Current);
        // Flushing pushes the response into the StringWriter that Site.Request returned.
        HttpContext.Current.Response.Flush();
        Assert.True(loadComplete);
        Assert.Contains("DialogPageBase.ClearMutexAsClose('SYS0103','/SM/BackUpRestore/AccBackTip.aspx?from=O\\u0027Neil')", output.ToString());
    }

    [Fact]
    public void UIPLogLineReachesTheLogFile()
    {
        // A GUID makes the line unique, so the check cannot match an entry left by an earlier run.
        string line = "UIP " + Guid.NewGuid();
        UIPLogManager.Log(line);
        Assert.Contains(line, File.ReadAllText(Path.Combine(Site.WebFolder, "App_Data", "Log", "UIP.log")));
    }

    [Fact]
    public void LostSessionGoesToSignInOtherErrorsAreLoggedAndShown()
    {
        Site site = new Site();
        site.Request("SM/BackUpRestore/AccBackTip.aspx");
        Page page = new Page();
        // A SessionException redirects to the sign-in page, with the current path URL-encoded as
        // ReturnUrl.
        ExceptionHandlerFactory.GetExceptionHandler(new SessionException()).Handle(page);
        Assert.Equal("/Login.aspx?ReturnUrl=%2fSM%2fBackUpRestore%2fAccBackTip.aspx", HttpContext.Current.Response.RedirectLocation);
        // A fresh request keeps the redirect of the first case out of the second.
        site.Request("SM/BackUpRestore/AccBackTip.aspx");
        // Any other exception registers a startup script under the key Exception and is written to
        // the UIP log; the page's hash code keeps the message unique.
        ExceptionHandlerFactory.GetExceptionHandler(new Exception("坏了 " + page.GetHashCode())).Handle(page);
        Assert.True(page.ClientScript.IsStartupScriptRegistered(typeof(PageExceptionHandler), "Exception"));
        Assert.Contains("坏了 " + page.GetHashCode(), File.ReadAllText(Path.Combine(Site.WebFolder, "App_Data", "Log", "UIP.log")));
    }

    /// <summary>
    /// Exposes the protected OnLoad, so the privilege check runs without a full page lifecycle.
    /// </summary>
    private class ManagerPage : PrivilegePageBase
    {
        public void Open()
        {
            OnLoad(EventArgs.Empty);
        }
    }

    [Fact]
    public void PrivilegePageRefusesUserWhoIsNoAccountManager()
    {
        // Each page is created before its request, but the check reads the user of the current
        // context when Open runs.
        ManagerPage refused = new ManagerPage();
        Site.SignIn("demo").Request("x.aspx");
        // A user who is not the account manager is refused through the registered exception script
        // rather than by a thrown exception.
        refused.Open();
        Assert.True(refused.ClientScript.IsStartupScriptRegistered(typeof(PageExceptionHandler), "Exception"));
        ManagerPage allowed = new ManagerPage();
        Site.SignIn("manager").Request("x.aspx");
        allowed.Open();
        Assert.False(allowed.ClientScript.IsStartupScriptRegistered(typeof(PageExceptionHandler), "Exception"));
    }

    [Fact]
    public void StaticizedFileExistsOnceWrittenUnlessRegenerated()
    {
        new Site().Request("DR/Retail/RetailDataClear.aspx");
        // A random name starting with T ensures that no file of this name exists yet.
        string name = "T" + Guid.NewGuid().ToString("N");
        Dictionary<string, object> info = PageStaticizeHelper.GetSearchStaticizeFileInfoWithoutUserId(name, 2, "Search", new List<string> { "K" }, false);
        // The file name joins the prefix, the name, the number and each key with underscores, e.g.
        // Search_T…_2_K.
        Assert.Equal("Search_" + name + "_2_K", info["FileName"]);
        Assert.False((bool)info["IsExists"]);
        // FilePath is virtual, so it is mapped to disk before the file is created.
        string file = HttpContext.Current.Server.MapPath((string)info["FilePath"]);
        Directory.CreateDirectory(Path.GetDirectoryName(file));
        File.WriteAllText(file, "<div/>");
        Assert.True((bool)PageStaticizeHelper.GetSearchStaticizeFileInfoWithoutUserId(name, 2, "Search", new List<string> { "K" }, false)["IsExists"]);
        // Passing true as the last argument reports the file as absent even though it exists,
        // which makes the caller regenerate it.
        Assert.False((bool)PageStaticizeHelper.GetSearchStaticizeFileInfoWithoutUserId(name, 2, "Search", new List<string> { "K" }, true)["IsExists"]);
        File.Delete(file);
    }

    [Fact]
    public void GridGivesTheRowChosenInTheBrowserByColumnName()
    {
        TongGrid grid = new TongGrid { ID = "grid" };
        grid.Columns.Add(new LinkColumn { Name = "ImageButton" });
        DataTable table = new DataTable();
        table.Columns.Add("BackName");
        table.Rows.Add("first");
        table.Rows.Add("second");
        grid.DataSource = table;
        // No row is selected before postback data is loaded.
        Assert.Empty(grid.SelectedRows);
        ((IPostBackDataHandler)grid).LoadPostData("grid", new NameValueCollection { { "grid", "1" } });
        Assert.Equal("second", grid.SelectedRows.Single()["BackName"]);
        // ColumnFromName returns the column that was added under that name.
        Assert.IsType<LinkColumn>(grid.ColumnFromName("ImageButton"));
    }

    [Fact]
    public void EveryCloudTextIsThere()
    {
        // Reflects over every property whose name starts with Cloud_ and fails, naming the
        // property, when its text is null or empty.
        foreach (PropertyInfo text in typeof(Resources.Cloud).GetProperties().Where(p => p.Name.StartsWith("Cloud_")))
        {
            Assert.False(string.IsNullOrEmpty((string)text.GetValue(null)), text.Name);
        }
        Assert.Equal("账户已被锁定", Resources.Cloud.Cloud_AccountLocked);
    }

    /// <summary>
    /// A minimal aspect: entry continues, exceptions rethrow, and success and exit do nothing.
    /// </summary>
    private class TraceAttribute : OnMethodBoundaryAspectAttribute
    {
        public override void OnEntry(MethodExecutionArgs args)
        {
            args.FlowBehavior = FlowBehavior.Continue;
        }

        public override void OnSuccess(MethodExecutionArgs args)
        {
        }

        public override void OnExit(MethodExecutionArgs args)
        {
        }

        public override void OnException(MethodExecutionArgs args)
        {
            args.FlowBehavior = FlowBehavior.RethrowException;
        }
    }

    [Fact]
    public void AspectDerivesFromTheBoundaryAttribute()
    {
        MethodExecutionArgs args = new MethodExecutionArgs();
        // OrderId is set to show that the base attribute's ordering property can be assigned.
        new TraceAttribute { OrderId = 1 }.OnEntry(args);
        Assert.Equal(FlowBehavior.Continue, args.FlowBehavior);
    }

    [Fact]
    public void AjaxHandlerAnswersResultProxyAndErrorObject()
    {
        Site site = Site.SignIn("manager");
        DataTable table = new DataTable();
        table.Columns.Add("Code");
        table.Rows.Add("X1");
        site.Session["result"] = table;
        // The page renders the session table under the given key as HTML; the next call shows no
        // row, because the table is taken once.
        Assert.Contains("<td>X1</td>", (string)site.Value(typeof(StockPSUIResult), "GetDynamicValues", new { SessionKey = "result" })["html"]);
        Assert.DoesNotContain("X1", (string)site.Value(typeof(StockPSUIResult), "GetDynamicValues", new { SessionKey = "result" })["html"]);
        // Without a SessionKey the method throws, and the handler reports NullReferenceException
        // as the error type.
        JObject error = site.Ajax(typeof(StockPSUIResult), "GetDynamicValues");
        Assert.Equal("System.NullReferenceException", (string)error["error"]["Type"]);
        StringWriter proxy = new StringWriter();
        // Requesting the ajaxpro path for the type makes the handler write the JavaScript proxy
        // into proxy.
        site.Request(null, null, new Site.PageRequest("ajaxpro/Ufida.T.ST.StockPSUIResult,Web.ashx", "", proxy));
        new AjaxPro.AjaxHandler().ProcessRequest(HttpContext.Current);
        HttpContext.Current.Response.Flush();
        Assert.Contains("window['StockPSUIResult']", proxy.ToString());
        // The proxy holds one function per Ajax method, passing its parameters by name to invoke
        // with a callback.
        Assert.Contains("GetDynamicValues:function(SessionKey,callback){return this.invoke('GetDynamicValues',{'SessionKey':SessionKey},callback);}", proxy.ToString());
    }
}
