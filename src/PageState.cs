using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

public class PageState
{
    /// <summary>
    /// Each page keeps its own state; no request or user shares it.
    /// </summary>
    public bool _isView = true;
    public bool _isCheck;
    public bool _withData = false;
    public string _customName = null;
    public string _bizPerson = null;

    public PageState()
    {
    }

    #region 属性

    /// <summary>
    /// 是否为浏览状态
    /// </summary>
	public bool IsView
    {
        get { return _isView; }
        set { _isView = value; }
    }

    #endregion
}
