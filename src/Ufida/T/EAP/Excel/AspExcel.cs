/*
 * Wraps an Aspose.Cells workbook: Open loads a file from disk, and Sheets then lists its
 * worksheets.
 */
using System.Collections.Generic;
using Aspose.Cells;

namespace Ufida.T.EAP.Excel
{
    /// <summary>
    /// An Excel workbook opened through Aspose.Cells.
    /// </summary>
    public class AspExcel
    {
        private Workbook workbook;

        public void Open(string fileName)
        {
            workbook = new Workbook(fileName);
        }

        /// <summary>
        /// Valid only after Open has loaded a workbook.
        /// </summary>
        public IEnumerable<Worksheet> Sheets
        {
            get { return workbook.Worksheets; }
        }
    }
}
