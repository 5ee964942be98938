/*
 * A DevExpress user control that collects the server, user, password and database for a Microsoft
 * SQL Server connection. The four overridden properties read and write the editor texts directly,
 * so the control keeps no separate copy of the values. The constructor fills in defaults from the
 * local default instance and the last local database. Each dropdown rebuilds its list only when
 * opened: the server list from a network browse plus the local instances, and the database list by
 * querying the entered server with the typed credentials. Errors in either query are swallowed.
 */
namespace ObvaTo.Update.Setup
{
    using System;
    using System.ComponentModel;
    using System.Linq;
    using DevExpress.XtraEditors;
    using Forms;
    using DevExpress.XtraEditors.Controls;
    using ObvaTo.Forms.DrawerSave;

    // ReSharper disable LocalizableElement
    // ReSharper disable ConvertClosureToMethodGroup

    public class VspMssqlConnectionControl : VspBaseConnectionControl
    {
        /// <inheritdoc/>
        public override string Server
        {
            // Returns whatever text is in the editor, which may be typed by hand rather than
            // picked from the list.
            get { return this.serverComboBox.Text; }
            set { this.serverComboBox.Text = value; }
        }

        /// <inheritdoc/>
        public override string User
        {
            get { return this.userTextEdit.Text; }
            set { this.userTextEdit.Text = value; }
        }

        /// <inheritdoc/>
        public override string Password
        {
            get { return this.passwordTextEdit.Text; }
            set { this.passwordTextEdit.Text = value; }
        }

        /// <inheritdoc/>
        public override string DataBase
        {
            get { return this.databaseComboBox.Text; }
            set { this.databaseComboBox.Text = value; }
        }

        public VspMssqlConnectionControl()
        {
            // Must run first, because every property setter below goes through editors that this
            // call creates.
            this.InitializeComponent();

            // With no default instance, only the machine name is filled in and the user and
            // password stay as the designer left them.
            var instance = MsSql.DefaultInstanceInfo();
            if (instance != null)
            {
                // For example, machine "PC1" with instance "SQLEXPRESS" gives "PC1\SQLEXPRESS".
                this.Server = $@"{Environment.MachineName}\{instance.InstanceName}";
                this.User = instance.MssqlUser();
                this.Password = instance.MssqlPassword();
            }
            else
            {
                this.Server = Environment.MachineName;
            }


            // LastOrDefault() leaves the database empty when the local database list is empty, so
            // the constructor still completes if no local database is found.
            this.DataBase = MsSql.LocalMssqlServerDatabases().LastOrDefault();
        }

        /// <summary>
        /// Rebuilds the server list each time the dropdown opens; a network browse can be slow, so
        /// the wait cursor is shown first.
        /// </summary>
        private void OnServerQueryPopUp(object c, CancelEventArgs e)
        {
            // Collects names from both sources so duplicates can be dropped before sorting;
            // Contains compares exactly, so "PC1" and "pc1" would both be listed.
            var sources = new System.Collections.Generic.List<string>();
            try
            {
                this.Cursor = System.Windows.Forms.Cursors.WaitCursor;

                var dataSources = System.Data.Sql.SqlDataSourceEnumerator.Instance.GetDataSources();
                foreach (System.Data.DataRow entry in dataSources.Rows)
                {
                    var caption = (string)entry["ServerName"];
                    // A null instance name marks a default instance, reached by the server name
                    // alone.
                    if (!entry.IsNull("InstanceName"))
                        caption += @"\" + entry["InstanceName"];

                    if (!sources.Contains(caption))
                        sources.Add(caption);
                }

                foreach (var instance in SqlHelper.GetLocalSqlServerInstanceNames())
                {
                    var service = Environment.MachineName;
                    // The default instance is named MSSQLSERVER and is addressed by the machine
                    // name alone; named instances get "machine\instance".
                    if (instance.ToLower() != @"mssqlserver")
                        service += @"\" + instance;
                    // A local instance also found by the network browse is listed once.
                    if (!sources.Contains(service))
                        sources.Add(service);
                }

                // The merged list is sorted alphabetically, so "PC1" comes before
                // "PC1\SQLEXPRESS".
                sources.Sort();

                // The old items are replaced only after the whole new list is built.
                this.serverComboBox.Properties.Items.Clear();
                this.serverComboBox.Properties.Items.AddRange(sources.ToArray());

            }
            catch 
            { }
            // This runs after both success and a swallowed failure, so the cursor is always reset;
            // on failure the list keeps its old items.
            this.Cursor = System.Windows.Forms.Cursors.Default;
        }

