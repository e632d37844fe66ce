/*
 * Backs an inventory lookup page through AjaxPro under the script namespace StockPSUIFind.
 * GetDynamicValues returns the signed-in user's name and type from session. FindInventoryDtoByCode
 * finds an inventory item by its code and records the item's ID in session for that user.
 */
using AjaxPro;
using System;
using System.Data;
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
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DTO.Interface;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.DataStruct.BillWizard;
using Ufida.T.EAP.MessageCenter.Interface;
using Ufida.T.EAP.MessageCenter.DataStruct;
using Ufida.T.ST.UIP;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.CodeBehind.AA.FI;
using Ufida.T.SM.IDesktop.UIP;
using Ufida.T.StockPS.Common;
using Ufida.T.ST.SPReport;

namespace Ufida.T.ST
{
    [AjaxNamespace("StockPSUIFind")]
    public class PSLocationOfInventory : BasePage
    {
        [AjaxMethod]
        public object GetDynamicValues()
        {
            UserInfo userInfo = (UserInfo)HttpContext.Current.Session["UserInfo"];

            string txtInvCode = HttpContext.Current.Request.QueryString["txtInvCode"];
            // Without a UserInfo entry in session, the call returns null instead of an object.
            if (userInfo == null) return null;
            else
                return new
                {
                    UserName = userInfo.UserName,
                    UserType = userInfo.UserType,
                };
        }

        [AjaxMethod]
        public InventoryDTO FindInventoryDtoByCode(string txtInvCode)
        {
            IInventoryService invser = ServiceFactory.getService() as IInventoryService;
            // The code is wrapped in single quotes with each quote doubled, and null is treated as
            // empty, so ab'c becomes Code ='ab''c'.
            UFTable table = invser.FindTable("Code ='" + (txtInvCode ?? string.Empty).Replace("'", "''") + "'");
            if (table != null && table.DataTable.Rows.Count > 0)
            {
                // Only the first matching row is used; if several rows share the code, the rest
                // are ignored.
                InventoryDTO dto = invser.FindById(table.DataTable.Rows[0]["id"]);
                if (dto != null)
                {
                    UserInfo userinfo = (UserInfo)System.Web.HttpContext.Current.Session["UserInfo"];
                    if (userinfo != null)
                    {
                        // The session key joins a fixed prefix with the user name, and the stored
                        // value is the item's ID as text.
                        Session["BarCode_InventoryList" + userinfo.UserName] = dto.ID.ToString();
                    }
                }
                return dto;
            }
            else
                return null;
        }
    }
}
