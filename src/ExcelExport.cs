using System.Collections.Generic;
using System.IO;

#if MAC_PUNK
using ExcelLibrary;

#else
using ExcelLibrary.BinaryFileFormat;

using ExcelLibrary.BinaryDrawingFormat;
using ExcelLibrary.CompoundDocumentFormat;

using ExcelLibrary.SpreadSheet;
#endif

public class ExcelDataTable
{
    public string TableName;
    public List<ExcelDataRow> Rows = new List<ExcelDataRow>();

    public ExcelDataRow AddRow()
    {
        ExcelDataRow result = new ExcelDataRow();
        this.Rows.Add(result);
        return result;
    }
}

public class ExcelDataRow
{
    public List<ExcelDataCell> Cells = new List<ExcelDataCell>();

    public ExcelDataCell AddCell(string Text, string Style)
    {
        ExcelDataCell result = new ExcelDataCell(Text, Style);
        this.Cells.Add(result);
        return result;
    }
}

public class ExcelDataCell
{
    public string Text, Style;

    public ExcelDataCell(string Text, string Style)
    {
        this.Text = Text;
        this.Style = Style;
    }
}

public class ExcelExport
{
    public static void ExportExcel(string FileName, ExcelDataTable Table)
    {
        if (Table.Rows.Count == 0)
            return;
        if (File.Exists(FileName))
            File.Delete(FileName);
        Workbook workbook = new Workbook();
        Worksheet worksheet = new Worksheet(Table.TableName);
        ushort Row = 0;
        ushort Column = 0;
        foreach (ExcelDataRow row in Table.Rows)
        {
            Column = 0;
            foreach (ExcelDataCell cell in row.Cells)
            {
                worksheet.Cells[(int)Row, (int)Column] = new Cell(cell.Text);
                ++Column;
            }
            ++Row;
        }
        workbook.Worksheets.Add(worksheet);
        workbook.Save(FileName);
    }
}
