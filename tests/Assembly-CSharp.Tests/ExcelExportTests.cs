/*
 * Runs the secondaries spreadsheet export into the game's data folder and reads the file back with
 * NPOI. It checks the header row and the Fighter row against the unit type data.
 */
using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace AssemblyCSharp.Tests
{
    [Collection("Game")]
    public class ExcelExportTests
    {
        public ExcelExportTests(GameFixture game)
        {
        }

        [Fact]
        public void SecondariesExportIsAReadableSheetOfTheUnitTypes()
        {
            string folder = Environment.CurrentDirectory;
            // The export writes Secondaries.xls to the current directory, so the directory is set
            // to the data folder and restored in the finally block even if the export throws.
            Environment.CurrentDirectory = GameFixture.DataFolder;
            try
            {
                DatabaseContent.ExportExcelSecondaries(true);
            }
            finally
            {
                Environment.CurrentDirectory = folder;
            }

            using (FileStream file = File.OpenRead(Path.Combine(GameFixture.DataFolder, "Secondaries.xls")))
            {
                ISheet sheet = new HSSFWorkbook(file).GetSheet("Secondaries");
                Assert.Equal("Type", sheet.GetRow(0).GetCell(0).StringCellValue);
                Assert.Equal("Cap", sheet.GetRow(0).GetCell(11).StringCellValue);
                IRow fighter = null;
                // Scans the data rows from 1, past the header, and stops at the first row typed
                // Fighter; if there is none, fighter stays null and the GetCell call below throws.
                for (int i = 1; i <= sheet.LastRowNum && fighter == null; i++)
                    if (sheet.GetRow(i).GetCell(0).StringCellValue == "Fighter")
                        fighter = sheet.GetRow(i);
                ForegroundUnitTypeImmutable immutable = DatabaseContent.UnitTypes[(int)ForegroundObjectType.Fighter].Immutable;
                Assert.Equal(immutable.TypeName, fighter.GetCell(1).StringCellValue);
                Assert.Equal(immutable.BaseShipCap.ToString(), fighter.GetCell(11).StringCellValue);
            }
        }
    }
}
