using System.Collections;
using System.Collections.Generic;
using System.Web;

namespace Ufida.T.EAP.WebController
{
    /// <summary>
    /// Enum lists (menus, open-function counts) the web tier keeps in the cache under "AjaxEnum_".
    /// </summary>
    public static class AjaxEnumService
    {
        public static void Refresh()
        {
            WebCache.RemoveAll("AjaxEnum_");
        }
    }

    /// <summary>
    /// Vouchers the web tier keeps in the cache under "Voucher_".
    /// </summary>
    public static class VoucherHelper
    {
        public static void Refresh()
        {
            WebCache.RemoveAll("Voucher_");
        }
    }

    internal static class WebCache
    {
        internal static void RemoveAll(string prefix)
        {
            List<string> keys = new List<string>();
            foreach (DictionaryEntry entry in HttpRuntime.Cache)
            {
                if (entry.Key.ToString().StartsWith(prefix))
                {
                    keys.Add(entry.Key.ToString());
                }
            }
            keys.ForEach(key => HttpRuntime.Cache.Remove(key));
        }
    }
}
