/*
 * Serves a data-check grid page through AjaxPro, exposing its public methods to page script under
 * the namespace DataCheck. GetDynamicValues locates the static HTML and script files for the
 * MPDataCheck grid column set, opens the staticize page when they do not exist yet, and returns
 * their paths with the application root. GetData returns a fixed two-column table of row numbers
 * and messages, passing it through the current user's session slot on the way.
 */
using AjaxPro;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.GZQ.DTO;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Data.Common;
using Ufida.T.EAP.Data.Entity.Interface;
using Ufida.T.EAP.Domains;
using Ufida.T.DI.DTO;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.DI.DR.DTO;
using Ufida.T.DI.DR.Interface;
using System.Data.SqlClient;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.DI.DR.UIP;
using Ufida.T.DI.UIP.Make.Make;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using System.Collections.Generic;
using Ufida.T.DI.UIP;

using Ufida.T.BAP.Web.PageStaticize;


namespace Ufida.T.CodeBehind.DR.Distributor.Common
{
    [AjaxNamespace("DataCheck")]
    public class DataCheck
    {
        public string ColumnSetName;

        [AjaxMethod]
        public object GetDynamicValues()
        {
            Dictionary<string, object> jsFiles = new Dictionary<string, object>();
            List<string> column = new List<string>();
            jsFiles.Add("JsFiles", column);
            Dictionary<string, object> GridresultDic = PageStaticizeHelper.GetGridStaticizeFileInfo("MPDataCheck", "Grid", new List<string> { "PRA_REDataCheck" }, true);

            string url1 = "~/BAPView/PageStaticize/GridStaticizeByColumnset.aspx?ID=TongGrid1&Columnset=MPDataCheck";
            // The helper's result is read by key and cast, so it must hold IsExists as a bool
            // along with FileName, FilePath and JsFilePath. When no file exists, the file name the
            // helper chose is added to the staticize URL before that URL is opened.
            if (!(bool)GridresultDic["IsExists"])
            {
                url1 += string.Format("&StaticizeFileName={0}", GridresultDic["FileName"]);
                PageStaticizeHelper.OpenUrl(url1);
            }
            var Gridjs1 = GridresultDic["FilePath"];
            var baseGridjs1 = GridresultDic["JsFilePath"];

            jsFiles.Add("GridHtmlStaticizeFile", Gridjs1);
            jsFiles.Add("GridJsStaticizeFile", baseGridjs1);

            // Adds a trailing slash unless the site runs at the root, so an application path of /T
            // becomes /T/ and / stays /.
            string applicationPath = HttpContext.Current.Request.ApplicationPath != "/" ? HttpContext.Current.Request.ApplicationPath + "/" : "/";
            return new
            {
                applicationPath = applicationPath,
                Gridjs = Gridjs1,
                baseGridjs = baseGridjs1
            };
        }

        [AjaxMethod]
        public DataTable GetData()
        { 
            UFTable MP_Common_DataCheck = new UFTable();
            MP_Common_DataCheck.DataTable = new DataTable();
            MP_Common_DataCheck.DataTable.Columns.Add("RowNo");
            MP_Common_DataCheck.DataTable.Columns.Add("ErrorMessage");
            // The loop runs for i from 0 through 5. This gives six rows whose RowNo is 0 to 5 and
            // whose ErrorMessage is rowno0 to rowno5.
            for (int i = 0; i <= 5; i++)
            {
                DataRow row = MP_Common_DataCheck.DataTable.NewRow();
                row[0] = i;
                row[1] = "rowno" + i.ToString();
                MP_Common_DataCheck.DataTable.Rows.Add(row);
            }

            // The key joins a fixed prefix with the user ID, so each user has a separate slot. The
            // entry is removed again below before the method returns, so nothing stays in session
            // after the call.
            HttpContext.Current.Session["DI_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID] = MP_Common_DataCheck;
            HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (HttpContext.Current.Session["DI_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID] != null)
            {
                UFTable DI_Common_DataCheck = HttpContext.Current.Session["DI_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID] as UFTable;
                HttpContext.Current.Session.Remove("DI_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID);
                return MP_Common_DataCheck.DataTable;
            }
            return null;
        }
    }
}
