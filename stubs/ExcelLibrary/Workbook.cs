// Stands in for ExcelLibrary's spreadsheet model (Workbook, Worksheet, CellCollection, Cell).
// Workbook.Save hands the sheets on to NPOI's HSSFWorkbook, which writes a real .xls file; a sheet
// wider or longer than .xls allows (256 columns, 65,536 rows) goes to NPOI's XSSFWorkbook instead,
// which writes the .xlsx format under the name given.
using System;
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace ExcelLibrary.SpreadSheet
{
    /// <summary>A set of worksheets saved together as one .xls file.</summary>
    public class Workbook
    {
        public List<Worksheet> Worksheets = new List<Worksheet>();

        /// <summary>
        /// Writes every worksheet, in order, with its cells as text, to the given file: as .xls, or as
        /// .xlsx when a sheet has a cell beyond the last column or row of .xls.
        /// </summary>
        public void Save(string file)
        {
            IWorkbook workbook = Worksheets.TrueForAll(w => w.Cells.FitsXls) ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            foreach (Worksheet worksheet in Worksheets)
            {
                ISheet sheet = workbook.CreateSheet(worksheet.Name);
                foreach (KeyValuePair<int, SortedDictionary<int, Cell>> row in worksheet.Cells.Rows)
                {
                    IRow sheetRow = sheet.CreateRow(row.Key);
                    foreach (KeyValuePair<int, Cell> cell in row.Value)
                        sheetRow.CreateCell(cell.Key).SetCellValue(cell.Value.StringValue);
                }
            }
            using (FileStream stream = new FileStream(file, FileMode.Create, FileAccess.Write))
                workbook.Write(stream);
        }
    }

    public class Worksheet
    {
        internal string Name;
        public CellCollection Cells = new CellCollection();

        public Worksheet(string name)
        {
            Name = name;
        }
    }

    /// <summary>The cells of a worksheet by zero-based row and column.</summary>
    public class CellCollection
    {
        internal SortedDictionary<int, SortedDictionary<int, Cell>> Rows = new SortedDictionary<int, SortedDictionary<int, Cell>>();
        private int lastRow, lastColumn;

        /// <summary>Whether every cell lies within the columns and rows an .xls sheet can hold.</summary>
        internal bool FitsXls
        {
            get { return lastRow <= SpreadsheetVersion.EXCEL97.LastRowIndex && lastColumn <= SpreadsheetVersion.EXCEL97.LastColumnIndex; }
        }

        public Cell this[int row, int column]
        {
            set
            {
                SortedDictionary<int, Cell> cells;
                if (!Rows.TryGetValue(row, out cells))
                {
                    cells = new SortedDictionary<int, Cell>();
                    Rows[row] = cells;
                }
                cells[column] = value;
                lastRow = Math.Max(lastRow, row);
                lastColumn = Math.Max(lastColumn, column);
            }
        }
    }

    public class Cell
    {
        internal string StringValue;

        public Cell(string value)
        {
            StringValue = value;
        }
    }
}
