// Stands in for ExcelLibrary's spreadsheet model (Workbook, Worksheet, CellCollection, Cell).
// Workbook.Save hands the sheets on to NPOI's HSSFWorkbook, which writes a real .xls file.
using System.Collections.Generic;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace ExcelLibrary.SpreadSheet
{
    /// <summary>A set of worksheets saved together as one .xls file.</summary>
    public class Workbook
    {
        public List<Worksheet> Worksheets = new List<Worksheet>();

        /// <summary>Writes every worksheet, in order, with its cells as text, to the given file.</summary>
        public void Save(string file)
        {
            HSSFWorkbook workbook = new HSSFWorkbook();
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
