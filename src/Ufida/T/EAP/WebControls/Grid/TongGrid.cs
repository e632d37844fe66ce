using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Ufida.T.EAP.WebControls.Grid
{
    /// <summary>
    /// A table of its DataSource with one selectable row. The rows are kept over a postback, and
    /// the row chosen in the browser is in SelectedRows.
    /// </summary>
    [ParseChildren(true)]
    public class TongGrid : WebControl, IPostBackDataHandler
    {
        private List<GridColumn> columns = new List<GridColumn>();
        private int selectedIndex = -1;

        public TongGrid() : base(HtmlTextWriterTag.Table)
        {
        }

        /// <summary>
        /// The columns declared in the markup, shown in that order.
        /// </summary>
        [PersistenceMode(PersistenceMode.InnerProperty)]
        public List<GridColumn> Columns
        {
            get { return columns; }
        }

        /// <summary>
        /// A DataTable; its column names and rows are kept in the view state.
        /// </summary>
        public object DataSource
        {
            set
            {
                DataTable table = (DataTable)value;
                string[] names = new string[table.Columns.Count];
                for (int i = 0; i < names.Length; i++)
                {
                    names[i] = table.Columns[i].ColumnName;
                }
                ArrayList rows = new ArrayList();
                foreach (DataRow row in table.Rows)
                {
                    string[] cells = new string[names.Length];
                    for (int i = 0; i < names.Length; i++)
                    {
                        cells[i] = row[i].ToString();
                    }
                    rows.Add(cells);
                }
                ViewState["ColumnNames"] = names;
                ViewState["Rows"] = rows;
            }
        }

        public GridRow[] SelectedRows
        {
            get
            {
                ArrayList rows = (ArrayList)ViewState["Rows"];
                if (rows == null || selectedIndex < 0 || selectedIndex >= rows.Count)
                {
                    return new GridRow[0];
                }
                return new[] { new GridRow((string[])ViewState["ColumnNames"], (string[])rows[selectedIndex]) };
            }
        }

        public GridColumn ColumnFromName(string name)
        {
            return columns.Find(c => c.Name == name);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            string[] names = (string[])ViewState["ColumnNames"] ?? new string[0];
            writer.Write("<tr><th></th>");
            foreach (GridColumn column in columns)
            {
                writer.Write("<th>" + HttpUtility.HtmlEncode(column.HeaderText) + "</th>");
            }
            writer.Write("</tr>");
            ArrayList rows = (ArrayList)ViewState["Rows"] ?? new ArrayList();
            for (int i = 0; i < rows.Count; i++)
            {
                GridRow row = new GridRow(names, (string[])rows[i]);
                writer.Write("<tr><td><input type=\"radio\" name=\"" + UniqueID + "\" value=\"" + i + "\"" + (i == selectedIndex ? " checked=\"checked\"" : "") + " /></td>");
                foreach (GridColumn column in columns)
                {
                    writer.Write("<td>" + column.RenderCell(row[column.Name]) + "</td>");
                }
                writer.Write("</tr>");
            }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            int.TryParse(postCollection[postDataKey], out selectedIndex);
            return false;
        }

        public void RaisePostDataChangedEvent()
        {
        }
    }

    /// <summary>
    /// A column of the grid: the value of the DataSource column Name, shown as text.
    /// </summary>
    public class GridColumn
    {
        public string Name { get; set; }
        public string HeaderText { get; set; }

        internal virtual string RenderCell(object value)
        {
            return HttpUtility.HtmlEncode(value);
        }
    }

    /// <summary>
    /// A column whose value is markup (a link or an image button) shown as it is, or LinkText
    /// when it is set; OnClientClick runs when the cell is clicked.
    /// </summary>
    public class LinkColumn : GridColumn
    {
        public string LinkText { get; set; }
        public string OnClientClick { get; set; }

        internal override string RenderCell(object value)
        {
            return "<span onclick=\"" + HttpUtility.HtmlAttributeEncode(OnClientClick) + "\">" + (LinkText ?? value) + "</span>";
        }
    }

    public class GridRow
    {
        private string[] names;
        private string[] cells;

        public GridRow(string[] names, string[] cells)
        {
            this.names = names;
            this.cells = cells;
        }

        /// <summary>
        /// The row's value of a column, or null when the grid has no such column.
        /// </summary>
        public object this[string columnName]
        {
            get
            {
                int index = System.Array.IndexOf(names, columnName);
                return index < 0 ? null : cells[index];
            }
        }
    }
}
