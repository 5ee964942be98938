using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.SymbolSchema;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>
    /// Symbol schemes of a device model: made in the editor, stored in the database, opened in the viewer over
    /// the signed-in client.
    /// </summary>
    [Collection("Client")]
    public class SymbolSchemeTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>
        /// A label and a value of a current parameter placed with the editor's buttons and saved: the viewer opened
        /// for a device of the model shows both, the value bound to its parameter and device and laid out over its
        /// element.
        /// </summary>
        [Fact]
        public void SchemeSavedByEditorOpensInViewerWithItems()
        {
            var (equipId, paramId) = SeedDevice();
            WithMainForm(main =>
            {
                var editor = OpenScheme<VspFormSymbolSchemeEditor>(main, SetTypeEnum.EquipTypeCode, Equip(equipId).EquipTypeId);
                Click(editor.ButAddLabel1);
                ((TreeView)Field(editor, "treeParams")).SelectedNode = FindParamNode(editor, paramId);
                Click(editor.ButAddValue1);
                Assert.True(editor.SaveSymbolScheme(false));
                int schemeId = editor.SymbolSchemeId;
                editor.Close();

                var viewer = OpenScheme<VspFormSymbolSchemeViewer>(main, Scheme(schemeId), Equip(equipId));
                var items = viewer.VspSymbolScheme.ItemsSchema;
                Assert.Contains(items, it => it.GetType() == typeof(SchemaItemLabel) && ((SchemaItemLabel)it).ElemTextBox.Text == "Надпись");
                var value = Assert.Single(items.OfType<SchemaItemLabelValue>());
                Assert.Equal(paramId, value.IDParam);
                Assert.Equal(equipId, value.EquipIdAsoi);
                Assert.Equal(new System.Drawing.Rectangle(System.Drawing.Point.Empty, value.ClientSize), value.ElemTextBox.Bounds);
                viewer.Close();
            });
        }

        /// <summary>
        /// A reading of the bound parameter answered by the transport service is shown by the value element.
        /// </summary>
        [Fact]
        public void ValueItemShowsValueDeliveredToIt()
        {
            var (equipId, paramId) = SeedDevice();
            WithMainForm(main =>
            {
                var viewer = OpenValueScheme(main, equipId, paramId);
                var response = new TsResponseContent();
                response.Responses.Add(new RequestDef { EquipId = equipId, ParamId = paramId, Result = ErrorEnum.Ok, Value = "\t12.5\f" });
                typeof(VspFormSymbolSchemeViewer).GetMethod("tsHelper_OnAnalysisResponse", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(viewer, new object[] { null, new TsHelperResponseEventArgs(new TsHelperTask(), response) });
                var value = viewer.VspSymbolScheme.ItemsSchema.OfType<SchemaItemLabelValue>().Single();
                Assert.Contains("12.5", value.ElemTextBox.Text);
                viewer.Close();
            });
        }

        /// <summary>
        /// Archive values of a scheme that sums its devices reach the element whose parameter they are named by, also
        /// when another archive field comes first.
        /// </summary>
        [Fact]
        public void SummedArchiveValueReachesItsElement()
        {
            var (equipId, paramId) = SeedDevice();
            WithMainForm(main =>
            {
                var viewer = OpenValueScheme(main, equipId, paramId);
                var value = viewer.VspSymbolScheme.ItemsSchema.OfType<SchemaItemLabelValue>().Single();
                viewer.VspSymbolScheme.SymbolSchema.SumValue = true;
                var units = new System.Collections.Generic.List<StructLabelArchUnits>
                {
                    new StructLabelArchUnits { idParam = paramId + 1, nameParam = "Давление", Error = ArchErrorEnum.NoError },
                    new StructLabelArchUnits { idParam = paramId, nameParam = value.NameParam, Error = ArchErrorEnum.NoError },
                };
                var record = new StructLabelArchValue { dtTm = DateTime.Today };
                record.ValueArch.AddRange(new[] { "3", "42.5" });
                viewer.GetPrmListArch(true, equipId, -1, viewer.VspSymbolScheme.ItemsSchema,
                    new System.Collections.Generic.List<StructLabelArchValue> { record }, units, ArchErrorEnum.NoError, null);
                Assert.Contains("42.5", value.ElemTextBox.Text);
                viewer.Close();
            });
        }

        /// <summary>
        /// A value's sound (the bytes of a WAV file) recorded for undo with an edit of the value comes back whole when
        /// the edit is undone.
        /// </summary>
        [Fact]
        public void ValueSoundComesBackWholeOnUndo()
        {
            var (equipId, paramId) = SeedDevice();
            WithMainForm(main =>
            {
                var editor = OpenScheme<VspFormSymbolSchemeEditor>(main, SetTypeEnum.EquipTypeCode, Equip(equipId).EquipTypeId);
                var scheme = editor.VspSymbolScheme;
                var value = (SchemaItemLabelValue)scheme.AddParamLabel(new System.Drawing.Point(10, 60), (PAMelvizaParamItem)FindParamNode(editor, paramId).Tag, null);
                byte[] sound = { 0x52, 0x49, 0x46, 0x46, 0x24, 0x08, 0x00, 0x00, 0x57, 0x41, 0x56, 0x45, 0x80, 0xFF, 0xC3, 0x7F };
                value.ImageSoundGD = sound;
                scheme.AddUndoRedoUzelSchemaEditorList(0, new SchemaItem[] { value });
                scheme.Undo();
                Assert.Equal(sound, scheme.ItemsSchema.OfType<SchemaItemLabelValue>().Single(it => it.IDItem == value.IDItem).ImageSoundGD);
                Assert.True(editor.SaveSymbolScheme(false));
                editor.Close();
            });
        }

        /// <summary>
        /// A scheme file longer than one read block, written in the encoding the scheme writes its files in, reads back
        /// as the text it holds.
        /// </summary>
        [Fact]
        public void SchemeFileReadsBackWhole()
        {
            string text = "<VspSymbolScheme>" + new string('Ж', 1500) + "</VspSymbolScheme>";
            string file = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllBytes(file, System.Text.Encoding.Default.GetBytes(text));
                using (var scheme = new VspSymbolScheme())
                    Assert.Equal(text, scheme.LoadXmlStringFromFile(file));
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        /// <summary>
        /// The viewer maximized in the client comes to rest maximized, and the client's message loop goes on to its
        /// end (a viewer that does not come to rest is put back to normal every 30 s, which fails the test).
        /// </summary>
        [Fact]
        public void ViewerMaximizedComesToRest()
        {
            var (equipId, paramId) = SeedDevice();
            WithMainForm(main =>
            {
                Action restore = () => { foreach (var form in main.MdiChildren.OfType<VspFormSymbolSchemeViewer>()) form.WindowState = FormWindowState.Normal; };
                using (new System.Threading.Timer(_ => main.BeginInvoke(restore), null, 30000, 30000))
                {
                    var viewer = OpenValueScheme(main, equipId, paramId);
                    int resizes = 0;
                    var state = FormWindowState.Normal;
                    var steps = new System.Collections.Generic.Queue<Action>(new Action[]
                    {
                        () => viewer.WindowState = FormWindowState.Maximized,
                        () => viewer.Resize += (s, e) => resizes++,
                        () => { state = viewer.WindowState; main.Close(); },
                    });
                    using (var timer = new Timer { Interval = 1000 })
                    {
                        timer.Tick += (s, e) => steps.Dequeue()();
                        timer.Start();
                        Application.Run(main);
                    }
                    Assert.Equal(FormWindowState.Maximized, state);
                    Assert.Equal(0, resizes);
                }
            });
        }

        /// <summary>
        /// The viewer reads its device by itself; a reading the transport service cannot serve ends, and the end is
        /// written to the scheme's log under the device's name.
        /// </summary>
        [Fact]
        public void ReadingThatCannotBeServedEndsInTheSchemeLog()
        {
            var (equipId, paramId) = SeedDevice();
            WithMainForm(main =>
            {
                var viewer = OpenValueScheme(main, equipId, paramId);
                string name = Equip(equipId).Name;
                var until = DateTime.UtcNow.AddSeconds(30);
                while (DateTime.UtcNow < until && !viewer.VspSymbolScheme.LogMessages.Any(it => it.Contains(name)))
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(100);
                }
                Assert.Contains(viewer.VspSymbolScheme.LogMessages, it => it.Contains(name));
                viewer.Close();
            });
        }

        /// <summary>
        /// "Добавить" in a device's symbol schemes, "На модель" in the wizard: the editor binds the scheme to
        /// the device's model and to the device, and can run it.
        /// </summary>
        [Fact]
        public void SchemeAddedOnADeviceIsBoundToIt()
        {
            var (equipId, _) = SeedDevice();
            WithMainForm(main =>
            {
                var grid = OpenScheme<VspFormEquipSymbolSchemes>(main, Equip(equipId)).Controls.OfType<Controls.SymbolSchemes.VspDataControlSymbolSchemesGrid>().Single();
                using (var timer = new Timer { Interval = 50 })
                {
                    timer.Tick += (s, e) =>
                    {
                        foreach (var f in Application.OpenForms.OfType<VspFormSymbolSchemeWizard>().ToList())
                        {
                            ((DevExpress.XtraEditors.CheckEdit)f.Controls.Find("checkEquipType", true).Single()).Checked = true;
                            f.Controls.Find("wizard", true).SelectMany(w => w.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>())).FirstOrDefault(b => b.Visible && b.Text == "Готово")?.PerformClick();
                        }
                    };
                    timer.Start();
                    Click((DevExpress.XtraBars.BarItem)typeof(VspDataControlGridBase).GetProperty("BarItemNew", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(grid));
                }
                var editor = main.MdiChildren.OfType<VspFormSymbolSchemeEditor>().Single();
                Assert.True(editor.ButRun1.Enabled);
                Assert.True(editor.SaveSymbolScheme(false));
                using (var uow = VspClient.Default.CreateUnitOfWork(true))
                {
                    var scheme = uow.GetObjectByKey<DbSymbolScheme>(editor.SymbolSchemeId);
                    Assert.Equal(uow.GetObjectByKey<DbEquip>(equipId).EquipTypeId, scheme.EquipTypeId);
                    Assert.Equal(equipId, uow.Query<DbSymbolSchemeEquip>().Single(it => it.SymbolSchemeId == scheme).EquipId.Id);
                }
                editor.Close();
            });
        }

        /// <summary>
        /// A scheme on a group of devices, chosen among a device's schemes, opens in a viewer for that device.
        /// </summary>
        [Fact]
        public void GroupSchemeOpensInViewerForItsDevice()
        {
            var (equipId, _) = SeedDevice();
            WithMainForm(main =>
            {
                var editor = OpenScheme<VspFormSymbolSchemeEditor>(main, SetTypeEnum.EquipGroup, Equip(equipId));
                Assert.True(editor.SaveSymbolScheme(false));
                int schemeId = editor.SymbolSchemeId;
                editor.Close();
                using (var uow = VspClient.Default.CreateUnitOfWork(true))
                    SymbolSchemeHelper.OpenVspSymbolSchemeViewer(uow, new DataForOpenVspSymbolSchemeViewer { item = uow.GetObjectByKey<DbSymbolScheme>(schemeId), itemsEquip = new[] { uow.GetObjectByKey<DbEquip>(equipId) } }, main);
                Application.DoEvents();
                var viewer = Application.OpenForms.OfType<VspFormSymbolSchemeViewer>().Single();
                Assert.Equal(Equip(equipId).FullName + ". " + Scheme(schemeId).Name, viewer.Text);
                viewer.Close();
            });
        }

        /// <summary>
        /// The archive parameters a scheme of a device model offers are the archive fields of that model, found by its
        /// code (its row id in the catalogue differs from the code).
        /// </summary>
        [Fact]
        public void ArchiveFieldsOfAModelAreItsOwn()
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var type = uow.Query<DbEquipType>().ToArray().First(t => t.Id != t.Code && EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)t.Code)?.FindArchiveTable(ArchiveTypeEnum.Archive) != null);
                var table = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)type.Code).FindArchiveTable(ArchiveTypeEnum.Archive);
                var groups = SymbolSchemeHelper.GetEquipTypeSchemes(uow, "", TypeParameterViewSymbolSchemeEnum.Param, type).Single().Itemlist;
                Assert.Equal(table.Fields.Select(f => f.Name).OrderBy(n => n),
                    groups.Single(g => g.Name == VspCommonHelper.GetDescription(ArchiveTypeEnum.Archive)).Params.Select(p => p.ParamName).OrderBy(n => n));
            }
        }

        private static (int equipId, int paramId) SeedDevice()
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(false))
            {
                var node = uow.Query<DbSystemNode>().First();
                var equipType = uow.Query<DbEquipType>().FirstOrDefault(it => it.Code == (int)EquipTypeCodeEnum.APS79)
                    ?? new DbEquipType(uow) { Name = "АПС-79", Guid = Guid.NewGuid().ToString("D"), Code = (int)EquipTypeCodeEnum.APS79 };
                int paramId = 1000000 + Environment.TickCount % 1000000;
                new DbEquipTypeParam(uow) { Id = paramId, EquipTypeId = equipType, Name = "Температура" };
                var group = new DbGroupConnection(uow) { Name = "Группа", SystemNodeId = node, Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equip = new DbEquip(uow) { Name = "Прибор", SerialNumber = Guid.NewGuid().ToString("N").Substring(0, 8), EquipTypeId = equipType, GroupConnectionId = group };
                uow.CommitChanges();
                // The client's cache of the catalogue learns of the new parameter from the service's data event.
                var until = DateTime.UtcNow.AddSeconds(20);
                while (DateTime.UtcNow < until)
                {
                    using (var check = VspClient.Default.CreateUnitOfWork(true))
                        if (check.Query<DbEquipTypeParam>().Any(it => it.Id == paramId) && check.Query<DbEquipType>().Any(it => it.Code == (int)EquipTypeCodeEnum.APS79))
                            break;
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(200);
                }
                return (equip.Id, paramId);
            }
        }

        /// <summary>
        /// A scheme of one value of the parameter, saved by the editor and opened in the viewer for the device.
        /// </summary>
        private static VspFormSymbolSchemeViewer OpenValueScheme(Form main, int equipId, int paramId)
        {
            var editor = OpenScheme<VspFormSymbolSchemeEditor>(main, SetTypeEnum.EquipTypeCode, Equip(equipId).EquipTypeId);
            editor.VspSymbolScheme.AddParamLabel(new System.Drawing.Point(10, 60), (PAMelvizaParamItem)FindParamNode(editor, paramId).Tag, null);
            Assert.True(editor.SaveSymbolScheme(false));
            int schemeId = editor.SymbolSchemeId;
            editor.Close();
            return OpenScheme<VspFormSymbolSchemeViewer>(main, Scheme(schemeId), Equip(equipId));
        }

        private static object Field(VspFormSymbolSchemeEditor editor, string name)
        {
            return typeof(VspFormSymbolSchemeEditor).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
        }

        private static void Click(DevExpress.XtraBars.BarItem button)
        {
            button.PerformClick();
            Application.DoEvents();
        }

        private static TreeNode FindParamNode(VspFormSymbolSchemeEditor editor, int paramId)
        {
            var tree = (TreeView)Field(editor, "treeParams");
            return tree.Nodes.Cast<TreeNode>().SelectMany(it => it.Nodes.Cast<TreeNode>()).Single(it => (it.Tag as PAMelvizaParamItem)?.ParamID == paramId);
        }

        private static DbEquip Equip(int id)
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
                return uow.GetObjectByKey<DbEquip>(id);
        }

        private static DbSymbolScheme Scheme(int id)
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
                return uow.GetObjectByKey<DbSymbolScheme>(id);
        }

        private static T OpenScheme<T>(Form main, params object[] objects) where T : Form, new()
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            VspFormManager.OpenForm<T>(main, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, out CreateFormResult<T> result, objects);
            VspFormManager.CatchError -= handler;
            Application.DoEvents();
            Assert.Null(error);
            Assert.NotNull(result?.Form);
            return result.Form;
        }

        private static void WithMainForm(Action<Form> test)
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            using (var main = new XtraForm { IsMdiContainer = true })
            {
                main.Show();
                VspFormManager.MainForm = main;
                try
                {
                    test(main);
                    Assert.Null(error);
                }
                finally
                {
                    VspFormManager.CatchError -= handler;
                    VspFormManager.MainForm = null;
                }
            }
        }
    }
}
