/*
 * Edits MS SQL connection settings: LoadData fills the server, database, login and password
 * fields, and SaveData validates them and writes one DataSourceConfiguration back. The server and
 * database combo boxes fill their lists only when first opened or when a refresh button is
 * clicked, and two flags record whether each list has been filled. Leaving the server, login or
 * password field clears the database flag, so the list is rebuilt with the new credentials. The
 * server list comes from network enumeration plus local instances; the database list is queried
 * from the server typed in.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Forms;
using ObvaTo.Services;

namespace ObvaTo.External.ObvaTo3
{
    /// <summary>
    /// Settings editor for the MS SQL source; server and database lists are filled lazily on first
    /// drop-down.
    /// </summary>
    public class ObvaTo3SettingsMsSqlControl : VspDataControl, ObvaTo.Forms.ObvaTo3.IExternalConnectionSettingsObvaTo3
    {
        // Default server: the highest-priority SQL Server instance of MsSqlHelper on this machine.
        private static string ConfigMssqlLocalProfile => $@"{Environment.MachineName}\{MsSqlHelper.MsSqlInstances.Last().InstanceName}";

        /// <summary>
        /// Set after the first server enumeration attempt and never cleared, so later drop-downs
        /// reuse the list until the refresh button is clicked.
        /// </summary>
        private bool _serverEnumInited;
        /// <summary>
        /// True while the database list matches the current server and credentials;
        /// ConnectionField_Leave clears it.
        /// </summary>
        private bool _databaseEnumInited;

        private IContainer components = null;
        private GroupControl gcConnection;
        private SimpleButton ubToolbarRefreshDatabases;
        private SimpleButton btToolbarRefreshServers;
        private TextEdit tbPassword;
        private TextEdit tbUserId;
        private ComboBoxEdit cbDatabaseName;
        private ComboBoxEdit cbServerName;
        private LabelControl lbDatabaseName;
        private LabelControl lbPassword;
        private LabelControl lbUserId;
        private LabelControl lbServerName;

        public ObvaTo3SettingsMsSqlControl()
        {
            InitializeComponent();
            // Both refresh buttons get the same icon here, after InitializeComponent has created
            // them; the designer leaves their text empty.
            ubToolbarRefreshDatabases.Image = ObvaTo.Forms.Properties.Resources.Action_Refresh_16x16;
            btToolbarRefreshServers.Image = ObvaTo.Forms.Properties.Resources.Action_Refresh_16x16;
        }

        /// <summary>
        /// Fills the fields from the first source that applies, in this order: saved MS SQL
        /// settings, then the server configuration when its provider is set, then the local
        /// default. The database field is assigned only in the first case, so in the others it
        /// keeps whatever it already held.
        /// </summary>
        public void LoadData(ExternalConnectionSettingsObvaTo3 connectionSettings)
        {
            // The server configuration is reloaded before each load so the fallback reads current
            // values.
            VspGlobal.ServerConfiguration.Load();

            // Saved settings are used only when they were stored for the MS SQL provider;
            // otherwise the server-wide data source is the fallback.
            if (connectionSettings.DataSourceSpDef != null && connectionSettings.DataSourceSpDef.Provider == "MSSqlServer")
            {
                cbServerName.Text = connectionSettings.DataSourceSpDef.Server;
                cbDatabaseName.Text = connectionSettings.DataSourceSpDef.Database;
                tbUserId.Text = connectionSettings.DataSourceSpDef.User;
                tbPassword.Text = connectionSettings.DataSourceSpDef.Password;
            }
            else if (!VspGlobal.ServerConfiguration.DataSource.Provider.IsNullOrWhiteSpace())
            {
                // Взять настройки соединения из глобальной конфигурации сервера
                cbServerName.Text = VspGlobal.ServerConfiguration.DataSource.Server;
                tbUserId.Text = VspGlobal.ServerConfiguration.DataSource.User;
                tbPassword.Text = VspGlobal.ServerConfiguration.DataSource.Password;
            }
            else
            {
                // Установить конфигурацию по умолчанию
                cbServerName.Text = ConfigMssqlLocalProfile;
            }
            // Set whichever branch ran above.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Rebuilds the server list in this order: network servers, then the bare machine name,
        /// then each local instance as machine\instance. For example, an instance SQLEXPRESS on
        /// machine PC1 gives PC1\SQLEXPRESS.
        /// </summary>
        private void InitServerEnum()
        {
            try
            {
                Cursor = Cursors.WaitCursor;
                // Network enumeration can take several seconds, which is why the wait cursor is
                // shown first.
                var dataTable = System.Data.Sql.SqlDataSourceEnumerator.Instance.GetDataSources();
                // Cleared only after GetDataSources returns, so a failed enumeration leaves the
                // previous list in place.
                cbServerName.Properties.Items.Clear();
                // Each row adds only its ServerName column value.
                foreach (System.Data.DataRow dr in dataTable.Rows)
                    cbServerName.Properties.Items.Add(dr["ServerName"]);

                // Локальная машина
                var lclMachine = Environment.MachineName;
                cbServerName.Properties.Items.Add(lclMachine);
                // Локальный SQL Express сервис
                foreach (var lclInstance in MsSqlHelper.GetLocalSqlServerInstanceNames().Select(c => $"{lclMachine}\\{c}"))
                {
                    cbServerName.Properties.Items.Add(lclInstance);
                }
            }
            catch
            {
                // ignored
            }
            finally
            {
                // Restored in finally so the wait cursor goes away even when something throws.
                // Because the exception is swallowed above, the list may hold only the entries
                // added before the failure.
                Cursor = Cursors.Default;
            }
        }

        private void InitDatabaseEnum()
        {
            var db = new DevExpress.Xpo.DB.MSSqlProviderFactory();

            // Cleared before the query, so when GetDatabases throws, the drop-down is left empty
            // and the flag stays false.
            cbDatabaseName.Properties.Items.Clear();
            // Databases are listed with the credentials currently typed in and sorted by name; the
            // call is not wrapped, so an unreachable server or a bad login reaches the caller.
            cbDatabaseName.Properties.Items.AddRange(db.GetDatabases(cbServerName.Text, tbUserId.Text, tbPassword.Text).OrderBy(c => c).ToArray());
        }

        /// <summary>
        /// Runs before the server drop-down opens; the first time, it goes through the refresh
        /// handler so that both paths share the flag update.
        /// </summary>
        private void cbServerName_QueryPopUp(object sender, CancelEventArgs e)
        {
            if (!_serverEnumInited)
            {
                btToolbarRefreshServers_Click(sender, e);
            }
        }

        private void btToolbarRefreshServers_Click(object sender, EventArgs e)
        {
            InitServerEnum();
            // The flag is set even when enumeration failed and was swallowed, so opening the
            // drop-down does not retry; only the refresh button does.
            _serverEnumInited = true;
        }

        /// <summary>
        /// Runs before the database drop-down opens and refills the list unless it is still
        /// current; an exception from the query propagates out of this event handler.
        /// </summary>
        private void cbDatabaseName_QueryPopUp(object sender, CancelEventArgs e)
        {
            if (!_databaseEnumInited)
            {
                ubToolbarRefreshDatabases_Click(sender, e);
            }
        }

        private void ubToolbarRefreshDatabases_Click(object sender, EventArgs e)
        {
            InitDatabaseEnum();
            // The flag is set only when the database query returns, so a failed query leaves it
            // false and the next drop-down tries again.
            _databaseEnumInited = true;
        }
        
        /// <summary>
        /// Checks server, database and login in that order and stops at the first blank one,
        /// showing a message for it; whitespace-only text counts as blank.
        /// </summary>
        public bool ValidateData()
        {
            if (cbServerName.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(this, @"Введите имя сервера в поле 'Сервер'", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            if (cbDatabaseName.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(this, @"Введите имя базы данных в поле 'База данных'", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            // A password is not required, so an empty password passes validation.
            if (tbUserId.Text.IsNullOrWhiteSpace())
            {
                XtraMessageBox.Show(this, @"Введите имя учетной записи в поле 'Пользователь'", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Callers get no return value, so they cannot tell from this call alone whether the
        /// settings were changed.
        /// </summary>
        public void SaveData(ExternalConnectionSettingsObvaTo3 connectionSettings)
        {
            // When validation fails, the settings object is left unchanged and the user has
            // already seen a message box.
            if (!ValidateData()) return;

            // Provider is set to the same string LoadData checks, so the values saved here are
            // read back into the fields on the next load.
            var cfg = new DataSourceConfiguration();
            cfg.Provider = "MSSqlServer";
            cfg.Server = cbServerName.Text;
            cfg.Database = cbDatabaseName.Text;
            cfg.User = tbUserId.Text;
            cfg.Password = tbPassword.Text;

            connectionSettings.SourceType = ObvaTo3SourceTypeEnum.MsSql;
            connectionSettings.DataSourceSpDef = cfg;
            // The same MS SQL configuration is also handed to the file settings, so both slots
            // hold the values entered here.
            connectionSettings.DataSourceSpData = cfg;
        }

        #region Переопределяемые методы компонента

        /// <summary>
        /// Wired to the Leave events of the server combo box and both text boxes; leaving the
        /// database combo box does not clear the flag.
        /// </summary>
        private void ConnectionField_Leave(object sender, EventArgs e)
        {
            // Leaving the server, login or password field marks the database list stale, so the
            // next drop-down queries the server again with the changed credentials.
            _databaseEnumInited = false;
        }

        /// <summary>
        /// Disposes the designer container only on explicit disposal, then calls the base
        /// implementation.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        #endregion

        #region Код, созданный конструктором компонентов

        /// <summary>
        /// Builds the controls inside a group box docked to fill the control, and wires the
        /// QueryPopUp, Click and Leave handlers that drive the lazy list loading. Tab order runs
        /// server, its refresh button, login, password, database, then its refresh button. The
        /// password box masks input and accepts at most 20 characters.
        /// </summary>
        private void InitializeComponent()
        {
            gcConnection = new GroupControl();
            ubToolbarRefreshDatabases = new SimpleButton();
            btToolbarRefreshServers = new SimpleButton();
            tbPassword = new TextEdit();
            tbUserId = new TextEdit();
            cbDatabaseName = new ComboBoxEdit();
            cbServerName = new ComboBoxEdit();
            lbDatabaseName = new LabelControl();
            lbPassword = new LabelControl();
            lbUserId = new LabelControl();
            lbServerName = new LabelControl();
            ((ISupportInitialize)gcConnection).BeginInit();
            gcConnection.SuspendLayout();
            ((ISupportInitialize)tbPassword.Properties).BeginInit();
            ((ISupportInitialize)tbUserId.Properties).BeginInit();
            ((ISupportInitialize)cbDatabaseName.Properties).BeginInit();
            ((ISupportInitialize)cbServerName.Properties).BeginInit();
            SuspendLayout();
            // 
            // gcConnection
            // 
            gcConnection.Controls.Add(ubToolbarRefreshDatabases);
            gcConnection.Controls.Add(btToolbarRefreshServers);
            gcConnection.Controls.Add(tbPassword);
            gcConnection.Controls.Add(tbUserId);
            gcConnection.Controls.Add(cbDatabaseName);
            gcConnection.Controls.Add(cbServerName);
            gcConnection.Controls.Add(lbDatabaseName);
            gcConnection.Controls.Add(lbPassword);
            gcConnection.Controls.Add(lbUserId);
            gcConnection.Controls.Add(lbServerName);
            gcConnection.Dock = DockStyle.Fill;
            gcConnection.Location = new Point(0, 0);
            gcConnection.Name = "gcConnection";
            gcConnection.Size = new Size(394, 159);
            gcConnection.TabIndex = 0;
            gcConnection.Text = "Подключение к MS SQL Server";
            // 
            // ubToolbarRefreshDatabases
            // 
            ubToolbarRefreshDatabases.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            ubToolbarRefreshDatabases.Location = new Point(360, 121);
            ubToolbarRefreshDatabases.Name = "ubToolbarRefreshDatabases";
            ubToolbarRefreshDatabases.Size = new Size(24, 23);
            ubToolbarRefreshDatabases.TabIndex = 9;
            ubToolbarRefreshDatabases.Text = "";
            ubToolbarRefreshDatabases.Click += new EventHandler(ubToolbarRefreshDatabases_Click);
            // 
            // btToolbarRefreshServers
            // 
            btToolbarRefreshServers.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btToolbarRefreshServers.Location = new Point(360, 26);
            btToolbarRefreshServers.Name = "btToolbarRefreshServers";
            btToolbarRefreshServers.Size = new Size(24, 23);
            btToolbarRefreshServers.TabIndex = 2;
            btToolbarRefreshServers.Text = "";
            btToolbarRefreshServers.Click += new EventHandler(btToolbarRefreshServers_Click);
            // 
            // tbPassword
            // 
            tbPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbPassword.Location = new Point(142, 89);
            tbPassword.Name = "tbPassword";
            tbPassword.Properties.MaxLength = 20;
            tbPassword.Properties.UseSystemPasswordChar = true;
            tbPassword.Size = new Size(242, 20);
            tbPassword.TabIndex = 6;
            tbPassword.Leave += new EventHandler(ConnectionField_Leave);
            // 
            // tbUserId
            // 
            tbUserId.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbUserId.Location = new Point(142, 60);
            tbUserId.Name = "tbUserId";
            tbUserId.Size = new Size(242, 20);
            tbUserId.TabIndex = 4;
            tbUserId.Leave += new EventHandler(ConnectionField_Leave);
            // 
            // cbDatabaseName
            // 
            cbDatabaseName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbDatabaseName.Location = new Point(142, 122);
            cbDatabaseName.Name = "cbDatabaseName";
            cbDatabaseName.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            cbDatabaseName.Size = new Size(212, 20);
            cbDatabaseName.TabIndex = 8;
            cbDatabaseName.QueryPopUp += new CancelEventHandler(cbDatabaseName_QueryPopUp);
            // 
            // cbServerName
            // 
            cbServerName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbServerName.Location = new Point(142, 27);
            cbServerName.Name = "cbServerName";
            cbServerName.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            cbServerName.Size = new Size(212, 20);
            cbServerName.TabIndex = 1;
            cbServerName.QueryPopUp += new CancelEventHandler(cbServerName_QueryPopUp);
            cbServerName.Leave += new EventHandler(ConnectionField_Leave);
            // 
            // lbDatabaseName
            // 
            lbDatabaseName.Location = new Point(10, 129);
            lbDatabaseName.Name = "lbDatabaseName";
            lbDatabaseName.Size = new Size(69, 13);
            lbDatabaseName.TabIndex = 7;
            lbDatabaseName.Text = "База данных:";
            // 
            // lbPassword
            // 
            lbPassword.Location = new Point(10, 96);
            lbPassword.Name = "lbPassword";
            lbPassword.Size = new Size(41, 13);
            lbPassword.TabIndex = 5;
            lbPassword.Text = "Пароль:";
            // 
            // lbUserId
            // 
            lbUserId.Location = new Point(10, 63);
            lbUserId.Name = "lbUserId";
            lbUserId.Size = new Size(97, 13);
            lbUserId.TabIndex = 3;
            lbUserId.Text = "Пользователь:";
            // 
            // lbServerName
            // 
            lbServerName.Location = new Point(10, 30);
            lbServerName.Name = "lbServerName";
            lbServerName.Size = new Size(111, 13);
            lbServerName.TabIndex = 0;
            lbServerName.Text = "Сервер:";
            // 
            // ObvaTo3SettingsMsSqlControl
            // 
            Controls.Add(gcConnection);
            Name = "ObvaTo3SettingsMsSqlControl";
            Size = new Size(394, 159);
            ((ISupportInitialize)gcConnection).EndInit();
            gcConnection.ResumeLayout(false);
            gcConnection.PerformLayout();
            ((ISupportInitialize)tbPassword.Properties).EndInit();
            ((ISupportInitialize)tbUserId.Properties).EndInit();
            ((ISupportInitialize)cbDatabaseName.Properties).EndInit();
            ((ISupportInitialize)cbServerName.Properties).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }
}
