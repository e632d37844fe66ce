/*
 * Serves browser calls for looking up members and checking a user's function rights. GetMemberRes
 * builds a filter from any non-empty search values, asks the member service for matching records,
 * and copies four fields of each into a small result type. GetHoldFunctionAuth checks the current
 * session user against the privilege service for a menu code and function name.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections.Generic;
using Ufida.T.EAP.Aop;
using Ufida.T.AA.DR.Interface;
using Ufida.T.BAP.Base;
using Ufida.T.AA.DR.DTO;

namespace Ufida.T.CodeBehind.DR.Member.MemberAccuracyQuery
{
    [AjaxPro.AjaxNamespace("MemberAccuracyQuery")]
    public class MemberAccuracyQuery
    {
        /// <summary>
        /// Returns the members that match every supplied value, since the values are combined with
        /// AND. It returns an empty list, not null, when no values are given or nothing is found.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public List<MemberAccuracyQueryRes> GetMemberRes(string codeno, string cardno, string cellphone)
        {
            List<MemberAccuracyQueryRes> list = new List<MemberAccuracyQueryRes>();
            List<string> liststr = new List<string>();
            IMember irp = ServiceFactory.getService() as IMember;
           

            // Doubling single quotes keeps a value inside its quoted literal. For example, O'Neil
            // becomes O''Neil.
            if (!string.IsNullOrEmpty(codeno))
            {
                liststr.Add(" code='" + codeno.Replace("'", "''") + "' ");
            }

            if (!string.IsNullOrEmpty(cardno))
            {
                liststr.Add(" cardcode='" + cardno.Replace("'", "''") + "' ");
            }

            if (!string.IsNullOrEmpty(cellphone))
            {
                liststr.Add(" mobilephone='" + cellphone.Replace("'", "''") + "' ");
            }

            // With no criteria the method returns before calling the service, so an empty search
            // never lists all members.
            if (liststr.Count == 0)
            {
                return list;
            }


            // The joined filter for code "A1" and card "C9" is " code='A1'  and  cardcode='C9' ".
            // Only the ID, name, code and card code columns are requested.
            var results = irp.FindList("ID,name,code,cardcode", string.Join(" and ", liststr.ToArray()));

            if (results != null && results.Count != 0)
            {
                // The single-result branch and the loop copy the same four fields, so both give
                // the same list shape.
                if (results.Count == 1)
                {
                    // The cast uses "as", so an item that is not a MemberDTO becomes null and the
                    // next line throws NullReferenceException.
                    var memuitem = results[0] as MemberDTO;
                    MemberAccuracyQueryRes memdto = new MemberAccuracyQueryRes();
                    memdto.Id = memuitem.ID.ToString();
                    memdto.Name = memuitem.Name;
                    memdto.Code = memuitem.Code;
                    memdto.Cardcode = memuitem.CardCode;

                    list.Add(memdto);
                }
                else
                {
                    foreach (var item in results)
                    {
                        var memuitem = item as MemberDTO;
                        MemberAccuracyQueryRes memdto = new MemberAccuracyQueryRes();
                        memdto.Id = memuitem.ID.ToString();
                        memdto.Name = memuitem.Name;
                        memdto.Code = memuitem.Code;
                        memdto.Cardcode = memuitem.CardCode;

                        list.Add(memdto);
                    }
                }
            }

            return list;

        }


        /// <summary>
        /// Returns false without calling the privilege service when the session user ID is empty.
        /// </summary>
        [AjaxPro.AjaxMethod]
        public bool GetHoldFunctionAuth(string menucode, string functionName)
        {
            string culUserID = BusinessContext.Current.UserInfo.UserID;
            var irp = ServiceFactory.getService() as Ufida.T.EAP.Privilege.Interface.IHoldFunctionAuthService;
            bool hasrightflag = false;
            if (!string.IsNullOrEmpty(culUserID))
            {
                hasrightflag = irp.IsHasAuth(culUserID, menucode, functionName);
            }

            return hasrightflag;
        }




    }

    /// <summary>
    /// Flat result type sent to the browser. Id holds the member ID as a string.
    /// </summary>
    public class MemberAccuracyQueryRes
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public string Cardcode { get; set; }
    }
}
