namespace ObvaTo.Adapters.Modem
{
	partial class FormMain
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormMain));
			this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
			this.comboEquipSpeeds = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.comboEquips = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.labelControl2 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
			this.groupControl2 = new DevExpress.XtraEditors.GroupControl();
			this.comboModems = new DevExpress.XtraEditors.ImageComboBoxEdit();
			this.textPin = new DevExpress.XtraEditors.TextEdit();
			this.spinEdit1 = new DevExpress.XtraEditors.SpinEdit();
			this.labelWarning = new DevExpress.XtraEditors.LabelControl();
			this.labelControl6 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl5 = new DevExpress.XtraEditors.LabelControl();
			this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
			this.barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(this.components);
			this.barManager = new DevExpress.XtraBars.BarManager(this.components);
			this.bar1 = new DevExpress.XtraBars.Bar();
			this.barButWrite = new DevExpress.XtraBars.BarButtonItem();
			this.barButClear = new DevExpress.XtraBars.BarButtonItem();
			this.barEditSerialPorts = new DevExpress.XtraBars.BarEditItem();
			this.repositoryItemSerialPorts = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			this.bar2 = new DevExpress.XtraBars.Bar();
			this.barSubItem1 = new DevExpress.XtraBars.BarSubItem();
			this.barMenuWrite = new DevExpress.XtraBars.BarButtonItem();
			this.barMenuClear = new DevExpress.XtraBars.BarButtonItem();
			this.barMenuExit = new DevExpress.XtraBars.BarButtonItem();
			this.barSubItem2 = new DevExpress.XtraBars.BarSubItem();
			this.barOpenUserPath = new DevExpress.XtraBars.BarButtonItem();
			this.barOpenCommonPath = new DevExpress.XtraBars.BarButtonItem();
			this.barDesign = new DevExpress.XtraBars.BarSubItem();
			this.barSubItem4 = new DevExpress.XtraBars.BarSubItem();
			this.barHelpSp = new DevExpress.XtraBars.BarButtonItem();
			this.barHelpAsdv = new DevExpress.XtraBars.BarButtonItem();
			this.barHelpWeb = new DevExpress.XtraBars.BarButtonItem();
			this.barHelpForum = new DevExpress.XtraBars.BarButtonItem();
			this.barHelpInfo = new DevExpress.XtraBars.BarButtonItem();
			this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			this.svgImages = new DevExpress.Utils.SvgImageCollection(this.components);
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
			this.groupControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboEquipSpeeds.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.comboEquips.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl2)).BeginInit();
			this.groupControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboModems.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.textPin.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEdit1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSerialPorts)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.svgImages)).BeginInit();
			this.SuspendLayout();
			// 
			// groupControl1
			// 
			this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupControl1.Controls.Add(this.comboEquipSpeeds);
			this.groupControl1.Controls.Add(this.comboEquips);
			this.groupControl1.Controls.Add(this.labelControl2);
			this.groupControl1.Controls.Add(this.labelControl1);
			this.groupControl1.Location = new System.Drawing.Point(12, 53);
			this.groupControl1.Name = "groupControl1";
			this.groupControl1.Size = new System.Drawing.Size(351, 84);
			this.groupControl1.TabIndex = 0;
			this.groupControl1.Text = "Подключаемый прибор";
			// 
			// comboEquipSpeeds
			// 
			this.comboEquipSpeeds.Location = new System.Drawing.Point(90, 53);
			this.comboEquipSpeeds.Name = "comboEquipSpeeds";
			this.comboEquipSpeeds.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboEquipSpeeds.Size = new System.Drawing.Size(90, 20);
			this.comboEquipSpeeds.TabIndex = 3;
			// 
			// comboEquips
			// 
			this.comboEquips.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboEquips.Location = new System.Drawing.Point(90, 27);
			this.comboEquips.Name = "comboEquips";
			this.comboEquips.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboEquips.Properties.DropDownRows = 15;
			this.comboEquips.Size = new System.Drawing.Size(254, 20);
			this.comboEquips.TabIndex = 1;
			this.comboEquips.SelectedIndexChanged += new System.EventHandler(this.comboEquips_SelectedIndexChanged);
			// 
			// labelControl2
			// 
			this.labelControl2.Location = new System.Drawing.Point(13, 56);
			this.labelControl2.Name = "labelControl2";
			this.labelControl2.Size = new System.Drawing.Size(48, 13);
			this.labelControl2.TabIndex = 2;
			this.labelControl2.Text = "Скорость";
			// 
			// labelControl1
			// 
			this.labelControl1.Location = new System.Drawing.Point(13, 30);
			this.labelControl1.Name = "labelControl1";
			this.labelControl1.Size = new System.Drawing.Size(67, 13);
			this.labelControl1.TabIndex = 0;
			this.labelControl1.Text = "Тип прибора:";
			// 
			// groupControl2
			// 
			this.groupControl2.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.groupControl2.Controls.Add(this.comboModems);
			this.groupControl2.Controls.Add(this.textPin);
			this.groupControl2.Controls.Add(this.spinEdit1);
			this.groupControl2.Controls.Add(this.labelWarning);
			this.groupControl2.Controls.Add(this.labelControl6);
			this.groupControl2.Controls.Add(this.labelControl5);
			this.groupControl2.Controls.Add(this.labelControl4);
			this.groupControl2.Location = new System.Drawing.Point(12, 143);
			this.groupControl2.Name = "groupControl2";
			this.groupControl2.Size = new System.Drawing.Size(351, 165);
			this.groupControl2.TabIndex = 1;
			this.groupControl2.Text = "Настраиваемый модем";
			// 
			// comboModems
			// 
			this.comboModems.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.comboModems.Location = new System.Drawing.Point(81, 27);
			this.comboModems.Name = "comboModems";
			this.comboModems.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.comboModems.Size = new System.Drawing.Size(263, 20);
			this.comboModems.TabIndex = 1;
			this.comboModems.SelectedIndexChanged += new System.EventHandler(this.comboModems_SelectedIndexChanged);
			// 
			// textPin
			// 
			this.textPin.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.textPin.Location = new System.Drawing.Point(254, 53);
			this.textPin.Name = "textPin";
			this.textPin.Properties.MaxLength = 8;
			this.textPin.Size = new System.Drawing.Size(90, 20);
			this.textPin.TabIndex = 4;
			// 
			// spinEdit1
			// 
			this.spinEdit1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.spinEdit1.EditValue = new decimal(new int[] {
			2,
			0,
			0,
			0});
			this.spinEdit1.Location = new System.Drawing.Point(254, 79);
			this.spinEdit1.Name = "spinEdit1";
			this.spinEdit1.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.spinEdit1.Properties.IsFloatValue = false;
			this.spinEdit1.Properties.Mask.EditMask = "d";
			this.spinEdit1.Properties.MaxValue = new decimal(new int[] {
			30,
			0,
			0,
			0});
			this.spinEdit1.Size = new System.Drawing.Size(90, 20);
			this.spinEdit1.TabIndex = 6;
			// 
			// labelWarning
			// 
			this.labelWarning.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.labelWarning.AutoSizeMode = DevExpress.XtraEditors.LabelAutoSizeMode.Vertical;
			this.labelWarning.Location = new System.Drawing.Point(13, 108);
			this.labelWarning.Name = "labelWarning";
			this.labelWarning.Size = new System.Drawing.Size(331, 13);
			this.labelWarning.TabIndex = 5;
			this.labelWarning.Text = "Без ограничений";
			// 
			// labelControl6
			// 
			this.labelControl6.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelControl6.Location = new System.Drawing.Point(91, 82);
			this.labelControl6.Name = "labelControl6";
			this.labelControl6.Size = new System.Drawing.Size(157, 13);
			this.labelControl6.TabIndex = 5;
			this.labelControl6.Text = "Число звонков до автоответа:";
			// 
			// labelControl5
			// 
			this.labelControl5.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelControl5.Location = new System.Drawing.Point(226, 56);
			this.labelControl5.Name = "labelControl5";
			this.labelControl5.Size = new System.Drawing.Size(21, 13);
			this.labelControl5.TabIndex = 3;
			this.labelControl5.Text = "PIN:";
			// 
			// labelControl4
			// 
			this.labelControl4.Location = new System.Drawing.Point(13, 30);
			this.labelControl4.Name = "labelControl4";
			this.labelControl4.Size = new System.Drawing.Size(62, 13);
			this.labelControl4.TabIndex = 0;
			this.labelControl4.Text = "Тип модема:";
			// 
			// barAndDockingController
			// 
			this.barAndDockingController.PropertiesBar.SubmenuHasShadow = false;
			// 
			// barManager
			// 
			this.barManager.AllowCustomization = false;
			this.barManager.AllowMoveBarOnToolbar = false;
			this.barManager.AllowQuickCustomization = false;
			this.barManager.AllowShowToolbarsPopup = false;
			this.barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
			this.bar1,
			this.bar2});
			this.barManager.Controller = this.barAndDockingController;
			this.barManager.DockControls.Add(this.barDockControlTop);
			this.barManager.DockControls.Add(this.barDockControlBottom);
			this.barManager.DockControls.Add(this.barDockControlLeft);
			this.barManager.DockControls.Add(this.barDockControlRight);
			this.barManager.Form = this;
			this.barManager.Images = this.svgImages;
			this.barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
			this.barSubItem1,
			this.barMenuWrite,
			this.barMenuClear,
			this.barMenuExit,
			this.barSubItem2,
			this.barDesign,
			this.barSubItem4,
			this.barHelpSp,
			this.barHelpInfo,
			this.barHelpWeb,
			this.barHelpForum,
			this.barHelpAsdv,
			this.barOpenUserPath,
			this.barOpenCommonPath,
			this.barButWrite,
			this.barButClear,
			this.barEditSerialPorts});
			this.barManager.MainMenu = this.bar2;
			this.barManager.MaxItemId = 17;
			this.barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.repositoryItemSerialPorts});
			this.barManager.ShowFullMenus = true;
			// 
			// bar1
			// 
			this.bar1.BarName = "Сервис";
			this.bar1.DockCol = 0;
			this.bar1.DockRow = 1;
			this.bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.barButWrite),
			new DevExpress.XtraBars.LinkPersistInfo(this.barButClear, true),
			new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, this.barEditSerialPorts, "", true, true, true, 73)});
			this.bar1.OptionsBar.AllowQuickCustomization = false;
			this.bar1.OptionsBar.DrawBorder = false;
			this.bar1.OptionsBar.DrawDragBorder = false;
			this.bar1.OptionsBar.UseWholeRow = true;
			this.bar1.Text = "Сервис";
			// 
			// barButWrite
			// 
			this.barButWrite.Caption = "Запись";
			this.barButWrite.Id = 14;
			this.barButWrite.ImageOptions.ImageIndex = 3;
			this.barButWrite.Name = "barButWrite";
			this.barButWrite.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barMenuWrite_ItemClick);
			// 
			// barButClear
			// 
			this.barButClear.Caption = "Возврат";
			this.barButClear.Id = 15;
			this.barButClear.ImageOptions.ImageIndex = 4;
			this.barButClear.Name = "barButClear";
			this.barButClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barMenuClear_ItemClick);
			// 
			// barEditSerialPorts
			// 
			this.barEditSerialPorts.Caption = "Порт:";
			this.barEditSerialPorts.Edit = this.repositoryItemSerialPorts;
			this.barEditSerialPorts.Id = 16;
			this.barEditSerialPorts.Name = "barEditSerialPorts";
			this.barEditSerialPorts.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
			// 
			// repositoryItemSerialPorts
			// 
			this.repositoryItemSerialPorts.AutoHeight = false;
			this.repositoryItemSerialPorts.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
			new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
			this.repositoryItemSerialPorts.Name = "repositoryItemSerialPorts";
			// 
			// bar2
			// 
			this.bar2.BarName = "Главное меню";
			this.bar2.DockCol = 0;
			this.bar2.DockRow = 0;
			this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem1),
			new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem2),
			new DevExpress.XtraBars.LinkPersistInfo(this.barDesign),
			new DevExpress.XtraBars.LinkPersistInfo(this.barSubItem4)});
			this.bar2.OptionsBar.AllowQuickCustomization = false;
			this.bar2.OptionsBar.DrawDragBorder = false;
			this.bar2.OptionsBar.UseWholeRow = true;
			this.bar2.Text = "Главное меню";
			// 
			// barSubItem1
			// 
			this.barSubItem1.Caption = "Файл";
			this.barSubItem1.Id = 0;
			this.barSubItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.barMenuWrite),
			new DevExpress.XtraBars.LinkPersistInfo(this.barMenuClear, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.barMenuExit, true)});
			this.barSubItem1.Name = "barSubItem1";
			// 
			// barMenuWrite
			// 
			this.barMenuWrite.Caption = "Запись";
			this.barMenuWrite.Id = 1;
			this.barMenuWrite.ImageOptions.ImageIndex = 3;
			this.barMenuWrite.Name = "barMenuWrite";
			this.barMenuWrite.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barMenuWrite_ItemClick);
			// 
			// barMenuClear
			// 
			this.barMenuClear.Caption = "Возврат";
			this.barMenuClear.Id = 2;
			this.barMenuClear.ImageOptions.ImageIndex = 4;
			this.barMenuClear.Name = "barMenuClear";
			this.barMenuClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barMenuClear_ItemClick);
			// 
			// barMenuExit
			// 
			this.barMenuExit.Caption = "Выход";
			this.barMenuExit.Id = 3;
			this.barMenuExit.ImageOptions.ImageIndex = 2;
			this.barMenuExit.Name = "barMenuExit";
			this.barMenuExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barMenuExit_ItemClick);
			// 
			// barSubItem2
			// 
			this.barSubItem2.Caption = "Сервис";
			this.barSubItem2.Id = 4;
			this.barSubItem2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.barOpenUserPath),
			new DevExpress.XtraBars.LinkPersistInfo(this.barOpenCommonPath)});
			this.barSubItem2.Name = "barSubItem2";
			// 
			// barOpenUserPath
			// 
			this.barOpenUserPath.Caption = "Открыть пользовательский каталог...";
			this.barOpenUserPath.Id = 12;
			this.barOpenUserPath.ImageOptions.ImageIndex = 5;
			this.barOpenUserPath.Name = "barOpenUserPath";
			this.barOpenUserPath.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barOpenUserPath_ItemClick);
			// 
			// barOpenCommonPath
			// 
			this.barOpenCommonPath.Caption = "Открыть общий каталог...";
			this.barOpenCommonPath.Id = 13;
			this.barOpenCommonPath.ImageOptions.ImageIndex = 5;
			this.barOpenCommonPath.Name = "barOpenCommonPath";
			this.barOpenCommonPath.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barOpenCommonPath_ItemClick);
			// 
			// barDesign
			// 
			this.barDesign.Caption = "Оформление";
			this.barDesign.Id = 5;
			this.barDesign.Name = "barDesign";
			// 
			// barSubItem4
			// 
			this.barSubItem4.Caption = "Справка";
			this.barSubItem4.Id = 6;
			this.barSubItem4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
			new DevExpress.XtraBars.LinkPersistInfo(this.barHelpSp),
			new DevExpress.XtraBars.LinkPersistInfo(this.barHelpAsdv),
			new DevExpress.XtraBars.LinkPersistInfo(this.barHelpWeb, true),
			new DevExpress.XtraBars.LinkPersistInfo(this.barHelpForum),
			new DevExpress.XtraBars.LinkPersistInfo(this.barHelpInfo, true)});
			this.barSubItem4.Name = "barSubItem4";
			// 
			// barHelpSp
			// 
			this.barHelpSp.Caption = "Справка Velvetro СП";
			this.barHelpSp.Id = 7;
			this.barHelpSp.ImageOptions.ImageIndex = 1;
			this.barHelpSp.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F1);
			this.barHelpSp.Name = "barHelpSp";
			this.barHelpSp.ShortcutKeyDisplayString = "F1";
			this.barHelpSp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barHelpSp_ItemClick);
			// 
			// barHelpAsdv
			// 
			this.barHelpAsdv.Caption = "Справка по настройке модема";
			this.barHelpAsdv.Id = 11;
			this.barHelpAsdv.ImageOptions.ImageIndex = 1;
			this.barHelpAsdv.Name = "barHelpAsdv";
			this.barHelpAsdv.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barHelpAsdv_ItemClick);
			// 
			// barHelpWeb
			// 
			this.barHelpWeb.Caption = "Сайт Velvetro";
			this.barHelpWeb.Id = 9;
			this.barHelpWeb.Name = "barHelpWeb";
			this.barHelpWeb.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barHelpWeb_ItemClick);
			// 
			// barHelpForum
			// 
			this.barHelpForum.Caption = "Форум Velvetro";
			this.barHelpForum.Id = 10;
			this.barHelpForum.Name = "barHelpForum";
			this.barHelpForum.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barHelpForum_ItemClick);
			// 
			// barHelpInfo
			// 
			this.barHelpInfo.Caption = "О программе...";
			this.barHelpInfo.Id = 8;
			this.barHelpInfo.ImageOptions.ImageIndex = 0;
			this.barHelpInfo.Name = "barHelpInfo";
			this.barHelpInfo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(this.barHelpInfo_ItemClick);
			// 
			// barDockControlTop
			// 
			this.barDockControlTop.CausesValidation = false;
			this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
			this.barDockControlTop.Manager = this.barManager;
			this.barDockControlTop.Size = new System.Drawing.Size(375, 45);
			// 
			// barDockControlBottom
			// 
			this.barDockControlBottom.CausesValidation = false;
			this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.barDockControlBottom.Location = new System.Drawing.Point(0, 320);
			this.barDockControlBottom.Manager = this.barManager;
			this.barDockControlBottom.Size = new System.Drawing.Size(375, 0);
			// 
			// barDockControlLeft
			// 
			this.barDockControlLeft.CausesValidation = false;
			this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			this.barDockControlLeft.Location = new System.Drawing.Point(0, 45);
			this.barDockControlLeft.Manager = this.barManager;
			this.barDockControlLeft.Size = new System.Drawing.Size(0, 275);
			// 
			// barDockControlRight
			// 
			this.barDockControlRight.CausesValidation = false;
			this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.barDockControlRight.Location = new System.Drawing.Point(375, 45);
			this.barDockControlRight.Manager = this.barManager;
			this.barDockControlRight.Size = new System.Drawing.Size(0, 275);
			// 
			// svgImages
			// 
			this.svgImages.Add("Info", "ObvaTo.Forms.Resources.Common.Info.svg", "ObvaTo.Forms");
			this.svgImages.Add("Help", "ObvaTo.Forms.Resources.Common.Help.svg", "ObvaTo.Forms");
			this.svgImages.Add("Exit", "ObvaTo.Forms.Resources.Common.Exit.svg", "ObvaTo.Forms");
			this.svgImages.Add("DataWrite", "ObvaTo.Forms.Resources.Common.DataWrite.svg", "ObvaTo.Forms");
			this.svgImages.Add("Clear", "ObvaTo.Forms.Resources.Common.Clear.svg", "ObvaTo.Forms");
			this.svgImages.Add("FolderOpen", "ObvaTo.Forms.Resources.Common.FolderOpen.svg", "ObvaTo.Forms");
			// 
			// FormMain
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(375, 320);
			this.Controls.Add(this.groupControl2);
			this.Controls.Add(this.groupControl1);
			this.Controls.Add(this.barDockControlLeft);
			this.Controls.Add(this.barDockControlRight);
			this.Controls.Add(this.barDockControlBottom);
			this.Controls.Add(this.barDockControlTop);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("FormMain.IconOptions.Icon")));
			this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
			this.LookAndFeel.UseDefaultLookAndFeel = false;
			this.LookAndFeel.UseWindowsXPTheme = true;
			this.MaximizeBox = false;
			this.Name = "FormMain";
			this.Text = "Velvetro СП. Настройка модема";
			((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
			this.groupControl1.ResumeLayout(false);
			this.groupControl1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboEquipSpeeds.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.comboEquips.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.groupControl2)).EndInit();
			this.groupControl2.ResumeLayout(false);
			this.groupControl2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.comboModems.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.textPin.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.spinEdit1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barAndDockingController)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.barManager)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemSerialPorts)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.svgImages)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private DevExpress.XtraEditors.GroupControl groupControl1;
		private DevExpress.XtraEditors.GroupControl groupControl2;
		private DevExpress.XtraEditors.LabelControl labelControl2;
		private DevExpress.XtraEditors.LabelControl labelControl1;
		private DevExpress.XtraEditors.TextEdit textPin;
		private DevExpress.XtraEditors.SpinEdit spinEdit1;
		private DevExpress.XtraEditors.LabelControl labelControl6;
		private DevExpress.XtraEditors.LabelControl labelControl5;
		private DevExpress.XtraEditors.LabelControl labelControl4;
		private DevExpress.XtraEditors.ImageComboBoxEdit comboEquipSpeeds;
		private DevExpress.XtraEditors.ImageComboBoxEdit comboEquips;
		private DevExpress.XtraEditors.ImageComboBoxEdit comboModems;
		private DevExpress.XtraBars.BarAndDockingController barAndDockingController;
		private DevExpress.XtraBars.BarManager barManager;
		private DevExpress.XtraBars.Bar bar1;
		private DevExpress.XtraBars.Bar bar2;
		private DevExpress.XtraBars.BarDockControl barDockControlTop;
		private DevExpress.XtraBars.BarDockControl barDockControlBottom;
		private DevExpress.XtraBars.BarDockControl barDockControlLeft;
		private DevExpress.XtraBars.BarDockControl barDockControlRight;
		private DevExpress.XtraBars.BarSubItem barSubItem1;
		private DevExpress.XtraBars.BarButtonItem barMenuWrite;
		private DevExpress.XtraBars.BarButtonItem barMenuClear;
		private DevExpress.XtraBars.BarButtonItem barMenuExit;
		private DevExpress.XtraBars.BarSubItem barSubItem2;
		private DevExpress.XtraBars.BarSubItem barDesign;
		private DevExpress.XtraBars.BarSubItem barSubItem4;
		private DevExpress.XtraBars.BarButtonItem barHelpSp;
		private DevExpress.XtraBars.BarButtonItem barHelpInfo;
		private DevExpress.XtraBars.BarButtonItem barHelpWeb;
		private DevExpress.XtraBars.BarButtonItem barHelpForum;
		private DevExpress.XtraBars.BarButtonItem barHelpAsdv;
		private DevExpress.XtraBars.BarButtonItem barOpenUserPath;
		private DevExpress.XtraBars.BarButtonItem barOpenCommonPath;
		private DevExpress.XtraBars.BarButtonItem barButWrite;
		private DevExpress.XtraBars.BarButtonItem barButClear;
		private DevExpress.XtraBars.BarEditItem barEditSerialPorts;
		private DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox repositoryItemSerialPorts;
		private DevExpress.Utils.SvgImageCollection svgImages;
		private DevExpress.XtraEditors.LabelControl labelWarning;
	}
}
