using System;
using System.IO;
using System.Linq;
using NPOI.XSSF.UserModel;
using ObvaTo.Data;
using ObvaTo.External;
using ObvaTo.External.AlritroExcel;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    public class ExternalImportTests
    {
        /// <summary>
        /// The Excel import (012, first generation) as the import form runs it: the connection made from its
        /// settings opens, finds the spreadsheet in the folder, reads its heading (system and serial number)
        /// and counts its archive rows.
        /// </summary>
        [Fact]
        public void AlritroExcelConnectionReadsSpreadsheetFolder()
        {
            var dir = Path.Combine(Path.GetTempPath(), "obvato-excel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var book = new XSSFWorkbook();
                var sheet = book.CreateSheet("Архив");
                sheet.CreateRow(4).CreateCell(1).SetCellValue(2);
                sheet.CreateRow(11).CreateCell(1).SetCellValue("123456");
                var header = sheet.CreateRow(16);
                var titles = new[] { "Дата", "T1, °C", "T2, °C", "V1, м3", "M1, т", "V2, м3", "M2, т", "dV, м3", "dM, т", "Q, Гкал", "ВНР, ч", "ВОС, ч", "Код ВОС" };
                for (int i = 0; i < titles.Length; i++)
                    header.CreateCell(i).SetCellValue(titles[i]);
                for (int r = 0; r < 3; r++)
                {
                    var row = sheet.CreateRow(17 + r);
                    row.CreateCell(0).SetCellValue("01.02.2024 " + r.ToString("00") + ":00");
                    for (int i = 1; i <= 11; i++)
                        row.CreateCell(i).SetCellValue(10 * r + i);
                }
                using (var fs = File.Create(Path.Combine(dir, "Узел 1.xlsx")))
                    book.Write(fs);

                var work = new ExternalWork { ConnectionSettings = new ExternalConnectionSettingsAlritroExcel { Path = dir } };
                work.ConnectionSource = ExternalConnectionHelper.CreateConnection(work.ConnectionSettings);
                work.ConnectionSource.Open(true);
                work.ExternalData = work.ConnectionSource.LoadDefines(work);
                work.ExternalData.Files.ForEach(it => it.IsSelected = true);
                work.ConnectionSource.LoadTables(work);

                var file = Assert.Single(work.ExternalData.Files);
                Assert.Equal(ErrorEnum.Ok, file.Error);
                Assert.Equal("Узел 1", file.Name);
                Assert.Equal("123456", file.SerialNumber);
                Assert.Equal(2, file.SystemNumber);
                Assert.Equal(3, file.TableStatistic.ExistRowCount);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
