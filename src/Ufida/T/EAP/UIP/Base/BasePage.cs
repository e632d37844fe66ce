using System;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using Ufida.T.EAP.ErrorInfo;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Ufida.T.EAP.UIP.Base
{
    public class BasePage : Page
    {
        /// <summary>
        /// Links the controls' style sheet of the current theme into the page's head.
        /// </summary>
        public void RegCtlCss(Page page)
        {
            if (page.Header != null)
            {
                HtmlLink link = new HtmlLink();
                link.Href = "~/App_Themes/" + (string.IsNullOrEmpty(page.Theme) ? "Ufida" : page.Theme) + "/Controls.css";
                link.Attributes["rel"] = "stylesheet";
                link.Attributes["type"] = "text/css";
                page.Header.Controls.Add(link);
            }
        }

        /// <summary>
        /// A page's unhandled SessionException sends the browser to sign in and back; other
        /// errors go on as they are.
        /// </summary>
        protected override void OnError(EventArgs e)
        {
            Exception error = Server.GetLastError();
            if (error is SessionException)
            {
                Server.ClearError();
                ExceptionHandlerFactory.GetExceptionHandler(error).Handle(this);
            }
            base.OnError(e);
        }
    }
}
