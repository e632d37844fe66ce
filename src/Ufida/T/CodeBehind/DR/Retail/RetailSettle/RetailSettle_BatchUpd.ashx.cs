/*
 * Returns to the page the paths of a generated search panel for the batch settlement update
 * screen, along with the site root and fixed display values. If the generated search files do not
 * exist yet, it first calls the generator page so that they are produced under the expected file
 * name.
 */
using System.Collections.Generic;
using System.Web;
using System.Web.SessionState;

namespace Ufida.T.CodeBehind.DR.Retail.RetailSettle
{
    using Ufida.T.BAP.Web.PageStaticize;

    [AjaxPro.AjaxNamespace("RetailSettle_BatchUpd")]
    public class RetailSettle_BatchUpd
    {
        [AjaxPro.AjaxMethod]
        public object GetDynamicValues()
        {
            // Requests search-panel file info that does not depend on the user, as the helper's
            // name indicates, for the named search. The returned dictionary supplies IsExists,
            // FileName, FilePath and JsFilePath.
            Dictionary<string, object> queryFileInfo = PageStaticizeHelper.GetSearchStaticizeFileInfoWithoutUserId("RE_RetailSettle_BatchUpd", 2, "Search", new List<string>() { "RE_RetailSettle_BatchUpd" }, false);
            // The query string fixes the control ID and the panel sizes passed to the generator
            // page.
            string url = string.Format("../BAPView/PageStaticize/SimpleSearchStaticize.aspx?ID=batchupd1&ControlWidth=160&Width=430&Height=150&SearchName={0}", "RE_RetailSettle_BatchUpd");

            if (!(bool)queryFileInfo["IsExists"])
            {
                url += string.Format("&StaticizeFileName={0}", queryFileInfo["FileName"]);
                PageStaticizeHelper.OpenUrl(url);
            }

            var htmlContent = queryFileInfo["FilePath"];
            var jsContent = queryFileInfo["JsFilePath"];
            // Normalizes the root path so that it ends in one slash: "/" stays "/", and "/App"
            // becomes "/App/".
            var rootPath = HttpContext.Current.Request.ApplicationPath == "/" ? HttpContext.Current.Request.ApplicationPath : (HttpContext.Current.Request.ApplicationPath + "/");
            // The title is a fixed literal and does not come from a resource lookup, so it does
            // not change with the UI culture.
            var title = "批量修改扣点";
            // OldDistributer is always returned as an empty string.
            var olddistributer = "";

            return new
            {
                HtmlContent = htmlContent,
                JsContent = jsContent,
                RootPath = rootPath,
                OldDistributer = olddistributer,
                title = title
            };
        }
    }
}
