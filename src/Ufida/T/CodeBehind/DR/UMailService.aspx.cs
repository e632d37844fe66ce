/*
 * Exposes a mall service's verification code and authorization calls, plus a token service's
 * authorization state, to page script through AjaxPro.
 */
using System;
using Ufida.T.EAP.Aop;
using Ufida.T.RE.Interface;
using AjaxPro;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Ufida.T.CodeBehind.DR
{
    /// <summary>
    /// 微商城服务及客户端获取授权
    /// </summary>
    [AjaxNamespace("UMailService")]
    public class UMailService
    {
        [AjaxMethod]
        public string GetidentifyingCode(string phone)
        {
            IUMall serv = ServiceFactory.getService() as IUMall;
            return serv.GetVerificationCode(phone); 
        }

        [AjaxMethod]
        public string GetToken(string phone, string verify_key)
        {
            IUMall serv = ServiceFactory.getService() as IUMall;
            try
            {
                // Any exception from the authorization call is caught and replaced by a JSON
                // object whose flag is 0 and whose errormsg is a fixed error text. Callers
                // therefore get a string instead of an exception from this call.
                return serv.GetERPAuthorize(phone, verify_key);
            }
            catch (Exception)
            {
                return JsonConvert.SerializeObject(new Dictionary<object, object>()
                {
                      {"flag", "0"},
                      {"errormsg", "获取手机验证码错误"},
                });
            }
        }

        [AjaxMethod]
		public string GetAuthorizeState()
        {
			IToken serv = ServiceFactory.getService() as IToken;
            return serv.GetAuthorizeState();
        }
    }
}
