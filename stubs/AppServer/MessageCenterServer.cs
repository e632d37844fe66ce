// Stand-in for the product's application server: message-centre settings (saved per type in the
// system data), the e-mail check, and the SMS channels through SmsGateway.
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Xml.Serialization;
using Ufida.T.EAP.MessageCenter.DTO;
using Ufida.T.EAP.MessageCenter.Interface;

namespace AppServer
{
    public class MessageCenterServer : IMessageCenterService
    {
        private static XmlSerializer serializer = new XmlSerializer(typeof(MessageSettings));

        public MessageSettings GetSettings(Type settingsType)
        {
            DataRow row = DataStore.Read(DataStore.SYSTEM).Tables["MessageSetting"].Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToString(r["Type"]) == settingsType.Name);
            return row == null ? null : (MessageSettings)serializer.Deserialize(new StringReader(Convert.ToString(row["Xml"])));
        }

        public int GetSmtpPortFromCfg()
        {
            return int.Parse(DataStore.Config("SmtpPort"));
        }

        public void SaveSettings(MessageSettings settings)
        {
            StringWriter xml = new StringWriter();
            serializer.Serialize(xml, settings);
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                Remove(data, settings.GetType());
                data.Tables["MessageSetting"].Rows.Add(settings.GetType().Name, xml.ToString());
            });
        }

        public void DeleteSettings(MessageSettings settings)
        {
            DataStore.Update(DataStore.SYSTEM, data => Remove(data, settings.GetType()));
        }

        private static void Remove(DataSet data, Type settingsType)
        {
            DataStore.Delete(data.Tables["MessageSetting"], r => Convert.ToString(r["Type"]) == settingsType.Name);
        }

        /// <summary>
        /// Connects to the SMTP server and sends the sender a test mail; throws when it cannot.
        /// </summary>
        public bool EmailSendCheck(string server, string from, string password, int port)
        {
            using (SmtpClient client = new SmtpClient(server, port))
            {
                client.Credentials = new NetworkCredential(from, password);
                client.Timeout = 10000;
                client.Send(from, from, "邮件测试", "这是一封测试邮件。");
            }
            return true;
        }

        public string TestSmsAcc(SMSettings settings)
        {
            return new SmsGateway(settings).CheckAccount();
        }

        public string GetEffectiveBusinessSMSCount(SMSettings settings)
        {
            return new SmsGateway(settings).GetBalance();
        }

        public string TestSendSms(SMSettings settings, UFMessage message)
        {
            return new SmsGateway(settings).Send(message);
        }

        public string GetSmsHistoryUrl(string channelName, int accType)
        {
            DataRow account = DataStore.Read(DataStore.SYSTEM).Tables["SmsAccount"].Rows.Cast<DataRow>().FirstOrDefault(r => Convert.ToString(r["Channel"]) == channelName);
            return account == null ? string.Empty : string.Format(Convert.ToString(account["HistoryUrl"]), accType);
        }
    }
}
