/*
 * AjaxPro endpoints for the member points adjustment page, each resolving its service from
 * ServiceFactory.getService() with an as-cast. The adjust and check calls map searchStyle so that
 * only the exact text Simple selects SearchStyle.Simple, and anything else, null included, means
 * Advance. isClearAll chooses between acting on the whole query and acting on the given ids. The
 * other methods pass their input to the service and return its result.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using AjaxPro;

using Ufida.T.EAP.Aop;
using Ufida.T.ME.DTO;
using Ufida.T.ME.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.QueryExt.DTO;

namespace Ufida.T.CodeBehind.DR.Member.MemberIntegral
{
    [AjaxNamespace("MemberIntegralAdjust")]
    public class ME_MemberIntegral_IntegralAdjust
    {

        /// <summary>
        /// Returns true when the service call throws and false when it completes; the exception
        /// itself is discarded, so the client sees only that flag. In the whole-query branch ids
        /// are ignored, and in the ids branch searchStyle is not used.
        /// </summary>
        [AjaxMethod]
        public bool IntegralAdjust(string[] ids, IntegralAdjustDTO dto, bool isClearAll, string searchStyle)
        {
            string sqlWhere = string.Empty;
            IIntegralAdjust service = ServiceFactory.getService() as IIntegralAdjust;
            SearchStyle search = SearchStyle.Advance;
            if (searchStyle == "Simple")
            {
                search = SearchStyle.Simple;
            }
            else
            {
                search = SearchStyle.Advance;
            }
            
            if (isClearAll)
            {
                try
                {
                    service.IntegralAdjustAllQuery(dto, search);

                }
                catch (Exception)
                {
                    return true;
                }
                
                return false;
            }
            else
            {
                try
                {
                    service.IntegralAdjust(ids, dto);
                }
                catch (Exception)
                {
                    return true;
                }
                return false;
            }
            
        }

        /// <summary>
        /// Returns the service's check result unchanged; ids matter only when isClearAll is false.
        /// </summary>
        [AjaxMethod]
        public bool DataCheck(string[] ids, bool isClearAll, string searchStyle)
        {
            IMemberIntegral service = ServiceFactory.getService() as IMemberIntegral;
            SearchStyle search = SearchStyle.Advance;
            if (searchStyle == "Simple")
            {
                search = SearchStyle.Simple;
            }
            else
            {
                search = SearchStyle.Advance;
            }
            //所有
            if (isClearAll)
            {
                return service.MemberStateAllDataCheck(search);
            }
            else
            {
                return service.MemberStateSelectDataCheck(ids, search);
            }

        }

        /// <summary>
        /// arges is passed to GetInstance as is, and the DTO it returns goes back to the client.
        /// </summary>
        [AjaxMethod]
        public IntegralAdjustDTO InitInstance(object arges)
        {
            IIntegralAdjust service = ServiceFactory.getService() as IIntegralAdjust;
            IntegralAdjustDTO dto = service.GetInstance(arges);
            return dto;
        }

        [AjaxMethod]
        public bool IsUMember(string[] ids)
        {
            IMemberIntegral service = ServiceFactory.getService() as IMemberIntegral;
            return service.IsUMember(ids);
        }
        
        [AjaxMethod]
        public int GetIntegralPrecision()
        {
            IMemberIntegral service = ServiceFactory.getService() as IMemberIntegral;
            return service.GetIntegralPrecision();
        }
    }
}
