using System;
using System.Web;
using System.Web.UI;
using Ufida.T.EAP.ErrorInfo;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    public static class ExceptionHandlerFactory
    {
        public static PageExceptionHandler GetExceptionHandler(Exception exception)
        {
            return new PageExceptionHandler(exception);
        }
    }

    public class PageExceptionHandler
    {
        private Exception exception;

        public PageExceptionHandler(Exception exception)
        {
            this.exception = exception;
        }

        /// <summary>
        /// A lost session sends the browser to sign in again and ends the request; any other
        /// error is logged and shown to the user.
        /// </summary>
        public void Handle(Page page)
        {
            HttpContext context = HttpContext.Current;
            if (exception is SessionException)
            {
                context.Response.Redirect(VirtualPathUtility.ToAbsolute("~/Login.aspx") + "?ReturnUrl=" + HttpUtility.UrlEncode(context.Request.RawUrl), true);
                return;
            }
            UIPExcLogManager.AddLog(exception.ToString());
            page.ClientScript.RegisterStartupScript(typeof(PageExceptionHandler), "Exception",
                "TalertOnServer('" + HttpUtility.JavaScriptStringEncode(exception.Message) + "',5);", true);
        }
    }
}
