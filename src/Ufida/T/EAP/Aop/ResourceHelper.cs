using System.Collections.Concurrent;
using System.Globalization;
using System.Resources;
using System.Web.UI;
using Ufida.T.EAP.Aop.Client;

namespace Ufida.T.EAP.Aop
{
    /// <summary>
    /// Global resources (web/Resources/&lt;classKey&gt;.resx, embedded in this assembly as
    /// Resources.&lt;classKey&gt;) in the current UI culture.
    /// </summary>
    public static class ResourceHelper
    {
        private static ConcurrentDictionary<string, ResourceManager> managers = new ConcurrentDictionary<string, ResourceManager>();

        public static string GetResourceValue(string classKey, string key)
        {
            return GetManager(classKey).GetString(key);
        }

        internal static ResourceManager GetManager(string classKey)
        {
            return managers.GetOrAdd(classKey, name => new ResourceManager("Resources." + name, typeof(ResourceHelper).Assembly));
        }

        /// <summary>
        /// Adds the script ~/js/ResourceJs/&lt;name&gt;.&lt;culture&gt;.js of each name to the page,
        /// once: a name in page.Items["TjsResource_" + name] (as EapTipHandler marks what it adds)
        /// is skipped.
        /// </summary>
        public static void RegisterJSResource(Page page, string[] names)
        {
            foreach (string name in names)
            {
                if (page.Items["TjsResource_" + name] != null)
                {
                    continue;
                }
                string url = page.ResolveUrl("~/js/ResourceJs/" + name + "." + CultureInfo.CurrentCulture.Name + ".js?t=" + ClientConstants.GetTS());
                page.ClientScript.RegisterClientScriptInclude(typeof(ResourceHelper), "TjsResource_" + name, url);
                page.Items["TjsResource_" + name] = "1";
            }
        }
    }
}
