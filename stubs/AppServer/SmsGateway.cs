// Stand-in for the SMS gateways of the channels huaxin and lanmeria: accounts, passwords and
// balances from the SmsAccount table, sent messages recorded in SmsSent, answers in each
// channel's format (lanmeria: codes, "-" for an error; huaxin: "" or "0", else "error:text").
using System;
using System.Data;
using System.Linq;
using Ufida.T.EAP.MessageCenter.DTO;

namespace AppServer
{
    internal class SmsGateway
    {
        private SMSettings settings;
        private bool lanmeria;

        public SmsGateway(SMSettings settings)
        {
            this.settings = settings;
            lanmeria = settings.ChannelName == "lanmeria";
        }

        /// <summary>
        /// The error of the account, or null when the name and password are right.
        /// </summary>
        private string AccountError(DataSet data, out DataRow account)
        {
            account = null;
            if (string.IsNullOrWhiteSpace(settings.ProxyUserName))
            {
                return lanmeria ? "-100" : "error:请输入短信账号";
            }
            account = data.Tables["SmsAccount"].Rows.Cast<DataRow>()
                .FirstOrDefault(r => Convert.ToString(r["Channel"]) == settings.ChannelName && Convert.ToString(r["UserName"]) == settings.ProxyUserName);
            if (account == null)
            {
                return lanmeria ? "-3" : "error:短信账号不存在";
            }
            if (Convert.ToString(account["Password"]) != settings.ProxyPassword)
            {
                return lanmeria ? "-2" : "error:短信账号或密码错误";
            }
            return null;
        }

        public string CheckAccount()
        {
            DataRow account;
            string error = AccountError(DataStore.Read(DataStore.SYSTEM), out account);
            return error ?? (lanmeria ? "0," + account["ExtCode"] : string.Empty);
        }

        public string GetBalance()
        {
            DataRow account;
            string error = AccountError(DataStore.Read(DataStore.SYSTEM), out account);
            return error ?? (lanmeria ? account["Balance"] + ".0" : "剩余条数:" + account["Balance"]);
        }

        /// <summary>
        /// Sends to each address, one message off the balance each.
        /// </summary>
        public string Send(UFMessage message)
        {
            return DataStore.Update(DataStore.SYSTEM, data =>
            {
                DataRow account;
                string error = AccountError(data, out account);
                if (error != null)
                {
                    return lanmeria ? "100" : error;
                }
                if (string.IsNullOrEmpty(message.Body))
                {
                    return lanmeria ? "10" : "error:短信内容为空";
                }
                if ((int)account["Balance"] < message.To.Count)
                {
                    return lanmeria ? "12" : "error:短信余额不足";
                }
                foreach (MessageAddress to in message.To)
                {
                    data.Tables["SmsSent"].Rows.Add(settings.ChannelName, settings.ProxyUserName, to.Address, message.Body, DateTime.Now);
                }
                account["Balance"] = (int)account["Balance"] - message.To.Count;
                return "0";
            });
        }
    }
}
