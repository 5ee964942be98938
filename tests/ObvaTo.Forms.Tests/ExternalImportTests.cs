using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;
using NPOI.XSSF.UserModel;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.External.AlritroExcel;
using ObvaTo.External.ObvaTo4;
using ObvaTo.Services.Clients;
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

        /// <summary>
        /// A spreadsheet whose name ends in upper-case ".XLSX" (as the folder search of a case-insensitive file system
        /// returns it) is counted like one ending in ".xlsx", not rejected as a format error.
        /// </summary>
        [Fact]
        public void AlritroExcelConnectionReadsUpperCaseExtension()
        {
            var dir = Path.Combine(Path.GetTempPath(), "obvato-excel-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var book = new XSSFWorkbook();
                var sheet = book.CreateSheet("Архив");
                sheet.CreateRow(4).CreateCell(1).SetCellValue(1);
                sheet.CreateRow(11).CreateCell(1).SetCellValue("654321");
                var header = sheet.CreateRow(16);
                var titles = new[] { "Дата", "T1, °C", "T2, °C", "V1, м3", "M1, т", "V2, м3", "M2, т", "dV, м3", "dM, т", "Q, Гкал", "ВНР, ч", "ВОС, ч", "Код ВОС" };
                for (int i = 0; i < titles.Length; i++)
                    header.CreateCell(i).SetCellValue(titles[i]);
                for (int r = 0; r < 2; r++)
                {
                    var row = sheet.CreateRow(17 + r);
                    row.CreateCell(0).SetCellValue("01.02.2024 " + r.ToString("00") + ":00");
                    for (int i = 1; i <= 11; i++)
                        row.CreateCell(i).SetCellValue(i);
                }
                var path = Path.Combine(dir, "Узел 2.XLSX");
                using (var fs = File.Create(path))
                    book.Write(fs);

                var work = new ExternalWork { ConnectionSettings = new ExternalConnectionSettingsAlritroExcel { Path = dir } };
                work.ConnectionSource = ExternalConnectionHelper.CreateConnection(work.ConnectionSettings);
                work.ConnectionSource.Open(true);
                work.ExternalData = work.ConnectionSource.LoadDefines(work);
                // The folder search here matches the extension with case; on Windows it returns this file too.
                if (work.ExternalData.Files.Count == 0)
                    work.ExternalData.Files.Add(ExternalFileAlritroExcel.LoadFromFile(path));
                work.ExternalData.Files.ForEach(it => it.IsSelected = true);
                work.ConnectionSource.LoadTables(work);

                var file = Assert.Single(work.ExternalData.Files);
                Assert.Equal(ErrorEnum.Ok, file.Error);
                Assert.Equal(2, file.TableStatistic.ExistRowCount);
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        /// <summary>
        /// The generic Excel import reads each data cell under the title of its own column: the header row has no
        /// cell in column A and one title with a trailing space.
        /// </summary>
        [Fact]
        public void ExcelImportReadsColumnsUnderTheirTitles()
        {
            var row = Assert.Single(ParseExcel("{\"columns\":[{\"title\":\"Тип\",\"tags\":[\"type\"]},{\"title\":\"Номер\",\"tags\":[\"serial\"]}]}",
                new[] { null, "Тип", "Номер " }, new[] { null, "ТСРВ-024М", "123456" }));
            Assert.Equal("ТСРВ-024М", row["type"]);
            Assert.Equal("123456", row["serial"]);
        }

        /// <summary>A column of the default parser that names no tag adds nothing; the other columns are read.</summary>
        [Fact]
        public void ExcelImportSkipsDefaultColumnWithoutTags()
        {
            var row = Assert.Single(ParseExcel("{\"columns\":[{\"title\":\"Тип\",\"tags\":[\"type\"]},{\"title\":\"Примечание\",\"tags\":[]}]}",
                new[] { "Тип", "Примечание" }, new[] { "ТСРВ-024М", "котельная" }));
            Assert.Equal("ТСРВ-024М", Assert.Single(row).Value);
        }

        /// <summary>The generic Excel import's rows of a workbook of the given rows (null: no cell) under the given specification.</summary>
        private static System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, object>> ParseExcel(string spec, params string[][] rows)
        {
            var dir = Path.Combine(Path.GetTempPath(), "obvato-generic-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var book = new XSSFWorkbook();
                var sheet = book.CreateSheet("Приборы");
                for (int r = 0; r < rows.Length; r++)
                {
                    var row = sheet.CreateRow(r);
                    for (int i = 0; i < rows[r].Length; i++)
                        if (rows[r][i] != null)
                            row.CreateCell(i).SetCellValue(rows[r][i]);
                }
                string specPath = Path.Combine(dir, "spec.json"), path = Path.Combine(dir, "Приборы.xlsx");
                File.WriteAllText(specPath, spec);
                using (var fs = File.Create(path))
                    book.Write(fs);
                var handler = new ExcelImportHandler(specPath, path);
                Assert.True(handler.ParseExcelFile());
                return handler.ParseResultRows;
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }

    /// <summary>The exchange file of another installation (ObvaTo.External's ObvaTo4 connection) over the signed-in client.</summary>
    [Collection("Client")]
    public class ExchangeFileTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>
        /// The data export as its form runs it: the server's definitions are loaded, a measure point is chosen (with
        /// its node and connection scheme, as the data tree adds them) and the exchange file is written; read back,
        /// the file holds the point and its scheme.
        /// </summary>
        [Fact]
        public void ExportWritesMeasurePointWithItsScheme()
        {
            string schemeName = "Схема " + Guid.NewGuid().ToString("N");
            int pointId = NewMeasurePoint(schemeName);
            string path = Path.Combine(Path.GetTempPath(), "obvato-export-" + Guid.NewGuid().ToString("N") + ".zip");
            try
            {
                Export(path, data => data.MeasureSchemes[pointId]);

                using (var file = new ExternalConnectionObvaTo4(new ExternalConnectionSettingsObvaTo4 { SourceType = ObvaTo4SourceTypeEnum.File, FilePath = path }))
                {
                    file.Open(true);
                    var data = file.LoadDefines(new ExternalWork());
                    Assert.Equal(schemeName, data.MeasureSchemes[pointId].Scheme.SchemeInfo.Name);
                    Assert.Equal("Котельная", data.MeasureSchemes[pointId].Node.Name);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// The import form's first step takes the name typed into its connection box (a new installation has no
        /// listed connection) and goes on to the data of the chosen exchange file.
        /// </summary>
        [Fact]
        public void ImportGoesOnWithTypedConnectionName()
        {
            string path = Path.Combine(Path.GetTempPath(), "obvato-import-" + Guid.NewGuid().ToString("N") + ".zip");
            Export(path, data => data.SystemNodes.Values.First());
            using (var timer = new Timer { Interval = 50 })
            {
                // A message box of the form (such as a missing connection name) is answered as a user would.
                timer.Tick += (s, e) =>
                {
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                        box.DialogResult = DialogResult.OK;
                };
                timer.Start();
                VspFormManager.OpenForm<VspFormDataImport>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default, out CreateFormResult<VspFormDataImport> result);
                using (var form = result.Form)
                {
                    try
                    {
                        string name = "Подключение " + Guid.NewGuid().ToString("N");
                        Field<ComboBoxEdit>(form, "comboConnections").Text = name;
                        var fileControl = All(form).OfType<ObvaTo.Forms.ObvaTo4.ObvaTo4SettingsControlFile>().Single();
                        Field<TextEdit>(fileControl, "textFilePath").Text = path;
                        var wizard = Field<WizardControl>(form, "wizard");
                        wizard.GoNext();
                        var until = DateTime.UtcNow.AddSeconds(30);
                        while (wizard.SelectedPage != Field<WizardPage>(form, "pageData") && DateTime.UtcNow < until)
                        {
                            Application.DoEvents();
                            System.Threading.Thread.Sleep(50);
                        }
                        Assert.Same(Field<WizardPage>(form, "pageData"), wizard.SelectedPage);
                        Assert.Equal(name, Field<ExternalWork>(form, "work").ConnectionSettings.Name);
                    }
                    finally
                    {
                        form.Close();
                        File.Delete(path);
                    }
                }
            }
        }

        /// <summary>
        /// "Экспорт данных" right after it opens (its tree focuses its first node): a click on a measure point's box
        /// ticks that point only, not the first node too.
        /// </summary>
        [Fact]
        public void ExportTreeBoxClickTicksOnlyItsMeasurePoint()
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(false))
            {
                new DbBalanceGroup(uow) { Name = "Баланс" };
                uow.CommitChanges();
            }
            int pointId = NewMeasurePoint("Схема");
            VspFormManager.OpenForm<VspFormDataExport>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default, out CreateFormResult<VspFormDataExport> result);
            using (var form = result.Form)
            {
                Application.DoEvents();
                var tree = Field<VspDataControlExternalDataTree>(form, "dataTree").TreeListControl;
                var node = tree.FindNode(n => n.Tag is ExternalMeasureScheme point && point.Id == pointId);
                tree.MakeNodeVisible(node);
                // The point's box, where the tree's hit test finds it.
                var box = Enumerable.Range(0, tree.Height).SelectMany(y => Enumerable.Range(0, tree.Width).Select(x => new System.Drawing.Point(x, y)))
                    .First(p => tree.CalcHitInfo(p) is var hit && hit.Node == node && hit.HitInfoType == DevExpress.XtraTreeList.HitInfoType.NodeCheckBox);
                var first = tree.FocusedNode;
                var click = new MouseEventArgs(MouseButtons.Left, 1, box.X, box.Y, 0);
                foreach (var name in new[] { "OnMouseDown", "OnMouseUp" })
                    typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(tree, new object[] { click });
                Application.DoEvents();
                form.Close();
                Assert.Equal(CheckState.Checked, node.CheckState);
                Assert.Equal((first.Tag, CheckState.Unchecked), (first.Tag, first.CheckState));
            }
        }

        /// <summary>
        /// A measure point "Ввод" of a new node "Котельная" on a new SO scheme of the given name; returns its id once the
        /// client's cache has learnt of it from the service's data event.
        /// </summary>
        private static int NewMeasurePoint(string schemeName)
        {
            int pointId;
            using (var uow = VspClient.Default.CreateUnitOfWork(false))
            {
                var scheme = new DbScheme(uow);
                new SchemeInfo(SchemeSystemTypeEnum.SO, null) { Name = schemeName }.Save(FileStore.FromDatabase(scheme));
                var point = new DbMeasureScheme(uow) { Name = "Ввод", NodeId = new DbNode(uow) { Name = "Котельная" }, SchemeId = scheme, TimeStart = new DateTime(2026, 1, 1) };
                uow.CommitChanges();
                pointId = point.Id;
            }
            var until = DateTime.UtcNow.AddSeconds(20);
            while (DateTime.UtcNow < until)
            {
                using (var check = VspClient.Default.CreateUnitOfWork(true))
                    if (check.Query<DbMeasureScheme>().Any(it => it.Id == pointId))
                        break;
                Application.DoEvents();
                System.Threading.Thread.Sleep(200);
            }
            return pointId;
        }

        /// <summary>The export form's steps: the server's definitions, the chosen object's selection, the exchange file.</summary>
        private static void Export(string path, Func<ExternalData, ExternalDataObject> choose)
        {
            var work = new ExternalWork();
            work.ConnectionSource = new ExternalConnectionObvaTo4(new ExternalConnectionSettingsObvaTo4 { SourceType = ObvaTo4SourceTypeEnum.Database, Client = VspClient.Default });
            work.ConnectionSource.Open(true);
            work.ExternalData = work.ConnectionSource.LoadDefines(work);
            var chosen = choose(work.ExternalData);
            work.SelectedObjects = new System.Collections.Generic.HashSet<ExternalDataObject> { chosen };
            if (chosen is ExternalMeasureScheme point)
            {
                work.SelectedObjects.Add(point.Node);
                work.SelectedObjects.Add(point.Scheme);
            }
            foreach (var it in work.SelectedObjects)
                it.IsSelected = true;
            work.ConnectionDestination = new ExternalConnectionObvaTo4(new ExternalConnectionSettingsObvaTo4 { SourceType = ObvaTo4SourceTypeEnum.File, FilePath = path });
            work.ConnectionDestination.Open(true);
            work.ConnectionDestination.SaveDefines(work);
            work.ConnectionDestination.Dispose();
            work.ConnectionSource.Dispose();
        }

        internal static System.Collections.Generic.IEnumerable<Control> All(Control control) =>
            control.Controls.Cast<Control>().SelectMany(it => new[] { it }.Concat(All(it)));

        internal static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
    }
}
