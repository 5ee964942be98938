/*
 * Shows a settings dialog for the database connection, server network settings, console autostart
 * and log level, and writes the edited values back. OnLoadData builds a navigation tree whose
 * nodes are linked to tab pages with hidden headers, loads the registry settings and server
 * configuration into the controls, and reads the autostart flag from the current user's Run key.
 * Leaving the database node or pressing Ok runs UpdateDataSource, which checks the provider, the
 * connection and the database version, and blocks navigation or saving on failure. butOk_Click
 * takes a snapshot of the settings, saves the registry settings, the Run key and the configuration
 * file in that order, and restarts services only when a connection, port or node id changed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DevExpress.Xpo.DB;
using Microsoft.Win32;
using ObvaTo.Data;
using ObvaTo.Forms;

namespace ObvaTo.Services.Console
{
    public partial class FormSettings : VspForm
    {
        /// <summary>
        /// Both the read in OnLoadData and the write in butOk_Click open this path under
        /// CurrentUser with the 32-bit view, so they use the same location.
        /// </summary>
        private readonly string RegRunPath = @"Software\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// On load only the presence of this value decides the checkbox; the stored command is not
        /// read.
        /// </summary>
        private readonly string RegRunKey = "ObvaTo.Services.Console";
        /// <summary>
        /// SelectNodePage looks up the page here; a node without an entry leaves no page selected.
        /// </summary>
        private Dictionary<DevExpress.XtraTreeList.Nodes.TreeListNode, DevExpress.XtraTab.XtraTabPage> navMenuLinks = new();
        /// <summary>
        /// These node fields let the code jump back to a given page after a failed check, and let
        /// BeforeFocusNode recognise the database node.
        /// </summary>
        private DevExpress.XtraTreeList.Nodes.TreeListNode nodeDataSource;
        private DevExpress.XtraTreeList.Nodes.TreeListNode nodeNetwork;
        private DevExpress.XtraTreeList.Nodes.TreeListNode nodeConsole;
        private DevExpress.XtraTreeList.Nodes.TreeListNode nodeLog;
        private List<ObvaTo.Data.Transport.SystemNodeDef> SystemNodes = new List<ObvaTo.Data.Transport.SystemNodeDef>();

        public FormSettings()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Nodes and links are added before SelectNodePage is called, because that lookup depends
        /// on navMenuLinks being filled.
        /// </summary>
        protected override void OnLoadData()
        {
            // Навигация
            this.pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            // The assignment inside Add stores the node in its field and registers its page in one
            // step.
            this.navMenuLinks.Add(this.nodeDataSource = this.navMenu.AddItem("База данных", 0), this.pageDatasource);
            this.navMenuLinks.Add(this.nodeNetwork = this.navMenu.AddItem("Настройки сервера", 1), this.pageNetwork);
            this.navMenuLinks.Add(this.nodeConsole = this.navMenu.AddItem("Настройки консоли", 2), this.pageConsole);
            this.navMenuLinks.Add(this.nodeLog = this.navMenu.AddItem("Протоколирование", 3), this.pageLog);
            
            // Both stores are loaded before any control reads values from them.
            VspGlobal.RegistrySettings.Load();
            VspGlobal.ServerConfiguration.Load();
            this.databaseConnectionControl.LoadData(VspGlobal.ServerConfiguration.DataSource);
            // The network control receives the same DataSource object as the database control.
            this.vspSystemNodeControl1.LoadData(VspGlobal.ServerConfiguration.DataSource);

            // Each item's Value is a VspLogMessageTypeEnum member; butOk_Click casts Value back to
            // that enum, so every item must carry it.
            this.comboLogLevel.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Ошибки", VspLogMessageTypeEnum.Error));
            this.comboLogLevel.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Предупреждения", VspLogMessageTypeEnum.Warning));
            this.comboLogLevel.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Сообщения", VspLogMessageTypeEnum.Information));
            this.comboLogLevel.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Отладочная информация", VspLogMessageTypeEnum.Debug));
            this.comboLogLevel.Properties.Items.Add(new DevExpress.XtraEditors.Controls.ImageComboBoxItem("Подробная отладочная информация", VspLogMessageTypeEnum.Trace));
            // Picks the item whose value equals the stored LogLevel.
            this.comboLogLevel.SelectedItem = this.comboLogLevel.Properties.Items.GetItem(VspGlobal.RegistrySettings.LogLevel);

            // Активная страница
            this.SelectNodePage(this.nodeDataSource);

            // Автозапуск
            if (OperatingSystem.IsWindows())
            {
                using (var regRoot = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                {
                    // Opened read-only; if the Run key is missing, the checkbox keeps its designer
                    // state.
                    using (var regRun = regRoot.OpenSubKey(this.RegRunPath))
                    {
                        if (regRun != null) this.checkAutoRun.Checked = regRun.GetValue(this.RegRunKey) != null;
                    }
                }
            }

            // Finds the main form by exact type; the as cast yields null when no such form exists.
            FormMain formMain = VspFormManager.Forms.FirstOrDefault(c => c.GetType() == typeof(FormMain)) as FormMain;
            // When the main form is hidden, the dialog is shown in the taskbar; otherwise it stays
            // off it, as the designer sets.
            if (formMain != null && formMain.IsHidden) this.ShowInTaskbar = true;
        }

        private void SelectNodePage(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            // Setting FocusedNode raises the focus events, and AfterFocusNode calls back into this
            // method; the inequality check stops a repeated assignment when the node is already
            // focused.
            if (this.navMenu.FocusedNode != node) this.navMenu.FocusedNode = node;
            
            // A null node or a node with no linked page clears the selected page.
            if (node != null && this.navMenuLinks.TryGetValue(node, out DevExpress.XtraTab.XtraTabPage tabPage))
            {
                this.pages.SelectedTabPage = tabPage;
            }
            else
            {
                this.pages.SelectedTabPage = null;
            }
        }

        private void navMenu_AfterFocusNode(object sender, DevExpress.XtraTreeList.NodeEventArgs e)
        {
            // Keeps the visible page in step with whichever node gains focus, whether by a user
            // click or from code.
            this.SelectNodePage(e.Node);
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            // Загружаем данные из конфигурационного файла
            VspGlobal.ServerConfiguration.Load();
            // Both stores are reloaded, so the snapshot below holds the persisted values.
            VspGlobal.RegistrySettings.Load();

            // Сохраняем значения текущей конфигурации
            string currProvider = VspGlobal.ServerConfiguration.DataSource.Provider;
            // Snapshot of every setting whose change triggers a service restart at the end. For
            // example, changing only the log level or autostart leaves all of these equal, so no
            // restart happens.
            string currServer = VspGlobal.ServerConfiguration.DataSource.Server;
            string currDatabase = VspGlobal.ServerConfiguration.DataSource.Database;
            string currUser = VspGlobal.ServerConfiguration.DataSource.User;
            string currPassword = VspGlobal.ServerConfiguration.DataSource.Password;
            int currPortApp = VspGlobal.ServerConfiguration.Network.ApplicationServicePort;
            int currPortData = VspGlobal.ServerConfiguration.Network.DataServicePort;
            int currPortTransport = VspGlobal.ServerConfiguration.Network.TransportServicePort;
            int currPortTransportAssv = VspGlobal.ServerConfiguration.Network.TransportServiceAssvPort;
            int currPortOpc = VspGlobal.ServerConfiguration.Network.OpcServicePort;
            int currPortOpcClient = VspGlobal.ServerConfiguration.Network.OpcServiceClientPort;
            int currPortLoraUplink = VspGlobal.ServerConfiguration.Network.LoRaUplinkPort;
            int currSystemNodeId = VspGlobal.ServerConfiguration.SystemNode.Id;
            int currOpcSystemNodeId = VspGlobal.ServerConfiguration.OpcServiceProxy.OpcService.SystemNodeId;

            // Проверяем введеные данные и записываем их в конфигурационный файл
            var newDatasource = this.UpdateDataSource();
            // Null means validation failed; nothing has been written yet and the dialog stays open
            // on the database page.
            if (newDatasource == null)
            {
                this.SelectNodePage(this.nodeDataSource);
                return;
            }

            // Updates the configuration in memory only; the file is written later by Save.
            VspGlobal.ServerConfiguration.SetDataSource(newDatasource);
            // If the network control rejects its input, the user is taken to the network page and
            // the configuration file is not saved.
            if (!this.vspSystemNodeControl1.SaveData())
            {
                this.SelectNodePage(this.nodeNetwork);
                return;
            }

            // SelectedItem must be one of the items added in OnLoadData, whose Value is the enum.
            VspGlobal.RegistrySettings.LogLevel = (VspLogMessageTypeEnum)((DevExpress.XtraEditors.Controls.ImageComboBoxItem)this.comboLogLevel.SelectedItem).Value;
            // A registry failure stops the method before the Run key and the configuration file
            // are touched.
            if (!VspGlobal.RegistrySettings.Save())
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не удалось сохранить информацию в реестре.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Автозапуск
            if (OperatingSystem.IsWindows())
            {
                using (var regRoot = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Registry32))
                {
                    // Opened writable; if the Run key is missing, the autostart change is skipped
                    // without a message.
                    using (var regRun = regRoot.OpenSubKey(this.RegRunPath, true))
                    {
                        if (regRun != null)
                        {
                            // Stores the executable path in quotes, so a path with spaces stays
                            // one command. DeleteValue with false does not throw when the value is
                            // absent.
                            if (this.checkAutoRun.Checked)
                                regRun.SetValue(this.RegRunKey, "\"" + VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.MainApp, VspPathStoreEnum.Application), VspGlobal.GetCurrentProcessFileName(true) + "\"") );
                            else 
                                regRun.DeleteValue(this.RegRunKey, false);
                        }
                    }
                }
            }

            // The configuration file is written last, after the registry and the Run key have
            // already been changed.
            if (!VspGlobal.ServerConfiguration.Save())
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не удалось сохранить файл конфигурации.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Any difference from the snapshot restarts the services; for example, changing only
            // the data service port from one value to another is enough.
            if (
                currProvider != VspGlobal.ServerConfiguration.DataSource.Provider ||
                currServer != VspGlobal.ServerConfiguration.DataSource.Server ||
                currDatabase != VspGlobal.ServerConfiguration.DataSource.Database ||
                currUser != VspGlobal.ServerConfiguration.DataSource.User ||
                currPassword != VspGlobal.ServerConfiguration.DataSource.Password ||
                currPortApp != VspGlobal.ServerConfiguration.Network.ApplicationServicePort ||
                currPortData != VspGlobal.ServerConfiguration.Network.DataServicePort ||
                currPortTransport != VspGlobal.ServerConfiguration.Network.TransportServicePort ||
                currPortTransportAssv != VspGlobal.ServerConfiguration.Network.TransportServiceAssvPort ||
                currPortOpc != VspGlobal.ServerConfiguration.Network.OpcServicePort ||
                currPortOpcClient != VspGlobal.ServerConfiguration.Network.OpcServiceClientPort ||
                currSystemNodeId != VspGlobal.ServerConfiguration.SystemNode.Id ||
                currOpcSystemNodeId != VspGlobal.ServerConfiguration.OpcServiceProxy.OpcService.SystemNodeId ||
                currPortLoraUplink != VspGlobal.ServerConfiguration.Network.LoRaUplinkPort)
            {
                // The restart runs synchronously on the UI thread with no cancellation, so a wait
                // cursor is shown for its duration.
                this.Cursor = Cursors.WaitCursor;
                ServiceControl.RestartServices(CancellationToken.None);
                this.Cursor = Cursors.Default;
            }

            // Reached only when every save succeeded; each failure path above returns and leaves
            // the dialog open.
            this.Close();
        }

        /// <summary>
        /// Only leaving the database node is validated; setting CanFocus to false keeps focus there
        /// until the settings pass.
        /// </summary>
        private void navMenu_BeforeFocusNode(object sender, DevExpress.XtraTreeList.BeforeFocusNodeEventArgs e)
        {
            // Проверим введенные параметры базы данных
            if (e.OldNode == this.nodeDataSource)
            {
                if (this.UpdateDataSource() == null) e.CanFocus = false;
            }
        }

        /// <summary>
        /// Runs a chain of checks in which each failure shows a warning and returns null. The steps
        /// are reading the control, resolving a provider factory, testing the connection, opening
        /// the existing schema, checking the version, and passing the result to the network
        /// control. It never writes the configuration; callers decide what to do with the returned
        /// object.
        /// </summary>
        private DataSourceConfiguration UpdateDataSource()
        {
            // Проверим введенные параметры базы данных
            DataSourceConfiguration ds = this.databaseConnectionControl.SaveData(false);
            // A null from the control ends the checks with no further message here.
            if (ds == null) return null;

            IVspProviderFactory factory = VspDataHelper.GetVspProviderFactory(ds.Provider);
            if (factory == null)
            {
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Выбранный провайдер не поддерживается.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // Проверяем параметры подключения
            CheckDatabaseConnectResult resultConnect = factory.CheckDatabaseConnect(ds);
            // Any result other than IsOK fails; the provider's ErrorText is shown when present,
            // otherwise a generic text.
            if (resultConnect.CheckDatabaseConnect != CheckDatabaseConnectEnum.IsOK)
            {
                if (!StringHelper.IsNullOrWhiteSpace(resultConnect.ErrorText))
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(this, resultConnect.ErrorText, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не удалось подключиться к базе данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                return null;
            }

            // Проверяем версию базы данных
            using (IVspProvider provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(ds), AutoCreateOption.SchemaAlreadyExists, false))
            {
                // SchemaAlreadyExists means only an existing schema is opened. The using block
                // disposes the provider once the version check ends.
                if (provider == null)
                {
                    DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не удалось подключиться к существующей базе данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }

                CheckDatabaseVersionResult resultVersion = CheckDatabaseVersion.Check(provider);
                // Any status other than BaseIsOK rejects the settings, with the same choice
                // between ErrorText and a fallback message.
                if (resultVersion.CheckBaseStatus != CheckBaseVersionEnum.BaseIsOK)
                {
                    if (!StringHelper.IsNullOrWhiteSpace(resultVersion.ErrorText))
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(this, resultVersion.ErrorText, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        DevExpress.XtraEditors.XtraMessageBox.Show(this, "Не удалось проверить версию базы данных.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    return null;
                }
            }

            // The network control receives the checked data source; if it rejects it, null is
            // returned without a message here.
            if (!this.vspSystemNodeControl1.UpdateData(ds)) return null;
            return ds;
        }

        internal class CreateConnectionResult
        {
            internal DevExpress.Xpo.DB.ProviderFactory ProviderFactory { get; set; }
            internal string ConnectionString { get; set; }
            internal DevExpress.Xpo.DB.ConnectionProviderSql ConnectionProviderSql { get; set; }
        }
    }
}
