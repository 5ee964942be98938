namespace ObvaTo.Forms {
    partial class VspFormUserGroup {
        private System.ComponentModel.IContainer components;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormUserGroup));
            this.imagesNav = new DevExpress.Utils.ImageCollection(this.components);
            this.panelControl2 = new DevExpress.XtraEditors.PanelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.vspSplitContainerControl1 = new VspSplitContainerControl();
            this.navTree = new VspNavTreeList();
            this.pages = new DevExpress.XtraTab.XtraTabControl();
            this.pageMain = new DevExpress.XtraTab.XtraTabPage();
            this.accountSettingsControl = new AccountSettingsControl();
            this.groupMain = new DevExpress.XtraEditors.GroupControl();
            this.label1 = new System.Windows.Forms.Label();
            this.textName = new DevExpress.XtraEditors.TextEdit();
            this.pageRights = new DevExpress.XtraTab.XtraTabPage();
            this.groupRights = new DevExpress.XtraEditors.GroupControl();
            this.rightsControl = new VspTreeUserRights();
            this.pageNotification = new DevExpress.XtraTab.XtraTabPage();
            this.userNotificationControl = new UserNotificationControl();
            this.barManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.menuAdd = new DevExpress.XtraBars.BarButtonItem();
            this.menuRemove = new DevExpress.XtraBars.BarButtonItem();
            this.navTreePopup = new DevExpress.XtraBars.PopupMenu(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.imagesNav)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel1)).BeginInit();
            this.vspSplitContainerControl1.Panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel2)).BeginInit();
            this.vspSplitContainerControl1.Panel2.SuspendLayout();
            this.vspSplitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.navTree)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).BeginInit();
            this.pages.SuspendLayout();
            this.pageMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupMain)).BeginInit();
            this.groupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).BeginInit();
            this.pageRights.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupRights)).BeginInit();
            this.groupRights.SuspendLayout();
            this.pageNotification.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.navTreePopup)).BeginInit();
            this.SuspendLayout();
            // 
            // imagesNav
            // 
            this.imagesNav.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imagesNav.ImageStream")));
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Equip_Properties, "Equip_Properties", typeof(global::ObvaTo.Forms.Properties.Resources), 0);
            this.imagesNav.Images.SetKeyName(0, "Equip_Properties");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.UserEquip_16x16, "UserEquip_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 1);
            this.imagesNav.Images.SetKeyName(1, "UserEquip_16x16");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.UserMeasureScheme_16x16, "UserMeasureScheme_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 2);
            this.imagesNav.Images.SetKeyName(2, "UserMeasureScheme_16x16");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.UserReport_16x16, "UserReport_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 3);
            this.imagesNav.Images.SetKeyName(3, "UserReport_16x16");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 4);
            this.imagesNav.Images.SetKeyName(4, "EquipType_Group_16x16");
            this.imagesNav.Images.SetKeyName(5, "map_16x16.png");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_SystemMessageUser_16x16, "Menu_SystemMessageUser_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 6);
            this.imagesNav.Images.SetKeyName(6, "Menu_SystemMessageUser_16x16");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_View_16x16, "Menu_View_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 7);
            this.imagesNav.Images.SetKeyName(7, "Menu_View_16x16");
            this.imagesNav.InsertImage(global::ObvaTo.Forms.Properties.Resources.Menu_SystemMessage_16x16, "Menu_SystemMessage_16x16", typeof(global::ObvaTo.Forms.Properties.Resources), 8);
            this.imagesNav.Images.SetKeyName(8, "Menu_SystemMessage_16x16");
            // 
            // panelControl2
            // 
            this.panelControl2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelControl2.Location = new System.Drawing.Point(0, 0);
            this.panelControl2.Name = "panelControl2";
            this.panelControl2.Size = new System.Drawing.Size(724, 28);
            this.panelControl2.TabIndex = 9;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Controls.Add(this.butCancel);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 514);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(724, 45);
            this.panelControl1.TabIndex = 10;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = ((System.Drawing.Image)(resources.GetObject("butOk.ImageOptions.Image")));
            this.butOk.Location = new System.Drawing.Point(506, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(612, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // vspSplitContainerControl1
            // 
            this.vspSplitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.vspSplitContainerControl1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.vspSplitContainerControl1.Location = new System.Drawing.Point(0, 28);
            this.vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            // 
            // vspSplitContainerControl1.Panel1
            // 
            this.vspSplitContainerControl1.Panel1.Controls.Add(this.navTree);
            this.vspSplitContainerControl1.Panel1.MinSize = 100;
            this.vspSplitContainerControl1.Panel1.Text = "Panel1";
            // 
            // vspSplitContainerControl1.Panel2
            // 
            this.vspSplitContainerControl1.Panel2.Controls.Add(this.pages);
            this.vspSplitContainerControl1.Panel2.MinSize = 300;
            this.vspSplitContainerControl1.Panel2.Text = "Panel2";
            this.vspSplitContainerControl1.Size = new System.Drawing.Size(724, 486);
            this.vspSplitContainerControl1.SplitterPosition = 188;
            this.vspSplitContainerControl1.TabIndex = 11;
            this.vspSplitContainerControl1.Text = "vspSplitContainerControl1";
            // 
            // navTree
            // 
            this.navTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.navTree.Location = new System.Drawing.Point(0, 0);
            this.navTree.Name = "navTree";
            this.navTree.RowHeight = 23;
            this.navTree.Size = new System.Drawing.Size(184, 478);
            this.navTree.StateImageList = this.imagesNav;
            this.navTree.TabIndex = 0;
            this.navTree.CompareNodeValues += new DevExpress.XtraTreeList.CompareNodeValuesEventHandler(this.navTree_CompareNodeValues);
            this.navTree.BeforeCollapse += new DevExpress.XtraTreeList.BeforeCollapseEventHandler(this.navTree_BeforeCollapse);
            this.navTree.BeforeFocusNode += new DevExpress.XtraTreeList.BeforeFocusNodeEventHandler(this.navTree_BeforeFocusNode);
            this.navTree.AfterFocusNode += new DevExpress.XtraTreeList.NodeEventHandler(this.navTree_AfterFocusNode);
            this.navTree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.navTree_KeyDown);
            this.navTree.MouseClick += new System.Windows.Forms.MouseEventHandler(this.navTree_MouseClick);
            // 
            // pages
            // 
            this.pages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pages.Location = new System.Drawing.Point(0, 0);
            this.pages.Name = "pages";
            this.pages.SelectedTabPage = this.pageMain;
            this.pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.True;
            this.pages.Size = new System.Drawing.Size(522, 478);
            this.pages.TabIndex = 0;
            this.pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.pageMain,
            this.pageRights,
            this.pageNotification});
            this.pages.TabStop = false;
            // 
            // pageMain
            // 
            this.pageMain.Controls.Add(this.accountSettingsControl);
            this.pageMain.Controls.Add(this.groupMain);
            this.pageMain.Name = "pageMain";
            this.pageMain.Size = new System.Drawing.Size(514, 450);
            this.pageMain.Text = "pageMain";
            // 
            // accountSettingsControl
            // 
            this.accountSettingsControl.AccountSettings = null;
            this.accountSettingsControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.accountSettingsControl.Location = new System.Drawing.Point(3, 87);
            this.accountSettingsControl.LookAndFeel.UseWindowsXPTheme = true;
            this.accountSettingsControl.Margin = new System.Windows.Forms.Padding(0);
            this.accountSettingsControl.MinimumSize = new System.Drawing.Size(508, 359);
            this.accountSettingsControl.Name = "accountSettingsControl";
            this.accountSettingsControl.Size = new System.Drawing.Size(508, 359);
            this.accountSettingsControl.SystemSettingsMode = false;
            this.accountSettingsControl.TabIndex = 1;
            // 
            // groupMain
            // 
            this.groupMain.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupMain.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupMain.Appearance.Options.UseBackColor = true;
            this.groupMain.Controls.Add(this.label1);
            this.groupMain.Controls.Add(this.textName);
            this.groupMain.Location = new System.Drawing.Point(3, 3);
            this.groupMain.Name = "groupMain";
            this.groupMain.Size = new System.Drawing.Size(508, 78);
            this.groupMain.TabIndex = 0;
            this.groupMain.Text = "Основные параметры";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(10, 32);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(84, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Наименование:";
            // 
            // textName
            // 
            this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textName.Location = new System.Drawing.Point(100, 29);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(394, 20);
            this.textName.TabIndex = 1;
            this.textName.EditValueChanged += new System.EventHandler(this.textName_EditValueChanged);
            // 
            // pageRights
            // 
            this.pageRights.Controls.Add(this.groupRights);
            this.pageRights.Name = "pageRights";
            this.pageRights.Size = new System.Drawing.Size(514, 450);
            this.pageRights.Text = "Права";
            // 
            // groupRights
            // 
            this.groupRights.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupRights.Controls.Add(this.rightsControl);
            this.groupRights.Location = new System.Drawing.Point(3, 3);
            this.groupRights.Name = "groupRights";
            this.groupRights.Size = new System.Drawing.Size(507, 444);
            this.groupRights.TabIndex = 0;
            this.groupRights.Text = "Права доступа";
            // 
            // rightsControl
            // 
            this.rightsControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rightsControl.ImagesTree = null;
            this.rightsControl.Location = new System.Drawing.Point(4, 19);
            this.rightsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.rightsControl.LookAndFeel.UseWindowsXPTheme = true;
            this.rightsControl.Name = "rightsControl";
            this.rightsControl.SecondImagesTree = null;
            this.rightsControl.Size = new System.Drawing.Size(499, 420);
            this.rightsControl.TabIndex = 5;
            // 
            // pageNotification
            // 
            this.pageNotification.Controls.Add(this.userNotificationControl);
            this.pageNotification.Name = "pageNotification";
            this.pageNotification.Size = new System.Drawing.Size(514, 450);
            this.pageNotification.Text = "Уведомления";
            // 
            // userNotificationControl
            // 
            this.userNotificationControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.userNotificationControl.Location = new System.Drawing.Point(0, 0);
            this.userNotificationControl.LookAndFeel.UseDefaultLookAndFeel = false;
            this.userNotificationControl.LookAndFeel.UseWindowsXPTheme = true;
            this.userNotificationControl.Name = "userNotificationControl";
            this.userNotificationControl.Size = new System.Drawing.Size(514, 450);
            this.userNotificationControl.TabIndex = 0;
            this.userNotificationControl.Value = null;
            // 
            // barManager
            // 
            this.barManager.DockControls.Add(this.barDockControlTop);
            this.barManager.DockControls.Add(this.barDockControlBottom);
            this.barManager.DockControls.Add(this.barDockControlLeft);
            this.barManager.DockControls.Add(this.barDockControlRight);
            this.barManager.Form = this;
            this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.menuAdd,
            this.menuRemove});
            this.barManager.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager;
            this.barDockControlTop.Size = new System.Drawing.Size(724, 0);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 559);
            this.barDockControlBottom.Manager = this.barManager;
            this.barDockControlBottom.Size = new System.Drawing.Size(724, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            this.barDockControlLeft.Manager = this.barManager;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 559);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(724, 0);
            this.barDockControlRight.Manager = this.barManager;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 559);
            // 
            // menuAdd
            // 
            this.menuAdd.Caption = "Создать";
            this.menuAdd.Id = 0;
            this.menuAdd.Name = "menuAdd";
            this.menuAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.menuAdd_ItemClick);
            // 
            // menuRemove
            // 
            this.menuRemove.Caption = "Удалить";
            this.menuRemove.Id = 1;
            this.menuRemove.Name = "menuRemove";
            this.menuRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.menuRemove_ItemClick);
            // 
            // navTreePopup
            // 
            this.navTreePopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.menuAdd),
            new DevExpress.XtraBars.LinkPersistInfo(this.menuRemove)});
            this.navTreePopup.Manager = this.barManager;
            this.navTreePopup.Name = "navTreePopup";
            this.navTreePopup.BeforePopup += new System.ComponentModel.CancelEventHandler(this.navTreePopup_BeforePopup);
            // 
            // VspFormUserGroup
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(724, 559);
            this.Controls.Add(this.vspSplitContainerControl1);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.panelControl2);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormUserGroup.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MinimumSize = new System.Drawing.Size(740, 598);
            this.Name = "VspFormUserGroup";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Пользователь";
            this.Shown += new System.EventHandler(this.VspFormUser_Shown);
            ((System.ComponentModel.ISupportInitialize)(this.imagesNav)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel1)).EndInit();
            this.vspSplitContainerControl1.Panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1.Panel2)).EndInit();
            this.vspSplitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.vspSplitContainerControl1)).EndInit();
            this.vspSplitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.navTree)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pages)).EndInit();
            this.pages.ResumeLayout(false);
            this.pageMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupMain)).EndInit();
            this.groupMain.ResumeLayout(false);
            this.groupMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).EndInit();
            this.pageRights.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupRights)).EndInit();
            this.groupRights.ResumeLayout(false);
            this.pageNotification.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.navTreePopup)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private DevExpress.Utils.ImageCollection imagesNav;
        private DevExpress.XtraEditors.PanelControl panelControl2;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private VspSplitContainerControl vspSplitContainerControl1;
        private VspNavTreeList navTree;
        private DevExpress.XtraTab.XtraTabControl pages;
        private DevExpress.XtraTab.XtraTabPage pageMain;
        private DevExpress.XtraEditors.GroupControl groupMain;
        private DevExpress.XtraEditors.TextEdit textName;
        private System.Windows.Forms.Label label1;
        private DevExpress.XtraBars.BarManager barManager;
        private DevExpress.XtraBars.BarDockControl barDockControlTop;
        private DevExpress.XtraBars.BarDockControl barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl barDockControlRight;
        private DevExpress.XtraBars.PopupMenu navTreePopup;
        private DevExpress.XtraBars.BarButtonItem menuAdd;
        private DevExpress.XtraBars.BarButtonItem menuRemove;
        private DevExpress.XtraTab.XtraTabPage pageRights;
        private DevExpress.XtraEditors.GroupControl groupRights;
        private VspTreeUserRights rightsControl;
        private DevExpress.XtraTab.XtraTabPage pageNotification;
        private UserNotificationControl userNotificationControl;
        private AccountSettingsControl accountSettingsControl;
    }
}
