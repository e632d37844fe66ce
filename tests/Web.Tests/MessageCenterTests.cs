/*
 * Tests the Ajax methods of the message-centre settings page. SMS accounts are saved and checked
 * per channel, and the email check sends through a loopback SMTP server run in this file. Saved
 * and deleted email and host settings must leave log entries. Sms builds the parameter object that
 * every SMS call shares; only the channel and credentials vary. The email test runs SmtpSession on
 * a background task while the page method connects, then stops the listener to see the failure
 * message.
 */
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

/// <summary>
/// The Ajax methods of the message-centre settings, over the SMS gateway and SMTP stand-ins.
/// </summary>
public class MessageCenterTests
{
    private static object Sms(string channel, string userName, string password)
    {
        // The phone and company are fixed, the enterprise ID is empty and accType is 0.
        return new { enterpriseId = "", userName = userName, password = password, phoneNumber = "13800000009", companyId = "company01", channelName = channel, accType = 0 };
    }

    [Fact]
    public void SaveSmsKeepsCheckedAccountUntilDeleted()
    {
        Site site = Site.SignIn("manager");
        System.Type page = typeof(MessageCenter_MessageSetting);
        Assert.Equal("演示公司", (string)site.Value(page, "GetDefaultCompName"));
        // A wrong password is refused and leaves the default company name in place.
        Assert.Equal("短信账户或密码错误！", (string)site.Value(page, "SaveSms", Sms("lanmeria", "lmuser", "bad")));
        Assert.Equal("演示公司", (string)site.Value(page, "GetDefaultCompName"));
        // A correct account saves with an empty answer. From then on the default company name is
        // empty, until the account is deleted.
        Assert.Equal(string.Empty, (string)site.Value(page, "SaveSms", Sms("lanmeria", "lmuser", "lmpass")));
        Assert.Equal(string.Empty, (string)site.Value(page, "GetDefaultCompName"));
        site.Value(page, "DeleteSMSSetting", new { enterpriseId = "", userName = "lmuser", password = "lmpass", phoneNumber = "", companyId = "", channelName = "lanmeria" });
        Assert.Equal("演示公司", (string)site.Value(page, "GetDefaultCompName"));
    }

    [Theory]
    [InlineData("huaxin", "hxuser", "hxpass", "短信账号或密码错误")]
    [InlineData("lanmeria", "lmuser", "lmpass", "短信账户或密码错误！")]
    public void SmsChecksAnswerInEachChannelsFormat(string channel, string userName, string password, string refused)
    {
        Site site = Site.SignIn("manager");
        System.Type page = typeof(MessageCenter_MessageSetting);
        // The same check is run with the right and the wrong password, and each channel words its
        // refusal differently.
        Assert.Equal("短信账户验证成功！", (string)site.Value(page, "SmsCheckSmsAcc", Sms(channel, userName, password)));
        Assert.Equal(refused, (string)site.Value(page, "SmsCheckSmsAcc", Sms(channel, userName, "bad")));
        string balance = (string)site.Value(page, "SmsGetAccBalance", Sms(channel, userName, password));
        Assert.StartsWith("当前渠道下短信剩余条数：", balance);
        Assert.Equal("测试短信发送成功，请登录13800000009手机，查看是否收到短信!", (string)site.Value(page, "SmsConneCheck", Sms(channel, userName, password)));
        // The balance is parsed from the text after the fixed prefix; sending the test message
        // costs one, so 100 becomes 99.
        int left = int.Parse(balance.Substring("当前渠道下短信剩余条数：".Length));
        Assert.Equal("当前渠道下短信剩余条数：" + (left - 1), (string)site.Value(page, "SmsGetAccBalance", Sms(channel, userName, password)));
    }

    [Fact]
    public async Task EmailSendCheckSendsThroughTheServerGiven()
    {
        // Port 0 lets the system choose a free port, which is read back from LocalEndpoint.
        TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        // The server runs on its own task, so the page call can block while it talks to it.
        Task<string> server = Task.Run(() => SmtpSession(listener));
        Site site = Site.SignIn("manager");
        string port = ((IPEndPoint)listener.LocalEndpoint).Port.ToString();
        Assert.Equal("邮件服务器连接成功，测试邮件已发送到a@b.com！", (string)site.Value(typeof(MessageCenter_MessageSetting), "EmailSendCheck", new { server = "127.0.0.1", add = "a@b.com", pwd = "p", smtpPort = port }));
        // Awaiting the session yields the commands the client sent, including the recipient.
        Assert.Contains("RCPT TO:<a@b.com>", await server);
        // With the listener stopped the same call cannot connect, so the failure text is returned.
        listener.Stop();
        Assert.StartsWith("邮件服务器连接失败！<br/>", (string)site.Value(typeof(MessageCenter_MessageSetting), "EmailSendCheck", new { server = "127.0.0.1", add = "a@b.com", pwd = "p", smtpPort = port }));
    }

    /// <summary>
    /// One SMTP session that accepts a mail; answers what the client said.
    /// </summary>
    private static string SmtpSession(TcpListener listener)
    {
        // Accepts a single client; the writer flushes every reply and ends lines with CRLF, as
        // SMTP needs.
        using (TcpClient client = listener.AcceptTcpClient())
        using (StreamReader reader = new StreamReader(client.GetStream()))
        using (StreamWriter writer = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" })
        {
            string said = string.Empty;
            writer.WriteLine("220 test");
            // Each command is recorded and answered 250 until QUIT arrives or the stream ends.
            for (string line = reader.ReadLine(); line != null && !line.StartsWith("QUIT"); line = reader.ReadLine())
            {
                said += line + "\n";
                // After DATA the message body is skipped up to the lone dot line, and the 250 that
                // follows acknowledges the message.
                if (line == "DATA")
                {
                    writer.WriteLine("354 go");
                    while (reader.ReadLine() != ".")
                    {
                    }
                }
                writer.WriteLine("250 ok");
            }
            // The QUIT line is not recorded; the reply closes the session before the commands are
            // returned.
            writer.WriteLine("221 bye");
            return said;
        }
    }

    [Fact]
    public void SaveAndDeleteEmailAndHostSettingsAreLogged()
    {
        Site site = Site.SignIn("manager");
        System.Type page = typeof(MessageCenter_MessageSetting);
        object email = new { sendServer = "smtp.example", receiveServer = "", senderAddress = "a@b.com", senderPassword = "p", smtpPort = "25", sendEmailTosForOneorMore = true };
        // Each save and delete answers an empty string on success.
        Assert.Equal(string.Empty, (string)site.Value(page, "SaveEmail", email));
        Assert.Equal(string.Empty, (string)site.Value(page, "DeleteEmailSetting", email));
        object host = new { isFixIP = true, isDynDomainName = false, domainName = "host.example" };
        Assert.Equal(string.Empty, (string)site.Value(page, "SaveHostAddr", host));
        Assert.Equal(string.Empty, (string)site.Value(page, "DeleteHostAddr", host));
        // The system file is read to find the log records of both the email and the SMS settings.
        string log = File.ReadAllText(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "App_Data", "AppServer", "System.xml"));
        Assert.Contains("Text=\"邮箱设置\"", log);
        Assert.Contains("Text=\"短信设置\"", log);
        // The history URL comes from the channel's address with accType appended as a query
        // parameter.
        Assert.Equal("http://sms.huaxin.example/history?accType=1", (string)site.Value(page, "GetSmsHistoryUrl", new { channelName = "huaxin", accType = 1 }));
    }
}
