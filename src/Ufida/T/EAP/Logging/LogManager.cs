/*
 * File logging for the web site. GetLogger gives a logger per name, and each warning or error
 * becomes one timestamped line appended to that name's file. Loggers keep no file open: each write
 * resolves the folder, creates it if needed and appends under one shared lock.
 */
using System;
using System.IO;
using System.Web;

namespace Ufida.T.EAP.Logging
{
    public interface ILog
    {
        void Warn(object message);
        void Error(object message);
        void Error(object message, Exception exception);
    }

    /// <summary>
    /// Loggers that append lines to App_Data/Log/&lt;name&gt;.log of the site.
    /// </summary>
    public static class LogManager
    {
        public static ILog GetLogger(string name)
        {
            return new FileLog(name);
        }

        private class FileLog : ILog
        {
            /// <summary>
            /// The lock is static, so loggers with different names also wait for each other.
            /// </summary>
            private static object fileLock = new object();
            private string name;

            public FileLog(string name)
            {
                this.name = name;
            }

            public void Warn(object message)
            {
                Append("WARN", message);
            }

            public void Error(object message)
            {
                Append("ERROR", message);
            }

            public void Error(object message, Exception exception)
            {
                // The exception's ToString, stack trace included, follows the message on a new
                // line.
                Append("ERROR", message + Environment.NewLine + exception);
            }

            private void Append(string level, object message)
            {
                // Outside ASP.NET, HttpRuntime.AppDomainAppPath is null, so the application's base
                // folder is used instead.
                string folder = Path.Combine(HttpRuntime.AppDomainAppPath ?? AppDomain.CurrentDomain.BaseDirectory, "App_Data", "Log");
                lock (fileLock)
                {
                    Directory.CreateDirectory(folder);
                    File.AppendAllText(Path.Combine(folder, name + ".log"), DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + level + " " + message + Environment.NewLine);
                }
            }
        }
    }
}
