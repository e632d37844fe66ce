using Ufida.T.EAP.DataStruct.Context;

namespace Ufida.T.SM.Login.UIP
{
    public static class UserOnlineStatusHelp
    {
        /// <summary>
        /// Forgets the user who was online in this session.
        /// </summary>
        public static void DeleteUserOnlineInfBySessionId(string sessionId)
        {
            TPContext.RemoveSessionUser(sessionId);
        }
    }
}