        /// <summary>
        /// The list is cleared before the query, so if GetDatabases throws the dropdown is left
        /// empty.
        /// </summary>
        private void OnDatabaseQueryPopUp(object c, CancelEventArgs e)
        {
            var factory = new DevExpress.Xpo.DB.MSSqlProviderFactory();

            this.databaseComboBox.Properties.Items.Clear();
            try
            {
                // The server, user and password are read at the moment the list opens, so changing
                // the server and reopening the list queries the new server.
                var dbs = factory.GetDatabases(this.serverComboBox.Text, this.userTextEdit.Text, this.passwordTextEdit.Text);
                this.databaseComboBox.Properties.Items.AddRange(dbs.OrderBy(t => t).ToArray());
            }
            catch
            { }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when it exists, then lets the base class
            // release the rest.
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the editors and labels, masks the password input and hooks the two QueryPopUp
        /// handlers that fill the dropdowns.
        /// </summary>
        private void InitializeComponent()
        {
            this.serverComboBox = new ComboBoxEdit();
            this.passwordTextEdit = new TextEdit();
            this.userTextEdit = new TextEdit();
            this.databaseComboBox = new ComboBoxEdit();
            this.databaseLabel = new LabelControl();
            this.passwordLabel = new LabelControl();
            this.userLabel = new LabelControl();
            this.logonLabel = new LabelControl();
            this.serverLabel = new LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.serverComboBox.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.userTextEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.databaseComboBox.Properties)).BeginInit();
            base.SuspendLayout();
            // 
            // serverComboBox
            // 
            this.serverComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.serverComboBox.Location = new System.Drawing.Point(11, 19);
            this.serverComboBox.Name = "serverComboBox";
            this.serverComboBox.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.serverComboBox.Size = new System.Drawing.Size(505, 20);
            this.serverComboBox.TabIndex = 22;
            this.serverComboBox.QueryPopUp += new CancelEventHandler(this.OnServerQueryPopUp);
            // 
            // passwordTextEdit
            // 
            this.passwordTextEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.passwordTextEdit.Location = new System.Drawing.Point(139, 90);
            this.passwordTextEdit.Name = "textBox3";
            this.passwordTextEdit.Properties.UseSystemPasswordChar = true;
            this.passwordTextEdit.Size = new System.Drawing.Size(377, 20);
            this.passwordTextEdit.TabIndex = 27;
            // 
            // userTextEdit
            // 
            this.userTextEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.userTextEdit.Location = new System.Drawing.Point(139, 64);
            this.userTextEdit.Name = "textBox2";
            this.userTextEdit.Size = new System.Drawing.Size(377, 20);
            this.userTextEdit.TabIndex = 25;
            // 
            // databaseComboBox
            // 
            this.databaseComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.databaseComboBox.Location = new System.Drawing.Point(11, 144);
            this.databaseComboBox.Name = "comboBoxEdit1";
            this.databaseComboBox.Properties.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Combo) });
            this.databaseComboBox.Size = new System.Drawing.Size(505, 20);
            this.databaseComboBox.TabIndex = 29;
            this.databaseComboBox.QueryPopUp += new CancelEventHandler(this.OnDatabaseQueryPopUp);
            // 
            // databaseLabel
            // 
            this.databaseLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.databaseLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.databaseLabel.Appearance.Options.UseBackColor = true;
            this.databaseLabel.AutoSizeMode = LabelAutoSizeMode.Vertical;
            this.databaseLabel.Location = new System.Drawing.Point(0, 112);
            this.databaseLabel.Name = "labelControl1";
            this.databaseLabel.Size = new System.Drawing.Size(516, 26);
            this.databaseLabel.TabIndex = 28;
            this.databaseLabel.Text = Properties.Resources.VspMssqlConnection2;
            // 
            // passwordLabel
            // 
            this.passwordLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.passwordLabel.Appearance.Options.UseBackColor = true;
            this.passwordLabel.Location = new System.Drawing.Point(33, 93);
            this.passwordLabel.Name = "labelControl3";
            this.passwordLabel.Size = new System.Drawing.Size(40, 13);
            this.passwordLabel.TabIndex = 26;
            this.passwordLabel.Text = "Password";
            // 
            // userLabel
            // 
            this.userLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.userLabel.Appearance.Options.UseBackColor = true;
            this.userLabel.Location = new System.Drawing.Point(33, 67);
            this.userLabel.Name = "labelControl2";
            this.userLabel.Size = new System.Drawing.Size(56, 13);
            this.userLabel.TabIndex = 24;
            this.userLabel.Text = "Username";
            // 
            // logonLabel
            // 
            this.logonLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.logonLabel.Appearance.Options.UseBackColor = true;
            this.logonLabel.Location = new System.Drawing.Point(0, 45);
            this.logonLabel.Name = "labelControl1";
            this.logonLabel.Size = new System.Drawing.Size(197, 13);
            this.logonLabel.TabIndex = 23;
            this.logonLabel.Text = Properties.Resources.SqlConnectionLogonToSqlServerType;
            // 
            // serverLabel
            // 
            this.serverLabel.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.serverLabel.Appearance.Options.UseBackColor = true;
            this.serverLabel.Location = new System.Drawing.Point(0, 0);
            this.serverLabel.Name = "labelControl1";
            this.serverLabel.Size = new System.Drawing.Size(199, 13);
            this.serverLabel.TabIndex = 21;
            this.serverLabel.Text = "Select or enter a server name:";
            // 
            // VspMssqlConnectionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.serverComboBox);
            this.Controls.Add(this.passwordTextEdit);
            this.Controls.Add(this.userTextEdit);
            this.Controls.Add(this.databaseComboBox);
            this.Controls.Add(this.databaseLabel);
            this.Controls.Add(this.passwordLabel);
            this.Controls.Add(this.userLabel);
            this.Controls.Add(this.logonLabel);
            this.Controls.Add(this.serverLabel);
            this.Name = "VspMssqlConnectionControl";
            ((System.ComponentModel.ISupportInitialize)(this.serverComboBox.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.passwordTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.userTextEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.databaseComboBox.Properties)).EndInit();
            base.ResumeLayout(false);
            this.PerformLayout();
        }

        #region Designer

        /// <summary>
        /// Designer container; Dispose releases it when it is not null.
        /// </summary>
        private IContainer components;

        /// <summary>
        /// Backs the Server property; OnServerQueryPopUp fills its items.
        /// </summary>
        private ComboBoxEdit serverComboBox;

        private TextEdit passwordTextEdit;

        private TextEdit userTextEdit;

        /// <summary>
        /// Backs the DataBase property; OnDatabaseQueryPopUp fills its items.
        /// </summary>
        private ComboBoxEdit databaseComboBox;

        private LabelControl databaseLabel;

        private LabelControl passwordLabel;

        private LabelControl userLabel;

        private LabelControl logonLabel;

        private LabelControl serverLabel;

        #endregion
    }
}
