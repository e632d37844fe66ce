/*
 * Serves the MP data-check grid page through AjaxPro under the script namespace DataCheck.
 * GetDynamicValues makes sure the static files for the MPDataCheck grid column set exist and
 * returns their paths with the application root. GetData hands over, once, a table held in the
 * current user's session.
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
using Ufida.T.EAP.Aop;
using System.Data.SqlClient;
using Ufida.T.SM.Login.Interface;
using Ufida.T.EAP.Interface;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using System.Collections.Generic;


using Ufida.T.BAP.Web.PageStaticize;


namespace Ufida.T.CodeBehind.MP.Common
{
    [AjaxNamespace("DataCheck")]
    public class DataCheck
    {
        [AjaxMethod]
        public object GetDynamicValues()
        {
            string applicationPath = HttpContext.Current.Request.ApplicationPath != "/" ? HttpContext.Current.Request.ApplicationPath + "/" : "/";
            Dictionary<string, object> GridresultDic = PageStaticizeHelper.GetGridStaticizeFileInfo("MPDataCheck", "Grid",
                        new List<string> { "PRA_MPDataCheck" }, false);

            string url1 = "~/BAPView/PageStaticize/GridStaticizeByColumnset.aspx?ID=TongGrid1&Columnset=MPDataCheck";
            // If no static file exists yet, the helper's file name is appended to the staticize
            // URL and that page is opened. Either way, the paths are returned.
            if (!(bool)GridresultDic["IsExists"])
            {
                url1 += string.Format("&StaticizeFileName={0}", GridresultDic["FileName"]);
                PageStaticizeHelper.OpenUrl(url1);
            }
            var Gridjs1 = GridresultDic["FilePath"];
            var baseGridjs1 = GridresultDic["JsFilePath"];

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
            // No-cache keeps browsers and proxies from reusing an earlier response, so every call
            // reaches the server and sees the session as it is now.
            HttpContext.Current.Response.Cache.SetCacheability(HttpCacheability.NoCache);
            if (HttpContext.Current.Session["MP_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID] != null)
            {
                UFTable MP_Common_DataCheck = HttpContext.Current.Session["MP_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID] as UFTable;
				// The entry is removed as soon as it is read, so a second call returns null until
				// a new table is stored under the same user key.
				HttpContext.Current.Session.Remove("MP_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID);
                return MP_Common_DataCheck.DataTable;
            }
            return null;
        }
    }
}
