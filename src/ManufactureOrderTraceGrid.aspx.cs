/*
 * Declares an empty class with only a parameterless constructor and no state or behavior.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class ManufactureOrderTraceGrid
{
	public ManufactureOrderTraceGrid()
	{
	}
}
