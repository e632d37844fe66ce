using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public class PageState
{
    /// <summary>
    /// Static fields are shared by every request and user in the application domain.
    /// </summary>
    public static bool _isView = true;
    public static bool _isCheck;
    public static bool _withData = false;
    public static string _customName = null;
    public static string _bizPerson = null;

    public PageState()
    {
    }

    #region 属性

    /// <summary>
    /// 是否为浏览状态
    /// </summary>
	public static bool IsView
    {
        get { return _isView; }
        set { _isView = value; }
    }

    #endregion
}
