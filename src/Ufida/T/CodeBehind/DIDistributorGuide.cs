/*
 * Builds a fixed map from element keys to text/URL pairs read from the "DI" global resource set
 * and returns it to browser script through AjaxPro.
 */
using System.Collections.Generic;
using Ufida.T.EAP.UIP.Base;
using AjaxPro;


namespace Ufida.T.CodeBehind
{
    /// <summary>
    /// The AjaxNamespace string is the name the generated client proxy uses for this class, so
    /// client script depends on that exact value.
    /// </summary>
    [AjaxNamespace("_DIDistributorGuide")]
    public class DIDistributorGuide
    {
        [AjaxMethod]
        public object GetDynamicValues()
        {
            // Resources are looked up again on every call, so the values follow the request's
            // current UI culture. If a resource key is missing, its lookup yields null and the
            // ToString call throws NullReferenceException, which fails the whole call. Some
            // entries reuse resources: both DI1015 keys get identical text and URL, and the two
            // DI25 keys share one URL with different texts. The collection initializer calls Add,
            // so a repeated key would throw ArgumentException.
            return new Dictionary<string, object>()
            {
                { "hl_AA1000_01_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "AA1000_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "AA1000_URL").ToString() } },
                { "hl_PU02_01_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "PU02_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "PU02_URL").ToString() } },
                { "hl_SA03_01_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "SA03_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "SA03_URL").ToString() } },
                { "hl_DI1015_01_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI10_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI1015_URL").ToString() } },
                { "hl_DI20_01_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI20_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI20_URL").ToString() } },
            
                { "hl_DI3540_01_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI3540_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI3540_URL").ToString() } },

                { "hl_DI25_02_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI25_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI25_URL").ToString() } },
                { "hl_DI25_02_02", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI25_Text_02").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI25_URL").ToString() } },
                { "hl_DI1015_02_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI10_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI1015_URL").ToString() } },
                { "hl_DI20_02_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI20_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI20_URL").ToString() } },
                { "hl_DI3525_02_01", new { text = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI3525_Text_01").ToString(), URL = System.Web.HttpContext.GetGlobalResourceObject("DI", "DI3525_URL").ToString() } }
    
            };
        }
    }
}
