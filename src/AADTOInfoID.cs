/// <summary>
/// AA模块DTOInfo中,部门、员工、库存组织、仓库、用户、收支项目、物料（存货）、管理组织、
/// 类型、单据主键、科目、银行账户档案、项目、店铺、会员 的主键值，用于辅助使用DTOInfo存储
/// 系统编码方案所需的代码，和后期的全局变量存储
/// </summary>
public static class AADTOInfoID
{
    /// <summary>
    /// 部门的DTOID
    /// </summary>
    public const string Department = "240";
    /// <summary>
    /// 员工的DTOID
    /// </summary>
    public const string Empolyee = "96";
    /// <summary>
    /// 仓库的DTOID
    /// </summary>
    public const string Warehouse = "78";
    /// <summary>
    /// 用户的DTOID
    /// </summary>
    public const string User = "551";
    /// <summary>
    /// 收支项目的DTOID
    /// </summary>
    public const string InCome = "75";
    /// <summary>
    /// 物料（存货）的DTOID
    /// </summary>
    public const string Inventory = "241";
    /// <summary>
    /// 管理组织的DTOID
    /// </summary>
    public const string AdminGroup = "5";
    /// <summary>
    /// 类型的DTOID
    /// </summary>
    public const string DocTypeID = "233";
    /// <summary>
    /// 科目的DTOID
    /// </summary>
    public const string AccountID = "224";
    /// <summary>
    /// 银行账户档案的DTOID
    /// </summary>
    public const string BankAccountID = "94";
    /// <summary>
    /// 项目的DTOID
    /// </summary>
    public const string ProjectID = "251";
    /// <summary>
    /// 店铺的DTOID
    /// </summary>
    public const string Store = "601";
    /// <summary>
    /// 会员的DTOID
    /// </summary>
    public const string Member = "607";
}
