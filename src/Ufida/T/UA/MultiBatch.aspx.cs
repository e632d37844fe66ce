/*
 * Returns a batch dialog's title, button and label text to page script, each read from the SCM
 * global resources by its own key.
 */
using AjaxPro;
using System.Collections.Generic;
using Ufida.T.EAP.UIP.Base;

namespace Ufida.T.UA
{
    [AjaxNamespace("MultiBatch")]
    public class MultiBatch : BasePage
    {
        [AjaxMethod]
        public object GetDynamicValues()
        {
            return new Dictionary<string, object>
            {
                { "Title", base.GetGlobalResourceObject("SCM", "MultiBatchTitle").ToString() },
                { "button1", base.GetGlobalResourceObject("SCM", "btnOK").ToString() },
                { "label1", base.GetGlobalResourceObject("SCM", "MultiBatchMessage").ToString() },
            };
        }
    }
}
