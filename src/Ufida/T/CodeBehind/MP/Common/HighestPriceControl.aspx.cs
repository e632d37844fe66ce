/*
 * Declares HighestPriceControl in Ufida.T.CodeBehind.MP.Common as a class with no members, so an
 * instance holds no state and offers only what every object inherits. The using directives change
 * only how names resolve in this file.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Ufida.T.DI.DR.DTO;
using Ufida.T.DI.DR.UIP;
using Ufida.T.DI.DTO;
using Ufida.T.EAP.UIP.Base;
using Ufida.T.EAP.BillWizard;
using Ufida.T.DI.DR.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.Data.Common;
using System.Data.SqlClient;
using AjaxPro;
using Ufida.T.DI.Common;
using System.Web.Services;
using Ufida.T.DI.UIP.Make.Make;
using Ufida.T.DI.Interface;
using Ufida.T.EAP.Aop;
using Ufida.T.SM.Login.UIP;
using Ufida.T.SM.Login.Interface;
using Ufida.T.DI.UIP.MP.MPButton;
using Ufida.T.BAP.Web.StandardBillOperate;

using Ufida.T.EAP.Domains;

namespace Ufida.T.CodeBehind.MP.Common
{
    public class HighestPriceControl
    {
    }
}
