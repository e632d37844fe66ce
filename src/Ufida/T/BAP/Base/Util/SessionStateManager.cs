/*
 * Reads a value from the current request's session, cast to T; a missing key throws for
 * non-nullable value types.
 */
using System.Web;

namespace Ufida.T.BAP.Base.Util
{
    public static class SessionStateManager
    {
        public static T GetSession<T>(string key)
        {
            return (T)HttpContext.Current.Session[key];
        }
    }
}
