/*
 * Drives the desktop client's real windows inside the test process, signed in through the
 * ClientEnvironment fixture. Tests open the main window as the program does, press its ribbon
 * buttons or tree menu items, and pump the message loop with Application.DoEvents until the opened
 * screens appear among the main window's MDI children. Data a screen must list is stored
 * beforehand through units of work from VspClient.Default. Errors raised inside screens are caught
 * through VspFormManager.CatchError. Message boxes and dialogs that would block the thread are
 * answered by a WinForms Timer ticking on the same loop. Every test closes its main window and
 * clears VspFormManager.MainForm in finally, so the next one starts without a main window.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraBars.Ribbon;
using ObvaTo.Client;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Map;
using ObvaTo.Services.Clients;
using Xunit;
using static ObvaTo.Forms.Tests.ExchangeFileTests;

namespace ObvaTo.Forms.Tests.Client
{
    /// <summary>The desktop client signed in to the application service: its main window and the map it opens.</summary>
    [Collection("Client")]
    public class ClientTests : IClassFixture<ClientEnvironment>
    {
        /// <summary>
        /// Shared by all tests in the class; the code here uses it only for its DataSource, to open
        /// the database directly.
        /// </summary>
        private readonly ClientEnvironment env;

        public ClientTests(ClientEnvironment env) => this.env = env;

        /// <summary>Creates the main window as Program.Main does after the sign-in and shows it.</summary>
        private static FormMain ShowMain()
        {
            // Registered as VspFormManager.MainForm; every test sets this back to null once it
            // closes the window.
            var main = VspFormManager.CreateForm<FormMain>().Form;
            VspFormManager.MainForm = main;
            main.Show();
            // One DoEvents pass lets the messages queued by Show be processed before the caller
            // inspects the window.
            Application.DoEvents();
            return main;
        }

        /// <summary>The button of the main window's ribbon with this caption, as the ribbon shows it.</summary>
        private static ToolStripItem RibbonButton(Form main, string caption)
        {
            // The ribbon's buttons are looked up among the ToolStrip items inside its
            // RibbonControl; Single throws when the ribbon is missing, or when no item or more
            // than one item has the caption.
            return main.Controls.OfType<RibbonControl>().Single().Controls.OfType<ToolStrip>()
                .SelectMany(s => s.Items.OfType<ToolStripItem>()).Single(i => i.Text == caption);
        }

        /// <summary>Clicks the ribbon button and returns the screen it opened inside the main window (no error raised).</summary>
        private static T OpenFromRibbon<T>(Form main, string caption) where T : Form
        {
            Exception error = null;
            // Only the last error is kept; any error at all fails the assertion after the click.
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                RibbonButton(main, caption).PerformClick();
                // A fixed 20 passes, not a timed wait, give the clicked screen time to open and
                // load.
                for (int i = 0; i < 20; i++)
                    Application.DoEvents();
                Assert.Null(error);
                // Exactly one open screen of the type is allowed, so a screen left open by an
                // earlier step fails this check.
                var form = main.MdiChildren.OfType<T>().Single();
                Assert.True(form.Visible);
                return form;
            }
            finally
            {
                VspFormManager.CatchError -= handler;
            }
        }

        /// <summary>
        /// Opens the main window, runs the check on the screen opened by the caption, and closes
        /// the main window even when the check throws.
        /// </summary>
        private static void OpenFromMainWindow<T>(string caption, Action<T> check) where T : Form
        {
            var main = ShowMain();
            try
            {
                check(OpenFromRibbon<T>(main, caption));
            }
            finally
            {
                main.Close();
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>
        /// Each ribbon button that opens a screen opens it inside the main window: the screens that nothing else opens,
        /// the message screens of all devices and the data exchange.
        /// </summary>
        [Fact]
        public void MainWindowReachesEachTopLevelScreen()
        {
            // Each caption must match the ribbon button's text exactly, and the type is the screen
            // that button is expected to open.
            var screens = new (string Caption, Type Screen)[]
            {
                ("Приборы", typeof(VspFormEquipsV2)), ("Режимы работы точек учета", typeof(VspFormMeasureSchemesSeasons)),
                ("Схемы подключения", typeof(VspFormSchemes)), ("Наборы", typeof(VspFormSets)), ("Карта объектов", typeof(VspFormMap)),
                ("Карты", typeof(VspFormMaps)), ("Отчеты", typeof(VspFormReports)), ("Сформированные отчеты", typeof(VspFormReportFiles)),
                ("Шаблоны имен файлов отчетов", typeof(VspFormReportFileNameTemplates)), ("Территории", typeof(VspFormTerritories)),
                ("Температурные графики", typeof(VspFormTemperatureGraphs)), ("Температура наружного воздуха", typeof(VspFormTemperatureOutsides)),
                ("Пользовательские параметры", typeof(VspFormCustomProperties)), ("Измеряемые параметры приборов", typeof(VspFormEquipMeasureParams)),
                ("Состояние", typeof(VspFormSystemMessageStatus)), ("Уведомления", typeof(VspFormSystemMessageUser)),
                ("Журнал сообщений", typeof(VspFormSystemMessage)), ("Импорт данных", typeof(VspFormDataImport)),
                ("Экспорт данных", typeof(VspFormDataExport)), ("Сеансы опроса", typeof(VspFormTransportSessions)),
                ("Пользователи", typeof(VspFormUsers)), ("Группы пользователей", typeof(VspFormUserGroups)),
            };
            // An installation has report forms; the formed reports are looked up among theirs.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // A report is added only when there is none, so repeated runs on the same database
                // do not pile up reports; its template is an empty byte array.
                if (!uow.Query<DbReport>().Any())
                    new DbReport(uow) { Name = "Отчет", Guid = Guid.NewGuid().ToString("D"), Template = new byte[0], ReportObjectType = (int)ReportObjectTypeEnum.SingleEquipReport };
                uow.CommitChanges();
            }
            // OpenFromRibbon is generic in the screen type, which here is only known from the
            // table, so it is fetched once by reflection and closed with MakeGenericMethod for
            // each entry.
            var open = typeof(ClientTests).GetMethod(nameof(OpenFromRibbon), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            var main = ShowMain();
            try
            {
                foreach (var (caption, screen) in screens)
                {
                    var form = (Form)open.MakeGenericMethod(screen).Invoke(null, new object[] { main, caption });
                    // Each screen is closed before the next opens, so that OpenFromRibbon's Single
                    // finds a single instance of each type.
                    form.Close();
                    Application.DoEvents();
                }
            }
            finally
            {
                main.Close();
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>The main window's object tree lists the servers with their devices, whose screens open from it.</summary>
        [Fact]
        public void MainWindowHostsTheObjectTree()
        {
            var main = ShowMain();
            try
            {
                var tree = FindControl<VspTreeListControlEquips>(main);
                Assert.True(tree.IsDataLoaded);
                // The database is expected to hold exactly one system node, and the tree's own
                // session is used for the lookup.
                var systemNode = tree.Session.Query<DbSystemNode>().Single();
                // The tree's ObjectNodes indexer gives null for an object without a node, so
                // NotNull proves the node is listed.
                Assert.NotNull(tree.TreeListControl.ObjectNodes[systemNode]);
            }
            finally
            {
                main.Close();
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>The object tree's menu of a device on a connection that reads data offers its symbol schemes, which open in their grid.</summary>
        [Fact]
        public void ObjectTreeOpensTheSymbolSchemesOfADevice()
        {
            int equipId;
            // Stored as the program's screens store (a subscribed unit of work): the client's table cache takes the rows at once,
            // so the main window opened next lists the device.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                // The device type row is reused when present and created otherwise, so repeated
                // runs do not add duplicate codes.
                var equipType = uow.Query<DbEquipType>().FirstOrDefault(t => t.Code == (int)EquipTypeCodeEnum.Galleza_ASPD051A)
                    ?? new DbEquipType(uow) { Code = (int)EquipTypeCodeEnum.Galleza_ASPD051A, Name = "АСПД-051А", Guid = Guid.NewGuid().ToString("D") };
                var group = new DbGroupConnection(uow) { Name = "Насосная", SystemNodeId = uow.Query<DbSystemNode>().First(), Type = (int)ConnectionTypeEnum.ComPort_RSEthernet };
                // The serial number is the first 8 hex characters of a new GUID, so every run adds
                // a distinct device.
                var equip = new DbEquip(uow) { Name = "АСПД", SerialNumber = Guid.NewGuid().ToString("N").Substring(0, 8), EquipTypeId = equipType, GroupConnectionId = group };
                uow.CommitChanges();
                equipId = equip.Id;
            }
            var main = ShowMain();
            try
            {
                var tree = FindControl<VspTreeListControlEquips>(main);
                // The object is taken from the tree's own session, because ObjectNodes is looked
                // up with the instances that session holds.
                var node = tree.TreeListControl.ObjectNodes[tree.Session.GetObjectByKey<DbEquip>(equipId)];
                Assert.NotNull(node);
                tree.TreeListControl.SelectNode(node);
                Application.DoEvents();
                // BarItemSymbolScheme is non-public, so it is read by reflection; it must be
                // visible for the selected device before the click.
                var item = (DevExpress.XtraBars.BarItem)typeof(VspTreeListControlEquips).GetProperty("BarItemSymbolScheme", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tree);
                Assert.True(item.IsVisible);
                item.PerformClick();
                for (int i = 0; i < 20; i++)
                    Application.DoEvents();
                // The symbol scheme grid must open as the only child of its type and be visible.
                Assert.True(main.MdiChildren.OfType<VspFormEquipSymbolSchemes>().Single().Visible);
            }
            finally
            {
                main.Close();
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>A device alone on its connection is converted to a group from the object tree's menu: the group is stored and the success is shown.</summary>
        [Fact]
        public void ObjectTreeConvertsALoneDeviceToAGroup()
        {
            int equipId, groupId;
            // Stored through a subscribed unit of work, so the main window opened next lists the device (see above).
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var group = new DbGroupConnection(uow) { Name = "Котельная", SystemNodeId = uow.Query<DbSystemNode>().First(), Type = (int)ConnectionTypeEnum.ComPort_RSEthernet, IsAlone = true };
                var equip = new DbEquip(uow) { Name = "Одиночный", SerialNumber = Guid.NewGuid().ToString("N").Substring(0, 8), GroupConnectionId = group,
                    EquipTypeId = uow.Query<DbEquipType>().ToArray().First(t => EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)t.Code)?.GetConnectionTypeCase(ConnectionTypeEnum.ComPort_RSEthernet).HasFlag(ConnectionTypeCaseEnum.IsAlone) == true) };
                uow.CommitChanges();
                equipId = equip.Id;
                groupId = group.Id;
            }
            // Collects the message box texts in the order they appear.
            var texts = new System.Collections.Generic.List<string>();
            var main = ShowMain();
            // A WinForms Timer ticks on the UI thread, including inside the modal loops of message
            // boxes shown by the click, so it can answer them.
            using (var timer = new Timer { Interval = 50 })
            {
                timer.Tick += (s, e) =>
                {
                    // Message boxes are found by type name because that type is not referenced;
                    // ToArray takes a copy first, since answering a box closes it and changes
                    // OpenForms.
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                    {
                        // The box's text is read from its private field msgbox_text.
                        texts.Add((string)box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(box));
                        // Setting DialogResult on a modally shown form closes it, so this answers
                        // the box with OK.
                        box.DialogResult = DialogResult.OK;
                    }
                };
                timer.Start();
                var tree = FindControl<VspTreeListControlEquips>(main);
                tree.TreeListControl.SelectNode(tree.TreeListControl.ObjectNodes[tree.Session.GetObjectByKey<DbEquip>(equipId)]);
                for (int i = 0; i < 20; i++) Application.DoEvents();
                var item = (DevExpress.XtraBars.BarItem)typeof(VspTreeListControlEquips).GetProperty("BarServiceMakeEquipGroup", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(tree);
                // The click runs the conversion, whose confirmation and success boxes the timer
                // answers.
                item.PerformClick();
                Application.DoEvents();
                main.Close();
                VspFormManager.MainForm = null;
            }
            // Exactly the confirmation and then the success text must appear; any extra or missing
            // box fails.
            Assert.Equal(new[] { "Вы действительно хотите выполнить преобразование?", "Операция выполнена успешно." }, texts);
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
                Assert.False(uow.GetObjectByKey<DbGroupConnection>(groupId).IsAlone);
        }

        /// <summary>A node made in the client appears in the main window's measure-point tree when the service's data event reaches it.</summary>
        [Fact]
        public void NewNodeAppearsInTheMeasurePointTree()
        {
            var main = ShowMain();
            try
            {
                var tree = FindControl<VspDataControlMeasureSchemes>(main);
                int nodeId;
                // Stored with false, unlike the other tests, so the node can only reach the tree
                // through the service's data event; hence the wait below.
                using (var uow = VspClient.Default.CreateUnitOfWork(false))
                {
                    var node = new DbNode(uow) { Name = "Узел " + Guid.NewGuid().ToString("N") };
                    uow.CommitChanges();
                    nodeId = node.Id;
                }
                Assert.NotNull(WaitForNode(tree.TreeListControl, () => tree.Session.GetObjectByKey<DbNode>(nodeId)));
            }
            finally
            {
                main.Close();
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>The tree's node of the object, waited for up to 60 s (the tree adds it when the service's data event arrives).</summary>
        private static DevExpress.XtraTreeList.Nodes.TreeListNode WaitForNode(VspTreeList treeList, Func<object> obj)
        {
            // The tree is polled every 200 ms while pumping messages, for up to 60 s (about 300
            // checks); obj is evaluated again on each pass, and null is returned when the node
            // never appears.
            var node = treeList.ObjectNodes[obj()];
            for (var until = DateTime.UtcNow.AddSeconds(60); node == null && DateTime.UtcNow < until; node = treeList.ObjectNodes[obj()])
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(200);
            }
            return node;
        }

        /// <summary>Program.Main repeats the sign-in while the main window closes with NeedNewSystemEnter set.</summary>
        [Fact]
        public void MainWindowChangeOfUserLeadsBackToSignIn()
        {
            var main = ShowMain();
            try
            {
                // The main window hosts screens as MDI children, which the other tests rely on.
                Assert.True(main.IsMdiContainer);
                RibbonButton(main, "Сменить пользователя").PerformClick();
                Application.DoEvents();
                // The button only sets the flag and hides the window; it does not dispose it.
                Assert.True(VspFormManager.NeedNewSystemEnter);
                Assert.False(main.Visible);
            }
            finally
            {
                // The static flag is reset and the hidden window disposed, so later tests start
                // with neither.
                VspFormManager.NeedNewSystemEnter = false;
                main.Dispose();
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>After "Сменить пользователя" Program.Main disposes the status info and the client and signs in anew: the new main window loads its trees.</summary>
        [Fact]
        public void SignInAfterChangeOfUserOpensTheMainWindow()
        {
            // The connection settings are kept before the client is disposed, to connect again
            // with them.
            var settings = VspClient.Default.ConnectionInfo;
            var main = ShowMain();
            RibbonButton(main, "Сменить пользователя").PerformClick();
            Application.DoEvents();
            main.Dispose();
            VspFormManager.NeedNewSystemEnter = false;
            // Disposes in the order the summary gives for Program.Main: status info, then the
            // client, then a new Connect, whose null Error means success.
            ObvaTo.Services.StatusInfo.Default.Dispose();
            VspClient.Default.Dispose();
            Assert.Null(VspClient.Default.Connect(settings, System.Threading.CancellationToken.None, true).Error);

            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            // The handler is subscribed before the new main window is created, so errors raised
            // while its trees load are caught too.
            main = ShowMain();
            try
            {
                Assert.Null(error);
                var tree = FindControl<VspTreeListControlEquips>(main);
                Assert.True(tree.IsDataLoaded);
                Assert.NotNull(tree.TreeListControl.ObjectNodes[tree.Session.Query<DbSystemNode>().Single()]);
            }
            finally
            {
                VspFormManager.CatchError -= handler;
                main.Close();
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>
        /// "Приборы" offers its view-report item for a device with day archives, and the item makes the device's report
        /// (the install's device report form) with the stored rows of the chosen days.
        /// </summary>
        [Fact]
        public void DevicesScreenMakesTheReportOfADeviceWithArchives()
        {
            // The device type's day-archive table description, used both to create the rows and to
            // collect their statistic.
            var tableInfo = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.TSRV_024M).FindArchiveTable(ArchiveTypeEnum.Day);
            int equipId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var group = new DbGroupConnection(uow) { Name = "ТСРВ-024М", SystemNodeId = uow.Query<DbSystemNode>().First(), IsAlone = true, Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equip = new DbEquip(uow) { Name = "Теплосчётчик", SerialNumber = Guid.NewGuid().ToString("N").Substring(0, 8), EquipTypeId = uow.Query<DbEquipType>().Single(t => t.Code == (int)EquipTypeCodeEnum.TSRV_024M), GroupConnectionId = group };
                // The device setting starts before the archived days and carries SkipCheck.
                new DbEquipSetting(uow) { EquipId = equip, TimeStart = new DateTime(2026, 1, 1), Properties = (int)EquipSettingPropertyEnum.SkipCheck };
                // Copies the installed device report form into a new DbReport row, so the devices
                // screen has a report form to offer.
                ReportInfo.Load(FileStore.FromFile(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install", "Reports", "Equip.vspr"))).Save(FileStore.FromDatabase(new DbReport(uow)));
                uow.CommitChanges();
                equipId = equip.Id;
            }
            // The device's day archive from 1 to 3 November and its statistic, as the data service stores them.
            PollDataTableStatistic statistic;
            // A separate database connection on the fixture's data source, with the schema already
            // existing, writes archive rows outside the client.
            using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple))
            using (var bag = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
            {
                var classInfo = bag.SessionSpData.Dictionary.CreateSpDataTableInfoClass(tableInfo, ArchiveTableTypeEnum.Present);
                // Creates the day-archive table for the device if it is not there yet, so the rows
                // below have a table to go into.
                database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", classInfo, SystemMessageObjectTypeEnum.Equip, PollDataTypeEnum.ArchiveDay);
                for (var time = new DateTime(2026, 11, 1); time <= new DateTime(2026, 11, 3); time = time.AddDays(1))
                {
                    var row = (ObvaTo.Data.SpData.DbBaseArchive)classInfo.CreateNewObject(bag.SessionSpData);
                    row.Key.EquipId = equipId;
                    // The row key combines the device id and an ArchiveTimeStamp from the table's
                    // span and the day's time.
                    row.Key.TimeStamp = new ArchiveTimeStamp(tableInfo.Span, time).ToInt();
                    row.SetMemberValue(ObvaTo.Data.SpData.DbBaseArchive.StoreFields.Time, time);
                    // Every double or nullable double column gets 10.25 times the day of month:
                    // days 1, 2 and 3 give 10.25, 20.5 and 30.75.
                    foreach (var member in classInfo.PersistentProperties.Cast<DevExpress.Xpo.Metadata.XPMemberInfo>().Where(m => m.MemberType == typeof(double?) || m.MemberType == typeof(double)))
                        member.SetValue(row, 10.25 * time.Day);
                }
                bag.SessionSpData.CommitChanges();
                // The statistic is collected from the stored rows and then saved on the device, so
                // the client sees that the device has archives.
                statistic = PollDataTableStatistic.CollectFromDbTable(bag, new TableInfoBag(tableInfo, null), ArchiveTableTypeEnum.Present, equipId, null, out _);
            }
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                statistic.SaveToEquipProperty(uow, uow.GetObjectByKey<DbEquip>(equipId));
                uow.CommitChanges();
            }

            var main = ShowMain();
            // The message box collector's Texts must stay empty; any box shown while the report is
            // made fails the test.
            using (var boxes = new Adapters.ModemSetupTests.MessageBoxes())
            using (var timer = new Timer { Interval = 50 })
            {
                // The report parameters: the day archive from 1 to 3 November, then "OK".
                timer.Tick += (s, e) =>
                {
                    // Only visible, loaded parameter dialogs are filled: day archive, a specified
                    // three-day period, then OK.
                    foreach (var dialog in Application.OpenForms.OfType<VspFormReportParameters>().Where(f => f.Visible && f.IsDataLoaded).ToArray())
                    {
                        Field<DevExpress.XtraEditors.CheckEdit>(dialog, "checkArchiveTypeDay").Checked = true;
                        Field<DevExpress.XtraEditors.CheckEdit>(dialog, "checkPeriodSpecified").Checked = true;
                        Field<VspDateEdit>(dialog, "dateStart").DateTime = new DateTime(2026, 11, 1);
                        Field<VspDateEdit>(dialog, "dateEnd").DateTime = new DateTime(2026, 11, 3);
                        Field<DevExpress.XtraEditors.SimpleButton>(dialog, "butOk").PerformClick();
                    }
                };
                timer.Start();
                try
                {
                    var grid = FindControl<VspGridControlEquipsV2>(OpenFromRibbon<VspFormEquipsV2>(main, "Приборы"));
                    // The device is brought into view and selected so the grid offers its report
                    // items.
                    grid.MakeVisibleObject(grid.Session.GetObjectByKey<DbEquip>(equipId));
                    for (int i = 0; i < 20; i++)
                        Application.DoEvents();
                    // The device must have exactly one view-report item.
                    var item = Field<System.Collections.Generic.Dictionary<ReportTypeEnum, DevExpress.XtraBars.BarButtonItem>>(grid, "BarItemsViewReport").Values.Single();
                    Assert.True(item.IsVisible);
                    item.PerformClick();
                    Application.DoEvents();
                    var report = main.MdiChildren.OfType<VspFormReport>().Single();
                    var text = Field<DevExpress.XtraEditors.MemoEdit>(report, "memoDocument").Text;
                    Assert.Empty(boxes.Texts);
                    // Each value is formatted with "0.000" (10.25 becomes "10.250") and must
                    // appear in the report text.
                    Assert.All(new[] { 10.25, 20.5, 30.75 }, value => Assert.Contains(value.ToString("0.000"), text));
                }
                finally
                {
                    main.Close();
                    VspFormManager.MainForm = null;
                }
            }
        }

        /// <summary>
        /// Opens the maps screen and checks that the stored map became its working map: its type,
        /// its Init state, its single node level, and the node's dot at its stored coordinates.
        /// </summary>
        [Fact]
        public void MapOpensWithItsLevelAndObject()
        {
            // The user's map as the GIS settings store it: an OpenStreetMap with one named connection, a level of
            // nodes and one node with coordinates.
            int nodeId;
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var map = new DbMap(uow)
                {
                    Name = "Карта",
                    GISType = (int)TypeMapEnum.OpenStreetMap,
                    MapObjectParams = new MapObjectParams().ToString(),
                    StreetDefines = string.Empty,
                };
                var connection = new MapConnectParams();
                connection.Params.Add(new MapConnectParam { Name = "Подключение", Data = new OpenStreetConnectParams().ToString() });
                map.ConnectParams = connection.ToString();
                new DbMapLevel(uow) { MapId = map, TypeLevel = (int)TypeLevelEnum.Node, MapObjectId = "Узлы" };
                var node = new DbNode(uow) { Name = "Котельная " + Guid.NewGuid().ToString("N"), Latitude = 55.75, Longitude = 37.62 };
                uow.CommitChanges();
                nodeId = node.Id;
                // The user's default GIS settings are pointed at the new map and its connection
                // name; this is done after the first commit, which gives the map its Id.
                var gis = UserPropertiesDefaultGis.FromDb(uow, uow.GetObjectByKey<DbUser>(VspClient.Default.UserId));
                gis.MapId = map.Id;
                gis.ConnectionName = "Подключение";
                gis.Save(uow);
                uow.CommitChanges();
            }

            OpenFromMainWindow<VspFormMaps>("Карты", form =>
            {
                var map = FindControl<ObvaTo.Map.MapControl>(form).Map;
                Assert.IsType<OpenStreetMap>(map);
                Assert.Equal(MapState.Init, map.MapState);
                Assert.Equal("Узлы", map.WorkLevels.Single().MapObjectId);
                var layers = ((DevExpress.XtraMap.MapControl)map.Control).Layers;
                // The node level's layer is named after its MapObjectId.
                var nodes = layers.OfType<DevExpress.XtraMap.VectorItemsLayer>().Single(l => l.Name == "Узлы");
                // Single assumes that only one saved node has coordinates, which is why the blink
                // test does not save its node.
                var dot = nodes.Data.Items.OfType<DevExpress.XtraMap.MapDot>().Single();
                Assert.Equal(55.75, ((DevExpress.XtraMap.GeoPoint)dot.Location).Latitude);
                Assert.Equal(37.62, ((DevExpress.XtraMap.GeoPoint)dot.Location).Longitude);
            });
        }

        /// <summary>
        /// Works on a map built in memory without a form; painting, deleting and painting again
        /// under the same id must each succeed.
        /// </summary>
        [Fact]
        public void MapPlacesAgainANodeWhoseMarkerWasRemovedByItsMapId()
        {
            // The map screen removes a marker by its map id when the node's placement is deleted, and paints it
            // again when the node is placed anew.
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            {
                var map = new OpenStreetMap(uow);
                map.AddWorkLevel(new DbMapLevel(uow) { TypeLevel = (int)TypeLevelEnum.Node, MapObjectId = "Узлы" });
                var node = new DbNode(uow) { Name = "Котельная", Latitude = 55.75, Longitude = 37.62 };
                var nodes = ((DevExpress.XtraMap.MapControl)map.Control).Layers.OfType<DevExpress.XtraMap.VectorItemsLayer>().Single(l => l.Name == "Узлы");
                Assert.True(map.AddPaintObject("Узлы_1", TypeGroup.Uzl, node));
                Assert.True(map.DeleteMapObject("Узлы_1"));
                // After the delete, the layer must hold no items at all.
                Assert.Empty(nodes.Data.Items);

                Assert.True(map.AddPaintObject("Узлы_1", TypeGroup.Uzl, node));
                // The node is painted again as exactly one dot.
                Assert.Single(nodes.Data.Items.OfType<DevExpress.XtraMap.MapDot>());
            }
        }

        /// <summary>
        /// A marker coloured after the blink timer has already ticked with nothing to blink must
        /// still alternate between exactly two fills.
        /// </summary>
        [Fact]
        public void MapMarkerAlarmedAfterAQuietTickBlinks()
        {
            using (var uow = VspClient.Default.CreateUnitOfWork(true))
            using (var form = new Form())
            {
                var dbMap = new DbMap(uow) { Name = "Карта", GISType = (int)TypeMapEnum.OpenStreetMap, MapObjectParams = new MapObjectParams().ToString(), StreetDefines = string.Empty };
                new DbMapLevel(uow) { MapId = dbMap, TypeLevel = (int)TypeLevelEnum.Node, MapObjectId = "Узлы" };
                uow.CommitChanges();
                // Not saved: every saved node with coordinates shows on the map screen of the other tests.
                var node = new DbNode(uow) { Name = "Котельная", Latitude = 55.75, Longitude = 37.62 };
                // Built in view mode on the stored map, so InitWork finds the node level.
                var map = new OpenStreetMap(uow) { ItemMap = dbMap, MapMode = MapMode.View };
                form.Controls.Add(map.Control);
                form.Show();
                Assert.True(map.InitWork());
                map.AddPaintObject("Узлы_1", TypeGroup.Uzl, node);
                try
                {
                    // The blink timer ticks once a second; the first ticks find nothing blinking.
                    Pump(2500);
                    // Sets the marker's colour with the arguments 4 and true, after which its fill
                    // is expected to alternate.
                    map.SetObjectColor("Узлы_1", 4, true, node);
                    var dot = ((DevExpress.XtraMap.MapControl)map.Control).Layers.OfType<DevExpress.XtraMap.VectorItemsLayer>()
                        .Single(l => l.Name == "Узлы").Data.Items.OfType<DevExpress.XtraMap.MapDot>().Single();
                    var fills = new System.Collections.Generic.HashSet<int>();
                    // Samples the fill about every 50 ms for 3.5 s, spanning several one-second
                    // ticks; exactly two distinct ARGB values are expected.
                    var until = DateTime.Now.AddMilliseconds(3500);
                    while (DateTime.Now < until)
                    {
                        fills.Add(dot.Fill.ToArgb());
                        Pump(50);
                    }
                    Assert.Equal(2, fills.Count);
                }
                finally
                {
                    // CloseMap runs even when an assertion throws.
                    map.CloseMap();
                }
            }
        }

        /// <summary>
        /// Waits while handling messages every 10 ms, so timers and painting on this thread keep
        /// running; a plain Sleep would stop them.
        /// </summary>
        private static void Pump(int milliseconds)
        {
            var until = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < until)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Depth-first search in control order; returns the first control of the type, or null when
        /// there is none.
        /// </summary>
        private static T FindControl<T>(Control parent) where T : Control
        {
            foreach (Control c in parent.Controls)
            {
                if (c is T t) return t;
                var found = FindControl<T>(c);
                if (found != null) return found;
            }
            return null;
        }
    }
}
