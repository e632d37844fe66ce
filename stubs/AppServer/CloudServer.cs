// Stand-in for the product's cloud side: cloud apps and the app store told of a restored account
// (recorded in the operation log), and the U-Mall sign-in service (a verification code per
// phone, sent as an SMS, buys a token).
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Chanjet.TP.EAP.Cloud.Interface;
using Newtonsoft.Json;
using Ufida.T.EAP.AppStore.Interface;
using Ufida.T.EAP.CommonDTO;
using Ufida.T.RE.Interface;

namespace AppServer
{
    public class CloudServer : ICloudAppService, IAppStoreService, IUMall, IToken
    {
        public void BeforeRestoreAccount(string dsName)
        {
            Log("云应用：恢复账套前 " + dsName);
        }

        public void AfterRestoreAccount(string dsName)
        {
            Log("云应用：恢复账套后 " + dsName);
        }

        public void AfterRecoveryAccount(string dsName)
        {
            Log("应用商店：恢复账套后 " + dsName);
        }

        private static void Log(string text)
        {
            new SystemServer().AddLog(BringType.Exist, "SYS", "SYS0104", text, Status.Normal, string.Empty, string.Empty);
        }

        public string GetVerificationCode(string phone)
        {
            string code = new Random().Next(100000, 1000000).ToString();
            DataStore.Update(DataStore.SYSTEM, data =>
            {
                data.Tables["UMallCode"].Rows.Add(phone, code, string.Empty);
                data.Tables["SmsSent"].Rows.Add("umall", "umall", phone, "验证码：" + code, DateTime.Now);
            });
            return JsonConvert.SerializeObject(new Dictionary<string, string> { { "flag", "1" }, { "msg", "验证码已发送" } });
        }

        /// <summary>
        /// A token for the phone's last code; a wrong code throws.
        /// </summary>
        public string GetERPAuthorize(string phone, string verifyKey)
        {
            string token = DataStore.Update(DataStore.SYSTEM, data =>
            {
                DataRow row = data.Tables["UMallCode"].Rows.Cast<DataRow>().LastOrDefault(r => Convert.ToString(r["Phone"]) == phone);
                if (row == null || Convert.ToString(row["Code"]) != verifyKey)
                {
                    throw new ArgumentException("验证码错误");
                }
                row["Token"] = Guid.NewGuid().ToString("N");
                return (string)row["Token"];
            });
            return JsonConvert.SerializeObject(new Dictionary<string, string> { { "flag", "1" }, { "token", token } });
        }

        public string GetAuthorizeState()
        {
            bool authorized = DataStore.Read(DataStore.SYSTEM).Tables["UMallCode"].Rows.Cast<DataRow>().Any(r => !string.IsNullOrEmpty(Convert.ToString(r["Token"])));
            return JsonConvert.SerializeObject(new Dictionary<string, string> { { "flag", authorized ? "1" : "0" } });
        }
    }
}
