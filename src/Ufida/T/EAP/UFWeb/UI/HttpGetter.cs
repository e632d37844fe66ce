using System.Web;

namespace Ufida.T.EAP.UFWeb.UI
{
    public static class HttpGetter
    {
        public enum HttpMethod
        {
            Get
        }

        /// <summary>
        /// The query-string value of the current request, or null.
        /// </summary>
        public static string GetString(string key, HttpMethod method)
        {
            return HttpContext.Current.Request.QueryString[key];
        }
    }
}
