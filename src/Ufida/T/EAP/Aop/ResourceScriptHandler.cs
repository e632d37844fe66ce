using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Web;
using Newtonsoft.Json;

namespace Ufida.T.EAP.Aop
{
    /// <summary>
    /// Answers ~/js/ResourceJs/&lt;Name&gt;.&lt;culture&gt;.js (registered in Web.config): a script
    /// defining the object &lt;Name&gt;, key to text of the global resources Name in that culture.
    /// A name with no resources is not found.
    /// </summary>
    public class ResourceScriptHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            string[] parts = Path.GetFileNameWithoutExtension(context.Request.FilePath).Split('.');
            if (typeof(ResourceHelper).Assembly.GetManifestResourceInfo("Resources." + parts[0] + ".resources") == null)
            {
                throw new HttpException(404, "Not Found");
            }
            CultureInfo culture = parts.Length > 1 ? CultureInfo.GetCultureInfo(parts[1]) : CultureInfo.CurrentUICulture;
            SortedDictionary<string, object> texts = new SortedDictionary<string, object>();
            foreach (DictionaryEntry entry in ResourceHelper.GetManager(parts[0]).GetResourceSet(culture, true, true))
            {
                texts[(string)entry.Key] = entry.Value;
            }
            context.Response.ContentType = "application/x-javascript";
            context.Response.ContentEncoding = Encoding.UTF8;
            context.Response.Write("var " + parts[0] + " = " + JsonConvert.SerializeObject(texts) + ";\r\n");
        }
    }
}
