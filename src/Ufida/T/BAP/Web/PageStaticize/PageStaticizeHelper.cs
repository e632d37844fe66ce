using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Web;
using Ufida.T.UIP.Base.ExceptionHandler;

namespace Ufida.T.BAP.Web.PageStaticize
{
    /// <summary>
    /// Staticized pages: grids and searches rendered once into ~/StaticizeFiles/ as an HTML and a
    /// script file, which the client loads instead of building them on every call.
    /// </summary>
    public static class PageStaticizeHelper
    {
        private const string FOLDER = "~/StaticizeFiles/";

        public static Dictionary<string, object> GetGridStaticizeFileInfo(string columnSet, string type, List<string> keys, bool regenerate)
        {
            return GetFileInfo(type + "_" + columnSet, keys, regenerate);
        }

        public static Dictionary<string, object> GetSearchStaticizeFileInfoWithoutUserId(string searchName, int columnCount, string type, List<string> keys, bool regenerate)
        {
            return GetFileInfo(type + "_" + searchName + "_" + columnCount, keys, regenerate);
        }

        public static Dictionary<string, object> GetEditGridStaticizeFileInfo(string name, string columnSet, List<string> keys, bool regenerate)
        {
            return GetFileInfo("EditGrid_" + name + "_" + columnSet, keys, regenerate);
        }

        /// <summary>
        /// FileName, FilePath and JsFilePath (URLs) of the staticized file; IsExists tells
        /// whether it is on disk, and is false when it has to be made again.
        /// </summary>
        private static Dictionary<string, object> GetFileInfo(string name, List<string> keys, bool regenerate)
        {
            string fileName = name;
            keys.ForEach(key => fileName += "_" + key);
            string filePath = VirtualPathUtility.ToAbsolute(FOLDER + fileName + ".htm");
            Dictionary<string, object> info = new Dictionary<string, object>();
            info["FileName"] = fileName;
            info["FilePath"] = filePath;
            info["JsFilePath"] = VirtualPathUtility.ToAbsolute(FOLDER + fileName + ".js");
            info["IsExists"] = !regenerate && File.Exists(HttpContext.Current.Server.MapPath(filePath));
            return info;
        }

        /// <summary>
        /// Writes one file holding the listed site files that exist, in order, and returns its URL.
        /// </summary>
        public static string CombineJsFiles(string name, List<string> files)
        {
            HttpServerUtility server = HttpContext.Current.Server;
            string url = FOLDER + name + ".js";
            Directory.CreateDirectory(server.MapPath(FOLDER));
            using (StreamWriter writer = new StreamWriter(server.MapPath(url)))
            {
                foreach (string file in files)
                {
                    string path = server.MapPath("~/" + file);
                    if (File.Exists(path))
                    {
                        writer.WriteLine(File.ReadAllText(path));
                    }
                }
            }
            return VirtualPathUtility.ToAbsolute(url);
        }

        /// <summary>
        /// Requests a URL of this site (app-relative or relative to the current request), as the
        /// page that makes a staticized file is opened. A failed request is logged.
        /// </summary>
        public static void OpenUrl(string url)
        {
            HttpRequest request = HttpContext.Current.Request;
            Uri address = url.StartsWith("~/") ? new Uri(request.Url, VirtualPathUtility.ToAbsolute(url.Split('?')[0]) + url.Substring(url.Split('?')[0].Length)) : new Uri(request.Url, url);
            try
            {
                using (WebClient client = new WebClient())
                {
                    client.DownloadString(address);
                }
            }
            catch (WebException ex)
            {
                UIPExcLogManager.AddLog("OpenUrl " + address + ": " + ex.Message);
            }
        }
    }
}
