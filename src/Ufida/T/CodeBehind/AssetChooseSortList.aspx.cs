/*
 * An AjaxPro endpoint that builds the asset category picker markup. It loads the displayed asset
 * classes with their property, image and card style, and groups them under their asset property.
 * It then writes one fieldset per property, holding a clickable entry for each class plus an
 * edit-category link. Each text value is encoded for the context it lands in before it is
 * appended.
 */
using System;
using System.Collections;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ufida.T.EAP.Aop;
using Ufida.T.AA.FI.Interface;
using Ufida.T.AA.FI.DTO;
using System.Text;
using System.Collections.Generic;

namespace Ufida.T.CodeBehind
{
    [AjaxPro.AjaxNamespace("_frm_AssetChooseSortList")]
    public class frm_AssetChooseSortList
    {

        [AjaxPro.AjaxMethod]
        public object GetDynamicValues()
        {
            IAssetClassService assetClassSer = ServiceFactory.getService() as IAssetClassService;
            IList assetClasses = assetClassSer.FindList(@"Id,Code,Name,AssetProp.Id,AssetProp.Code,AssetProp.Name,ImageFile,CardStyle.Name,CardStyle.Code,CardStyle.Id",
                "AssetClassDTO.IsDisplay=1 ORDER BY AssetProp.Code, Code ");
            // Keys are AssetPropDTO objects, so that type must be comparable. Classes group
            // together when their props compare equal, and the fieldsets come out in key sort
            // order.
            SortedList<AssetPropDTO, List<AssetClassDTO>> propInfo = new SortedList<AssetPropDTO, List<AssetClassDTO>>();
            List<AssetClassDTO> assetClassCategory = null;
            AssetPropDTO prop = null;
            AssetClassDTO cla;
            for (int Index = 0; Index < assetClasses.Count; Index++)
            {
                cla = assetClasses[Index] as AssetClassDTO;
                prop = cla.AssetProp;
                if (!propInfo.TryGetValue(prop, out assetClassCategory))
                {
                    assetClassCategory = new List<AssetClassDTO>();
                    propInfo.Add(prop, assetClassCategory);
                }
                // Contains uses Equals, so a class that appears twice in the result is listed only
                // once.
                if (!assetClassCategory.Contains(cla))
                {
                    assetClassCategory.Add(cla);
                }
            }
            StringBuilder sb = new StringBuilder();
            for (int index = 0; index < propInfo.Keys.Count; index++)
            {
                prop = propInfo.Keys[index];
                sb.Append("    <fieldset class=\"zc_box\">");
                sb.Append("      <legend class=\"zc_tit\">").Append(HttpUtility.HtmlEncode(prop.Name)).Append("</legend>");
                sb.Append("      <div class=\"\">");
                for (int subIndex = 0; subIndex < propInfo[prop].Count; ++subIndex)
                {
                    cla = propInfo[prop][subIndex];
                    sb.Append("        <a class=\"zc_con\">");
                    // The image file name is attribute-encoded. The OpenAsset arguments go through
                    // JsArgument because they sit in a JavaScript string inside an onclick
                    // attribute.
                    sb.Append("          <span class=\"zc_con_img\"><img alt=\"点击录入资产\" title=\"点击录入资产\" src=\"../../../UserImages/").Append(HttpUtility.HtmlAttributeEncode(cla.ImageFile))
                        .Append("\"  onclick=\"OpenAsset('").Append(JsArgument(cla.ID)).Append("','").Append(JsArgument(cla.CardStyle.Name)).Append("')\" /></span><br />");
                    sb.Append("          <span class=\"zc_con_text\"  title=\"点击录入资产\"  onclick=\"OpenAsset('").Append(JsArgument(cla.ID)).Append("','").Append(JsArgument(cla.CardStyle.Name))
                        .Append("')\">").Append(HttpUtility.HtmlEncode(cla.Name)).Append("</span>");
                    sb.Append("        </a>");
                }
                sb.Append("        <a class=\"zc_con\">");
                sb.Append("          <span class=\"zc_con_img\"><img src=\"images/tjfl.gif\" onclick=\"OpenAssetClass()\" /></span><br />");
                sb.Append("          <span class=\"zc_con_text\">编辑分类</span>");
                sb.Append("        </a>");
                sb.Append("      </div>");
                sb.Append("    </fieldset>");
            }
            // With no displayed classes the wrapped string is empty.
            return new Result<string>(sb.ToString());
        }

        /// <summary>
        /// JavaScript-escapes first, then attribute-encodes: a"b becomes a\"b, then a\&amp;quot;b,
        /// which the browser decodes back to a\"b inside the handler. Null becomes an empty string
        /// through Convert.ToString.
        /// </summary>
        private static string JsArgument(object value)
        {
            return HttpUtility.HtmlAttributeEncode(HttpUtility.JavaScriptStringEncode(Convert.ToString(value)));
        }

    }
}
