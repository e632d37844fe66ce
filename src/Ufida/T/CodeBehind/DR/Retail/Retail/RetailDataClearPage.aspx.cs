/*
 * Backs a retail data clearing page through AjaxPro under the script namespace RetailDataClear.
 * GetDynamicValues makes sure the static search panel files exist and returns their paths together
 * with a clearing date. btn_Clear_Click hands the chosen date to the retail service and returns
 * its reply unchanged.
 */
using AjaxPro;
using System;
using System.Collections.Generic;
using System.Web;

using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.DI.UIP;
using Ufida.T.DI.DTO;
using Ufida.T.EAP.BillWizard;
using Ufida.T.BAP.Web.PageStaticize;
using Ufida.T.AA.DTO;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DTO.Interface;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.DataStruct.BillWizard;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.MessageCenter.DataStruct;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.CodeBehind.AA.FI;
using Ufida.T.SM.IDesktop.UIP;
using Ufida.T.ST.SPReport;
using Ufida.T.RE.Interface;

namespace Ufida.T.CodeBehind.DR.Retail.Retail
{
    [AjaxNamespace("RetailDataClear")]
    public class RetailDataClear
    {
        [AjaxMethod]
        public object GetDynamicValues()
        {
            Dictionary<string, object> GridresultDic = PageStaticizeHelper.GetSearchStaticizeFileInfoWithoutUserId("RE_Retail_RetailDataClear", 2,
                            "Search", new List<string> { "RE_RetailDataClear" }, false);

            if (!(bool)GridresultDic["IsExists"])
            {
                // When the search panel files are missing, the fixed panel size and the helper's
                // chosen file name go into the SimpleSearchStaticize URL, which is then opened.
                string url = string.Format("../BAPView/PageStaticize/SimpleSearchStaticize.aspx?ID=retailf1&ControlWidth=160&Width=430&Height=250&SearchName={0}", "RE_Retail_RetailDataClear");
                url += string.Format("&StaticizeFileName={0}", GridresultDic["FileName"]);
                PageStaticizeHelper.OpenUrl(url);
            }

            var Gridjs1 = GridresultDic["FilePath"];
            var baseGridjs1 = GridresultDic["JsFilePath"];

            DateTime date = DateTime.Now;
            // AddDays(1 - Day) moves to the first of the current month, and AddDays(-1) steps back
            // once more, giving the last day of the previous month. On the 15th it subtracts 14
            // days, then one more.
            string clearTime = TPDateTime.ToString(date.AddDays(1 - DateTime.Now.Day).AddDays(-1), TPDateTime.ToStringStyle.Short);

            return new
            {
                Gridjs = Gridjs1,
                baseGridjs = baseGridjs1,
                clearTime = clearTime
            };
        }

        [AjaxMethod]
        public string btn_Clear_Click(DateTime value)
        {
            var curDate = value;
            IRetail iRetail = ServiceFactory.getService() as IRetail;
            string result = iRetail.ClearRetailData(curDate);
            return result;
        }

    }
}
