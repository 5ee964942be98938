/*
 * Builds the connection editors for one database provider and converts between them and a
 * DataSourceConfiguration. The abstract base lays out the server, optional port, database, user
 * and password rows in its constructor, adding the port row only when the subclass has a
 * DefaultPort. The subclasses supply the provider name and the default port, and for SQL Server a
 * list of local instances for the server combo. LoadData takes values only from a configuration of
 * the same provider. SaveData always builds a new configuration instead of editing the one loaded.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Connection settings of one database provider in VspDatabaseConnectionControl: server,
    /// port, database, user and password rows; the provider kinds add what differs.
    /// </summary>
    public abstract class VspBaseTypedConnectionControl : VspUserControl
    {
        /// <summary>
        /// Vertical position of the next row. AddRow advances it and resizes the control to fit.
        /// </summary>
        private int nextTop = 8;
        protected readonly ComboBoxEdit comboServer = new ComboBoxEdit();
        protected readonly TextEdit textPort = new TextEdit();
        protected readonly TextEdit textDatabase = new TextEdit();
        protected readonly TextEdit textUser = new TextEdit();
        protected readonly TextEdit textPassword = new TextEdit();

        /// <summary>XPO provider name of DataSourceConfiguration.Provider ("MSSqlServer", "Postgres", "Firebird").</summary>
        public abstract string Provider { get; }

        /// <summary>Default port (null: the provider has none to set).</summary>
        protected virtual int? DefaultPort => null;

        /// <summary>
        /// DefaultPort is a virtual property read in the base constructor, so the subclass
        /// overrides decide it. The constant overrides shown add the port row for Postgres and
        /// Firebird and leave it out for SQL Server.
        /// </summary>
        protected VspBaseTypedConnectionControl()
        {
            AddRow("Сервер:", comboServer);
            if (DefaultPort != null)
                AddRow("Порт:", textPort);
            AddRow("База данных:", textDatabase);
            AddRow("Пользователь:", textUser);
            AddRow("Пароль:", textPassword);
            textPassword.Properties.PasswordChar = '*';
        }

        /// <summary>
        /// Each row takes 28 pixels, and the height becomes the next row position plus an 8-pixel
        /// margin. For example, five rows starting at 8 end at 148, giving a height of 156. Four
        /// rows give 128.
        /// </summary>
        protected void AddRow(string caption, BaseEdit editor)
        {
            Controls.Add(new LabelControl { Text = caption, Location = new Point(8, nextTop + 3) });
            editor.Location = new Point(140, nextTop);
            editor.Width = 260;
            Controls.Add(editor);
            nextTop += 28;
            Height = nextTop + 8;
        }

        /// <summary>True when a server of this provider is installed on this computer.</summary>
        public virtual bool ExistInstalledInstance(bool exceptLocalDB = true) => false;

        /// <summary>Default server name for a new connection.</summary>
        protected virtual string DefaultServer => "localhost";

        /// <summary>
        /// A null configuration, or one of another provider, counts as none. The server falls back
        /// to DefaultServer and the port to DefaultPort, and the remaining fields are cleared.
        /// </summary>
        public void LoadData(DataSourceConfiguration dataSource)
        {
            var own = dataSource != null && dataSource.Provider == Provider ? dataSource : null;
            comboServer.Text = own?.Server ?? DefaultServer;
            // With neither a stored port nor a default the text becomes null. A Postgres
            // configuration without a stored port shows 5432.
            textPort.Text = (own?.Port ?? DefaultPort)?.ToString();
            textDatabase.Text = own?.Database;
            textUser.Text = own?.User;
            textPassword.Text = own?.Password;
            IsDataLoaded = true;
        }

        /// <summary>
        /// Checks the server and then the database for non-blank text, focusing the first empty
        /// one. The port is checked only when its row exists, and a blank port passes.
        /// </summary>
        public bool ValidateData()
        {
            foreach (var (editor, caption) in new (BaseEdit, string)[] { (comboServer, "сервер"), (textDatabase, "базу данных") })
            {
                if (editor.Text.IsNullOrWhiteSpace())
                {
                    editor.Focus();
                    XtraMessageBox.Show(this, $"Требуется указать {caption}.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    return false;
                }
            }
            if (DefaultPort != null && !textPort.Text.IsNullOrWhiteSpace() && !int.TryParse(textPort.Text, out _))
            {
                textPort.Focus();
                XtraMessageBox.Show(this, "Неверно указан порт.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A blank or non-numeric port is saved as null, and a provider without a default port
        /// never saves one.
        /// </summary>
        public DataSourceConfiguration SaveData()
        {
            return new DataSourceConfiguration
            {
                Provider = Provider,
                Server = comboServer.Text,
                Port = DefaultPort != null && int.TryParse(textPort.Text, out var port) ? port : (int?)null,
                Database = textDatabase.Text,
                User = textUser.Text,
                Password = textPassword.Text,
            };
        }
    }

    /// <summary>Microsoft SQL Server; the local instances known to MsSqlHelper are offered.</summary>
    public class VspMssqlTypedConnectionControl : VspBaseTypedConnectionControl
    {
        /// <summary>
        /// The string must match what DataSourceConfiguration.Provider holds, because LoadData
        /// compares the two to decide whether a configuration belongs to this control.
        /// </summary>
        public override string Provider => "MSSqlServer";

        public VspMssqlTypedConnectionControl()
        {
            // Each local instance is offered as the machine name, a backslash and the instance
            // name.
            comboServer.Properties.Items.AddRange(LocalInstanceNames().Select(it => $@"{Environment.MachineName}\{it}").ToArray());
        }

        /// <summary>Local SQL Server instances (none where the registry cannot tell: not Windows).</summary>
        private static string[] LocalInstanceNames()
        {
            try
            {
                return MsSqlHelper.GetLocalSqlServerInstanceNames().ToArray();
            }
            catch (PlatformNotSupportedException)
            {
                // Only PlatformNotSupportedException is caught. Any other error from the helper
                // reaches the caller.
                return new string[0];
            }
        }

        /// <summary>
        /// SQL Server defaults to this computer's name instead of localhost.
        /// </summary>
        protected override string DefaultServer => Environment.MachineName;

        /// <summary>
        /// When exceptLocalDB is true, instances whose names start with LocalDB, in any letter
        /// case, do not count. When it is false, any instance counts.
        /// </summary>
        public override bool ExistInstalledInstance(bool exceptLocalDB = true)
        {
            return LocalInstanceNames().Any(it => !exceptLocalDB || !it.StartsWith("LocalDB", StringComparison.OrdinalIgnoreCase));
        }
    }

    /// <summary>PostgreSQL / Postgres Pro.</summary>
    public class VspPostrgeSqlTypedConnectionControl : VspBaseTypedConnectionControl
    {
        public override string Provider => "Postgres";
        protected override int? DefaultPort => 5432;
    }

    /// <summary>Firebird.</summary>
    public class VspFirebirdTypedConnectionControl : VspBaseTypedConnectionControl
    {
        public override string Provider => "Firebird";
        protected override int? DefaultPort => 3050;
    }
}
