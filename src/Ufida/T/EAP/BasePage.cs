/*
 * Declares an empty page class that inherits the shared UIP base page.
 */
using System.Web;

namespace Ufida.T.EAP
{
    public class BasePage : Ufida.T.EAP.UIP.Base.BasePage
    {
    }
}
