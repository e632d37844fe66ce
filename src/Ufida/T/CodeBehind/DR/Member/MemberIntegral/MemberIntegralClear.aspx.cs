/*
 * Backs a member points clearing page through AjaxPro under the script namespace
 * MemberIntegralClear. GetDynamicValues supplies the login date, formatted short, as ClearTime.
 * IntegralClear checks the selected IDs and passes them with the clearing settings to an
 * IIntegralClear service. DataCheck and IsUMember put questions about the same selection to an
 * IMemberIntegral service. Each method fetches its service from ServiceFactory on every call and
 * keeps no state between calls.
 */
using AjaxPro;
using System;
using System.Web;
using Ufida.T.BAP.Web.PageStaticize;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.ME.Interface;
using Ufida.T.ME.DTO;
using Ufida.T.ME.Common;

using Ufida.T.AA.DR.Interface;

using Ufida.T.EAP.Login;

using Ufida.T.SM.Login.UIP;

using Ufida.T.EAP.Globalization;

using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.BillWizard;
using Ufida.T.BAP.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.BillWizard;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.EAP.DataStruct.BillWizard.NumberingRule;
using Ufida.T.EAP.DataStruct.BillWizard.VoucherRunLog;
using Ufida.T.EAP.DataStruct.BillWizard.SecondVoucherRunContent;

using Ufida.T.DR.BD.Interface;
using Ufida.T.BAP.Base;

namespace Ufida.T.CodeBehind.DR.Member.MemberIntegral
{
    [AjaxNamespace("MemberIntegralClear")]
    public class ME_MemberIntegral_IntegralClear
    {
        /// <summary>
        /// 获得页面的相关信息
        /// </summary>
        /// <returns></returns>
        [AjaxMethod]
        public object GetDynamicValues()
        {
            string clearTime = TPDateTime.ToString(BusinessContext.Current.UserInfo.LoginDate, TPDateTime.ToStringStyle.Short);
            return new
            {
                ClearTime = clearTime
            };
        }

        [AjaxMethod]
        public bool IntegralClear(string[] ids, IntegralClearDTO dto, bool isClearAll, string searchStyle)
        {
            int newid = 0;
            // Every ID must parse as an int or the whole call throws before any service is
            // reached. An empty array passes with nothing checked.
            foreach (string id in ids)
            {
                if (!int.TryParse(id, out newid))
                {
                    throw new Exception("id is not int type");
                }
            }
            IIntegralClear serv = ServiceFactory.getService() as IIntegralClear;
            SearchStyle style;

            // Only the exact string Simple selects the simple search. Any other text, including
            // null or a different letter case, selects advanced.
            if (searchStyle == "Simple")
                style = SearchStyle.Simple;
            else
                style = SearchStyle.Advanced;

            // Both dates move to the last second of their day, so a midnight value becomes
            // 23:59:59 the same day. A value carrying a time of 10:00 becomes 09:59:59 the next
            // day.
            dto.OprateDate = dto.OprateDate.AddDays(1).AddSeconds(-1);
            dto.ClearDate = dto.ClearDate.AddDays(1).AddSeconds(-1);
            if (isClearAll)

            {
                serv.IntegralClearAllQuery(dto, style);
                return false;
            }
            try
            {
                serv.IntegralClear(ids, dto);
                return false;
            }
            catch (Exception)
            {
                // Here true means the clear failed: any exception from the service is swallowed
                // and turned into true, and success gives false. On the clear-all path above,
                // exceptions reach the caller instead.
                return true;
            }

        }

        /// <summary>
        /// 数据检查
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="isClearAll"></param>
        /// <param name="searchStyle"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool DataCheck(string[] ids, bool isClearAll, string searchStyle)
        {
            IMemberIntegral serv = ServiceFactory.getService() as IMemberIntegral;
            SearchStyle style;
            if (searchStyle == "Simple")
                style = SearchStyle.Simple;
            else
                style = SearchStyle.Advanced;
            if (isClearAll)
            {
                return serv.MemberStateAllDataCheck(style);
            }
            else
            {
                return serv.MemberStateSelectDataCheck(ids, style);
            }
        }
        /// <summary>
        /// 是否有客户端会员
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        [AjaxMethod]
        public bool IsUMember(string[] ids)
        {
            IMemberIntegral serv = ServiceFactory.getService() as IMemberIntegral;
            return serv.IsUMember(ids);
        }

    }
}
