/*
 * Supplies a page with a static grid layout and a one-time data table. GetDynamicValues makes sure
 * the generated grid files exist, requesting generation if they are missing, and returns their
 * paths with the site root. GetData takes a UFTable that was placed in session under a key built
 * from a fixed prefix plus the user ID. It removes that entry as it reads it, so each stored table
 * is returned only once.
 */
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.SessionState;

using Ufida.T.EAP.Aop;
using Ufida.T.AA.DR.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.BAP.Base.Util;
using Ufida.T.BAP.Base;

namespace Ufida.T.CodeBehind.DR.Member.Common
{
    using Ufida.T.BAP.Web.PageStaticize;

    [AjaxPro.AjaxNamespace("DataCheck")]
    public class DataCheck
    {
        [AjaxPro.AjaxMethod]
        public object GetDynamicValues()
        {
            // Normalizes the application path to end with exactly one slash. "/" stays "/", and
            // "/App" becomes "/App/".
            string applicationPath = HttpContext.Current.Request.ApplicationPath == "/" ? HttpContext.Current.Request.ApplicationPath : (HttpContext.Current.Request.ApplicationPath + "/");
            // Asks for the generated file info of the "MEDataCheck" grid. The returned dictionary
            // is read below under IsExists, FileName, FilePath and JsFilePath.
            Dictionary<string, object> gridStaticizeFileInfo = PageStaticizeHelper.GetGridStaticizeFileInfo("MEDataCheck", "Grid", new List<string>() { "PRA_MEDataCheck" }, false);
            
            string url = "~/BAPView/PageStaticize/GridStaticizeByColumnset.aspx?ID=TongGrid1&Columnset=MEDataCheck";

            // If the generated file does not exist yet, the generator page is called with the
            // expected file name, so the paths returned below point to where that file is
            // produced.
            if (!(bool)gridStaticizeFileInfo["IsExists"])
            {
                url = url + string.Format("&StaticizeFileName={0}", gridStaticizeFileInfo["FileName"]);

                PageStaticizeHelper.OpenUrl(url);
            }

            
            // The anonymous object is serialized by AjaxPro with these property names, so client
            // script must use the same names.
            return new
            {
                RootPath = applicationPath,
                GridHtmlStaticizeFile = gridStaticizeFileInfo["FilePath"],
                GridJsStaticizeFile = gridStaticizeFileInfo["JsFilePath"]
            };
        }

        [AjaxPro.AjaxMethod]
        public DataTable GetData()
        {
            // Turns off response caching so each call reaches the server and sees the current
            // session state.
            HttpContext.Current.Response.Cache.SetCacheability(System.Web.HttpCacheability.NoCache);
            //防止用户在预览界面的刷新操作刷新掉数据问题
            if (HttpContext.Current.Session["ME_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID] == null)
            {
                return null;
            }
            // Reads the entry and then deletes it, so a second call for the same user returns null
            // until new data is stored under the key.
            UFTable result = HttpContext.Current.Session["ME_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID] as UFTable;
            HttpContext.Current.Session.Remove("ME_Common_DataCheck" + BusinessContext.Current.UserInfo.UserID);
            return result.DataTable;
        }
    }
}
