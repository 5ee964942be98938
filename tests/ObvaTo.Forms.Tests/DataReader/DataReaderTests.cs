using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraBars;
using ObvaTo.Data;
using ObvaTo.DataReader;
using ObvaTo.Services;
using Xunit;

namespace ObvaTo.Forms.Tests.DataReader
{
    /// <summary>The data reader's main window over a signed-in client, created as its Program creates it.</summary>
    [Collection("Client")]
    public class DataReaderTests : IClassFixture<ClientEnvironment>
    {
        public DataReaderTests()
        {
            // Program.Main makes the user folders and the log before the main window, which writes to it on loading.
            VspFormCommonHelper.CreateUserPathIfDontExist();
            var log = typeof(FormMain).Assembly.GetType("ObvaTo.DataReader.Program").GetProperty("Log", BindingFlags.NonPublic | BindingFlags.Static);
            if (log.GetValue(null) == null)
                log.SetValue(null, new VspLog(new VspLogConfiguration()));
            // Update checks off (the common configuration's Update Enabled="false"): the window's check calls the vendor's address.
            VspGlobal.CommonConfiguration.UpdateSettings.Enabled = false;
        }

        [Fact]
        public void MainWindowOpensWithDevicesList()
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                var result = VspFormManager.CreateForm<FormMain>();
                Assert.NotNull(result?.Form);
                VspFormManager.MainForm = result.Form;
                using (var main = result.Form)
                {
                    main.Show();
                    for (int i = 0; i < 10; i++)
                        Application.DoEvents();
                    Assert.Null(error);
                    Assert.True(main.IsDataLoaded);
                    var equips = VspFormManager.Forms.OfType<VspFormEquipsV2>().SingleOrDefault();
                    Assert.NotNull(equips);
                    Assert.True(equips.Visible);
                    // A tab of the main window (its tabbed MDI manager), not a dialog that blocks the ribbon.
                    Assert.Same(main, equips.MdiParent);
                    main.Close();
                }
            }
            finally
            {
                VspFormManager.CatchError -= handler;
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>
        /// The reader's own settings (find mode, poll settings of "find and poll") are written when the main window
        /// closes and read back when it opens again after the program start has loaded the saved configuration.
        /// </summary>
        [Fact]
        public void FindModeAndPollSettingsAreReadBack()
        {
            using (var main = OpenMain())
            {
                Field<BarCheckItem>(main, "barFindEquipCheck").Checked = true;
                VspFormManager.Objects["Common.PollData.Settings"] = new DsPollDataRequestTask { Data = PollDataTypeEnum.ArchiveHour | PollDataTypeEnum.ArchiveDay, ReWrite = true };
                main.Close();
            }
            VspFormManager.Objects.Remove("Common.PollData.Settings");
            VspFormManager.LoadConfiguration();

            using (var main = OpenMain())
            {
                Assert.True(Field<BarCheckItem>(main, "barFindEquipCheck").Checked);
                Assert.False(Field<BarCheckItem>(main, "barFindEquipAndPollCheck").Checked);
                Assert.Equal("Найти прибор", Field<BarButtonItem>(main, "barFindEquip").Caption);
                var settings = Assert.IsType<DsPollDataRequestTask>(VspFormManager.Objects["Common.PollData.Settings"]);
                Assert.Equal(PollDataTypeEnum.ArchiveHour | PollDataTypeEnum.ArchiveDay, settings.Data);
                Assert.True(settings.ReWrite);
                main.Close();
            }
        }

        /// <summary>The ribbon shows the buttons of its page's groups; clicking one runs its command (here the messages log of all devices).</summary>
        [Fact]
        public void RibbonButtonOpensItsScreen()
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                using (var main = OpenMain())
                {
                    main.Controls.OfType<DevExpress.XtraBars.Ribbon.RibbonControl>().Single().Controls.OfType<ToolStrip>()
                        .SelectMany(s => s.Items.OfType<ToolStripItem>()).Single(i => i.Text == "Журнал сообщений").PerformClick();
                    for (int i = 0; i < 10; i++)
                        Application.DoEvents();
                    Assert.Null(error);
                    Assert.True(main.MdiChildren.OfType<VspFormSystemMessage>().Single().Visible);
                    main.Close();
                }
            }
            finally
            {
                VspFormManager.CatchError -= handler;
                VspFormManager.MainForm = null;
            }
        }

        /// <summary>
        /// The devices list's "Добавить" drop-down opened and closed by Escape, then the list closed: the reader's
        /// message loop goes on with the keys that follow until the main window is closed.
        /// </summary>
        [Fact]
        public void ReaderGoesOnAfterAListWhoseDropDownWasClosedByEscape()
        {
            using (var main = OpenMain())
            using (var timer = new Timer { Interval = 100 })
            {
                // Wide enough for "Добавить" to stand on the list's bar.
                main.Size = new System.Drawing.Size(1270, 1000);
                var equips = main.MdiChildren.OfType<VspFormEquipsV2>().Single();
                equips.WindowState = FormWindowState.Maximized;
                Application.DoEvents();
                var add = ExchangeFileTests.All(equips).OfType<ToolStrip>().SelectMany(s => s.Items.OfType<ToolStripDropDownButton>()).Single(b => b.Text == "Добавить");
                var steps = new System.Collections.Generic.Queue<Action>(new Action[]
                {
                    () => add.ShowDropDown(), () => Press(main, Keys.Escape), () => equips.Close(), () => Press(main, Keys.A), () => main.Close(),
                });
                timer.Tick += (s, e) => steps.Dequeue()();
                timer.Start();
                Application.Run(main);
                Assert.Empty(steps);
                Assert.True(equips.IsDisposed);
            }
        }

        /// <summary>A key pressed and let go in the window, put in the message queue as Mono puts the keys X gives it.</summary>
        private static void Press(Control window, Keys key)
        {
            var xplatUI = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI");
            var msg = xplatUI.Assembly.GetType("System.Windows.Forms.Msg");
            var post = xplatUI.GetMethod("PostMessage", BindingFlags.NonPublic | BindingFlags.Static, null, new[] { typeof(IntPtr), msg, typeof(IntPtr), typeof(IntPtr) }, null);
            foreach (int message in new[] { 0x100, 0x101 })
                post.Invoke(null, new object[] { window.Handle, Enum.ToObject(msg, message), (IntPtr)key, IntPtr.Zero });
        }

        /// <summary>
        /// The start screen of "find a device", as the reader's find command opens it for a new search, opens with the
        /// search group the code sets for it (Взлет (Bitbus)) and its default type's bus address; "Выполнить" hands back
        /// the search as entered: that group, the bus address typed and the connection on this server's node.
        /// </summary>
        [Fact]
        public void FindDeviceScreenOpensWithASearchGroup()
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            using var timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                foreach (var box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm" && f.Visible).ToArray())
                    box.DialogResult = DialogResult.OK;
            };
            timer.Start();
            try
            {
                VspFormManager.OpenForm<VspFormStartFindEquip>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, out CreateFormResult<VspFormStartFindEquip> result, new object[] { null });
                Application.DoEvents();
                Assert.Null(error);
                using (var form = result.Form)
                {
                    T Control<T>(string name) => (T)typeof(VspFormStartFindEquip).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    Assert.Equal("Взлет (Bitbus)", Control<VspPopupContainerEdit>("comboEquipSearchGroups").Text);
                    Assert.Equal(1, Control<DevExpress.XtraEditors.SpinEdit>("spinEquipBusAddress").Value);
                    Control<DevExpress.XtraEditors.SpinEdit>("spinEquipBusAddress").Value = 7;
                    Control<DevExpress.XtraEditors.SimpleButton>("butOk").PerformClick();
                    var task = Assert.IsType<FindEquipTask>(form.Params.Result);
                    Assert.Equal((EquipSearchGroupEnum.GallezaBitbus, 7), (task.EquipSearchGroup.Type, task.EquipBusAddress));
                    Assert.Equal(ObvaTo.Services.Clients.VspClient.Default.SystemNodeId, task.GroupConnection.SystemNodeId);
                }
            }
            finally
            {
                VspFormManager.CatchError -= handler;
            }
        }

        /// <summary>
        /// The find screen's "Искомая группа приборов", as its popup opens, offers a search group whose models are all
        /// released ones (Release).
        /// </summary>
        [Fact]
        public void FindDeviceScreenOffersAGroupOfReleasedModels()
        {
            var released = EquipTypeHelper.EquipSearchGroups.Values.First(g => g.EquipTypes.Count > 0 && g.EquipTypes.Values.All(t => t.State == UsageStateEnum.Release));
            using (new Adapters.ModemSetupTests.MessageBoxes())
            {
                VspFormManager.OpenForm<VspFormStartFindEquip>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Modify, out CreateFormResult<VspFormStartFindEquip> result, new object[] { null });
                using (var form = result.Form)
                {
                    ExchangeFileTests.Field<VspPopupContainerEdit>(form, "comboEquipSearchGroups").ShowPopup();
                    var list = ExchangeFileTests.Field<VspControlEquipSearchGroups>(form, "equipSearchGroupsControl");
                    var table = (System.Data.DataTable)typeof(VspDataControlGridBase).GetProperty("Table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list);
                    Assert.Contains(released, table.Rows.Cast<System.Data.DataRow>().Select(r => r["Object"]));
                }
            }
        }

        /// <summary>After "Сменить пользователя" Program.Main disposes the status info and the client and signs in anew: the new main window loads.</summary>
        [Fact]
        public void SignInAfterChangeOfUserOpensTheMainWindow()
        {
            var settings = ObvaTo.Services.Clients.VspClient.Default.ConnectionInfo;
            OpenMain().Dispose();
            StatusInfo.Default.Dispose();
            ObvaTo.Services.Clients.VspClient.Default.Dispose();
            Assert.Null(ObvaTo.Services.Clients.VspClient.Default.Connect(settings, System.Threading.CancellationToken.None, true).Error);

            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                using (var main = OpenMain())
                {
                    Assert.Null(error);
                    main.Close();
                }
            }
            finally
            {
                VspFormManager.CatchError -= handler;
                VspFormManager.MainForm = null;
            }
        }

        private static FormMain OpenMain()
        {
            var main = VspFormManager.CreateForm<FormMain>().Form;
            VspFormManager.MainForm = main;
            main.Show();
            for (int i = 0; i < 10; i++)
                Application.DoEvents();
            Assert.True(main.IsDataLoaded);
            return main;
        }

        private static T Field<T>(FormMain main, string name) => (T)typeof(FormMain).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(main);
    }
}
