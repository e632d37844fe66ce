// Stand-in for AjaxPro.2: registers the proxy script of a class on the current page, and
// serializes values the way the Ajax handler answers them.
using System;
using System.Web;
using System.Web.UI;
using Newtonsoft.Json;

namespace AjaxPro
{
    public static class Utility
    {
        /// <summary>
        /// Adds one script include, ajaxpro/&lt;Type full name&gt;,&lt;Assembly&gt;.ashx, to the
        /// page being processed.
        /// </summary>
        public static void RegisterTypeForAjax(Type type)
        {
            Page page = HttpContext.Current.Handler as Page;
            string url = "~/ajaxpro/" + type.FullName + "," + type.Assembly.GetName().Name + ".ashx";
            page.ClientScript.RegisterClientScriptInclude(typeof(Utility), type.FullName, page.ResolveUrl(url));
        }

        /// <summary>
        /// The proxy needs no default scripts here, so this registers the same include.
        /// </summary>
        public static void RegisterTypeForAjaxNonDefaultScript(Type type)
        {
            RegisterTypeForAjax(type);
        }
    }

    public static class JavaScriptSerializer
    {
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        public static string Serialize(object o)
        {
            return JsonConvert.SerializeObject(o, Settings);
        }
    }
}
