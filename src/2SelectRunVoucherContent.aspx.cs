/*
 * Declares _2SelectRunVoucherContent as a public class with no fields, properties or methods, so
 * an instance keeps no state of its own and offers only the members every object inherits. The
 * using directives above it import many platform namespaces. They affect only how names resolve
 * inside this file and add nothing to the class.
 */
using AjaxPro;
using Ufida.T.BAP.Web;
using Ufida.T.EAP.UIP.Base;
using System.Web;

using Ufida.T.BAP.Web.PageStaticize;

using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.EAP.BillWizard;
using Ufida.T.EAP.Data;
using Ufida.T.BAP.Interface;
using Ufida.T.EAP.DataStruct;
using Ufida.T.EAP.Domains;
using Ufida.T.EAP.DataStruct.BillWizard;
using Ufida.T.EAP.DataStruct.BillWizard.NumberingRule;
using Ufida.T.EAP.DataStruct.BillWizard.VoucherRunLog;
using Ufida.T.EAP.DataStruct.BillWizard.SecondVoucherRunContent;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.DI.Common;
using Ufida.T.EAP.DTO.Interface;
using Ufida.T.EAP.Message.Interface;
using Ufida.T.EAP.Message.DataStruct;
using Ufida.T.EAP.BaseData.Interface;
using Ufida.T.SM.IDesktop.DTO;
using Ufida.T.BAP.Base;
using Ufida.T.EAP.Aop;
using Ufida.T.DI.Interface;
using Ufida.T.DI.DTO;
using System.Timers;
using Ufida.T.SM.UIP;
using Ufida.T.EAP.Log.Interface;
using Ufida.T.EAP.Log.DataStruct;
using Ufida.T.EAP.Invoice.DataStruct;
using Ufida.T.EAP.OnlineConfig;
using Ufida.T.EAP.IDesktop.Data.DTO;
using Ufida.T.Tool.Sync.Interface;
using Ufida.T.Tool.Sync.DTO;
using Ufida.T.EAP.MessageCenter.Interface;


using Ufida.T.EAP.MessageCenter.DataStruct;

using Ufida.T.EAP.MessageCenter.DataStruct.PushMessage;

using Ufida.T.DI.DR.Interface;
using Ufida.T.DI.UIP;
using Ufida.T.EAP.Portal.Interface;
using Ufida.T.EAP.Portal.DTO;
using Ufida.T.SM.UIP.BusiDept;
using Ufida.T.EAP.DTO;
using Ufida.T.EAP.GZQ.DTO;
using Ufida.T.EAP.Excel.ExcelLibrary;
using Ufida.T.CodeBehind.DI;
using Ufida.T.EAP.Excel.UIP.Import;
using Ufida.T.BAP.TradeBase.Sync;
using Ufida.T.EAP.Utility;
using Ufida_Design.ExchangeConfigModle;

using Ufida.T.RE.Interface;

/// <summary>
/// Having no constructor of its own, the class gets the language's default public parameterless
/// constructor, so it can be created with new and no arguments.
/// </summary>
public class _2SelectRunVoucherContent
{
  



}
