/*
 * A page whose AjaxPro method turns a DataTable left in session into GridView HTML. The table is
 * bound once and its session entry is removed, so a second call with the same key renders no data.
 * An empty key skips binding altogether.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Collections.Generic;
using System.IO;

namespace Ufida.T.ST
{
    [AjaxPro.AjaxNamespace("StockPSUIResult")]
    public class StockPSUIResult : System.Web.UI.Page
    {


        protected System.Collections.Specialized.NameValueCollection QueryString
        {
            get
            {
                return HttpContext.Current.Request.QueryString;
            }
        }

        [AjaxPro.AjaxMethod]
        public object GetDynamicValues(string SessionKey)
        {
            GridView gv = new GridView();
            string html = string.Empty;
            if (SessionKey.Length > 0)
            {
                // as yields null when the entry is missing or is not a DataTable, and the binding
                // then has no rows.
                gv.DataSource = this.Session[SessionKey] as System.Data.DataTable;
                gv.DataBind();
                this.Session.Remove(SessionKey);
            }
            using (StringWriter sw = new StringWriter())
            {
                using (HtmlTextWriter HtmlTW = new HtmlTextWriter(sw))
                {
                    gv.RenderControl(HtmlTW);
                }
                html = sw.ToString();
            }
            // Echoes the key alongside the markup.
            return new { html = html, SessionKey = SessionKey };
        }
    }
}
