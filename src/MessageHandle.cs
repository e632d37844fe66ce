/*
 * Exposes the Win32 GetLastError function from kernel32 as a static extern method on an otherwise
 * empty class.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Runtime.InteropServices;


public class MessageHandle
{
    [DllImport("kernel32")]
    //引用该函数的声明
    public static extern int GetLastError();//从Kernel32.dll中引入GetLastError()函数
    public MessageHandle()
    {
        
    }
}
