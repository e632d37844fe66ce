/*
 * Reads the account list from an XML file and reads one navigation setting through the account
 * info service. GetAccountInfo returns names mapped to IDs, sorted by name. IsChecked reports
 * whether the "DiaplayNavagationWindow" setting equals "1". The service is fetched from
 * ServiceFactory when each instance is created.
 */
using Ufida.T.EAP.CommonInterface.SystemManagement;
using Ufida.T.EAP.DataStruct.Context;
using Ufida.T.SM.AccountInfo.DTO;
using Ufida.T.EAP.Aop;
using Ufida.T.EAP.CommonInterface.DTO;
using System.Collections;
using System.Web;
using System.Xml;

namespace Ufida.T.EAP.Login
{
    public class Account
    {
        /// <summary>
        /// Obtained in a field initializer, so it is fetched on every construction even when only
        /// the XML method is used.
        /// </summary>
        private Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo accountInfoService = (Ufida.T.EAP.CommonInterface.SystemManagement.AccountInfo)ServiceFactory.getService();

        /// <summary>
        /// Application-relative path, resolved with Server.MapPath on each call, so a current
        /// HttpContext is required.
        /// </summary>
        private const string ACCOUNT_PATH = "~/UFControls/Xml/Account.xml";
        /// <summary>
        /// 返回包含所有账套名称的SortedList对象,并且按账套名称排序
        /// Key为账套名称
        /// Value为账套ID
        /// </summary>
        /// <returns>返回账套名称及账套ID</returns>
        public SortedList GetAccountInfo()
        {
            SortedList sl = new SortedList();
            XmlDocument xmlDom = new XmlDocument();
            xmlDom.Load(HttpContext.Current.Server.MapPath(ACCOUNT_PATH));
            foreach (XmlNode node in xmlDom.DocumentElement.ChildNodes)
			{
                // SortedList.Add throws ArgumentException on a duplicate Name. A child node
                // missing either attribute throws NullReferenceException.
                sl.Add(node.Attributes["Name"].Value, node.Attributes["Id"].Value);
			}

            return sl;
        }

        /// <summary>
        /// True only when the value is exactly "1". Any other value, including "true" or " 1",
        /// gives false, and a null DTO throws.
        /// </summary>
        public bool IsChecked()
        {
            bool Flag = true;
            // The setting key is passed exactly as spelled, with an empty first argument.
            AccountInfoDTO dto = accountInfoService.GetAccountInfo("", "DiaplayNavagationWindow");
            if (dto.Value == "1")
            {
                Flag = true;
            }
            else
            {
                Flag = false;
            }
            return Flag;
        }
    }
}
