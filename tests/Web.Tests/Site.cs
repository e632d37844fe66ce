/*
 * Runs the ASP.NET site of the web/ folder inside the test process, so tests can request pages and
 * make AjaxPro calls without a server. The static constructor finds web/ by walking up to Web.sln
 * and makes it the AppDomain's application path. Each Site owns one in-process session, and every
 * request it builds carries that session. Request makes a new HttpContext current. Ajax goes
 * through Request, then runs the AjaxPro handler on that context and parses what it wrote. Tests
 * in the assembly run one at a time, since each request replaces HttpContext.Current.
 */
using System;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Hosting;
using System.Web.SessionState;
using AjaxPro;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.Login.Interface;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The site in this process: requests on web/ with a session, signed in as the sign-in page does,
/// and Ajax calls through the AjaxPro handler as the browser's proxy makes them.
/// </summary>
public class Site
{
    public static readonly string WebFolder;

    static Site()
    {
        string folder = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(folder, "Web.sln")))
        {
            // BaseDirectory ends with a slash, and without the trim GetDirectoryName would return
            // the same folder and loop forever; "/a/b/bin/" becomes "/a/b/bin" and then "/a/b".
            folder = Path.GetDirectoryName(folder.TrimEnd('/'));
        }
        // The trailing slash lets file names be appended directly to WebFolder.
        WebFolder = Path.Combine(folder, "web") + "/";
        // Web.config of web/ is this process's configuration, as for the site.
        AppDomain.CurrentDomain.SetData(".appVPath", "/");
        AppDomain.CurrentDomain.SetData(".appPath", WebFolder);
        AppDomain.CurrentDomain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
        // App_Data beside the binaries is removed once per process, so no run starts with files
        // written by an earlier run.
        string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
        if (Directory.Exists(data))
        {
            Directory.Delete(data, true);
        }
    }

    /// <summary>
    /// A new random ID, a 20-minute timeout, cookie mode, in-process storage, marked new and not
    /// read-only.
    /// </summary>
    private HttpSessionStateContainer session = new HttpSessionStateContainer(Guid.NewGuid().ToString("N"), new SessionStateItemCollection(),
        new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false);

    public IHttpSessionState Session
    {
        get { return session; }
    }

    /// <summary>
    /// Login.aspx is requested first, so a current context with this session exists while the login
    /// service runs; its result is stored as UserInfo.
    /// </summary>
    public static Site SignIn(string userName, string password = "123", string accNum = "001")
    {
        Site site = new Site();
        site.Request("Login.aspx");
        site.Session["UserInfo"] = ServiceFactory.getService<ILogin>().Login(accNum, userName, password);
        return site;
    }

    /// <summary>
    /// Makes HttpContext.Current a request of this site for the page, with this session.
    /// </summary>
    public StringWriter Request(string page, string query = "", SimpleWorkerRequest request = null)
    {
        StringWriter output = new StringWriter();
        // A given worker request replaces the page request, and then page and query are not used.
        HttpContext context = new HttpContext(request ?? new PageRequest(page, query, output));
        SessionStateUtility.AddHttpSessionStateToContext(context, session);
        HttpContext.Current = context;
        return output;
    }

    /// <summary>
    /// POSTs the named arguments to ajaxpro/&lt;type&gt;,Web.ashx and answers the JSON reply.
    /// </summary>
    public JObject Ajax(Type type, string method, object args = null)
    {
        StringWriter output = new StringWriter();
        // With no arguments the body is "{}".
        byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(args ?? new object()));
        Request(null, null, new AjaxRequest("ajaxpro/" + type.FullName + ",Web.ashx", method, body, output));
        new AjaxHandler().ProcessRequest(HttpContext.Current);
        // Flush pushes the response through the worker request into output; before it, output may
        // still be empty when parsed.
        HttpContext.Current.Response.Flush();
        return JObject.Parse(output.ToString());
    }

    /// <summary>
    /// The value of an Ajax call that must not fail.
    /// </summary>
    public JToken Value(Type type, string method, object args = null)
    {
        JObject reply = Ajax(type, method, args);
        // On failure the assertion message is the whole reply.
        Assert.True(reply["error"] == null, reply.ToString());
        return reply["value"];
    }

    /// <summary>
    /// A request of a page of web/, whose virtual paths map to that folder.
    /// </summary>
    public class PageRequest : SimpleWorkerRequest
    {
        private string page;
        private string query;

        /// <summary>
        /// Page paths get a leading slash, so "Login.aspx" with query "a=1" gives the raw URL
        /// "/Login.aspx?a=1".
        /// </summary>
        public PageRequest(string page, string query, TextWriter output) : base("/", WebFolder, page, query, output)
        {
            this.page = "/" + page;
            this.query = query;
        }

        public override string GetRawUrl()
        {
            return string.IsNullOrEmpty(query) ? page : page + "?" + query;
        }

        public override string GetFilePath()
        {
            return page;
        }

        public override string GetUriPath()
        {
            return page;
        }

        public override string GetPathInfo()
        {
            // No path info, so the whole URI path is the file path.
            return string.Empty;
        }

        public override string MapPath(string virtualPath)
        {
            // "/Default.aspx" maps to WebFolder + "Default.aspx".
            return Path.Combine(WebFolder, virtualPath.TrimStart('/'));
        }
    }

    /// <summary>
    /// A JSON POST whose target method is named in the X-AjaxPro-Method header.
    /// </summary>
    private class AjaxRequest : PageRequest
    {
        private string method;
        private byte[] body;

        public AjaxRequest(string page, string method, byte[] body, TextWriter output) : base(page, string.Empty, output)
        {
            this.method = method;
            this.body = body;
        }

        public override string GetHttpVerbName()
        {
            return "POST";
        }

        public override string GetKnownRequestHeader(int index)
        {
            // The length is the byte count of the UTF-8 body, not its character count.
            return index == HeaderContentLength ? body.Length.ToString() : index == HeaderContentType ? "application/json; charset=utf-8" : base.GetKnownRequestHeader(index);
        }

        public override string GetUnknownRequestHeader(string name)
        {
            return name == "X-AjaxPro-Method" ? method : base.GetUnknownRequestHeader(name);
        }

        public override string[][] GetUnknownRequestHeaders()
        {
            return new[] { new[] { "X-AjaxPro-Method", method } };
        }

        public override byte[] GetPreloadedEntityBody()
        {
            return body;
        }

        /// <summary>
        /// The whole body is preloaded, so the runtime reads nothing further.
        /// </summary>
        public override bool IsEntireEntityBodyIsPreloaded()
        {
            return true;
        }
    }
}
