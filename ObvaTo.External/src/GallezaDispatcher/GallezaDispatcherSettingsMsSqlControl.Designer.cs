using System;
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;

namespace ObvaTo.External.GallezaDispatcher
{
  partial class GallezaDispatcherSettingsMsSqlControl
  {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private IContainer components = null;

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.groupConnection = new DevExpress.XtraEditors.GroupControl();
      this.buttonRefreshCatalog = new DevExpress.XtraEditors.SimpleButton();
      this.buttonRefreshInstances = new DevExpress.XtraEditors.SimpleButton();
      this.textPassword = new DevExpress.XtraEditors.TextEdit();
      this.textUserName = new DevExpress.XtraEditors.TextEdit();
      this.comboCatalog = new DevExpress.XtraEditors.ComboBoxEdit();
      this.comboInstance = new DevExpress.XtraEditors.ComboBoxEdit();
      this.labelCatalog = new DevExpress.XtraEditors.LabelControl();
      this.labelPassword = new DevExpress.XtraEditors.LabelControl();
      this.labelUserName = new DevExpress.XtraEditors.LabelControl();
      this.labelInstance = new DevExpress.XtraEditors.LabelControl();
      ((System.ComponentModel.ISupportInitialize)(this.groupConnection)).BeginInit();
      this.groupConnection.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.textUserName.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.comboCatalog.Properties)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.comboInstance.Properties)).BeginInit();
      this.SuspendLayout();
      // 
      // groupConnection
      // 
      this.groupConnection.Controls.Add(this.buttonRefreshCatalog);
      this.groupConnection.Controls.Add(this.buttonRefreshInstances);
      this.groupConnection.Controls.Add(this.textPassword);
      this.groupConnection.Controls.Add(this.textUserName);
      this.groupConnection.Controls.Add(this.comboCatalog);
      this.groupConnection.Controls.Add(this.comboInstance);
      this.groupConnection.Controls.Add(this.labelCatalog);
      this.groupConnection.Controls.Add(this.labelPassword);
      this.groupConnection.Controls.Add(this.labelUserName);
      this.groupConnection.Controls.Add(this.labelInstance);
      this.groupConnection.Dock = System.Windows.Forms.DockStyle.Fill;
      this.groupConnection.Location = new System.Drawing.Point(0, 0);
      this.groupConnection.Name = "groupConnection";
      this.groupConnection.Size = new System.Drawing.Size(394, 159);
      this.groupConnection.TabIndex = 0;
      this.groupConnection.Text = "Настройка соединения";
      // 
      // buttonRefreshCatalog
      // 
      this.buttonRefreshCatalog.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonRefreshCatalog.Location = new System.Drawing.Point(360, 121);
      this.buttonRefreshCatalog.Name = "buttonRefreshCatalog";
      this.buttonRefreshCatalog.Size = new System.Drawing.Size(24, 23);
      this.buttonRefreshCatalog.TabIndex = 9;
      this.buttonRefreshCatalog.Text = "...";
      this.buttonRefreshCatalog.Click += new System.EventHandler(this.buttonRefreshCatalog_Click);
      // 
      // buttonRefreshInstances
      // 
      this.buttonRefreshInstances.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonRefreshInstances.Location = new System.Drawing.Point(360, 26);
      this.buttonRefreshInstances.Name = "buttonRefreshInstances";
      this.buttonRefreshInstances.Size = new System.Drawing.Size(24, 23);
      this.buttonRefreshInstances.TabIndex = 2;
      this.buttonRefreshInstances.Text = "...";
      this.buttonRefreshInstances.Click += new System.EventHandler(this.buttonRefreshInstances_Click);
      // 
      // textPassword
      // 
      this.textPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.textPassword.Location = new System.Drawing.Point(142, 89);
      this.textPassword.Name = "textPassword";
      this.textPassword.Properties.MaxLength = 20;
      this.textPassword.Properties.UseSystemPasswordChar = true;
      this.textPassword.Size = new System.Drawing.Size(242, 20);
      this.textPassword.TabIndex = 6;
      this.textPassword.Leave += new System.EventHandler(this.ConnectionField_Leave);
      // 
      // textUserName
      // 
      this.textUserName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.textUserName.Location = new System.Drawing.Point(142, 60);
      this.textUserName.Name = "textUserName";
      this.textUserName.Size = new System.Drawing.Size(242, 20);
      this.textUserName.TabIndex = 4;
      this.textUserName.Leave += new System.EventHandler(this.ConnectionField_Leave);
      // 
      // comboCatalog
      // 
      this.comboCatalog.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.comboCatalog.Location = new System.Drawing.Point(142, 122);
      this.comboCatalog.Name = "comboCatalog";
      this.comboCatalog.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.comboCatalog.Size = new System.Drawing.Size(212, 20);
      this.comboCatalog.TabIndex = 8;
      this.comboCatalog.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.comboCatalog_QueryPopUp);
      // 
      // comboInstance
      // 
      this.comboInstance.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.comboInstance.Location = new System.Drawing.Point(142, 27);
      this.comboInstance.Name = "comboInstance";
      this.comboInstance.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.comboInstance.Size = new System.Drawing.Size(212, 20);
      this.comboInstance.TabIndex = 1;
      this.comboInstance.QueryPopUp += new System.ComponentModel.CancelEventHandler(this.comboInstance_QueryPopUp);
      this.comboInstance.Leave += new System.EventHandler(this.ConnectionField_Leave);
      // 
      // labelCatalog
      // 
      this.labelCatalog.Location = new System.Drawing.Point(10, 129);
      this.labelCatalog.Name = "labelCatalog";
      this.labelCatalog.Size = new System.Drawing.Size(69, 13);
      this.labelCatalog.TabIndex = 7;
      this.labelCatalog.Text = "Имя базы:";
      // 
      // labelPassword
      // 
      this.labelPassword.Location = new System.Drawing.Point(10, 96);
      this.labelPassword.Name = "labelPassword";
      this.labelPassword.Size = new System.Drawing.Size(41, 13);
      this.labelPassword.TabIndex = 5;
      this.labelPassword.Text = "Пароль:";
      // 
      // labelUserName
      // 
      this.labelUserName.Location = new System.Drawing.Point(10, 63);
      this.labelUserName.Name = "labelUserName";
      this.labelUserName.Size = new System.Drawing.Size(97, 13);
      this.labelUserName.TabIndex = 3;
      this.labelUserName.Text = "Имя пользователя:";
      // 
      // labelInstance
      // 
      this.labelInstance.Location = new System.Drawing.Point(10, 30);
      this.labelInstance.Name = "labelInstance";
      this.labelInstance.Size = new System.Drawing.Size(111, 13);
      this.labelInstance.TabIndex = 0;
      this.labelInstance.Text = "Имя сервера (инст.):";
      // 
      // GallezaDispatcherSettingsMsSqlControl
      // 
      this.Controls.Add(this.groupConnection);
      this.Name = "GallezaDispatcherSettingsMsSqlControl";
      this.Size = new System.Drawing.Size(394, 159);
      ((System.ComponentModel.ISupportInitialize)(this.groupConnection)).EndInit();
      this.groupConnection.ResumeLayout(false);
      this.groupConnection.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.textPassword.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.textUserName.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.comboCatalog.Properties)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.comboInstance.Properties)).EndInit();
      this.ResumeLayout(false);

    }

    #endregion

    private GroupControl groupConnection;
    private SimpleButton buttonRefreshCatalog;
    private SimpleButton buttonRefreshInstances;
    private TextEdit textPassword;
    private TextEdit textUserName;
    private ComboBoxEdit comboCatalog;
    private ComboBoxEdit comboInstance;
    private LabelControl labelCatalog;
    private LabelControl labelPassword;
    private LabelControl labelUserName;
    private LabelControl labelInstance;

  }
}
