using System.IO;

namespace Ufida.T.EAP.Aop.Client
{
    public static class ClientConstants
    {
        /// <summary>
        /// Time stamp of this build, appended to script URLs so browsers fetch them again after
        /// an update.
        /// </summary>
        public static string GetTS()
        {
            return File.GetLastWriteTime(typeof(ClientConstants).Assembly.Location).ToString("yyyyMMddHHmmss");
        }
    }
}
