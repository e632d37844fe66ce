using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Xml.Linq;
using Newtonsoft.Json;
using Ufida.T.EAP.Aop;

namespace Ufida.T.BAP.Web.PageStaticize
{
    /// <summary>
    /// The pages that PageStaticizeHelper.OpenUrl requests. Each writes a grid (query Columnset),
    /// a search (SearchName) or the edit grid of its own page name, as
    /// ~/BAPView/PageStaticize/Staticize.xml describes them, to
    /// ~/StaticizeFiles/&lt;StaticizeFileName&gt;.htm and .js. The grids' scripts build on
    /// v/grid/tonggrid.js.
    /// </summary>
    public class StaticizePage : Page
    {
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            XElement config = XDocument.Load(Server.MapPath("~/BAPView/PageStaticize/Staticize.xml")).Root;
            string id = Request.QueryString["ID"];
            StringBuilder html = new StringBuilder();
            string script;
            if (Request.QueryString["SearchName"] != null)
            {
                // A panel of the given size, one labelled input a field.
                XElement search = config.Elements("Search").First(s => (string)s.Attribute("Name") == Request.QueryString["SearchName"]);
                html.AppendFormat("<div id=\"{0}\" class=\"SimpleSearch\" style=\"width:{1}px;height:{2}px\">", id, Request.QueryString["Width"], Request.QueryString["Height"]);
                foreach (XElement field in search.Elements("Field"))
                {
                    html.AppendFormat("<p><label for=\"{0}_{1}\">{2}</label> <input id=\"{0}_{1}\" type=\"text\" style=\"width:{3}px\" /></p>",
                        id, field.Attribute("Name").Value, HttpUtility.HtmlEncode(Caption(field)), Request.QueryString["ControlWidth"]);
                }
                html.Append("</div>");
                script = "// The typed values of the search, by field name.\r\nvar " + id + " = {\r\n    fields: " + Names(search.Elements("Field")) + ",\r\n"
                    + "    getValues: function () {\r\n        var values = {};\r\n"
                    + "        for (var i = 0; i < this.fields.length; i++) {\r\n"
                    + "            values[this.fields[i]] = document.getElementById('" + id + "_' + this.fields[i]).value;\r\n"
                    + "        }\r\n        return values;\r\n    }\r\n};\r\n";
            }
            else
            {
                // A table with a header of the column set's captions; tonggrid.js fills its rows.
                string name = Request.QueryString["Columnset"];
                XElement columnSet = config.Elements("ColumnSet").First(c => name != null ? (string)c.Attribute("Name") == name
                    : (string)c.Attribute("EditPage") == Path.GetFileNameWithoutExtension(Request.FilePath));
                id = id ?? (string)columnSet.Attribute("ID");
                html.AppendFormat("<table id=\"{0}\" class=\"TongGrid\"><thead><tr>", id);
                foreach (XElement column in columnSet.Elements("Column"))
                {
                    html.AppendFormat("<th data-column=\"{0}\">{1}</th>", column.Attribute("Name").Value, HttpUtility.HtmlEncode(Caption(column)));
                }
                html.Append("</tr></thead><tbody></tbody></table>");
                script = "var " + id + " = new TongGrid('" + id + "', " + Names(columnSet.Elements("Column")) + ", " + (name == null ? "true" : "false") + ");\r\n";
            }
            string file = Server.MapPath("~/StaticizeFiles/" + Request.QueryString["StaticizeFileName"]);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file + ".htm", html.ToString(), Encoding.UTF8);
            File.WriteAllText(file + ".js", script, Encoding.UTF8);
        }

        /// <summary>
        /// The text of the element's Key in the resources Resource, else its Caption.
        /// </summary>
        private static string Caption(XElement element)
        {
            return element.Attribute("Key") != null ? ResourceHelper.GetResourceValue((string)element.Attribute("Resource"), (string)element.Attribute("Key")) : (string)element.Attribute("Caption");
        }

        /// <summary>
        /// The Name attributes of the elements, as a script array.
        /// </summary>
        private static string Names(IEnumerable<XElement> elements)
        {
            return JsonConvert.SerializeObject(elements.Select(e => (string)e.Attribute("Name")));
        }
    }
}
