/*
 * Tests that open a device's screens and dialogs over the signed-in client, and check what they
 * show and what they save. Each MDI test shows a throwaway XtraForm as an MDI container and sets
 * it as VspFormManager.MainForm, so the screens open inside it; it resets MainForm to null when
 * done. Test data is made in a unit of work and committed first, and the results are read back
 * through fresh units of work. Private fields, properties and event handlers are reached by
 * reflection through Field, Drop and direct GetMethod calls. Modal dialogs are driven from
 * WinForms timers that tick inside their message loops.
 */
using System;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraReports.UI;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>Screens of a device, opened over the signed-in client as windows of the main form, as the object tree opens them.</summary>
    [Collection("Client")]
    public class MainScreensTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>
        /// The device's sets and its sets' archive open, and open again after closing: closing keeps the layout of
        /// the window's bounds in the user's window configuration, and the next opening puts them back (its size).
        /// </summary>
        [Theory]
        [InlineData(typeof(VspFormEquipSets))]
        [InlineData(typeof(VspFormSetArchive))]
        public void DeviceSetScreenOpensAgainWithItsLayout(Type screen)
        {
            // This runs before any screen opens, so that the user's folder exists when the window
            // configuration is written on closing.
            VspFormCommonHelper.CreateUserPathIfDontExist();
            int equipId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // The ТСРВ-043 type is reused if the database has one; only when the query finds
                // none does the ?? branch create it as a system type with a fresh Guid.
                var equipType = uow.Query<DbEquipType>().FirstOrDefault(t => t.Code == (int)EquipTypeCodeEnum.TSRV_043)
                    ?? new DbEquipType(uow) { Code = (int)EquipTypeCodeEnum.TSRV_043, Name = "ТСРВ-043", Guid = Guid.NewGuid().ToString("D"), IsSystem = true };
                // First() needs at least one system node in the database, and it throws if there
                // is none. The group is a single-device RS-232 connection, enough for a device to
                // hang on.
                var group = new DbGroupConnection(uow) { Name = "ТСРВ-043", SystemNodeId = uow.Query<DbSystemNode>().First(), IsAlone = true, Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equip = new DbEquip(uow) { Name = "ТСРВ-043", SerialNumber = "1", EquipTypeId = equipType, GroupConnectionId = group };
                // The device's Id is read only after CommitChanges has saved the new objects.
                uow.CommitChanges();
                equipId = equip.Id;
            }

            // The screen type is known only at run time, so Open<T> is closed over it by
            // reflection. Open's constraint requires a Form with a public parameterless
            // constructor, and MakeGenericMethod throws ArgumentException for a type that fails
            // it.
            var open = typeof(MainScreensTests).GetMethod(nameof(Open), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).MakeGenericMethod(screen);
            using (var main = new XtraForm { IsMdiContainer = true })
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                main.Show();
                // OpenForm with VspFormShowTypeEnum.Mdi places the screen inside this form, which
                // is why it is shown and set here before any screen is opened.
                VspFormManager.MainForm = main;
                try
                {
                    // The device is loaded again in this unit of work, because the object made
                    // above belongs to one that is already disposed.
                    var equip = uow.GetObjectByKey<DbEquip>(equipId);
                    var size = System.Drawing.Size.Empty;
                    // The first pass changes the size and the second checks it, so the test fails
                    // if closing does not store the layout or opening does not restore it. For
                    // example, a window of 800×600 is set to 837×623, and the second opening must
                    // come up at 837×623.
                    for (int i = 0; i < 2; i++)
                    {
                        // The inner array becomes Open's params args, so the device is the single
                        // argument the screen is opened with.
                        var form = (Form)open.Invoke(null, new object[] { main, new object[] { equip } });
                        if (i == 0)
                            form.Size = size = new System.Drawing.Size(form.Width + 37, form.Height + 23);
                        else
                            Assert.Equal(size, form.Size);
                        // Closing the first window is the step that stores its bounds; the second
                        // window must then read them back.
                        form.Close();
                    }
                }
                finally
                {
                    // MainForm is cleared in finally, so no later test opens screens into this
                    // form after it is disposed.
                    VspFormManager.MainForm = null;
                }
            }
        }

        /// <summary>
        /// The report parameters screen opened for a device (its "Сформировать отчет" menu) checks and makes the report
        /// for that device: the object it was opened on is the one it takes.
        /// </summary>
        [Fact]
        public void DeviceReportParametersTakeTheDevice()
        {
            using (var main = new XtraForm { IsMdiContainer = true })
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // Single needs exactly one ТСРВ-024М type in the database. Unlike the ТСРВ-043
                // tests, this one creates no type when it is missing.
                var equipType = uow.Query<DbEquipType>().Single(t => t.Code == (int)EquipTypeCodeEnum.TSRV_024M);
                var group = new DbGroupConnection(uow) { Name = "ТСРВ-024М", SystemNodeId = uow.Query<DbSystemNode>().First(), IsAlone = true, Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equip = new DbEquip(uow) { Name = "ТСРВ-024М", SerialNumber = "1", EquipTypeId = equipType, GroupConnectionId = group };
                uow.CommitChanges();
                main.Show();
                VspFormManager.MainForm = main;
                // The screen is opened with the report object and the report type as its two
                // arguments, as the device's report menu passes them.
                var reportObject = ReportObject.FromDb(equip);
                var form = (VspFormReportParameters)Open<VspFormReportParameters>(main, reportObject, ReportTypeEnum.ParametersSheet);
                // GetSelectedReportObject is private, so it is invoked by reflection to get the
                // object the screen would check and report on.
                var selected = (ReportObject)typeof(VspFormReportParameters).GetMethod("GetSelectedReportObject", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(form, null);
                // The form is closed and MainForm cleared before the assertion, so a failing
                // comparison leaves no window behind.
                form.Close();
                VspFormManager.MainForm = null;
                // The null-conditional reads make a null selection fail the comparison as (null,
                // null) instead of throwing.
                Assert.Equal((ReportObjectTypeEnum.Equip, equip.Id), (selected?.Type, selected?.Id));
            }
        }

        /// <summary>
        /// A new report form of the client's reports list ("Добавить"), made by the wizard for a device type with all
        /// fields chosen and saved from the designer, holds the data table of the chosen fields.
        /// </summary>
        [Fact]
        public void ReportWizardMakesADeviceReportForm()
        {
            // The wizard needs a base report in the database; the one shipped in
            // install/Reports/Base.vspr is stored only when FindReportBase finds none.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
                if (ReportHelper.FindReportBase(uow) == null)
                {
                    ReportInfo.Load(FileStore.FromFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install", "Reports", "Base.vspr"))).Save(FileStore.FromDatabase(new DbReport(uow)));
                    uow.CommitChanges();
                }
            ReportTableInfo chosen = null;
            // ReportAdd blocks in modal dialogs, and this timer's ticks run inside their message
            // loops, answering them every 50 ms.
            using var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Message boxes are found by their type name and closed as OK; setting
                // DialogResult on a modal form closes it. The list is copied first, because
                // closing a box changes Application.OpenForms during the loop.
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                    box.DialogResult = DialogResult.OK;
                // Once chosen is set, later ticks leave any wizard alone, so the wizard is driven
                // only once.
                if (chosen == null && Application.OpenForms.OfType<VspFormReportWizard>().FirstOrDefault(f => f.Visible) is VspFormReportWizard form)
                {
                    Field<CheckEdit>(form, "checkEquip").Checked = true;
                    // Three GoNext calls take the wizard from the device page through to its last
                    // page.
                    for (int i = 0; i < 3; i++)
                        Field<DevExpress.XtraWizard.WizardControl>(form, "wizard").GoNext();
                    // The table info the wizard returns is kept, so its field captions can be
                    // compared with the report that gets saved.
                    chosen = ((ReportParameters)form.Params.Result).ReportTableInfo;
                }
            };
            using (var main = new XtraForm { IsMdiContainer = true })
            using (var grid = new VspDataControlReportsGrid())
            {
                main.Show();
                VspFormManager.MainForm = main;
                timer.Start();
                // ReportAdd is private and is invoked with FileStoreTypeEnum.Database, so the new
                // report is stored in the database and not in a file.
                typeof(VspDataControlReportsGrid).GetMethod("ReportAdd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(grid, new object[] { FileStoreTypeEnum.Database });
                // DoEvents lets the designer opened by the wizard appear among the MDI children
                // before it is looked up.
                Application.DoEvents();
                // Single fails if the wizard did not open exactly one designer.
                var designer = main.MdiChildren.OfType<VspFormReportDesigner>().Single();
                ((SimpleButton)typeof(VspFormDialog).GetProperty("ButOk", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(designer)).PerformClick();
                VspFormManager.MainForm = null;
                var report = new XtraReport();
                using (var uow = VspClient.Default.CreateUnitOfWork(true))
                    report.LoadLayoutFromXml(ReportInfo.Load(FileStore.FromDatabase(uow.GetObjectByKey<DbReport>(designer.Params.Result))).Template, false);
                // The captions are expected in the group header of the first detail report band.
                var header = report.Bands.OfType<DetailReportBand>().First().Bands[BandKind.GroupHeader];
                // Only fields with a DeltaField give a caption; fields without one are left out of
                // the expected list.
                var captions = chosen.Fields.Where(f => f.DeltaField != null).Select(f => f.DeltaField.Caption).ToList();
                // An empty caption list would make the equality below pass with an empty header,
                // so at least one caption is required.
                Assert.NotEmpty(captions);
                // The cells after the header's first must equal the captions one for one and in
                // the same order.
                Assert.Equal(captions, header.AllControls<XRTableCell>().Skip(1).Select(c => c.Text));
            }
        }

        /// <summary>
        /// "Добавить" in the sets screen: the set type dialog shows its model field whole, and "Готово" with the model
        /// it offers opens a new set of that model.
        /// </summary>
        [Fact]
        public void SetAddedForAModelTakesTheModel()
        {
            using (var main = new XtraForm { IsMdiContainer = true })
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            using (var timer = new Timer { Interval = 50 })
            {
                main.Show();
                VspFormManager.MainForm = main;
                bool fieldShown = false;
                DbEquipType model = null;
                // The handler records what the set type dialog shows and then presses "Готово", so
                // the modal dialog opened by BarItemNew is answered from inside its own loop.
                timer.Tick += (s, e) =>
                {
                    // The dialogs are copied into a list, because pressing "Готово" closes one and
                    // changes Application.OpenForms while it is being enumerated.
                    foreach (var dialog in Application.OpenForms.OfType<VspFormSetWizard>().Where(f => f.Visible).ToList())
                    {
                        var edit = Field<VspPopupContainerEdit>(dialog, "equipTypeEdit");
                        // The edit's client rectangle is mapped to screen coordinates and then
                        // into the dialog's client coordinates; fieldShown is true only if the
                        // whole edit lies within the dialog's client area.
                        fieldShown = dialog.ClientRectangle.Contains(dialog.RectangleToClient(edit.RectangleToScreen(edit.ClientRectangle)));
                        // The model offered by the edit is read before the button press, since the
                        // assertion later compares it with the set that opens.
                        model = edit.Properties.FromEditValue<DbEquipType>(uow, edit.EditValue);
                        // "Готово" is looked for among the buttons two levels down inside the
                        // wizard control; Single requires exactly one visible button with that
                        // text.
                        dialog.Controls.Find("wizard", true).SelectMany(w => w.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<Button>())).Single(b => b.Visible && b.Text == "Готово").PerformClick();
                    }
                };
                timer.Start();
                try
                {
                    // BarItemNew is a non-public property of VspDataControlGridBase, so it is read
                    // by reflection from the sets grid before it is clicked.
                    var grid = Field<VspDataControlSetsGrid>(Open<VspFormSets>(main), "gridSets");
                    ((DevExpress.XtraBars.BarItem)typeof(VspDataControlGridBase).GetProperty("BarItemNew", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(grid)).PerformClick();
                    Application.DoEvents();
                    // DoEvents lets the new set window open; Single requires exactly one set
                    // window among the MDI children.
                    var set = main.MdiChildren.OfType<VspFormSet>().Single();
                    Assert.True(fieldShown);
                    // The set must take the model type, and the model must be the one the dialog
                    // offered.
                    Assert.Equal(SetTypeEnum.EquipType, Field<ImageComboBoxEdit>(set, "comboSetType").EditValue);
                    Assert.Equal(model.Id, Field<WrapSet>(set, "wrapSet").EquipType.Id);
                    set.Close();
                }
                finally
                {
                    VspFormManager.MainForm = null;
                }
            }
        }

        /// <summary>
        /// A new set of a model (as "Добавить" in the sets screen opens it) lists the model's parameters in its
        /// "Параметры" panel; those dropped on the set's table are saved with the set ("Сохранить").
        /// </summary>
        [Fact]
        public void SetForAModelIsSavedWithItsParameters()
        {
            using (var main = new XtraForm { IsMdiContainer = true })
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            using (var boxes = new Adapters.ModemSetupTests.MessageBoxes())
            {
                // Single needs exactly one ASPD051A type in the database.
                var model = uow.Query<DbEquipType>().Single(t => t.Code == (int)EquipTypeCodeEnum.Galleza_ASPD051A);
                // The two parameters have fixed ids, so these ids must not already be in use in
                // the database.
                new DbEquipTypeParam(uow) { Id = 910001, EquipTypeId = model, Name = "P1", ChannelNumber = 1, ParamNumber = 1 };
                new DbEquipTypeParam(uow) { Id = 910002, EquipTypeId = model, Name = "P2", ChannelNumber = 1, ParamNumber = 2 };
                uow.CommitChanges();
                main.Show();
                VspFormManager.MainForm = main;
                try
                {
                    VspFormManager.OpenForm<VspFormSet>(main, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new object[] { SetTypeEnum.EquipType, model });
                    Application.DoEvents();
                    var set = main.MdiChildren.OfType<VspFormSet>().Single();
                    var paramControl = Field<Controls.Set.VspEquipTypeParamControl>(set, "vspEquipTypeParamControl1");
                    // No device is given to the drag, as the model set's panel drags its
                    // parameters without one.
                    var listed = new VspDragEquipTypeParams(null);
                    listed.EquipTypeParams.AddRange(Field<VspTreeList>(paramControl, "treeParams").Nodes.Select(n => n.Tag).OfType<DbEquipTypeParam>());
                    // The names are sorted before comparing, so the order of the tree nodes does
                    // not matter.
                    Assert.Equal(new[] { "P1", "P2" }, listed.EquipTypeParams.Select(p => p.Name).OrderBy(n => n));
                    Drop(set, listed);
                    // The save is pressed through the private bar item, and DoEvents lets it run
                    // through before the window is closed.
                    Field<DevExpress.XtraBars.BarButtonItem>(set, "BarItemSave").PerformClick();
                    Application.DoEvents();
                    set.Close();
                }
                finally
                {
                    VspFormManager.MainForm = null;
                }
                // Texts empty means that no message box was shown during the whole test, so a save
                // that ended in a message fails here.
                Assert.Empty(boxes.Texts);
                using (var check = VspClient.Default.CreateUnitOfWork(true))
                {
                    // Single needs this to be the only set of the model in the database; a second
                    // run over the same data would find two.
                    var saved = check.Query<DbSet>().Single(r => r.EquipTypeId.Id == model.Id);
                    Assert.Equal((int)SetTypeEnum.EquipType, saved.Type);
                    // ToArray runs the query first, so the names are sorted in memory.
                    Assert.Equal(new[] { "P1", "P2" }, check.Query<DbSetParam>().Where(r => r.SetId.Id == saved.Id).Select(r => r.Name).ToArray().OrderBy(n => n));
                }
            }
        }

        /// <summary>The sets and symbol schemes tree lists, under "По модели прибора", a model of a released type (ТСРВ-024М, Release).</summary>
        [Fact]
        public void SetsTreeListsAModelOfAReleasedType()
        {
            // This checks the precondition that ТСРВ-024М's maker is in Release state; otherwise
            // the test below would prove nothing about released types.
            Assert.Equal(UsageStateEnum.Release, EquipTypeHelper.FindEquipTypeMaker(EquipTypeCodeEnum.TSRV_024M).State);
            using (var tree = new VspDataControlSetsAndSymbolSchemesTree())
            {
                // LoadData fills the tree directly, without any form, and FindNode searches it by
                // the node's tag.
                tree.LoadData();
                Assert.NotNull(tree.TreeListControl.FindNode(n => n.Tag is DbEquipType model && model.Code == (int)EquipTypeCodeEnum.TSRV_024M));
            }
        }

        /// <summary>
        /// "Добавить набор на группу приборов" in a list of devices of two models opens a new set of the group: its
        /// "Параметры" panel lists each device's parameters; those dropped on the set's table are saved with their
        /// devices, the sets screen lists the set as "На группу приборов", and the set opens again with them.
        /// </summary>
        [Fact]
        public void SetForAGroupIsSavedWithAParameterOfEachDevice()
        {
            using (var main = new XtraForm { IsMdiContainer = true })
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            using (var boxes = new Adapters.ModemSetupTests.MessageBoxes())
            {
                var equips = NewDevices(uow, 910011);
                // The expected pairs follow NewDevices, which names each parameter after its model
                // with " P" appended.
                var expected = equips.Select(e => (e.EquipTypeId.Name + " P", (int?)e.Id)).ToArray();
                main.Show();
                VspFormManager.MainForm = main;
                try
                {
                    // The list is opened with both devices; all its rows are selected, so the
                    // group set is made for both.
                    var list = Open<VspFormEquipList>(main, new VspSelectedData(equips));
                    Field<DevExpress.XtraGrid.Views.Grid.GridView>(list, "gridView").SelectAll();
                    Field<DevExpress.XtraBars.BarButtonItem>(list, "barNewSetGroup").PerformClick();
                    Application.DoEvents();
                    var set = main.MdiChildren.OfType<VspFormSet>().Single();
                    var paramControl = Field<Controls.Set.VspEquipTypeParamControl>(set, "vspEquipTypeParamControl1");
                    var sources = Field<VspTreeList>(paramControl, "treeSources");
                    // Each device is selected in the sources tree, so that the parameters tree
                    // shows that device's parameters, and then those parameters are dropped with
                    // that device.
                    foreach (var node in sources.Nodes.ToList())
                    {
                        sources.SelectNode(node);
                        // The node's tag holds only the device's id, so the device is loaded from
                        // the unit of work to go with the drag.
                        var listed = new VspDragEquipTypeParams(uow.GetObjectByKey<DbEquip>(((WrapObjectEquip)node.Tag).EquipId));
                        listed.EquipTypeParams.AddRange(Field<VspTreeList>(paramControl, "treeParams").Nodes.Select(n => n.Tag).OfType<DbEquipTypeParam>());
                        Drop(set, listed);
                    }
                    Field<DevExpress.XtraBars.BarButtonItem>(set, "BarItemSave").PerformClick();
                    Application.DoEvents();
                    set.Close();

                    // The sets screen is opened again, so its grid is loaded after the save, and
                    // the type column is read from the grid's data table.
                    var type = Field<DataColumn>(Field<VspDataControlSetsGrid>(Open<VspFormSets>(main), "gridSets"), "colType");
                    // The model sets have type EquipType, so the one row of another type is the
                    // group set just saved; Single fails if there are none or several.
                    var row = type.Table.Rows.Cast<DataRow>().Single(r => ((DbSet)r["Object"]).Type != (int)SetTypeEnum.EquipType);
                    Assert.Equal("На группу приборов", row[type]);
                    // The stored set object from the row is reopened for Modify, so what it shows
                    // comes from what was saved.
                    VspFormManager.OpenForm<VspFormSet>(main, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Modify, new object[] { row["Object"] });
                    Application.DoEvents();
                    var reopened = main.MdiChildren.OfType<VspFormSet>().Single();
                    // Each saved parameter must carry its device's id, and there must be one for
                    // each device and no others.
                    Assert.Equal(expected, Field<WrapSet>(reopened, "wrapSet").WrapSetParams.Select(p => (p.Name, p.EquipId)).OrderBy(p => p.EquipId));
                    reopened.Close();
                }
                finally
                {
                    VspFormManager.MainForm = null;
                }
                Assert.Empty(boxes.Texts);
            }
        }

        /// <summary>
        /// A device dropped from the device list on the "Параметры" list of a group's set is focused there and its
        /// parameters are listed: the parameters of that list dragged to the set's table (with the focused device, as the
        /// list's drag takes it) are saved on that device.
        /// </summary>
        [Fact]
        public void SetParameterOfADroppedDeviceIsSavedOnIt()
        {
            using (var main = new XtraForm { IsMdiContainer = true })
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            using (var boxes = new Adapters.ModemSetupTests.MessageBoxes())
            {
                var equips = NewDevices(uow, 910021);
                main.Show();
                VspFormManager.MainForm = main;
                try
                {
                    // The list holds only the first device, so the group's sources start with that
                    // one device; the second comes in only through the drop below.
                    var list = Open<VspFormEquipList>(main, new VspSelectedData(new[] { equips[0] }));
                    Field<DevExpress.XtraGrid.Views.Grid.GridView>(list, "gridView").SelectAll();
                    Field<DevExpress.XtraBars.BarButtonItem>(list, "barNewSetGroup").PerformClick();
                    Application.DoEvents();
                    var set = main.MdiChildren.OfType<VspFormSet>().Single();
                    var paramControl = Field<Controls.Set.VspEquipTypeParamControl>(set, "vspEquipTypeParamControl1");
                    var sources = Field<VspTreeList>(paramControl, "treeSources");
                    // The "Параметры" tab is shown, as the user opens it to drop the device there, and its device is clicked.
                    Field<DevExpress.XtraBars.Docking.DockPanel>(set, "panelContainer1").ActiveChild = Field<DevExpress.XtraBars.Docking.DockPanel>(set, "panelParams");
                    // DoEvents lets the tab switch take effect before the sources tree is used.
                    Application.DoEvents();
                    // The first device is focused before the drop, so the test shows that the drop
                    // moves the focus to the dropped device.
                    sources.SelectNode(sources.Nodes.First());
                    // The drag carries the list as its source and the second device as its data,
                    // as a drag out of the device list would.
                    var drop = new DragEventArgs(new DataObject(new VspDragObject(list, new VspSelectedData(new[] { equips[1] }))), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
                    // treeSources_DragDrop is private, so it is invoked directly with the sources
                    // tree as sender.
                    typeof(Controls.Set.VspEquipTypeParamControl).GetMethod("treeSources_DragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(paramControl, new object[] { sources, drop });
                    // The device comes from the focused node after the drop, so the parameters are
                    // saved on whichever device the drop left focused.
                    var dragged = new VspDragEquipTypeParams(uow.GetObjectByKey<DbEquip>(((WrapObjectEquip)sources.GetFocusedObject()).EquipId));
                    dragged.EquipTypeParams.AddRange(Field<VspTreeList>(paramControl, "treeParams").Nodes.Select(n => n.Tag).OfType<DbEquipTypeParam>());
                    Drop(set, dragged);
                    Field<DevExpress.XtraBars.BarButtonItem>(set, "BarItemSave").PerformClick();
                    Application.DoEvents();
                    set.Close();
                }
                finally
                {
                    VspFormManager.MainForm = null;
                }
                Assert.Empty(boxes.Texts);
                // The query covers both devices; the one distinct pair must be the second device
                // with a parameter of its own type, so any row saved on the first device fails.
                using (var read = VspClient.Default.CreateUnitOfWork(true))
                    Assert.Equal(new[] { (equips[1].EquipTypeId.Id, equips[1].Id) }, read.Query<DbSetParam>().Where(p => p.EquipId.Id == equips[0].Id || p.EquipId.Id == equips[1].Id).ToArray().Select(p => (p.EquipTypeParamId.EquipTypeId.Id, p.EquipId.Id)).Distinct());
            }
        }

        /// <summary>
        /// "Записать" in a group's set, with a value in a row of a device and in a row without one (as a drag from the
        /// "Параметры" list with no device focused drops it), writes to the device and skips the other row, as
        /// "Прочитать" skips it: the write's end is logged for the device.
        /// </summary>
        [Fact]
        public void SetWriteSkipsARowWithoutADevice()
        {
            using (var main = new XtraForm { IsMdiContainer = true })
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            using (new Adapters.ModemSetupTests.MessageBoxes())
            {
                // NewDevice commits the device and refreshes the user's objects; the parameter is
                // then committed on that device's type.
                var equip = NewDevice(uow);
                new DbEquipTypeParam(uow) { Id = 910041, EquipTypeId = equip.EquipTypeId, Name = "P", ChannelNumber = 1, ParamNumber = 1 };
                uow.CommitChanges();
                main.Show();
                VspFormManager.MainForm = main;
                try
                {
                    var list = Open<VspFormEquipList>(main, new VspSelectedData(new[] { equip }));
                    Field<DevExpress.XtraGrid.Views.Grid.GridView>(list, "gridView").SelectAll();
                    Field<DevExpress.XtraBars.BarButtonItem>(list, "barNewSetGroup").PerformClick();
                    Application.DoEvents();
                    var set = main.MdiChildren.OfType<VspFormSet>().Single();
                    // Two drags of the same parameter give two rows, one bound to the device and
                    // one, with null, bound to none.
                    foreach (var device in new[] { equip, null })
                    {
                        // A null device makes the drag carry no device, which is what gives the
                        // second row without one.
                        var dragged = new VspDragEquipTypeParams(device);
                        dragged.EquipTypeParams.Add(uow.GetObjectByKey<DbEquipTypeParam>(910041));
                        Drop(set, dragged);
                    }
                    // A value is typed in each row's "Значение" cell.
                    foreach (DataRow row in Field<DataTable>(set, "TabSetParams").Rows)
                        row["Value"] = "5";
                    // All rows are selected, so the write is asked for both of them.
                    Field<DevExpress.XtraGrid.Views.Grid.GridView>(set, "gridView").SelectAll();
                    // The write runs asynchronously; the log control's table is read by reflection
                    // so the test can wait for it.
                    Field<DevExpress.XtraBars.BarButtonItem>(set, "BarItemWrite").PerformClick();
                    var log = Field<DataTable>(Field<VspLogControl>(set, "vspLogControl1"), "tabLog");
                    // The loop pumps messages every 50 ms until the log has a row or 30 seconds
                    // pass. It stops at the first row, so the assertion sees the rows logged up to
                    // that point.
                    for (var until = DateTime.UtcNow.AddSeconds(30); log.Rows.Count == 0 && DateTime.UtcNow < until; System.Threading.Thread.Sleep(50))
                        Application.DoEvents();
                    // Every logged row must name the device; an entry for the row without a device
                    // would add a second name or a null.
                    Assert.Equal(new[] { ObvaTo.Data.Transport.EquipDef.FromDb(equip).FullName }, log.Rows.Cast<DataRow>().Select(r => r["Прибор"] as string).Distinct());
                    set.Close();
                }
                finally
                {
                    VspFormManager.MainForm = null;
                }
            }
        }

        /// <summary>
        /// A read of a set's parameter whose data type the user has cleared in the table (as the type cell's editor
        /// clears it, Ctrl+Del) is shown in its row, as is the read of the parameter after it.
        /// </summary>
        [Fact]
        public void SetReadIsShownForAParameterWithItsDataTypeCleared()
        {
            using (var main = new XtraForm { IsMdiContainer = true })
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            using (new Adapters.ModemSetupTests.MessageBoxes())
            {
                // The УРСВ-04Х type is reused if present; otherwise it is created as a system
                // type.
                var model = uow.Query<DbEquipType>().FirstOrDefault(t => t.Code == (int)EquipTypeCodeEnum.Galleza_MR_URSV_04X)
                    ?? new DbEquipType(uow) { Code = (int)EquipTypeCodeEnum.Galleza_MR_URSV_04X, Name = "УРСВ-04Х", Guid = Guid.NewGuid().ToString("D"), IsSystem = true };
                new DbEquipTypeParam(uow) { Id = 910031, EquipTypeId = model, Name = "P1", ChannelNumber = 1, ParamNumber = 1 };
                new DbEquipTypeParam(uow) { Id = 910032, EquipTypeId = model, Name = "P2", ChannelNumber = 1, ParamNumber = 2 };
                uow.CommitChanges();
                main.Show();
                VspFormManager.MainForm = main;
                try
                {
                    VspFormManager.OpenForm<VspFormSet>(main, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.New, new object[] { SetTypeEnum.EquipType, model });
                    Application.DoEvents();
                    var set = main.MdiChildren.OfType<VspFormSet>().Single();
                    var paramControl = Field<Controls.Set.VspEquipTypeParamControl>(set, "vspEquipTypeParamControl1");
                    var listed = new VspDragEquipTypeParams(null);
                    // The parameters are ordered by id, so P1 (910031) is dropped first, as the
                    // answers below are also ordered.
                    listed.EquipTypeParams.AddRange(Field<VspTreeList>(paramControl, "treeParams").Nodes.Select(n => n.Tag).OfType<DbEquipTypeParam>().OrderBy(p => p.Id));
                    Drop(set, listed);
                    var gridView = Field<DevExpress.XtraGrid.Views.Grid.GridView>(set, "gridView");
                    var table = Field<DataTable>(set, "TabSetParams");
                    // Single finds P1's row through the WrapSetParam stored in the row's Object
                    // column.
                    var first = table.Rows.Cast<DataRow>().Single(r => r.Field<WrapSetParam>("Object").EquipTypeParam.Id == 910031);
                    // The table index is used as the grid's row handle, and setting the data type
                    // cell to null is the same clearing the user does with Ctrl+Del.
                    gridView.SetRowCellValue(table.Rows.IndexOf(first), Field<DevExpress.XtraGrid.Columns.GridColumn>(set, "colDataType"), null);

                    // The response is built by hand, one answer for each parameter by ParamId, so
                    // no transport is needed.
                    var response = new TsResponseContent();
                    // The values come wrapped in \t and \f, and the row is expected to show them
                    // without these.
                    response.Responses.Add(new ObvaTo.Data.Transport.RequestDef { ParamId = 910031, Result = ErrorEnum.Ok, Value = "\t12.5\f" });
                    response.Responses.Add(new ObvaTo.Data.Transport.RequestDef { ParamId = 910032, Result = ErrorEnum.Ok, Value = "\t7\f" });
                    // tsHelper_OnAnalysisResponse is private, so it is invoked as the transport's
                    // event would raise it, with a blank task.
                    typeof(VspFormSet).GetMethod("tsHelper_OnAnalysisResponse", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(set, new object[] { null, new TsHelperResponseEventArgs(new TsHelperTask(), response) });
                    // Both rows must show their raw value, including P1, whose data type was
                    // cleared.
                    Assert.Equal(new[] { "12.5", "7" }, table.Rows.Cast<DataRow>().OrderBy(r => r.Field<WrapSetParam>("Object").EquipTypeParam.Id).Select(r => r["RawValue"] as string));
                    // Convert.ToString with the invariant culture formats 12.5 with a dot whatever
                    // the machine's culture, so the comparison is with "12.5".
                    Assert.Equal(new[] { "12.5", "7" }, table.Rows.Cast<DataRow>().OrderBy(r => r.Field<WrapSetParam>("Object").EquipTypeParam.Id).Select(r => Convert.ToString(r["Value"], System.Globalization.CultureInfo.InvariantCulture)));
                    Field<DevExpress.XtraBars.BarButtonItem>(set, "BarItemSave").PerformClick();
                    Application.DoEvents();
                    set.Close();
                }
                finally
                {
                    VspFormManager.MainForm = null;
                }
            }
        }

        /// <summary>
        /// The dialog of a group of Eldis 1203 GPRS adapters that disconnects when it has no tasks (the group's forced
        /// disconnect) shows "Принудительно разрывать соединение при отсутствии задач" ticked; unticked and saved, the
        /// group keeps no forced disconnect, and ticked and saved again, it has it again.
        /// </summary>
        [Fact]
        public void Eldis1203GroupKeepsItsForcedDisconnect()
        {
            int groupId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // The adapter id is "35" followed by 13 digits from the clock ticks, padded with
                // zeros: ticks ending in 0001234567890 give "350001234567890". The group starts
                // with the forced disconnect property set.
                var group = new DbGroupConnection(uow) { Name = "Эльдис 1203", SystemNodeId = uow.Query<DbSystemNode>().First(), Type = (int)ConnectionTypeEnum.Eldis1203_GPRS, AdapterId = "35" + (DateTime.UtcNow.Ticks % 10000000000000L).ToString("D13"), TimeOut = 30, Properties = (int)DbGroupConnectionPropertyEnum.ForcedDisconnect };
                uow.CommitChanges();
                groupId = group.Id;
            }
            // One shown value and one saved value are kept for each of the two passes, and they
            // are asserted only after the loop.
            var shown = new bool[2];
            var saved = new DbGroupConnectionPropertyEnum[2];
            // The dialog warns that the device list cannot be had (no transport service runs here); the box is closed.
            using (new Adapters.ModemSetupTests.MessageBoxes())
            {
                // The first pass unticks the box, and the second ticks it again, since Checked is
                // set to i == 1.
                for (int i = 0; i < 2; i++)
                {
                    CreateFormResult<VspFormGroupConnection> dialog;
                    // The group is loaded in a unit of work that ends right after OpenForm, so
                    // each pass opens the dialog on the stored state.
                    using (var uow = VspClient.Default.CreateUnitOfWork(true))
                        VspFormManager.OpenForm<VspFormGroupConnection>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, out dialog, uow.GetObjectByKey<DbGroupConnection>(groupId));
                    var form = dialog.Form;
                    Application.DoEvents();
                    // The settings control is found by its type name among all the form's nested
                    // controls; Single needs exactly one.
                    var settings = Descendants(form).Single(c => c.GetType().Name == "VspGroupConnectionSettingsEldis1203_GPRS");
                    // checkDisconnect is a private field of the settings control, read by
                    // reflection on its runtime type.
                    var check = (CheckEdit)settings.GetType().GetField("checkDisconnect", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(settings);
                    shown[i] = check.Checked;
                    check.Checked = i == 1;
                    Field<SimpleButton>(form, "butOk").PerformClick();
                    Application.DoEvents();
                    // The dialog is disposed after OK, so the next pass opens a new one.
                    form.Dispose();
                    // A new unit of work reads the stored Properties, so the value checked is what
                    // the dialog saved.
                    using (var uow = VspClient.Default.CreateUnitOfWork(true))
                        saved[i] = (DbGroupConnectionPropertyEnum)uow.GetObjectByKey<DbGroupConnection>(groupId).Properties;
                }
            }
            // The first dialog must show the stored flag ticked, and the second must show what the
            // first pass saved, which is unticked.
            Assert.Equal(new[] { true, false }, shown);
            Assert.Equal(new[] { DbGroupConnectionPropertyEnum.None, DbGroupConnectionPropertyEnum.ForcedDisconnect }, saved);
        }

        /// <summary>
        /// The dialog of a group on an RS-485 converter shows "через преобразователь RS-485" ticked; its connection type
        /// changed to another and back to the COM port (which starts anew as RS-232) shows it unticked and gives RS-232.
        /// </summary>
        [Fact]
        public void ComPortGroupChosenAgainStartsAsRs232()
        {
            int groupId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // The group is stored as RS-485, so the dialog opens with the converter box
                // ticked.
                var group = new DbGroupConnection(uow) { Name = "RS-485", SystemNodeId = uow.Query<DbSystemNode>().First(), Type = (int)ConnectionTypeEnum.ComPort_RS485, TimeOut = 3 };
                uow.CommitChanges();
                groupId = group.Id;
            }
            using (new Adapters.ModemSetupTests.MessageBoxes())
            {
                CreateFormResult<VspFormGroupConnection> dialog;
                using (var uow = VspClient.Default.CreateUnitOfWork(true))
                    VspFormManager.OpenForm<VspFormGroupConnection>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, out dialog, uow.GetObjectByKey<DbGroupConnection>(groupId));
                using (var form = dialog.Form)
                {
                    Application.DoEvents();
                    // The connection control and the COM port settings are found among the form's
                    // nested controls, each required to be the only one.
                    var control = Descendants(form).OfType<VspGroupConnectionControl>().Single();
                    var combo = Field<ImageComboBoxEdit>(control, "comboConnectionTypes");
                    var settings = Descendants(form).Single(c => c.GetType().Name == "VspGroupConnectionSettingsComPort");
                    var rs485 = Field<CheckEdit>(settings, "checkRS485");
                    // The second slot is filled after switching back, so both states are compared
                    // in one assertion.
                    var shown = new[] { rs485.Checked, false };
                    // The COM port item is kept, so the same item can be selected again after the
                    // switch.
                    var comPort = combo.SelectedItem;
                    // The other type is picked by its description text, and Single fails if the
                    // combo has no such item or several.
                    combo.SelectedItem = combo.Properties.Items.Cast<DevExpress.XtraEditors.Controls.ImageComboBoxItem>().Single(i => i.Description == ConnectionGroupTypeEnum.Eldis1203_GPRS.GetDescription());
                    // Selecting the COM port again makes the dialog start the settings anew, which
                    // is what the unticked box and the RS-232 type check.
                    combo.SelectedItem = comPort;
                    shown[1] = rs485.Checked;
                    Assert.Equal(new[] { true, false }, shown);
                    // The control must report plain RS-232, not the RS-485 the group was stored
                    // with.
                    Assert.Equal(ConnectionTypeEnum.ComPort_RS232, control.ConnectionType);
                }
            }
        }

        /// <summary>
        /// The list of a node's devices (the sensors offered to a measure point's parameter) shows each device's status
        /// with the image of that status' name, as the device lists do.
        /// </summary>
        [Fact]
        public void NodeDevicesShowTheImageOfTheDeviceStatus()
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            using (var control = new VspDbNodeEquipsControl())
            {
                // NewDevice also refreshes the user's objects, so the node's list can show the
                // device's status.
                var equip = NewDevice(uow);
                var node = new DbNode(uow) { Name = "Объект", Type = (int)NodeTypeEnum.Ordinary };
                new DbNodeEquip(uow) { NodeId = node, EquipId = equip };
                uow.CommitChanges();
                // The filter is set before LoadData, so only the node's devices are loaded and the
                // single row read below is this device's.
                control.Filter = new NodeEquipFilter { NodeId = node.Id };
                control.LoadData();
                var column = Field<DataColumn>(control, "colStatusIcon");
                // GridView is a non-public property of VspDataControlGridBase, read by reflection
                // to get the column's editor.
                var gridView = (DevExpress.XtraGrid.Views.Grid.GridView)typeof(VspDataControlGridBase).GetProperty("GridView", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(control);
                var status = (CommonStatusEnum)column.Table.Rows.Cast<DataRow>().Single()[column];
                // The status value, as an int, selects the image combo item; GetItem gives null
                // when no item has that value.
                var item = ((DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox)gridView.Columns[column.ColumnName].ColumnEdit).Items.GetItem((int)status);
                // The image key is taken from the control's image collection at the item's index;
                // a missing item gives null, which fails the comparison.
                Assert.Equal("EquipStatus_" + status, item == null ? null : Field<DevExpress.Utils.ImageCollection>(control, "imageCollection1").Images.Keys[item.ImageIndex]);
            }
        }

        /// <summary>
        /// The walk is depth first: each child comes before its own children, and nested controls
        /// at any depth are included.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> Descendants(Control parent) =>
            parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        /// <summary>A device of a ТСРВ-043 among the user's objects.</summary>
        private static DbEquip NewDevice(DevExpress.Xpo.UnitOfWork uow)
        {
            // The model is reused if present and otherwise created, so the test runs whether or
            // not the database already has a ТСРВ-043.
            var model = uow.Query<DbEquipType>().FirstOrDefault(t => t.Code == (int)EquipTypeCodeEnum.TSRV_043)
                ?? new DbEquipType(uow) { Code = (int)EquipTypeCodeEnum.TSRV_043, Name = "ТСРВ-043", Guid = Guid.NewGuid().ToString("D"), IsSystem = true };
            var group = new DbGroupConnection(uow) { Name = "ТСРВ-043", SystemNodeId = uow.Query<DbSystemNode>().First(), IsAlone = true, Type = (int)ConnectionTypeEnum.ComPort_RS232 };
            var equip = new DbEquip(uow) { Name = "ТСРВ-043", SerialNumber = "2", EquipTypeId = model, GroupConnectionId = group };
            uow.CommitChanges();
            // StatusInfo is set up again after the commit, so the new device is among the objects
            // whose statuses the lists show.
            StatusInfo.Default.Init(System.Threading.CancellationToken.None, true);
            return equip;
        }

        /// <summary>A device of a ТСРВ-026М and one of a ТСРВ-027, each model with one parameter of the given id and the next, among the user's objects.</summary>
        private static DbEquip[] NewDevices(DevExpress.Xpo.UnitOfWork uow, int paramId)
        {
            // The index gives each model its own parameter id: with 910011, ТСРВ-026М gets 910011
            // and ТСРВ-027 gets 910012. Single needs each type in the database exactly once.
            var equips = new[] { EquipTypeCodeEnum.TSRV_026M, EquipTypeCodeEnum.TSRV_027 }.Select((code, i) =>
            {
                var model = uow.Query<DbEquipType>().Single(t => t.Code == (int)code);
                // The parameter's name is the model's name with " P" appended, which the tests use
                // to tell the models apart.
                new DbEquipTypeParam(uow) { Id = paramId + i, EquipTypeId = model, Name = model.Name + " P", ChannelNumber = 1, ParamNumber = 1 };
                var group = new DbGroupConnection(uow) { Name = model.Name, SystemNodeId = uow.Query<DbSystemNode>().First(), IsAlone = true, Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                return new DbEquip(uow) { Name = model.Name, SerialNumber = "1", EquipTypeId = model, GroupConnectionId = group };
            }).ToArray();
            // ToArray above has already run the Select, so every object exists before this commit
            // saves them; a lazy Select would create them only later.
            uow.CommitChanges();
            // The devices are among the user's objects, as the main window loads them when it opens.
            StatusInfo.Default.Init(System.Threading.CancellationToken.None, true);
            return equips;
        }

        /// <summary>Drops parameters of the set's "Параметры" panel on the set's table, as the panel's drag delivers them.</summary>
        private static void Drop(VspFormSet set, VspDragEquipTypeParams dragged)
        {
            // The drag's source is the set's own parameters control, as the panel's drag delivers
            // it, and the effect offered and allowed is Copy.
            var drop = new DragEventArgs(new DataObject(new VspDragObject(Field<Controls.Set.VspEquipTypeParamControl>(set, "vspEquipTypeParamControl1"), dragged)), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy);
            // gridControl_DragDrop is private and is invoked with the set as sender, in place of a
            // real mouse drop.
            typeof(VspFormSet).GetMethod("gridControl_DragDrop", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(set, new object[] { set, drop });
        }

        /// <summary>
        /// The field is looked up on the owner's runtime type; private fields of base classes are
        /// not found. A wrong name gives null from GetField and an exception from GetValue.
        /// </summary>
        private static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(owner);

        /// <summary>
        /// Open's type argument must be a Form with a public parameterless constructor, which also
        /// limits which screens the theory can pass in.
        /// </summary>
        private static Form Open<T>(Form main, params object[] args) where T : Form, new()
        {
            Exception error = null;
            // Errors that VspFormManager catches while opening are not thrown; the handler keeps
            // the last one, so it can fail the test.
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                // The form is opened with reason Default, and args go through as given. The out
                // result may be null, which the null-conditional check below turns into a failed
                // assertion.
                VspFormManager.OpenForm<T>(main, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, out CreateFormResult<T> result, args);
                Application.DoEvents();
                Assert.Null(error);
                // The form must exist and be visible after DoEvents; a screen that failed quietly
                // would be missing here.
                Assert.NotNull(result?.Form);
                Assert.True(result.Form.Visible);
                return result.Form;
            }
            finally
            {
                // The handler is removed in finally, so a later opening does not write into this
                // call's error variable.
                VspFormManager.CatchError -= handler;
            }
        }
    }
}
