/*
 * Exercises page Ajax classes for inventory, assets, distribution, members and retail through a
 * signed-in Site. Each test checks JSON answers from Site.Value, or the error object from
 * Site.Ajax when a call is expected to fail. Several tests read the account data file straight
 * from disk with Row, to confirm that a call changed or removed stored rows. That only works if
 * each Ajax call has written back to the file before the next read. Every test signs in anew, and
 * the member and retail tests assume the starting contents of that file.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Ufida.T.CodeBehind;
using Ufida.T.CodeBehind.DR;
using Ufida.T.CodeBehind.DR.Member.MemberAccuracyQuery;
using Ufida.T.CodeBehind.DR.Member.MemberIntegral;
using Ufida.T.CodeBehind.DR.Retail.Retail;
using Ufida.T.CodeBehind.DR.Retail.RetailSettle;
using Ufida.T.EAP.Data;
using Ufida.T.ST;
using Ufida.T.UA;
using Xunit;

/// <summary>
/// The Ajax classes of inventory, assets, distribution, members and retail, over the data of
/// the application server stand-in's account 001.
/// </summary>
public class BusinessTests
{
    /// <summary>
    /// Loads the account data file afresh on every call, so a read made after an Ajax call sees
    /// what that call wrote. Returns the first element named by table whose ID attribute equals id,
    /// or null when none matches; the retail test relies on that null to prove a row was deleted.
    /// </summary>
    private static XElement Row(string table, string id)
    {
        string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "AppServer", "Data", "UFTData001.xml");
        return XDocument.Load(file).Root.Elements(table).FirstOrDefault(e => (string)e.Attribute("ID") == id);
    }

    [Fact]
    public void InventoryRefListsOnlyTheItemFoundByCode()
    {
        Site site = Site.SignIn("manager");
        // Order matters in this test: the same GetData call answers JSON null before any lookup by
        // code, and a one-row table after it.
        Assert.Equal(JTokenType.Null, site.Value(typeof(InventoryRef), "GetData", new { whereOql = "1=1" }).Type);
        // A code holding an apostrophe must still be matched and give ID 3, while an unknown code
        // answers JSON null rather than an error.
        Assert.Equal(3, (int)site.Value(typeof(PSLocationOfInventory), "FindInventoryDtoByCode", new { txtInvCode = "O'Neil-01" })["ID"]);
        Assert.Equal(JTokenType.Null, site.Value(typeof(PSLocationOfInventory), "FindInventoryDtoByCode", new { txtInvCode = "none" }).Type);
        JArray rows = (JArray)site.Value(typeof(InventoryRef), "GetData", new { whereOql = "1=1" })["DataTable"];
        Assert.Equal("O'Neil-01", (string)rows.Single()["Code"]);
        // Even with a different where clause, the table still holds only the one item found by
        // code earlier.
        rows = (JArray)site.Value(typeof(InventoryRef), "GetData", new { whereOql = "Code='0101' or Name='奥尼尔球鞋'" })["DataTable"];
        Assert.Equal("O'Neil-01", (string)rows.Single()["Code"]);
        // GetDynamicValues reports the name of the signed-in user.
        Assert.Equal("manager", (string)site.Value(typeof(PSLocationOfInventory), "GetDynamicValues")["UserName"]);
    }

    [Fact]
    public void InventoryRefCombinesScriptsAndKeepsColumnWidth()
    {
        Site site = Site.SignIn("manager");
        JToken values = site.Value(typeof(InventoryRef), "GetDynamicValues");
        // The grid HTML path is expected to be built from the DTO name, the module and the page
        // class name.
        Assert.Equal("/StaticizeFiles/Grid_InventoryDTO_UA_InventoryRef.htm", (string)values["GridHtmlStaticizeFile"]);
        // The shared grid script written under the web folder must contain the server alert
        // function.
        Assert.Contains("function TalertOnServer", File.ReadAllText(Path.Combine(Site.WebFolder, "StaticizeFiles", "tonggrid.js")));
        // The new width is persisted per user in ColumnSet.xml, and the row is expected under the
        // grid name UnAuditVoucher.
        site.Value(typeof(InventoryRef), "GridColumnResized", new { strColName = "Name", strColWidth = "321" });
        Assert.Contains("User=\"manager\" Grid=\"UnAuditVoucher\" Name=\"Name\" Width=\"321\"", File.ReadAllText(Path.Combine(Site.WebFolder, "App_Data", "ColumnSet.xml")));
    }

    [Fact]
    public void ResourceTextsOfBatchAndDistributorGuide()
    {
        Site site = Site.SignIn("manager");
        // Titles and link texts come from the resources; the guide's link keys are read exactly as
        // the page names them.
        Assert.Equal("多批次选择", (string)site.Value(typeof(MultiBatch), "GetDynamicValues")["Title"]);
        JToken guide = site.Value(typeof(DIDistributorGuide), "GetDynamicValues");
        Assert.Equal("存货档案", (string)guide["hl_AA1000_01_01"]["text"]);
        Assert.Equal("配送入库单", (string)guide["hl_DI25_02_02"]["text"]);
        Assert.Equal("批量修改扣点", (string)site.Value(typeof(RetailSettle_BatchUpd), "GetDynamicValues")["title"]);
    }

    [Fact]
    public void AssetChooserGroupsDisplayedClassesByProperty()
    {
        // The chooser returns its HTML in Value. Splitting on the fieldset opening and subtracting
        // one counts the fieldsets: "a<fieldset b<fieldset c" gives 3 pieces, so 2 groups. The
        // checks also require the classes to appear in order under their properties and one class
        // to be left out entirely.
        string html = (string)Site.SignIn("manager").Value(typeof(frm_AssetChooseSortList), "GetDynamicValues")["Value"];
        Assert.Equal(2, html.Split(new[] { "<fieldset" }, StringSplitOptions.None).Length - 1);
        Assert.True(html.IndexOf("固定资产") < html.IndexOf("房屋建筑") && html.IndexOf("机器设备") < html.IndexOf("无形资产") && html.IndexOf("无形资产") < html.IndexOf("软件"));
        Assert.DoesNotContain("待处置资产", html);
    }

    [Fact]
    public void PriorityLevelsAreSavedRenumberedAndDeleted()
    {
        Site site = Site.SignIn("manager");
        // One save carries a new level for store 2 and an update of existing ID 1 to store 1.
        // Select then lists store 2 at level 1 and store 1 at level 2, so saving renumbers the
        // levels.
        site.Value(typeof(_PriorityLevel), "Save", new { dtolist = new object[] { new { ID = 0, StoreID = 2, Status = DTOStatus.New }, new { ID = 1, StoreID = 1, Status = DTOStatus.Update } } });
        JArray levels = (JArray)site.Value(typeof(_PriorityLevel), "Select");
        Assert.Equal(new[] { "2:1", "1:2" }, levels.Select(l => l["StoreID"] + ":" + l["PriorityLevel"]));
        // Adding a store that already has a level fails; Site.Ajax is used instead of Value so the
        // error message can be read.
        Assert.Equal("该门店已设置补货优先级！", (string)site.Ajax(typeof(_PriorityLevel), "Save", new { dtolist = new object[] { new { StoreID = 1, Status = DTOStatus.New } } })["error"]["Message"]);
        // Deleting by the ID of the first listed level must leave exactly one level.
        site.Value(typeof(_PriorityLevel), "Save", new { dtolist = new object[] { new { ID = (int)levels[0]["ID"], Status = DTOStatus.Delete } } });
        Assert.Single((JArray)site.Value(typeof(_PriorityLevel), "Select"));
        Assert.Equal("南区仓", (string)site.Value(typeof(_PriorityLevel), "GetStoreWarehouseByStore", new { storeID = 2 })["Name"]);
        Assert.False((bool)site.Value(typeof(_PriorityLevel), "HasSAProcessMerge"));
        Assert.Equal("补货优先级设置", (string)site.Value(typeof(_PriorityLevel), "GetDynamicValues")["title"]);
        site.Value(typeof(_PriorityLevel), "ClearMutex");
    }

    [Fact]
    public void DataCheckTablesAreReadOnce()
    {
        Site site = Site.SignIn("manager");
        DataTable table = new DataTable();
        table.Columns.Add("RowNo");
        table.Rows.Add("1");
        // The check page reads its table from a session key made of a fixed prefix plus the user's
        // ID, so the key must be built the same way here.
        site.Session["MP_Common_DataCheck" + ((Ufida.T.EAP.DataStruct.Context.UserInfo)site.Session["UserInfo"]).UserID] = new UFTable { DataTable = table };
        Assert.Single((JArray)site.Value(typeof(Ufida.T.CodeBehind.MP.Common.DataCheck), "GetData"));
        // The second read answers JSON null, because the table is taken from the session only
        // once.
        Assert.Equal(JTokenType.Null, site.Value(typeof(Ufida.T.CodeBehind.MP.Common.DataCheck), "GetData").Type);
        // The distributor check page answers its own rows, and the row at index 5 carries the
        // message rowno5.
        Assert.Equal("rowno5", (string)site.Value(typeof(Ufida.T.CodeBehind.DR.Distributor.Common.DataCheck), "GetData")[5]["ErrorMessage"]);
        Assert.Equal("/StaticizeFiles/Grid_MEDataCheck_PRA_MEDataCheck.htm", (string)site.Value(typeof(Ufida.T.CodeBehind.DR.Member.Common.DataCheck), "GetDynamicValues")["GridHtmlStaticizeFile"]);
    }

    [Fact]
    public void MemberStateCheckLeavesDisabledMembersForTheMemberDataCheck()
    {
        Site site = Site.SignIn("manager");
        // DataCheck answers false when the selected member passes, and true when clearing all
        // members meets a problem. The rows of that problem are then left for the member
        // data-check page.
        Assert.False((bool)site.Value(typeof(ME_MemberIntegral_IntegralAdjust), "DataCheck", new { ids = new[] { "1" }, isClearAll = false, searchStyle = "Simple" }));
        Assert.True((bool)site.Value(typeof(ME_MemberIntegral_IntegralClear), "DataCheck", new { ids = new string[0], isClearAll = true, searchStyle = "Advanced" }));
        // The disabled member is reported once, and the next read is empty because the first read
        // consumed the rows.
        Assert.Equal("会员[M003]已停用", (string)site.Value(typeof(Ufida.T.CodeBehind.DR.Member.Common.DataCheck), "GetData").Single()["ErrorMessage"]);
        Assert.Equal(JTokenType.Null, site.Value(typeof(Ufida.T.CodeBehind.DR.Member.Common.DataCheck), "GetData").Type);
    }

    [Fact]
    public void MemberAccuracyQueryFindsByCodeCardOrPhone()
    {
        Site site = Site.SignIn("manager");
        // The lookups are by code alone, by card and phone together, and with every field empty;
        // the last returns an empty array, not all members.
        Assert.Equal("张三", (string)site.Value(typeof(MemberAccuracyQuery), "GetMemberRes", new { codeno = "M001", cardno = "", cellphone = "" }).Single()["Name"]);
        Assert.Equal("M002", (string)site.Value(typeof(MemberAccuracyQuery), "GetMemberRes", new { codeno = "", cardno = "C002", cellphone = "13800000002" }).Single()["Code"]);
        Assert.Empty((JArray)site.Value(typeof(MemberAccuracyQuery), "GetMemberRes", new { codeno = "", cardno = "", cellphone = "" }));
        Assert.True((bool)site.Value(typeof(MemberAccuracyQuery), "GetHoldFunctionAuth", new { menucode = "DR0301", functionName = "Query" }));
        // The demo user lacks the Query right on this menu, so the same call answers false.
        Assert.False((bool)Site.SignIn("demo").Value(typeof(MemberAccuracyQuery), "GetHoldFunctionAuth", new { menucode = "DR0301", functionName = "Query" }));
    }

    [Fact]
    public void IntegralAdjustChangesPointsOfSelectedOrAllMembers()
    {
        Site site = Site.SignIn("manager");
        Type page = typeof(ME_MemberIntegral_IntegralAdjust);
        // Points are read from the file before any change, so the checks rest on the stored values
        // rather than on fixed numbers.
        decimal first = (decimal)Row("Member", "1").Attribute("Integral"), second = (decimal)Row("Member", "2").Attribute("Integral");
        // IntegralAdjust answers false on success and adds 10 to member 1, so a stored 50 becomes
        // 60.
        Assert.False((bool)site.Value(page, "IntegralAdjust", new { ids = new[] { "1" }, dto = new { Integral = 10 }, isClearAll = false, searchStyle = "Simple" }));
        Assert.Equal(first + 10, (decimal)Row("Member", "1").Attribute("Integral"));
        // With isClearAll true, the empty id list does not stop the -5 from reaching member 2; for
        // example, 40 becomes 35.
        Assert.False((bool)site.Value(page, "IntegralAdjust", new { ids = new string[0], dto = new { Integral = -5 }, isClearAll = true, searchStyle = "Advance" }));
        Assert.Equal(second - 5, (decimal)Row("Member", "2").Attribute("Integral"));
        // An unknown id, 99, makes the call answer true instead of false.
        Assert.True((bool)site.Value(page, "IntegralAdjust", new { ids = new[] { "99" }, dto = new { Integral = 1 }, isClearAll = false, searchStyle = "Simple" }));
        // InitInstance fills in today's date as the adjustment date.
        Assert.Equal(DateTime.Today, (DateTime)site.Value(page, "InitInstance", new { arges = 1 })["AdjustDate"]);
        Assert.True((bool)site.Value(page, "IsUMember", new { ids = new[] { "1", "2" } }));
        // Point values carry two decimal places.
        Assert.Equal(2, (int)site.Value(page, "GetIntegralPrecision"));
    }

    [Fact]
    public void IntegralClearNeedsNumericIdsAndClearsPoints()
    {
        Site site = Site.SignIn("manager");
        Type page = typeof(ME_MemberIntegral_IntegralClear);
        // A non-numeric id fails with the message 'id is not int type', read from the Ajax error
        // object.
        Assert.Equal("id is not int type", (string)site.Ajax(page, "IntegralClear", new { ids = new[] { "x" }, dto = new { }, isClearAll = false, searchStyle = "Simple" })["error"]["Message"]);
        Assert.False((bool)site.Value(page, "IntegralClear", new { ids = new[] { "2" }, dto = new { OprateDate = "2026-12-01", ClearDate = "2026-12-01" }, isClearAll = false, searchStyle = "Simple" }));
        // After the clear, member 2 holds exactly zero points.
        Assert.Equal(0m, (decimal)Row("Member", "2").Attribute("Integral"));
        // The default clear time is today, formatted as yyyy-MM-dd.
        Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), (string)site.Value(page, "GetDynamicValues")["ClearTime"]);
        // IsUMember answers false for member 1 alone, whereas the adjust test saw true for members
        // 1 and 2 together.
        Assert.False((bool)site.Value(page, "IsUMember", new { ids = new[] { "1" } }));
    }

    [Fact]
    public void RetailDataIsClearedUpToTheDate()
    {
        Site site = Site.SignIn("manager");
        // The answer reports how many retail rows were removed up to the given date, two here. The
        // lookups that follow show the row with ID 2 gone and the row with ID 3 kept.
        Assert.Equal("已清除2026-11-20及以前的零售数据2条。", (string)site.Value(typeof(RetailDataClear), "btn_Clear_Click", new { value = "2026-11-20" }));
        Assert.NotNull(Row("Retail", "3"));
        Assert.Null(Row("Retail", "2"));
        DateTime today = DateTime.Today;
        // The default clear date is the last day of the previous month. today.AddDays(-today.Day)
        // on day 15 of a month subtracts 15 days and lands on the last day of the month before.
        Assert.Equal(today.AddDays(-today.Day).ToString("yyyy-MM-dd"), (string)site.Value(typeof(RetailDataClear), "GetDynamicValues")["clearTime"]);
    }

    [Fact]
    public void UMallTokenNeedsTheCodeSentToThePhone()
    {
        Site site = Site.SignIn("manager");
        // Requesting a code for the phone answers flag 1, and a wrong key then answers flag 0.
        Assert.Equal("1", (string)JObject.Parse((string)site.Value(typeof(UMailService), "GetidentifyingCode", new { phone = "13700000001" }))["flag"]);
        Assert.Equal("0", (string)JObject.Parse((string)site.Value(typeof(UMailService), "GetToken", new { phone = "13700000001", verify_key = "wrong" }))["flag"]);
        string system = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data", "AppServer", "System.xml"));
        // The code that was sent is read from the system file, taking the last code recorded for
        // that phone so an older request cannot match.
        string code = XDocument.Parse(system).Root.Elements("UMallCode").Last(e => (string)e.Attribute("Phone") == "13700000001").Attribute("Code").Value;
        // With the right code a non-empty token comes back, after which the authorize state
        // reports flag 1.
        Assert.NotEmpty((string)JObject.Parse((string)site.Value(typeof(UMailService), "GetToken", new { phone = "13700000001", verify_key = code }))["token"]);
        Assert.Equal("1", (string)JObject.Parse((string)site.Value(typeof(UMailService), "GetAuthorizeState"))["flag"]);
    }
}
