using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The started site (start.sh: nginx and fastcgi-mono-server4 on 127.0.0.1:8080), started for
/// these tests unless it is already running, and stopped after them.
/// </summary>
public class StartedSite : IDisposable
{
    public const string Address = "http://127.0.0.1:8080/";
    /// <summary>
    /// Stays null when the site was already running, so Dispose leaves that site alone.
    /// </summary>
    private Process start;

    public StartedSite()
    {
        if (Answers())
        {
            return;
        }
        start = Process.Start(new ProcessStartInfo("bash", Path.Combine(Site.WebFolder, "..", "start.sh")) { UseShellExecute = false, RedirectStandardOutput = true });
        // Output is redirected and read into an empty handler so that the script's output pipe
        // keeps draining and cannot fill up and block it.
        start.OutputDataReceived += delegate { };
        start.BeginOutputReadLine();
        // Up to 120 probes one second apart. If the site never answers, the constructor returns
        // anyway and the tests fail at their first request.
        for (int i = 0; i < 120 && !Answers(); i++)
        {
            System.Threading.Thread.Sleep(1000);
        }
    }

    private static bool Answers()
    {
        try
        {
            // The TCP connect throws at once when nothing listens, which skips the slower HTTP
            // request with its three-minute timeout.
            using (TcpClient client = new TcpClient("127.0.0.1", 8080))
            {
                // Checking for the user-name field proves the login page actually rendered, not
                // merely that the port is open.
                return new Browser().Get("Login.aspx").Contains("txtUserName");
            }
        }
        catch (Exception)
        {
            return false;
        }
    }

    public void Dispose()
    {
        if (start != null)
        {
            // Sends SIGTERM to the bash process, then waits up to 30 seconds for it to end.
            Process.Start("kill", "-TERM " + start.Id).WaitForExit();
            start.WaitForExit(30000);
        }
    }
}

/// <summary>
/// Test classes marked with the collection "StartedSite" share one StartedSite: it is created
/// before their first test and disposed after their last.
/// </summary>
[CollectionDefinition("StartedSite")]
public class StartedSiteCollection : ICollectionFixture<StartedSite>
{
}

/// <summary>
/// A browser of the started site: its own cookies, forms posted with their hidden fields.
/// </summary>
public class Browser
{
    private HttpClient client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() }) { BaseAddress = new Uri(StartedSite.Address), Timeout = TimeSpan.FromMinutes(3) };

    public string LastUrl { get; private set; }

    public static Browser SignIn(string userName, string password = "123", string accNum = "001")
    {
        Browser browser = new Browser();
        string page = browser.Get("Login.aspx");
        browser.Post("Login.aspx", page, new Dictionary<string, string> { { "ddlAccount", accNum }, { "ddlLanguage", "zh-CN" }, { "txtUserName", userName }, { "txtPassword", password }, { "btnLogin", "登录" } });
        return browser;
    }

    public string Get(string path)
    {
        return Read(client.GetAsync(path).Result);
    }

    /// <summary>
    /// Posts the form of page with its hidden and text fields, the given fields and files.
    /// </summary>
    public string Post(string path, string page, Dictionary<string, string> fields, Dictionary<string, byte[]> files = null)
    {
        MultipartFormDataContent content = new MultipartFormDataContent();
        Dictionary<string, string> values = new Dictionary<string, string>();
        // Copies only inputs written as "<input " with a double-quoted type of hidden or text.
        // Password fields and buttons are not copied, so the given fields must supply them. A
        // missing value attribute gives "".
        foreach (Match input in Regex.Matches(page, "<input [^>]*type=\"(?:hidden|text)\"[^>]*>"))
        {
            values[Regex.Match(input.Value, "name=\"([^\"]+)\"").Groups[1].Value] = WebUtility.HtmlDecode(Regex.Match(input.Value, "value=\"([^\"]*)\"").Groups[1].Value);
        }
        foreach (KeyValuePair<string, string> field in fields)
        {
            // Given fields override the values copied from the page.
            values[field.Key] = field.Value;
        }
        foreach (KeyValuePair<string, string> value in values)
        {
            content.Add(new StringContent(value.Value, Encoding.UTF8), value.Key);
        }
        foreach (KeyValuePair<string, byte[]> file in files ?? new Dictionary<string, byte[]>())
        {
            // A file key is "field|filename": the part before "|" is the form field and the part
            // after it is the file name. A key without "|" throws.
            content.Add(new ByteArrayContent(file.Value), file.Key.Split('|')[0], file.Key.Split('|')[1]);
        }
        return Read(client.PostAsync(path, content).Result);
    }

    /// <summary>
    /// POSTs to ajaxpro/&lt;type&gt;.ashx as the generated proxy does; answers the JSON reply.
    /// </summary>
    public string Ajax(string type, string method, string json)
    {
        HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Post, "ajaxpro/" + type + ".ashx") { Content = new StringContent(json, Encoding.UTF8, "application/json") };
        request.Headers.Add("X-AjaxPro-Method", method);
        return Read(client.SendAsync(request).Result);
    }

    private string Read(HttpResponseMessage response)
    {
        // The request of the response carries the final address, after any redirect the handler
        // followed, so a login that redirects shows up here.
        LastUrl = response.RequestMessage.RequestUri.ToString();
        // The body is decoded as UTF-8 whatever charset the response declares.
        return Encoding.UTF8.GetString(response.Content.ReadAsByteArrayAsync().Result);
    }
}
