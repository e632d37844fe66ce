/*
 * Serves an inventory picker grid. GetDynamicValues returns bundled script files and the generated
 * grid files, requesting grid generation if it is missing. GetData returns inventory rows limited
 * to the IDs stored in session for the current user name, combined with the caller's filter.
 * GridColumnResized stores a user's column width for a fixed column set.
 */
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.Domains.Query;
using System.Collections.Generic;
using Ufida.T.DI.ParamsUI.Common;
using Ufida.T.EAP.Aop;
using Ufida.T.BAP.Base.Util;
using Ufida.T.DI.Interface;
using Ufida.T.AA.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.UIP.Base.ExceptionHandler;
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.CommonInterface.OrgStructure;
using Ufida.T.AA.DTO;
using Ufida.T.DI.ParamsUI;
using Ufida.T.EAP.CommonInterface.AccessControl;
using Ufida.T.EAP.CommonInterface.DTO;
using Ufida.T.BAP.Base;
using AjaxPro;
using Ufida.T.EAP.DataStruct.Context;
using System.Data.SqlClient;
using Ufida.T.BAP.Web.Controls;

namespace Ufida.T.UA
{
    using Ufida.T.BAP.Web.PageStaticize;

    [AjaxPro.AjaxNamespace("InventoryRef")]
    public class InventoryRef : BasePage
    {

        [AjaxPro.AjaxMethod]
        public object GetDynamicValues()
        {
            // Builds the result as a dictionary, so the client reads it by the keys JsFiles,
            // GridHtmlStaticizeFile and GridJsStaticizeFile.
            Dictionary<string, object> result = new Dictionary<string, object>();
            List<string> jsFiles = new List<string>();
            List<string> fileNames = new List<string>();

            #region 注册必须使用的Js文件
            fileNames.Add("BAPView/js/Bap-vsdoc.js");
            fileNames.Add("BAPView/js/GridPager-vsdoc.js");
            fileNames.Add("BAPView/js/Bap-resx.js");
            // The same list is reused for each bundle, so it must be cleared after every
            // CombineJsFiles call or later bundles would repeat earlier files.
            jsFiles.Add(PageStaticizeHelper.CombineJsFiles("Domain", fileNames));
            fileNames.Clear();

            fileNames.Add("js/ResourceJs/Voucher.zh-CN.js");
            fileNames.Add("v/grid/tonggrid.js");
            fileNames.Add("js/MessageBox.js");

            jsFiles.Add(PageStaticizeHelper.CombineJsFiles("tonggrid", fileNames));
            fileNames.Clear();

            fileNames.Add("v/js/Common.js");
            jsFiles.Add(PageStaticizeHelper.CombineJsFiles("common", fileNames));
            #endregion
            result.Add("JsFiles", jsFiles);
            #region 静态化表格
            // If the grid file is missing, the generator page is called with the expected file
            // name before the paths are returned.
            Dictionary<string, object> data = PageStaticizeHelper.GetGridStaticizeFileInfo("InventoryDTO", "Grid", new List<string>() { "UA_InventoryRef" }, false);
            string url = "../BAPView/PageStaticize/GridStaticizeByColumnset.aspx?ID=TongGrid1&Columnset=InventoryDTO";
            if (!(bool)data["IsExists"])
            {
                url += string.Format("&StaticizeFileName={0}", data["FileName"]);
                PageStaticizeHelper.OpenUrl(url);
            }
            #endregion
            result.Add("GridHtmlStaticizeFile", data["FilePath"]);
            result.Add("GridJsStaticizeFile", data["JsFilePath"]);
            return result;
        }

        /// <summary>
        /// 取单据表
        /// </summary>
        /// <returns></returns>
        [AjaxPro.AjaxMethod]
        public UFTable GetData(string whereOql)
        {
            // Returns null when there is no session user or no stored ID list.
            UserInfo userInfo = (UserInfo)Session["UserInfo"];
            if (userInfo != null && Session["BarCode_InventoryList" + userInfo.UserName] != null)
            {
                IInventoryService service = ServiceFactory.getService() as IInventoryService;
                string session = Session["BarCode_InventoryList" + userInfo.UserName].ToString();
                // The caller's filter is wrapped in parentheses so that its OR terms cannot bypass
                // the ID limit. "a or b" with IDs "1,2" becomes "(a or b) and InventoryDTO.id
                // in(1,2)".
                whereOql = "(" + whereOql + ") and InventoryDTO.id in(" + session + ")";
                UFTable table = service.FindTable(whereOql);
                return table;
            }
            return null;//表格显示的数据 
        }

        /// <summary>
        /// Stores the width under the session user's name and the fixed column set
        /// "UnAuditVoucher". int.Parse throws FormatException for a non-numeric width.
        /// </summary>
        [AjaxPro.AjaxMethod]//保存表格列宽
        public void GridColumnResized(string strColName, string strColWidth)
        {
            string userID = Ufida.T.BAP.Base.Util.SessionStateManager.GetSession<UserInfo>("UserInfo").UserName;

            ColumnSetHelp.ChangeGridColumnWidth(userID, "UnAuditVoucher", strColName, int.Parse(strColWidth));
        }


    }
}
