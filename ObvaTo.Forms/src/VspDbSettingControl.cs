/*
 * Edits and checks database connection settings in a DevExpress-based control. OnLoadData fills
 * the editors from VspGlobal.ServerConfiguration, or falls back to defaults. The server and
 * database drop-downs are filled lazily, the first time they open or when their refresh buttons
 * are clicked. The flags _serverLoaded and _preExecute record whether each list is still current.
 * SaveData validates the input, tests the connection and the database version, and returns a new
 * DataSourceConfiguration, or null after showing a message.
 */
namespace ObvaTo.Forms
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.Sql;
    using System.Drawing;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.Controls;
    using DevExpress.Xpo.DB;
    using ObvaTo.Data;

    /// <summary>
    /// Форма настроек подключения к базе данных
    /// </summary>
    public class VspDbSettingControl : VspDataControl
    {
        #region Поля
        /// <summary>
        /// Set only at the end of OnLoadData, so the provider-change handler ignores selections
        /// made while the saved values are being applied.
        /// </summary>
        private bool _loaded;
        /// <summary>
        /// True once the server list has been filled. It is reset when the provider selection
        /// changes after loading.
        /// </summary>
        private bool _serverLoaded;
        /// <summary>
        /// True once the database list has been filled. It is reset when focus leaves the server,
        /// user or password editor.
        /// </summary>
        private bool _preExecute;
        #endregion

        #region Элементы управления
        private IContainer components;
        private GroupControl groupControl;
        private SimpleButton btnDbRefresh;
        private SimpleButton btnRefresh;
        private TextEdit txtPassword;
        private TextEdit txtUser;
        private ComboBoxEdit cmbDatabase;
        private ComboBoxEdit cmbServer;
        private ImageComboBoxEdit cmbProvider;
        private LabelControl lblDatabase;
        private LabelControl lblPassword;
        private LabelControl lblUser;
        private LabelControl lblServer;
        private LabelControl lblProvider;
        #endregion

        #region Конструктор
        public VspDbSettingControl()
        {
            this.InitializeComponent();
            this.btnRefresh.Image = Properties.Resources.Action_Refresh_16x16;
            this.btnDbRefresh.Image = Properties.Resources.Action_Refresh_16x16;
        }
        #endregion

        #region Переопределенные свойства и методы

        /// <inheritdoc />
        protected override void OnLoadData()
        {
            // Refreshes VspGlobal.ServerConfiguration before its DataSource values are read below.
            VspGlobal.ServerConfiguration.Load();

            // This is the only item added to the provider list, so index 0 below always selects
            // it.
            var i = new ImageComboBoxItem(@"<Выберите тип>", @"System.Data.SqlClient");
            this.cmbProvider.Properties.Items.Add(i);

            if (!StringHelper.IsNullOrWhiteSpace(VspGlobal.ServerConfiguration.DataSource.Provider))
            {
                // FirstOrDefault yields null when the saved provider matches no item, which leaves
                // the editor empty. SaveData then rejects it with the server message.
                this.cmbProvider.SelectedItem = this.cmbProvider.Properties.Items.OfType<ImageComboBoxItem>().FirstOrDefault(c => c.Value.Equals(VspGlobal.ServerConfiguration.DataSource.Provider));
                this.cmbServer.Text = VspGlobal.ServerConfiguration.DataSource.Server;
                this.cmbDatabase.Text = VspGlobal.ServerConfiguration.DataSource.Database;
                this.txtUser.Text = VspGlobal.ServerConfiguration.DataSource.User;
                this.txtPassword.Text = VspGlobal.ServerConfiguration.DataSource.Password;
            }
            else
            {
                this.cmbProvider.SelectedIndex = 0;
                // Default server text used when no provider has been saved yet.
                this.cmbServer.Text = @"(localdb)\v11.0";
            }

            this._loaded = true;
        }

        /// <summary>
        /// Загрузить список экземпляров сервера SQL с выбранным типом данных
        /// </summary>
        private void OnFillServerInstance()
        {
            // Nothing is enumerated when no provider is selected, or when the selected value is
            // not the SqlClient one.
            var c = this.cmbProvider.SelectedItem as ImageComboBoxItem;
            if (c != null)
            {
                var s = c.Value as string;

                if (s == "System.Data.SqlClient")
                    this.OnRefreshSqlServerInstance();
            }
        }

        private void OnRefreshSqlServerInstance()
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;
                // Returns a table of visible SQL Server instances. The list is cleared only after
                // this call succeeds, so a thrown exception leaves the previous items in place.
                var c = SqlDataSourceEnumerator.Instance.GetDataSources();
                this.cmbServer.Properties.Items.Clear();

                foreach (DataRow rw in c.Rows)
                {
                    var instance = rw["InstanceName"] as string;
                    // An empty instance name gives the bare server name. For example, ServerName
                    // "HOST" with InstanceName "SQLEXPRESS" becomes "HOST\SQLEXPRESS", while an
                    // empty InstanceName gives just "HOST".
                    this.cmbServer.Properties.Items.Add(string.IsNullOrEmpty(instance) ? rw["ServerName"] as string : string.Format("{0}\\{1}", rw["ServerName"], instance));
                }

                // Добавить это имя компа
                this.cmbServer.Properties.Items.Add(Environment.MachineName);

                // Добавить локальные имена
                foreach (var lclInstance in SqlHelper.GetLocalSqlServerInstanceNames().Select(lclInstance => string.Format("{0}\\{1}", Environment.MachineName, lclInstance)))
                    this.cmbServer.Properties.Items.Add(lclInstance);
            }
            catch (Exception)
            {
                // silent
            }
            finally
            {
                // Restores the cursor whether enumeration succeeded or threw.
                this.Cursor = Cursors.Default;
            }
        }

        private void OnRefreshDatabase()
        {
            // Database names are listed through the MS SQL factory whatever provider is selected.
            // The list uses the typed server and credentials and is sorted by the default string
            // order.
            var xx = new MSSqlProviderFactory();
            this.cmbDatabase.Properties.Items.Clear();
            this.cmbDatabase.Properties.Items.AddRange(xx.GetDatabases(this.cmbServer.Text, this.txtUser.Text, this.txtPassword.Text).OrderBy(c => c).ToArray());
        }

        /// <summary>
        /// Bound to the provider editor's SelectedIndexChanged. It marks the server list stale, so
        /// the next popup enumerates again.
        /// </summary>
        private void OnServerEditValueChanged(object c, EventArgs e)
        {
            if (this._loaded)
            {
                this._serverLoaded = false;
                this.cmbServer.Properties.Items.Clear();
            }
        }

        /// <summary>
        /// Runs before the drop-down opens. Enumeration happens only while the list is marked
        /// stale.
        /// </summary>
        private void OnServerQueryPopUp(object c, CancelEventArgs e)
        {
            if (!this._serverLoaded)
                this.OnServerRefresh(c, e);
        }

        /// <summary>
        /// The flag is set even when nothing was enumerated, so later popups do not retry. The
        /// refresh button always re-runs enumeration.
        /// </summary>
        private void OnServerRefresh(object c, EventArgs e)
        {
            this.OnFillServerInstance();
            this._serverLoaded = true;
        }

        private void OnDatabaseQueryPopUp(object c, CancelEventArgs e)
        {
            if (!this._preExecute)
                this.OnDatabaseRefresh(c, e);
        }

        /// <summary>
        /// Called by the refresh button and by the first popup. The popup reuses the list until
        /// OnPassLeave clears the flag.
        /// </summary>
        private void OnDatabaseRefresh(object c, EventArgs e)
        {
            this.OnRefreshDatabase();
            this._preExecute = true;
        }

        /// <summary>
        /// Checks run in order: provider and server, database, user name, then connection, then
        /// schema version. The first failure shows a message and returns null. The password is not
        /// required to be non-empty.
        /// </summary>
        public DataSourceConfiguration SaveData()
        {
            var x = this.cmbProvider.SelectedItem as ImageComboBoxItem;
            if (x == null || StringHelper.IsNullOrWhiteSpace(this.cmbServer.Text))
            {
                XtraMessageBox.Show(this, @"Необходимо указать сервер", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return null;
            }

            if (StringHelper.IsNullOrWhiteSpace(this.cmbDatabase.Text))
            {
                XtraMessageBox.Show(this, @"Необходимо указать базу данных", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return null;
            }

            if (StringHelper.IsNullOrWhiteSpace(this.txtUser.Text))
            {
                XtraMessageBox.Show(this, @"Необходимо указать имя пользователя", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return null;
            }

            // Проверить соединение
            var providerFactory = VspDataHelper.GetVspProviderFactory((string)this.cmbProvider.EditValue);
            // The factory is looked up by the provider editor's EditValue, which is the selected
            // item's value string.
            if (providerFactory == null)
            {
                XtraMessageBox.Show(this, @"Не найден Провайдер данных для работы проверки соединения", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return null;
            }

            var checkConnect = providerFactory.CheckDatabaseConnect(this.cmbServer.Text, this.txtUser.Text, this.txtPassword.Text, this.cmbDatabase.Text);
            // A non-success result shows the provider's own error text when present, otherwise a
            // generic message.
            if (checkConnect.CheckDatabaseConnect != CheckDatabaseConnectEnum.Success)
            {
                if (!StringHelper.IsNullOrWhiteSpace(checkConnect.ErrorText))
                    XtraMessageBox.Show(this, checkConnect.ErrorText, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                else
                    XtraMessageBox.Show(this, @"Не удалось установить соединение с указанной базой данных", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return null;
            }

            // Проверить базу данных
            using (var xp = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(x.Value as string, this.cmbServer.Text, this.txtUser.Text, this.txtPassword.Text, this.cmbDatabase.Text), AutoCreateOption.SchemaAlreadyExists, false))
            {
                // The provider is created with SchemaAlreadyExists, so XPO does not create the
                // schema during the check. It is disposed when the block exits, including on early
                // returns.
                if (xp == null)
                {
                    XtraMessageBox.Show(this, @"Невозможно проверить версию базы данных", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return null;
                }

                // Compares the database version against the application's expected version.
                var checkBase = CheckDatabaseVersion.Check(xp, null, null);

                if (checkBase.CheckBaseStatus != CheckBaseVersionEnum.Success)
                {
                    if (!StringHelper.IsNullOrWhiteSpace(checkBase.ErrorText))
                        XtraMessageBox.Show(this, checkBase.ErrorText, VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    else
                        XtraMessageBox.Show(this, @"Версия базы данных не соответствует ядру", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    return null;
                }
            }

            // The result is only returned here; storing it is left to the caller.
            return new DataSourceConfiguration
            {
                Provider = (string)x.Value,
                Server = this.cmbServer.Text,
                Database = this.cmbDatabase.Text,
                User = this.txtUser.Text,
                Password = this.txtPassword.Text,
            };
        }

        private void OnPassLeave(object c, EventArgs e)
        {
            // Bound to the Leave event of the user, password and server editors. Any of them may
            // change the credentials used to list databases, so the next database popup reloads
            // the list.
            this._preExecute = false;
        }

        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only on explicit disposal, not from a finalizer.
            if (disposing && (this.components != null))
                this.components.Dispose();

            base.Dispose(disposing);
        }
        #endregion

        #region Дизайнер
        /// <summary>
        /// Builds the layout and wires the handlers: refresh buttons to OnServerRefresh and
        /// OnDatabaseRefresh, popups to the lazy loaders, provider selection to
        /// OnServerEditValueChanged, and Leave events to OnPassLeave.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupControl = new GroupControl();
            this.btnDbRefresh = new SimpleButton();
            this.btnRefresh = new SimpleButton();
            this.txtPassword = new TextEdit();
            this.txtUser = new TextEdit();
            this.cmbDatabase = new ComboBoxEdit();
            this.cmbServer = new ComboBoxEdit();
            this.cmbProvider = new ImageComboBoxEdit();
            this.lblDatabase = new LabelControl();
            this.lblPassword = new LabelControl();
            this.lblUser = new LabelControl();
            this.lblServer = new LabelControl();
            this.lblProvider = new LabelControl();
            ((ISupportInitialize)this.groupControl).BeginInit();
            this.groupControl.SuspendLayout();
            ((ISupportInitialize)this.txtPassword.Properties).BeginInit();
            ((ISupportInitialize)this.txtUser.Properties).BeginInit();
            ((ISupportInitialize)this.cmbDatabase.Properties).BeginInit();
            ((ISupportInitialize)this.cmbServer.Properties).BeginInit();
            ((ISupportInitialize)this.cmbProvider.Properties).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl
            // 
            this.groupControl.Controls.Add(this.btnDbRefresh);
            this.groupControl.Controls.Add(this.btnRefresh);
            this.groupControl.Controls.Add(this.txtPassword);
            this.groupControl.Controls.Add(this.txtUser);
            this.groupControl.Controls.Add(this.cmbDatabase);
            this.groupControl.Controls.Add(this.cmbServer);
            this.groupControl.Controls.Add(this.cmbProvider);
            this.groupControl.Controls.Add(this.lblDatabase);
            this.groupControl.Controls.Add(this.lblPassword);
            this.groupControl.Controls.Add(this.lblUser);
            this.groupControl.Controls.Add(this.lblServer);
            this.groupControl.Controls.Add(this.lblProvider);
            this.groupControl.Location = new Point(3, 3);
            this.groupControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl.LookAndFeel.UseWindowsXPTheme = true;
            this.groupControl.Name = "groupControl";
            this.groupControl.Size = new Size(381, 191);
            this.groupControl.TabIndex = 1;
            this.groupControl.Text = "Параметры подключения";
            // 
            // btnDbRefresh
            // 
            this.btnDbRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnDbRefresh.Location = new Point(347, 155);
            this.btnDbRefresh.Name = "btnDbRefresh";
            this.btnDbRefresh.Size = new Size(24, 23);
            this.btnDbRefresh.TabIndex = 11;
            this.btnDbRefresh.Text = string.Empty;
            this.btnDbRefresh.Click += new EventHandler(this.OnDatabaseRefresh);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.btnRefresh.Location = new Point(347, 60);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new Size(24, 23);
            this.btnRefresh.TabIndex = 4;
            this.btnRefresh.Text = string.Empty;
            this.btnRefresh.Click += new EventHandler(this.OnServerRefresh);
            // 
            // txtPassword
            // 
            this.txtPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtPassword.Location = new Point(142, 123);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Properties.MaxLength = 20;
            this.txtPassword.Properties.UseSystemPasswordChar = true;
            this.txtPassword.Size = new Size(229, 20);
            this.txtPassword.TabIndex = 8;
            this.txtPassword.Leave += new EventHandler(this.OnPassLeave);
            // 
            // txtUser
            // 
            this.txtUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.txtUser.Location = new Point(142, 94);
            this.txtUser.Name = "txtUser";
            this.txtUser.Size = new Size(229, 20);
            this.txtUser.TabIndex = 6;
            this.txtUser.Leave += new EventHandler(this.OnPassLeave);
            // 
            // cmbDatabase
            // 
            this.cmbDatabase.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbDatabase.Location = new Point(142, 156);
            this.cmbDatabase.Name = "cmbDatabase";
            this.cmbDatabase.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.cmbDatabase.Size = new Size(199, 20);
            this.cmbDatabase.TabIndex = 10;
            this.cmbDatabase.QueryPopUp += new CancelEventHandler(this.OnDatabaseQueryPopUp);
            // 
            // cmbServer
            // 
            this.cmbServer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbServer.Location = new Point(142, 61);
            this.cmbServer.Name = "cmbServer";
            this.cmbServer.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.cmbServer.Size = new Size(199, 20);
            this.cmbServer.TabIndex = 3;
            this.cmbServer.QueryPopUp += new CancelEventHandler(this.OnServerQueryPopUp);
            this.cmbServer.Leave += new EventHandler(this.OnPassLeave);
            // 
            // cmbProvider
            // 
            this.cmbProvider.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.cmbProvider.Location = new Point(142, 27);
            this.cmbProvider.Name = "cmbProvider";
            this.cmbProvider.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.cmbProvider.Size = new Size(229, 20);
            this.cmbProvider.TabIndex = 1;
            this.cmbProvider.SelectedIndexChanged += new EventHandler(this.OnServerEditValueChanged);
            // 
            // lblDatabase
            // 
            this.lblDatabase.Location = new Point(10, 163);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new Size(69, 13);
            this.lblDatabase.TabIndex = 9;
            this.lblDatabase.Text = "База данных:";
            // 
            // lblPassword
            // 
            this.lblPassword.Location = new Point(10, 130);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(41, 13);
            this.lblPassword.TabIndex = 7;
            this.lblPassword.Text = "Пароль:";
            // 
            // lblUser
            // 
            this.lblUser.Location = new Point(10, 97);
            this.lblUser.Name = "lblUser";
            this.lblUser.Size = new Size(97, 13);
            this.lblUser.TabIndex = 5;
            this.lblUser.Text = "Имя пользователя:";
            // 
            // lblServer
            // 
            this.lblServer.Location = new Point(10, 64);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new Size(111, 13);
            this.lblServer.TabIndex = 2;
            this.lblServer.Text = "Сервер (экземпляр):";
            // 
            // lblProvider
            // 
            this.lblProvider.Location = new Point(10, 30);
            this.lblProvider.Name = "lblProvider";
            this.lblProvider.Size = new Size(60, 13);
            this.lblProvider.TabIndex = 0;
            this.lblProvider.Text = "Тип сервера:";
            // 
            // VspDbSettingControl
            // 
            this.Controls.Add(this.groupControl);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspDbSettingControl";
            this.Size = new Size(394, 204);
            ((ISupportInitialize)this.groupControl).EndInit();
            this.groupControl.ResumeLayout(false);
            this.groupControl.PerformLayout();
            ((ISupportInitialize)this.txtPassword.Properties).EndInit();
            ((ISupportInitialize)this.txtUser.Properties).EndInit();
            ((ISupportInitialize)this.cmbDatabase.Properties).EndInit();
            ((ISupportInitialize)this.cmbServer.Properties).EndInit();
            ((ISupportInitialize)this.cmbProvider.Properties).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }
}
