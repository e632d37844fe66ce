// Namespaces of the wider product that the pages import but take no type from.
namespace Smart.Web.UI.WebControls
{
}
namespace Ufida_Design.ExchangeConfigModle
{
}
namespace Ufida.T.BAP.Interface
{
}
namespace Ufida.T.BAP.TradeBase.Sync
{
}
namespace Ufida.T.BAP.Web
{
}
namespace Ufida.T.BAP.Web.StandardBillOperate
{
}
namespace Ufida.T.CodeBehind.AA.FI
{
}
namespace Ufida.T.CodeBehind.DI
{
}
namespace Ufida.T.CodeBehind.DI.Make.Make._1Make
{
}
namespace Ufida.T.DI.Common
{
}
namespace Ufida.T.DI.DR.Common
{
}
namespace Ufida.T.DI.DR.DTO
{
}
namespace Ufida.T.DI.DR.Interface
{
}
namespace Ufida.T.DI.DR.UIP
{
}
namespace Ufida.T.DI.DTO
{
}
namespace Ufida.T.DI.ParamsUI
{
}
namespace Ufida.T.DI.ParamsUI.Common
{
}
namespace Ufida.T.DI.UIP
{
}
namespace Ufida.T.DI.UIP.MP.MPButton
{
}
namespace Ufida.T.DI.UIP.Make.Make
{
}
namespace Ufida.T.DR.BD.Interface
{
}
namespace Ufida.T.EAP.BaseData.Interface
{
}
namespace Ufida.T.EAP.BillWizard
{
}
namespace Ufida.T.EAP.CommonInterface.AccessControl
{
}
namespace Ufida.T.EAP.CommonInterface.DTO
{
}
namespace Ufida.T.EAP.CommonInterface.OrgStructure
{
}
namespace Ufida.T.EAP.DTO
{
}
namespace Ufida.T.EAP.DTO.Interface
{
}
namespace Ufida.T.EAP.Data.Common
{
}
namespace Ufida.T.EAP.Data.Entity.Interface
{
}
namespace Ufida.T.EAP.DataStruct.BillWizard
{
}
namespace Ufida.T.EAP.DataStruct.BillWizard.NumberingRule
{
}
namespace Ufida.T.EAP.DataStruct.BillWizard.SecondVoucherRunContent
{
}
namespace Ufida.T.EAP.DataStruct.BillWizard.VoucherRunLog
{
}
namespace Ufida.T.EAP.Domains.Query
{
}
namespace Ufida.T.EAP.Excel.ExcelLibrary
{
}
namespace Ufida.T.EAP.Excel.UIP.Import
{
}
namespace Ufida.T.EAP.GZQ.DTO
{
}
namespace Ufida.T.EAP.Globalization
{
}
namespace Ufida.T.EAP.IDesktop.Data.DTO
{
}
namespace Ufida.T.EAP.Invoice.DataStruct
{
}
namespace Ufida.T.EAP.Log.DataStruct
{
}
namespace Ufida.T.EAP.Log.Interface
{
}
namespace Ufida.T.EAP.Message.DataStruct
{
}
namespace Ufida.T.EAP.Message.Interface
{
}
namespace Ufida.T.EAP.MessageCenter.DataStruct
{
}
namespace Ufida.T.EAP.MessageCenter.DataStruct.PushMessage
{
}
namespace Ufida.T.EAP.OnlineConfig
{
}
namespace Ufida.T.EAP.Portal.DTO
{
}
namespace Ufida.T.EAP.Portal.Interface
{
}
namespace Ufida.T.EAP.Remote
{
}
namespace Ufida.T.EAP.Utility
{
}
namespace Ufida.T.ME.Common
{
}
namespace Ufida.T.SM.DTO
{
}
namespace Ufida.T.SM.IDesktop.DTO
{
}
namespace Ufida.T.SM.IDesktop.UIP
{
}
namespace Ufida.T.SM.Privilege.Finder.CommonInterface
{
}
namespace Ufida.T.SM.UIP
{
}
namespace Ufida.T.SM.UIP.BusiDept
{
}
namespace Ufida.T.ST.SPReport
{
}
namespace Ufida.T.ST.UIP
{
}
namespace Ufida.T.StockPS.Common
{
}
namespace Ufida.T.Tool.Sync.DTO
{
}
namespace Ufida.T.Tool.Sync.Interface
{
}
namespace Ufida.T.UIP.Base
{
}
