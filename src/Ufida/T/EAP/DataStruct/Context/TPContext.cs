using System.Collections.Concurrent;
using System.Runtime.Remoting.Messaging;
using System.Web;

namespace Ufida.T.EAP.DataStruct.Context
{
    /// <summary>
    /// Context of the current call. Work started from a request (a task that set the call
    /// context's "c_u_i_d" to the session id) still finds the user of that session.
    /// </summary>
    public class TPContext
    {
        private static ConcurrentDictionary<string, object> sessionUsers = new ConcurrentDictionary<string, object>();

        public static TPContext Current
        {
            get { return new TPContext(); }
        }

        public object User
        {
            get
            {
                HttpContext context = HttpContext.Current;
                if (context != null && context.Session != null)
                {
                    object user = context.Session["UserInfo"];
                    if (user != null)
                    {
                        sessionUsers[context.Session.SessionID] = user;
                    }
                    return user;
                }
                object sessionUser = null;
                string sessionId = CallContext.GetData("c_u_i_d") as string;
                if (sessionId != null)
                {
                    sessionUsers.TryGetValue(sessionId, out sessionUser);
                }
                return sessionUser;
            }
        }

        /// <summary>
        /// Forgets the user of a session that has ended.
        /// </summary>
        public static void RemoveSessionUser(string sessionId)
        {
            object user;
            sessionUsers.TryRemove(sessionId, out user);
        }
    }
}
