// Stand-in for Aspose.Cells (a paid, licensed library): the members the site calls, reading
// .xls and .xlsx files through ExcelDataReader.
using System.Collections.Generic;
using System.Data;
using System.IO;
using ExcelDataReader;

namespace Aspose.Cells
{
    /// <summary>
    /// Reads every sheet of the file through ExcelDataReader into a DataTable, one Worksheet per
    /// sheet, with no header row, so Cells[0, 0] is the sheet's top-left value. Empty cells are
    /// stored as DBNull, which Count skips and the indexer returns as null, as it also does past
    /// the data.
    /// </summary>
    public class Workbook
    {
        private WorksheetCollection worksheets = new WorksheetCollection();

        public Workbook(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    DataTable table = new DataTable();
                    for (int i = 0; i < reader.FieldCount; i++)
                    {
                        table.Columns.Add();
                    }
                    while (reader.Read())
                    {
                        DataRow row = table.Rows.Add();
                        for (int i = 0; i < reader.FieldCount; i++)
                        {
                            row[i] = reader.GetValue(i) ?? System.DBNull.Value;
                        }
                    }
                    worksheets.Add(new Worksheet(table));
                }
                while (reader.NextResult());
            }
        }

        public WorksheetCollection Worksheets
        {
            get { return worksheets; }
        }
    }

    public class WorksheetCollection : List<Worksheet>
    {
    }

    public class Worksheet
    {
        private Cells cells;

        internal Worksheet(DataTable table)
        {
            cells = new Cells(table);
        }

        public Cells Cells
        {
            get { return cells; }
        }
    }

    public class Cells
    {
        private DataTable table;

        internal Cells(DataTable table)
        {
            this.table = table;
        }

        /// <summary>
        /// Number of cells that hold a value, as Aspose counts them.
        /// </summary>
        public int Count
        {
            get
            {
                int count = 0;
                foreach (DataRow row in table.Rows)
                {
                    foreach (object value in row.ItemArray)
                    {
                        if (value != null && value != System.DBNull.Value)
                        {
                            count++;
                        }
                    }
                }
                return count;
            }
        }

        /// <summary>
        /// A cell outside the sheet's data is empty: its Value is null.
        /// </summary>
        public Cell this[int row, int column]
        {
            get
            {
                object value = null;
                if (row < table.Rows.Count && column < table.Columns.Count)
                {
                    value = table.Rows[row][column];
                }
                return new Cell(value == System.DBNull.Value ? null : value);
            }
        }
    }

    public class Cell
    {
        private object value;

        internal Cell(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }
    }
}
