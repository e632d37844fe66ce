/*
 * Stores one width per user, grid and column as an attribute of a Column element, loading and
 * rewriting the whole XML file under a static lock.
 */
using System.IO;
using System.Linq;
using System.Web;
using System.Xml.Linq;

namespace Ufida.T.BAP.Web.Controls
{
    /// <summary>
    /// Column settings of the grids per user, in App_Data/ColumnSet.xml of the site.
    /// </summary>
    public static class ColumnSetHelp
    {
        /// <summary>
        /// Keeps one load, change and save cycle from interleaving with another in this process, so
        /// no update is lost.
        /// </summary>
        private static object fileLock = new object();

        public static void ChangeGridColumnWidth(string userId, string grid, string column, int width)
        {
            string path = HttpContext.Current.Server.MapPath("~/App_Data/ColumnSet.xml");
            lock (fileLock)
            {
                // A missing file starts as an empty ColumnSet root.
                XDocument doc = File.Exists(path) ? XDocument.Load(path) : new XDocument(new XElement("ColumnSet"));
                // All three attributes must match; with duplicate elements only the first is
                // changed.
                XElement element = doc.Root.Elements("Column").FirstOrDefault(e => (string)e.Attribute("User") == userId
                    && (string)e.Attribute("Grid") == grid && (string)e.Attribute("Name") == column);
                if (element == null)
                {
                    element = new XElement("Column", new XAttribute("User", userId), new XAttribute("Grid", grid), new XAttribute("Name", column));
                    doc.Root.Add(element);
                }
                // Adds or replaces Width, so calls with 120 then 150 leave Width="150".
                element.SetAttributeValue("Width", width);
                // Save fails when App_Data is absent, so the folder is created first.
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                doc.Save(path);
            }
        }
    }
}
