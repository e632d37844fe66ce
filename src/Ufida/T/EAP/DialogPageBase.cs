/*
 * Gives dialog pages a base that releases mutex entries when the browser window closes.
 * OnLoadComplete registers this type with AjaxPro and writes an onbeforeunload handler that calls
 * ClearMutexAsClose with the page's MenuCode and RequestUrl, so both should be set before load
 * completes. ClearMutexAsClose maps the menu code to function codes through the IMutex service and
 * clears them for that URL.
 */
using AjaxPro;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

using System.Text;
using Ufida.T.EAP.Remote;

using Ufida.T.EAP.Mutex.Interface;



namespace Ufida.T.EAP
{
    [AjaxNamespace("DialogPageBase")]
    public class DialogPageBase : BasePage
    {
        public string MenuCode
        {
            get
            {
                return menuCode;
            }
            set
            {
                menuCode = value;
            }
        }
        public string RequestUrl
        {
            get
            {
                return requestUrl;
            }
            set
            {
                requestUrl = value;
            }
        }
        private string menuCode;
        private string requestUrl;

        protected override void OnLoadComplete(EventArgs e)
        {
            base.OnLoadComplete(e);
            AjaxPro.Utility.RegisterTypeForAjax(typeof(DialogPageBase));
            StringBuilder sb = new StringBuilder();
            sb.Append("<script>");
            sb.Append("window.onbeforeunload = function() {");
            sb.Append("if(DialogPageBase){");
            sb.Append("DialogPageBase.ClearMutexAsClose(");
            // A null MenuCode or RequestUrl is written as an empty quoted string.
            sb.Append("'" + MenuCode + "'");
            sb.Append(",");
            sb.Append("'" + HttpUtility.JavaScriptStringEncode(RequestUrl) + "'");
            sb.Append(")");
            sb.Append("}");
            sb.Append("}");
            sb.Append("</script>");
            // Writing the response at this stage puts the script into the output ahead of the
            // page's rendered markup.
            this.Page.Response.Write(sb.ToString());
        }
        [AjaxMethod]
        public bool ClearMutexAsClose(string mnuCode, string requestUrl)
        {
            bool flag = true;
            try
            {
                List<string> functions = new List<string>();
                IMutex serv = Aop.ServiceFactory.getService() as IMutex;
                if (serv != null)
                {
                    functions = serv.GetFunctionCodes(mnuCode);
                }
                // With no codes returned, the menu code itself is used, and an empty first code is
                // replaced by the menu code. For example, codes "" and A for menu M become M and
                // A.
                if (functions.Count == 0)
                {
                    functions.Add(mnuCode);
                }
                else
                {
                    if (functions[0] == "")
                    {
                        functions[0] = mnuCode;
                    }
                }

                serv.ClearApplyAsFunctions(requestUrl, functions);
            }
            catch
            {
                // Any failure gives false. This includes a missing IMutex service or a null code
                // list, since both make the code above throw.
                flag = false;
            }
            return flag;

        }
    }
}
