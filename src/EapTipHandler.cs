/*
 * An ASP.NET HTTP module that adds script tags for localized JavaScript resource files to pages
 * once the request's handler is known. For each Page request outside four voucher and report
 * pages, it first registers the Common resource plus tp.js.ashx. It then matches the app-relative
 * path against a table of path prefixes and registers one resource file per matched resource type.
 * A per-page Items marker named TjsResource_ plus the type keeps each file from being added twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Configuration;
using Ufida.T.UIP.Base;
using Ufida.T.EAP.Aop.Client;

public class EapTipHandler : IHttpModule
{
    #region IHttpModule 成员

    public EapTipHandler()
    {

    }

    public void Dispose()
    {
    }

    /// <summary>
    /// Read on each access and appended as the t query parameter of every resource script URL built
    /// below.
    /// </summary>
    public static string TS
    {
        get { return ClientConstants.GetTS(); }
    }

    /// <summary>
    /// Hooks AcquireRequestState; by that pipeline stage Context.Handler is already mapped, so the
    /// page instance can be inspected.
    /// </summary>
    public void Init(HttpApplication httpApp)
    {
        httpApp.AcquireRequestState += httpApp_PreRequestHandlerExecute;
    }
    void httpApp_PreRequestHandlerExecute(object sender, EventArgs e)
    {
        HttpApplication httpApp = (HttpApplication)sender;
        HttpContext ctx = httpApp.Context;
        IHttpHandler handler = httpApp.Context.Handler;
        // Only Page handlers get resources; any other handler, or a request with no handler,
        // passes through untouched.
        if (handler != null && handler is System.Web.UI.Page)
        {
            System.Web.UI.Page page = (System.Web.UI.Page)handler;
            // 导航菜单键：网页url关键字
            string key = ctx.Request.AppRelativeCurrentExecutionFilePath.ToLower();
            // The culture name, such as zh-CN, becomes part of each resource file name, e.g.
            // Common.zh-CN.js.
            string language = System.Threading.Thread.CurrentThread.CurrentCulture.Name;
            // key is the lowercased app-relative path, e.g. ~/bapview/voucher.aspx; Contains
            // matches these pages in any folder, and they return before any script is registered.
            if (key.Contains("BAPView/Voucher.aspx".ToLower()))
            {
                // 过滤单据页面
                return;
            }
            if (key.Contains("BAPView/ReportWithSimpleSearch.aspx".ToLower()))
            {
                // 报表页面
                return;
            }
            if (key.Contains("BAPView/ReportSearchBasic.aspx".ToLower()))
            {
                // 报表页面
                return;
            }
            if (key.Contains("BAPView/ReportBasic.aspx".ToLower()))
            {
                //报表高级查询弹出页面，资源文件不兼容。
                return;
            }
            // Maps a path prefix, taken relative to ~/, to a resource type, and several prefixes
            // share one type. SortedList.Add throws on a duplicate key, so each prefix may appear
            // only once, and the loop below walks the prefixes in sorted key order.
            SortedList<string, string> pathDic = new SortedList<string, string>();
            pathDic.Add("SM/SetupAccount", "Account");
            pathDic.Add("SM/BackupPlan", "Account");
            pathDic.Add("SM/MessageCenter", "MessageCenter");
            pathDic.Add("SM/Privilege", "Privilege");
            pathDic.Add("SM/SystemManage", "SysManage");
            pathDic.Add("SM/DTS", "Account");
            pathDic.Add("SM/BackUpRestore", "Account");
            pathDic.Add("SM/PeriodCarryForward", "SysManage");
            pathDic.Add("SM/BackupPlan/SMList.aspx", "Account");
            pathDic.Add("BAPView/BaseInfoList.aspx", "Account");
            pathDic.Add("CommonPage/printservices", "Voucher");
            pathDic.Add("CommonPage/CardDesigner", "Voucher");
            pathDic.Add("CommonPage/RefPage.aspx", "CommonComponent");
            pathDic.Add("CommonPage/ColumnSet.aspx", "CommonComponent");
            pathDic.Add("CommonPage/DropDownGridColumnSet.aspx", "CommonComponent");
            pathDic.Add("CommonComponent", "CommonComponent");
            pathDic.Add("CommonPage/OftenUsingFunc", "SysManage");
            pathDic.Add("CommonPage/Portal", "SysManage");
            pathDic.Add("CommonPage/Init", "SysManage");
            pathDic.Add("CommonPage/SearchFilter", "Report");
            pathDic.Add("CommonPage/Report", "Report");
            pathDic.Add("Default.aspx", "SysManage");
            pathDic.Add("First.aspx", "SysManage");
            pathDic.Add("SystemSetting.aspx", "SysManage");
            pathDic.Add("Main.aspx", "SysManage");
            pathDic.Add("Login.aspx", "Login");
            pathDic.Add("ChangePassword.aspx", "Login");
            pathDic.Add("Error.aspx", "SysManage");
            pathDic.Add("Portal", "SysManage");
            pathDic.Add("UFControls", "SysManage");
            pathDic.Add("BAPView/ReportTableColSetting.aspx", "Report");
            pathDic.Add("TUFO", "FormReport");
            pathDic.Add("Tool", "Account");

            // 添加Common公共资源文件
            if (!page.ClientScript.IsClientScriptIncludeRegistered(this.GetType(), "TjsResource_Common"))
            {
                string resType = "Common";
                // The Items marker set below is what stops a second Common registration on the
                // same page instance; Common also brings in the tp.js.ashx script.
                if (page.Items["TjsResource_" + resType] == null)
                {
                    string clientResFile = page.ResolveUrl("~/js/ResourceJs/" + resType + "." + language + ".js?t=" + TS);
                    // addScriptTags is false because the registered markup already contains the
                    // whole script element.
                    page.ClientScript.RegisterClientScriptBlock(this.GetType(), "TjsResource_Common", "<script src='" + clientResFile + "' type='text/javascript'></script>", false);
                    page.ClientScript.RegisterClientScriptBlock(this.GetType(), "TjsResource_jquery", "<script src='" + page.ResolveUrl("~/js/tp.js.ashx") + "' type='text/javascript'></script>", false);
                    page.Items["TjsResource_" + resType] = "1";
                }
            }
            // 判断依赖的资源文件，只加载一份
            foreach (string pathKey in pathDic.Keys)
            {
                // Prefix test against the lowercased path. One URL can match several prefixes:
                // ~/sm/backupplan/smlist.aspx matches both SM/BackupPlan and
                // SM/BackupPlan/SMList.aspx, both mapped to Account, and the marker check limits
                // that to one Account script.
                if (key.StartsWith("~/" + pathKey.ToLower()))
                {
                    string resType = pathDic[pathKey];
                    if (!page.ClientScript.IsClientScriptIncludeRegistered(this.GetType(), "TjsResource_" + resType) && page.Items["TjsResource_" + resType] == null)
                    {
                        string clientResFile = page.ResolveUrl("~/js/ResourceJs/" + resType + "." + language + ".js?t=" + TS);
                        page.ClientScript.RegisterClientScriptBlock(this.GetType(), "TjsResource_" + resType, "<script src='" + clientResFile + "' type='text/javascript'></script>", false);

                        page.Items["TjsResource_" + resType] = "1";
                    }
                }
            }
        }
    }
    /// <summary>
    /// Reads the culture from the system.web globalization section of ~/web.config. Appending
    /// string.Empty turns a null culture into an empty string, so both null and empty fall back to
    /// zh-CN.
    /// </summary>
    protected string getProductLanguage()
    {
        Configuration cfg = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration("~/web.config");
        System.Web.Configuration.SystemWebSectionGroup filter = (System.Web.Configuration.SystemWebSectionGroup)cfg.GetSectionGroup("system.web");
        System.Web.Configuration.GlobalizationSection globalSect = filter.Globalization;
        if ((globalSect.Culture + string.Empty) != string.Empty)
        {
            return globalSect.Culture;
        }
        else
        {
            return "zh-CN";
        }
    }


    #endregion
}
