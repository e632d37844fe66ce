// Stand-in for the product's application server: members and their points in the signed-in
// user's account database.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using Ufida.T.AA.DR.DTO;
using Ufida.T.AA.DR.Interface;
using Ufida.T.EAP.Data;
using Ufida.T.EAP.QueryExt.DTO;
using Ufida.T.ME.DTO;
using Ufida.T.ME.Interface;

namespace AppServer
{
    public class MemberServer : IMember, IIntegralAdjust, IIntegralClear, IMemberIntegral
    {
        public IList FindList(string fields, string where)
        {
            return DataStore.Select(DataStore.Read(DataStore.CurrentDsName).Tables["Member"], where)
                .Select(r => new MemberDTO { ID = (int)r["ID"], Code = (string)r["Code"], Name = (string)r["Name"], CardCode = r["CardCode"] as string }).ToList();
        }

        /// <summary>
        /// The members with these ids (all members for null); an unknown id is an error.
        /// </summary>
        private static List<DataRow> Members(DataSet data, string[] ids)
        {
            List<DataRow> members = data.Tables["Member"].Rows.Cast<DataRow>().ToList();
            if (ids == null)
            {
                return members;
            }
            return ids.Select(id => members.FirstOrDefault(r => Convert.ToString(r["ID"]) == id) ?? Fail("会员不存在：" + id)).ToList();
        }

        private static DataRow Fail(string message)
        {
            throw new ArgumentException(message);
        }

        /// <summary>
        /// The search's conditions stay in the browser here, so all members are its result.
        /// </summary>
        public void IntegralAdjustAllQuery(IntegralAdjustDTO dto, SearchStyle style)
        {
            IntegralAdjust(null, dto);
        }

        public void IntegralAdjust(string[] ids, IntegralAdjustDTO dto)
        {
            DataStore.Update(DataStore.CurrentDsName, data => Members(data, ids).ForEach(r => r["Integral"] = (decimal)r["Integral"] + dto.Integral));
        }

        public IntegralAdjustDTO GetInstance(object args)
        {
            return new IntegralAdjustDTO { AdjustDate = DateTime.Today };
        }

        public void IntegralClearAllQuery(IntegralClearDTO dto, SearchStyle style)
        {
            IntegralClear(null, dto);
        }

        public void IntegralClear(string[] ids, IntegralClearDTO dto)
        {
            DataStore.Update(DataStore.CurrentDsName, data => Members(data, ids).ForEach(r =>
            {
                r["Integral"] = 0m;
                r["LastClearDate"] = dto.ClearDate;
            }));
        }

        public bool MemberStateAllDataCheck(SearchStyle style)
        {
            return MemberStateSelectDataCheck(null, style);
        }

        /// <summary>
        /// Disabled members fail; their rows go to Session["ME_Common_DataCheck" + user id].
        /// </summary>
        public bool MemberStateSelectDataCheck(string[] ids, SearchStyle style)
        {
            UFTable check = new UFTable { DataTable = new DataTable() };
            check.DataTable.Columns.Add("RowNo");
            check.DataTable.Columns.Add("ErrorMessage");
            foreach (DataRow member in Members(DataStore.Read(DataStore.CurrentDsName), ids).Where(r => (bool)r["Disabled"]))
            {
                check.DataTable.Rows.Add(check.DataTable.Rows.Count + 1, "会员[" + member["Code"] + "]已停用");
            }
            HttpContext.Current.Session["ME_Common_DataCheck" + DataStore.CurrentUser.UserID] = check;
            return check.DataTable.Rows.Count > 0;
        }

        public bool IsUMember(string[] ids)
        {
            return Members(DataStore.Read(DataStore.CurrentDsName), ids).Any(r => (bool)r["IsUMember"]);
        }

        public int GetIntegralPrecision()
        {
            return int.Parse(new AccountServer().GetAccountInfoByName(DataStore.CurrentDsName, "IntegralPrecision").Value);
        }
    }
}
