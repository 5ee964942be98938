namespace ObvaTo.Services.Console
{
    partial class FormSettings
    {
        /// <summary>
        /// Требуется переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором компонентов

        /// <summary>
        /// Обязательный метод для поддержки конструктора - не изменяйте
        /// содержимое данного метода при помощи редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormSettings));
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.images = new DevExpress.Utils.ImageCollection(this.components);
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.splitContainer = new ObvaTo.Forms.VspSplitContainerControl();
            this.navMenu = new ObvaTo.Forms.VspNavTreeList();
            this.navMenuImages = new DevExpress.Utils.ImageCollection(this.components);
            this.pages = new DevExpress.XtraTab.XtraTabControl();
            this.pageDatasource = new DevExpress.XtraTab.XtraTabPage();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.databaseConnectionControl = new ObvaTo.Forms.VspDatabaseConnectionControl();
            this.pageNetwork = new DevExpress.XtraTab.XtraTabPage();
            this.vspSystemNodeControl1 = new ObvaTo.Forms.Controls.VspSystemNodeControl();
            this.pageConsole = new DevExpress.XtraTab.XtraTabPage();
            this.checkAutoRun = new DevExpress.XtraEditors.CheckEdit();
            this.pageLog = new DevExpress.XtraTab.XtraTabPage();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.comboLogLevel = new DevExpress.XtraEditors.ImageComboBoxEdit();
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.vspThread1 = new ObvaTo.VspThread(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.images)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).BeginInit();
            this.splitContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navMenu)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navMenuImages)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).BeginInit();
            this.pages.SuspendLayout();
            this.pageDatasource.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            this.pageNetwork.SuspendLayout();
            this.pageConsole.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkAutoRun.Properties)).BeginInit();
            this.pageLog.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboLogLevel.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            this.SuspendLayout();
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.butCancel);
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 415);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(569, 49);
            this.panelControl1.TabIndex = 2;
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.ImageIndex = 1;
            this.butCancel.ImageOptions.ImageList = this.images;
            this.butCancel.Location = new System.Drawing.Point(457, 13);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 24);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            // 
            // images
            // 
            this.images.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("images.ImageStream")));
            this.images.RegisterAssemblies(new string[] {
        "ObvaTo.Forms"});
            this.images.InsertImage(ObvaTo.Forms.Resources.Images.Action.Action_Ok, "Action_Ok.png", "ObvaTo.Forms.Resources.Images.Action.Action_Ok.png", 0);
            this.images.Images.SetKeyName(0, "Action_Ok.png");
            this.images.InsertImage(ObvaTo.Forms.Resources.Images.Action.Action_Cancel, "Action_Cancel.png", "ObvaTo.Forms.Resources.Images.Action.Action_Cancel.png", 1);
            this.images.Images.SetKeyName(1, "Action_Cancel.png");
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.ImageIndex = 0;
            this.butOk.ImageOptions.ImageList = this.images;
            this.butOk.Location = new System.Drawing.Point(351, 13);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 24);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Ok";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 0);
            this.splitContainer.Name = "splitContainer";
            // 
            // splitContainer.Panel1
            // 
            this.splitContainer.Panel1.Controls.Add(this.navMenu);
            this.splitContainer.Panel1.MinSize = 120;
            this.splitContainer.Panel1.Text = "Panel1";
            // 
            // splitContainer.Panel2
            // 
            this.splitContainer.Panel2.Controls.Add(this.pages);
            this.splitContainer.Panel2.MinSize = 320;
            this.splitContainer.Panel2.Text = "Panel2";
            this.splitContainer.Size = new System.Drawing.Size(569, 415);
            this.splitContainer.SplitterPosition = 220;
            this.splitContainer.TabIndex = 1;
            this.splitContainer.Text = "vspSplitContainerControl1";
            // 
            // navMenu
            // 
            this.navMenu.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navMenu.Location = new System.Drawing.Point(0, 0);
            this.navMenu.Name = "navMenu";
            this.navMenu.RowHeight = 23;
            this.navMenu.Size = new System.Drawing.Size(216, 407);
            this.navMenu.StateImageList = this.navMenuImages;
            this.navMenu.TabIndex = 0;
            this.navMenu.BeforeFocusNode += new DevExpress.XtraTreeList.BeforeFocusNodeEventHandler(this.navMenu_BeforeFocusNode);
            this.navMenu.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.navMenu_AfterFocusNode);
            // 
            // navMenuImages
            // 
            this.navMenuImages.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("navMenuImages.ImageStream")));
            this.navMenuImages.InsertImage(((System.Drawing.Image)(resources.GetObject("navMenuImages.Images"))), "Settings_Database", typeof(ObvaTo.Services.Console.Properties.Resources), 0);
            this.navMenuImages.InsertImage(((System.Drawing.Image)(resources.GetObject("navMenuImages.Images1"))), "Settings_Network", typeof(ObvaTo.Services.Console.Properties.Resources), 1);
            this.navMenuImages.InsertImage(((System.Drawing.Image)(resources.GetObject("navMenuImages.Images2"))), "Settings_Console", typeof(ObvaTo.Services.Console.Properties.Resources), 2);
            this.navMenuImages.InsertImage(((System.Drawing.Image)(resources.GetObject("navMenuImages.Images3"))), "Settings_Log", typeof(ObvaTo.Services.Console.Properties.Resources), 3);
            this.navMenuImages.Images.SetKeyName(0, "Settings_Database");
            this.navMenuImages.Images.SetKeyName(1, "Settings_Network");
            this.navMenuImages.Images.SetKeyName(2, "Settings_Properties");
            this.navMenuImages.Images.SetKeyName(3, "Settings_Log");
            // 
            // pages
            // 
            this.pages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pages.Location = new System.Drawing.Point(0, 0);
            this.pages.Name = "pages";
            this.pages.SelectedTabPage = this.pageDatasource;
            this.pages.Size = new System.Drawing.Size(340, 407);
            this.pages.TabIndex = 0;
            this.pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageDatasource,
            this.pageNetwork,
            this.pageConsole,
            this.pageLog});
            // 
            // pageDatasource
            // 
            this.pageDatasource.AutoScroll = true;
            this.pageDatasource.AutoScrollMargin = new System.Drawing.Size(4, 4);
            this.pageDatasource.Controls.Add(this.groupControl1);
            this.pageDatasource.Name = "pageDatasource";
            this.pageDatasource.Size = new System.Drawing.Size(332, 379);
            this.pageDatasource.Text = "dataSource";
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.databaseConnectionControl);
            this.groupControl1.Location = new System.Drawing.Point(3, 3);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(297, 231);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "Подключение к базе данных";
            // 
            // databaseConnectionControl
            // 
            this.databaseConnectionControl.Location = new System.Drawing.Point(7, 23);
            this.databaseConnectionControl.Name = "databaseConnectionControl";
            this.databaseConnectionControl.Size = new System.Drawing.Size(290, 205);
            this.databaseConnectionControl.TabIndex = 0;
            // 
            // pageNetwork
            // 
            this.pageNetwork.Controls.Add(this.vspSystemNodeControl1);
            this.pageNetwork.Name = "pageNetwork";
            this.pageNetwork.Size = new System.Drawing.Size(332, 379);
            this.pageNetwork.Text = "network";
            // 
            // vspSystemNodeControl1
            // 
            this.vspSystemNodeControl1.Location = new System.Drawing.Point(0, 0);
            this.vspSystemNodeControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.vspSystemNodeControl1.LookAndFeel.UseWindowsXPTheme = true;
            this.vspSystemNodeControl1.Name = "vspSystemNodeControl1";
            this.vspSystemNodeControl1.ShowPorts = true;
            this.vspSystemNodeControl1.Size = new System.Drawing.Size(332, 379);
            this.vspSystemNodeControl1.TabIndex = 0;
            // 
            // pageConsole
            // 
            this.pageConsole.Controls.Add(this.checkAutoRun);
            this.pageConsole.Name = "pageConsole";
            this.pageConsole.Size = new System.Drawing.Size(332, 379);
            this.pageConsole.Text = "console";
            // 
            // checkAutoRun
            // 
            this.checkAutoRun.Location = new System.Drawing.Point(12, 12);
            this.checkAutoRun.Name = "checkAutoRun";
            this.checkAutoRun.Properties.Caption = "Запускать приложение Консоль при старте системы";
            this.checkAutoRun.Size = new System.Drawing.Size(307, 17);
            this.checkAutoRun.TabIndex = 0;
            // 
            // pageLog
            // 
            this.pageLog.Controls.Add(this.labelControl1);
            this.pageLog.Controls.Add(this.comboLogLevel);
            this.pageLog.Name = "pageLog";
            this.pageLog.Size = new System.Drawing.Size(332, 379);
            this.pageLog.Text = "pageLog";
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(15, 16);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(146, 13);
            this.labelControl1.TabIndex = 2;
            this.labelControl1.Text = "Уровень протоколирования:";
            // 
            // comboLogLevel
            // 
            this.comboLogLevel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.comboLogLevel.Location = new System.Drawing.Point(15, 35);
            this.comboLogLevel.Name = "comboLogLevel";
            this.comboLogLevel.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.comboLogLevel.Size = new System.Drawing.Size(313, 20);
            this.comboLogLevel.TabIndex = 1;
            // 
            // panelControl2
            // 
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(569, 32);
            this.panelControl2.TabIndex = 0;
            // 
            // vspThread1
            // 
            this.vspThread1.Priority = System.Threading.ThreadPriority.Normal;
            this.vspThread1.ThreadName = null;
            // 
            // FormSettings
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(569, 464);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.panelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(520, 320);
            this.Name = "FormSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки";
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.images)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer)).EndInit();
            this.splitContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navMenu)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navMenuImages)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).EndInit();
            this.pages.ResumeLayout(false);
            this.pageDatasource.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.pageNetwork.ResumeLayout(false);
            this.pageConsole.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkAutoRun.Properties)).EndInit();
            this.pageLog.ResumeLayout(false);
            this.pageLog.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.comboLogLevel.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private Forms.VspSplitContainerControl splitContainer;
        private Forms.VspNavTreeList navMenu;
        private DevExpress.XtraTab.XtraTabControl pages;
        private DevExpress.XtraTab.XtraTabPage pageDatasource;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.Utils.ImageCollection navMenuImages;
        private DevExpress.XtraTab.XtraTabPage pageNetwork;
        private DevExpress.XtraTab.XtraTabPage pageConsole;
        private DevExpress.XtraEditors.CheckEdit checkAutoRun;
        private ObvaTo.VspThread vspThread1;
        private DevExpress.XtraTab.XtraTabPage pageLog;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.ImageComboBoxEdit comboLogLevel;
        private DevExpress.Utils.ImageCollection images;
        private Forms.Controls.VspSystemNodeControl vspSystemNodeControl1;
        private DevExpress.XtraEditors.GroupControl groupControl1;
        private Forms.VspDatabaseConnectionControl databaseConnectionControl;
    }
}
