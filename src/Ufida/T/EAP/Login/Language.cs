/*
 * Loads the language list from an XML file and returns names mapped to IDs, sorted by name.
 */
using System.Collections.Generic;
using System.Collections;
using System.Web;
using System.Xml;

namespace Ufida.T.EAP.Login
{
    public class Language
    {
        private const string LANGUAGE_PATH = "~/UFControls/Xml/Language.xml";

        public SortedList GetLanguageInfo()
        {
            SortedList sl = new SortedList();
            XmlDocument xmlDom = new XmlDocument();
            xmlDom.Load(HttpContext.Current.Server.MapPath(LANGUAGE_PATH));
            foreach (XmlNode node in xmlDom.DocumentElement.ChildNodes)
            {
                // Each child node needs Name and Id attributes. A repeated Name makes
                // SortedList.Add throw ArgumentException.
                sl.Add(node.Attributes["Name"].Value, node.Attributes["Id"].Value);
            }

            return sl;
        }
    }
}
