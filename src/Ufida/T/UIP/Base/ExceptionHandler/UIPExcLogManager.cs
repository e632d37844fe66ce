using Ufida.T.EAP.Logging;

namespace Ufida.T.UIP.Base.ExceptionHandler
{
    /// <summary>
    /// The UIP log: App_Data/Log/UIP.log of the site.
    /// </summary>
    public static class UIPExcLogManager
    {
        private static ILog log = LogManager.GetLogger("UIP");

        public static void AddLog(string message)
        {
            log.Error(message);
        }
    }
}
