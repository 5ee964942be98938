  /*
   * Builds the scheme viewer's controls (a docked scheme surface, a toolbar and a status bar under
   * one bar manager, and three one-second timers) and wires their events to handlers defined
   * elsewhere in the form.
   */
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using DevExpress.Utils.Menu;
  using DevExpress.LookAndFeel;
  using DevExpress.Utils;
  using DevExpress.XtraLayout;
  using ObvaTo.Data;
  using ObvaTo.Services;
  using Timer = System.Windows.Forms.Timer;

  namespace ObvaTo.Forms {
    /// <summary>Представление мнемосхемы прибора</summary>
    public partial class VspFormSymbolSchemeViewer: VspForm, ISubscriberToObject {
      #region Приватные члены
      /// <summary>
      /// Layout stays suspended from the BeginInit calls until the matching EndInit and
      /// ResumeLayout calls at the end, so keep both halves paired; only TimerLoad starts enabled.
      /// </summary>
      private void InitializeComponent() {
        components = new System.ComponentModel.Container();
        System.ComponentModel.ComponentResourceManager a = new System.ComponentModel.ComponentResourceManager(typeof(VspFormSymbolSchemeViewer));
        timerExchange = new System.Windows.Forms.Timer(components);
        TimerLoad = new System.Windows.Forms.Timer(components);
        layoutControl = new DevExpress.XtraLayout.LayoutControl();
        pictureEdit = new DevExpress.XtraEditors.PictureEdit();
        layoutControlGroup = new DevExpress.XtraLayout.LayoutControlGroup();
        layoutControlItem = new DevExpress.XtraLayout.LayoutControlItem();
        VspSymbolScheme = new VspSymbolScheme();
        tsHelper = new ObvaTo.Services.TsHelper(components);
        barManager = new DevExpress.XtraBars.BarManager(components);
        bar1 = new DevExpress.XtraBars.Bar();
        ButUpdate1 = new DevExpress.XtraBars.BarButtonItem();
        ButSelectAll1 = new DevExpress.XtraBars.BarButtonItem();
        ButUnSelectAll1 = new DevExpress.XtraBars.BarButtonItem();
        ButInvertSelectAll1 = new DevExpress.XtraBars.BarButtonItem();
        ButStartCircAll1 = new DevExpress.XtraBars.BarButtonItem();
        ButStartOnceAll1 = new DevExpress.XtraBars.BarButtonItem();
        ButStartCircSel1 = new DevExpress.XtraBars.BarButtonItem();
        ButStartOnceSel1 = new DevExpress.XtraBars.BarButtonItem();
        ButSetStop1 = new DevExpress.XtraBars.BarButtonItem();
        ButPrev1 = new DevExpress.XtraBars.BarButtonItem();
        ButNext1 = new DevExpress.XtraBars.BarButtonItem();
        ButGrph1 = new DevExpress.XtraBars.BarButtonItem();
        ButTbl1 = new DevExpress.XtraBars.BarButtonItem();
        barButtonItem1 = new DevExpress.XtraBars.BarButtonItem();
        ButSetting1 = new DevExpress.XtraBars.BarButtonItem();
        barSoundOff = new DevExpress.XtraBars.BarCheckItem();
        ComboBoxSchemes1 = new DevExpress.XtraBars.BarEditItem();
        repositoryItemComboBox1 = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
        toolStripMenuItemOpenNewWindow1 = new DevExpress.XtraBars.BarCheckItem();
        bar3 = new DevExpress.XtraBars.Bar();
        StatusText1 = new DevExpress.XtraBars.BarStaticItem();
        StatusText3 = new DevExpress.XtraBars.BarStaticItem();
        barDockControlTop = new DevExpress.XtraBars.BarDockControl();
        barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
        barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
        barDockControlRight = new DevExpress.XtraBars.BarDockControl();
        imageCollection = new DevExpress.Utils.ImageCollection(components);
        barSubItem1 = new DevExpress.XtraBars.BarSubItem();
        barStaticItem1 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem2 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem3 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem4 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem5 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem6 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem7 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem8 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem9 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem10 = new DevExpress.XtraBars.BarStaticItem();
        barSubItem2 = new DevExpress.XtraBars.BarSubItem();
        barStaticItem11 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem12 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem13 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem14 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem15 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem16 = new DevExpress.XtraBars.BarStaticItem();
        barSubItem3 = new DevExpress.XtraBars.BarSubItem();
        barSubItem4 = new DevExpress.XtraBars.BarSubItem();
        barSubItem5 = new DevExpress.XtraBars.BarSubItem();
        barStaticItem17 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem19 = new DevExpress.XtraBars.BarStaticItem();
        barSubItem6 = new DevExpress.XtraBars.BarSubItem();
        barStaticItem18 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem20 = new DevExpress.XtraBars.BarStaticItem();
        barStaticItem21 = new DevExpress.XtraBars.BarStaticItem();
        repositoryItemCheckEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemCheckEdit();
        vspPrintHelper = new VspPrintHelper(components);
        timerCurrentTime = new System.Windows.Forms.Timer(components);
        ((System.ComponentModel.ISupportInitialize)(layoutControl)).BeginInit();
        layoutControl.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(pictureEdit.Properties)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(layoutControlGroup)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(layoutControlItem)).BeginInit();
        VspSymbolScheme.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(barManager)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(repositoryItemComboBox1)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(imageCollection)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit1)).BeginInit();
        SuspendLayout();
        // 
        // timerExchange
        // 
        timerExchange.Interval = 1000;
        timerExchange.Tick += TimerCircle_Tick;
        // 
        // TimerLoad
        // 
        TimerLoad.Enabled = true;
        TimerLoad.Interval = 1000;
        TimerLoad.Tick += TimerLoad_Tick;
        // 
        // layoutControl
        // 
        layoutControl.Controls.Add(pictureEdit);
        layoutControl.Location = new System.Drawing.Point(299, 311);
        layoutControl.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
        layoutControl.LookAndFeel.UseDefaultLookAndFeel = false;
        layoutControl.LookAndFeel.UseWindowsXPTheme = true;
        layoutControl.Name = "layoutControl";
        layoutControl.Root = layoutControlGroup;
        layoutControl.Size = new System.Drawing.Size(357, 233);
        layoutControl.TabIndex = 44;
        layoutControl.Visible = false;
        // 
        // pictureEdit
        // 
        pictureEdit.Cursor = System.Windows.Forms.Cursors.Default;
        pictureEdit.Location = new System.Drawing.Point(5, 5);
        pictureEdit.Name = "pictureEdit";
        pictureEdit.Properties.AllowFocused = false;
        pictureEdit.Properties.Appearance.BackColor = Color.Transparent;
        pictureEdit.Properties.Appearance.Options.UseBackColor = true;
        pictureEdit.Size = new System.Drawing.Size(347, 223);
        pictureEdit.StyleController = layoutControl;
        pictureEdit.TabIndex = 4;
        // 
        // layoutControlGroup
        // 
        layoutControlGroup.CustomizationFormText = "layoutControlGroup";
        layoutControlGroup.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
        layoutControlGroup.GroupBordersVisible = false;
        layoutControlGroup.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem });
        layoutControlGroup.Name = "layoutControlGroup";
        layoutControlGroup.OptionsItemText.TextToControlDistance = 5;
        layoutControlGroup.Size = new System.Drawing.Size(357, 233);
        layoutControlGroup.TextVisible = false;
        // 
        // layoutControlItem
        // 
        layoutControlItem.Control = pictureEdit;
        layoutControlItem.CustomizationFormText = "layoutControlItem";
        layoutControlItem.Location = new System.Drawing.Point(0, 0);
        layoutControlItem.Name = "layoutControlItem";
        layoutControlItem.Size = new System.Drawing.Size(357, 233);
        layoutControlItem.TextLocation = DevExpress.Utils.Locations.Right;
        layoutControlItem.TextSize = new System.Drawing.Size(0, 0);
        layoutControlItem.TextVisible = false;
        // 
        // VspSymbolScheme
        // 
        VspSymbolScheme.Appearance.BackColor = System.Drawing.SystemColors.AppWorkspace;
        VspSymbolScheme.Appearance.Options.UseBackColor = true;
        VspSymbolScheme.AutoScrollMargin = new System.Drawing.Size(15, 15);
        VspSymbolScheme.AutoScrollMinSize = new System.Drawing.Size(5, 5);
        VspSymbolScheme.BackgroundImageLayout = System.Windows.Forms.ImageLayout.None;
        VspSymbolScheme.Controls.Add(layoutControl);
        VspSymbolScheme.Dock = System.Windows.Forms.DockStyle.Fill;
        VspSymbolScheme.EditMode = false;
        VspSymbolScheme.EquipIdType = -1;
        VspSymbolScheme.GridSize = 5;
        VspSymbolScheme.Location = new System.Drawing.Point(0, 24);
        VspSymbolScheme.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
        VspSymbolScheme.LookAndFeel.UseDefaultLookAndFeel = false;
        VspSymbolScheme.LookAndFeel.UseWindowsXPTheme = true;
        VspSymbolScheme.Name = "VspSymbolScheme";
        VspSymbolScheme.Size = new System.Drawing.Size(1234, 595);
        VspSymbolScheme.SQLConnectionString = "";
        VspSymbolScheme.TabIndex = 1;
        VspSymbolScheme.UseGrid = false;
        VspSymbolScheme.SelectedItemChanged += VspSymbolScheme_SelectedItemChanged;
        VspSymbolScheme.LeftClickItem += VspSymbolScheme_LeftClickItem;
        VspSymbolScheme.RightClickItem += VspSymbolScheme_RightClickItem;
        VspSymbolScheme.DoubleClickItem += VspSymbolScheme_DoubleClickItem;
        // 
        // tsHelper
        // 
        tsHelper.Response += tsHelper_OnAnalysisResponse;
        tsHelper.Stopped += tsHelper_OnStopRequest;
        // 
        // barManager
        // 
        barManager.AllowCustomization = false;
        barManager.AllowItemAnimatedHighlighting = false;
        barManager.AllowMoveBarOnToolbar = false;
        barManager.AllowQuickCustomization = false;
        barManager.AllowShowToolbarsPopup = false;
        barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] { bar1, bar3 });
        barManager.DockControls.Add(barDockControlTop);
        barManager.DockControls.Add(barDockControlBottom);
        barManager.DockControls.Add(barDockControlLeft);
        barManager.DockControls.Add(barDockControlRight);
        barManager.Form = this;
        barManager.Images = imageCollection;
        barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] { barSubItem1, barStaticItem1, barStaticItem2, barStaticItem3, barStaticItem4, barStaticItem5, barStaticItem6, barStaticItem7, barStaticItem8, barStaticItem9, barStaticItem10, barSubItem2, barStaticItem11, barStaticItem12, barStaticItem13, barStaticItem14, barStaticItem15, barStaticItem16, barSubItem3, barSubItem4, barSubItem5, barSubItem6, barStaticItem17, barStaticItem18, barStaticItem19, barStaticItem20, ButUpdate1, ButSelectAll1, ButUnSelectAll1, ButInvertSelectAll1, ButStartCircAll1, ButStartOnceAll1, ButStartCircSel1, ButStartOnceSel1, ButSetStop1, ButPrev1, ButNext1, ButGrph1, ButTbl1, ButSetting1, ComboBoxSchemes1, toolStripMenuItemOpenNewWindow1, StatusText1, barStaticItem21, StatusText3, barButtonItem1, barSoundOff });
        barManager.MaxItemId = 55;
        barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] { repositoryItemComboBox1, repositoryItemCheckEdit1 });
        barManager.ShowFullMenus = true;
        barManager.StatusBar = bar3;
        // 
        // bar1
        // 
        bar1.BarName = "Tools";
        bar1.DockCol = 0;
        bar1.DockRow = 0;
        bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
        bar1.FloatLocation = new System.Drawing.Point(114, 128);
        bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(ButUpdate1), new DevExpress.XtraBars.LinkPersistInfo(ButSelectAll1, true), new DevExpress.XtraBars.LinkPersistInfo(ButUnSelectAll1), new DevExpress.XtraBars.LinkPersistInfo(ButInvertSelectAll1), new DevExpress.XtraBars.LinkPersistInfo(ButStartCircAll1, true), new DevExpress.XtraBars.LinkPersistInfo(ButStartOnceAll1), new DevExpress.XtraBars.LinkPersistInfo(ButStartCircSel1), new DevExpress.XtraBars.LinkPersistInfo(ButStartOnceSel1), new DevExpress.XtraBars.LinkPersistInfo(ButSetStop1), new DevExpress.XtraBars.LinkPersistInfo(ButPrev1, true), new DevExpress.XtraBars.LinkPersistInfo(ButNext1), new DevExpress.XtraBars.LinkPersistInfo(ButGrph1, true), new DevExpress.XtraBars.LinkPersistInfo(ButTbl1), new DevExpress.XtraBars.LinkPersistInfo(barButtonItem1), new DevExpress.XtraBars.LinkPersistInfo(ButSetting1, true), new DevExpress.XtraBars.LinkPersistInfo(barSoundOff, true), new DevExpress.XtraBars.LinkPersistInfo(ComboBoxSchemes1, true), new DevExpress.XtraBars.LinkPersistInfo(toolStripMenuItemOpenNewWindow1, true) });
        bar1.OptionsBar.DrawBorder = false;
        bar1.OptionsBar.DrawDragBorder = false;
        bar1.Text = "Tools";
        // 
        // ButUpdate1
        // 
        ButUpdate1.Id = 28;
        ButUpdate1.ImageOptions.ImageIndex = 0;
        ButUpdate1.Name = "ButUpdate1";
        ButUpdate1.ItemClick += barButtonItem1_ItemClick;
        // 
        // ButSelectAll1
        // 
        ButSelectAll1.Caption = "Выделить все (Ctrl-A)";
        ButSelectAll1.Id = 29;
        ButSelectAll1.ImageOptions.ImageIndex = 1;
        ButSelectAll1.Name = "ButSelectAll1";
        ButSelectAll1.ItemClick += barButtonItem2_ItemClick;
        // 
        // ButUnSelectAll1
        // 
        ButUnSelectAll1.Caption = "Снять выделение";
        ButUnSelectAll1.Id = 30;
        ButUnSelectAll1.ImageOptions.ImageIndex = 2;
        ButUnSelectAll1.Name = "ButUnSelectAll1";
        ButUnSelectAll1.ItemClick += barButtonItem3_ItemClick;
        // 
        // ButInvertSelectAll1
        // 
        ButInvertSelectAll1.Caption = "Обратить выделение";
        ButInvertSelectAll1.Id = 31;
        ButInvertSelectAll1.ImageOptions.ImageIndex = 3;
        ButInvertSelectAll1.Name = "ButInvertSelectAll1";
        ButInvertSelectAll1.ItemClick += barButtonItem4_ItemClick;
        // 
        // ButStartCircAll1
        // 
        ButStartCircAll1.Caption = "Циклический запрос всех параметров (F5)";
        ButStartCircAll1.Id = 32;
        ButStartCircAll1.ImageOptions.ImageIndex = 4;
        ButStartCircAll1.Name = "ButStartCircAll1";
        ButStartCircAll1.ItemClick += barButtonItem5_ItemClick;
        // 
        // ButStartOnceAll1
        // 
        ButStartOnceAll1.Caption = "Однократный запрос всех параметров";
        ButStartOnceAll1.Id = 33;
        ButStartOnceAll1.ImageOptions.ImageIndex = 5;
        ButStartOnceAll1.Name = "ButStartOnceAll1";
        ButStartOnceAll1.ItemClick += barButtonItem6_ItemClick;
        // 
        // ButStartCircSel1
        // 
        ButStartCircSel1.Caption = "Циклический запрос выделенных параметров";
        ButStartCircSel1.Id = 34;
        ButStartCircSel1.ImageOptions.ImageIndex = 6;
        ButStartCircSel1.Name = "ButStartCircSel1";
        ButStartCircSel1.ItemClick += barButtonItem7_ItemClick;
        // 
        // ButStartOnceSel1
        // 
        ButStartOnceSel1.Caption = "Однократный запрос выделенных параметров";
        ButStartOnceSel1.Id = 35;
        ButStartOnceSel1.ImageOptions.ImageIndex = 7;
        ButStartOnceSel1.Name = "ButStartOnceSel1";
        ButStartOnceSel1.ItemClick += barButtonItem8_ItemClick;
        // 
        // ButSetStop1
        // 
        ButSetStop1.Caption = "Остановить";
        ButSetStop1.Id = 36;
        ButSetStop1.ImageOptions.ImageIndex = 8;
        ButSetStop1.Name = "ButSetStop1";
        ButSetStop1.ItemClick += barButtonItem9_ItemClick;
        // 
        // ButPrev1
        // 
        ButPrev1.Id = 37;
        ButPrev1.ImageOptions.ImageIndex = 9;
        ButPrev1.Name = "ButPrev1";
        ButPrev1.ItemClick += barButtonItem10_ItemClick;
        // 
        // ButNext1
        // 
        ButNext1.Id = 38;
        ButNext1.ImageOptions.ImageIndex = 10;
        ButNext1.Name = "ButNext1";
        ButNext1.ItemClick += barButtonItem11_ItemClick;
        // 
        // ButGrph1
        // 
        ButGrph1.Caption = "График";
        ButGrph1.Id = 39;
        ButGrph1.ImageOptions.ImageIndex = 11;
        ButGrph1.Name = "ButGrph1";
        ButGrph1.ItemClick += barButtonItem12_ItemClick;
        // 
        // ButTbl1
        // 
        ButTbl1.Caption = "Таблица";
        ButTbl1.Id = 41;
        ButTbl1.ImageOptions.ImageIndex = 12;
        ButTbl1.Name = "ButTbl1";
        ButTbl1.ItemClick += barButtonItem14_ItemClick;
        // 
        // barButtonItem1
        // 
        barButtonItem1.Caption = "Журнал работы";
        barButtonItem1.Id = 52;
        barButtonItem1.ImageOptions.ImageIndex = 14;
        barButtonItem1.Name = "barButtonItem1";
        barButtonItem1.ItemClick += barButtonItem1_ItemClick_1;
        // 
        // ButSetting1
        // 
        ButSetting1.Caption = "Настройкт опроса";
        ButSetting1.Id = 42;
        ButSetting1.ImageOptions.ImageIndex = 16;
        ButSetting1.Name = "ButSetting1";
        ButSetting1.ItemClick += barButtonItem13_ItemClick;
        // 
        // barSoundOff
        // 
        barSoundOff.BindableChecked = true;
        barSoundOff.Caption = "Отключить звук";
        barSoundOff.Checked = true;
        barSoundOff.Id = 54;
        barSoundOff.ImageOptions.ImageIndex = 15;
        barSoundOff.Name = "barSoundOff";
        barSoundOff.CheckedChanged += barSoundOff_CheckedChanged;
        // 
        // ComboBoxSchemes1
        // 
        ComboBoxSchemes1.Edit = repositoryItemComboBox1;
        ComboBoxSchemes1.Hint = "Схемы";
        ComboBoxSchemes1.Id = 44;
        ComboBoxSchemes1.Name = "ComboBoxSchemes1";
        ComboBoxSchemes1.Size = new System.Drawing.Size(450, 0);
        ComboBoxSchemes1.EditValueChanged += ComboBoxSchemes1_EditValueChanged;
        // 
        // repositoryItemComboBox1
        // 
        repositoryItemComboBox1.AutoHeight = false;
        repositoryItemComboBox1.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
        repositoryItemComboBox1.Name = "repositoryItemComboBox1";
        repositoryItemComboBox1.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
        // 
        // toolStripMenuItemOpenNewWindow1
        // 
        toolStripMenuItemOpenNewWindow1.Caption = "Открыть в новом окне";
        toolStripMenuItemOpenNewWindow1.CheckBoxVisibility = DevExpress.XtraBars.CheckBoxVisibility.BeforeText;
        toolStripMenuItemOpenNewWindow1.Id = 47;
        toolStripMenuItemOpenNewWindow1.Name = "toolStripMenuItemOpenNewWindow1";
        toolStripMenuItemOpenNewWindow1.ItemClick += barCheckItem1_ItemClick;
        // 
        // bar3
        // 
        bar3.BarName = "Status bar";
        bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
        bar3.DockCol = 0;
        bar3.DockRow = 0;
        bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
        bar3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(StatusText1), new DevExpress.XtraBars.LinkPersistInfo(StatusText3) });
        bar3.OptionsBar.AllowQuickCustomization = false;
        bar3.OptionsBar.DrawDragBorder = false;
        bar3.OptionsBar.UseWholeRow = true;
        bar3.Text = "Status bar";
        // 
        // StatusText1
        // 
        StatusText1.Caption = "no";
        StatusText1.Id = 49;
        StatusText1.Name = "StatusText1";
        // 
        // StatusText3
        // 
        StatusText3.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
        StatusText3.Caption = "no";
        StatusText3.Id = 51;
        StatusText3.Name = "StatusText3";
        // 
        // barDockControlTop
        // 
        barDockControlTop.CausesValidation = false;
        barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
        barDockControlTop.Location = new System.Drawing.Point(0, 0);
        barDockControlTop.Manager = barManager;
        barDockControlTop.Size = new System.Drawing.Size(1234, 24);
        // 
        // barDockControlBottom
        // 
        barDockControlBottom.CausesValidation = false;
        barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        barDockControlBottom.Location = new System.Drawing.Point(0, 619);
        barDockControlBottom.Manager = barManager;
        barDockControlBottom.Size = new System.Drawing.Size(1234, 24);
        // 
        // barDockControlLeft
        // 
        barDockControlLeft.CausesValidation = false;
        barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
        barDockControlLeft.Location = new System.Drawing.Point(0, 24);
        barDockControlLeft.Manager = barManager;
        barDockControlLeft.Size = new System.Drawing.Size(0, 595);
        // 
        // barDockControlRight
        // 
        barDockControlRight.CausesValidation = false;
        barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
        barDockControlRight.Location = new System.Drawing.Point(1234, 24);
        barDockControlRight.Manager = barManager;
        barDockControlRight.Size = new System.Drawing.Size(0, 595);
        // 
        // imageCollection
        // 
        imageCollection.ImageStream = (DevExpress.Utils.ImageCollectionStreamer) a.GetObject("imageCollection.ImageStream");
        imageCollection.Images.SetKeyName(0, "Action_Refresh.png");
        imageCollection.Images.SetKeyName(1, "ToolStripMenuItemSelectAll.Image.png");
        imageCollection.Images.SetKeyName(2, "ToolStripMenuItemUnSelectAll.Image.png");
        imageCollection.Images.SetKeyName(3, "ButInvertSelectAll.Image.png");
        imageCollection.Images.SetKeyName(4, "ToolStripMenuItemStartCircAll.Image.png");
        imageCollection.Images.SetKeyName(5, "ToolStripMenuItemStartOnceAll.Image.png");
        imageCollection.Images.SetKeyName(6, "ToolStripMenuItemStartCircSel.Image.png");
        imageCollection.Images.SetKeyName(7, "ButStartOnceSel.Image.png");
        imageCollection.Images.SetKeyName(8, "ToolStripMenuItemStopWhile.Image.png");
        imageCollection.Images.SetKeyName(9, "ButPrev.Image.png");
        imageCollection.Images.SetKeyName(10, "ButNext.Image.png");
        imageCollection.Images.SetKeyName(11, "ButGrph.Image.png");
        imageCollection.Images.SetKeyName(12, "ButTbl.Image.png");
        imageCollection.Images.SetKeyName(13, "ToolStripMenuItemSetting.Image.png");
        imageCollection.Images.SetKeyName(14, "ToolStripMenuItemLogWork.Image.png");
        imageCollection.Images.SetKeyName(15, "audiocontent_16x16.png");
        imageCollection.Images.SetKeyName(16, "Settings.png");
        // 
        // barSubItem1
        // 
        barSubItem1.Caption = "Мнемосхема";
        barSubItem1.Id = 0;
        barSubItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(barStaticItem1), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem2, true), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem3), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem4), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem5, true), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem6), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem7, true), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem8), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem9, true), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem10, true) });
        barSubItem1.Name = "barSubItem1";
        // 
        // barStaticItem1
        // 
        barStaticItem1.Caption = "Обновить данные";
        barStaticItem1.Id = 2;
        barStaticItem1.ImageOptions.ImageIndex = 0;
        barStaticItem1.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F5);
        barStaticItem1.Name = "barStaticItem1";
        barStaticItem1.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        barStaticItem1.ShortcutKeyDisplayString = "F5";
        // 
        // barStaticItem2
        // 
        barStaticItem2.Caption = "Выделить все";
        barStaticItem2.Id = 3;
        barStaticItem2.ImageOptions.ImageIndex = 5;
        barStaticItem2.Name = "barStaticItem2";
        barStaticItem2.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        // 
        // barStaticItem3
        // 
        barStaticItem3.Caption = "Снять выделение";
        barStaticItem3.Id = 4;
        barStaticItem3.ImageOptions.ImageIndex = 8;
        barStaticItem3.Name = "barStaticItem3";
        barStaticItem3.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        // 
        // barStaticItem4
        // 
        barStaticItem4.Caption = "Обратить выделение";
        barStaticItem4.Id = 5;
        barStaticItem4.ImageOptions.ImageIndex = 2;
        barStaticItem4.Name = "barStaticItem4";
        barStaticItem4.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        // 
        // barStaticItem5
        // 
        barStaticItem5.Caption = "Предыдущая запись";
        barStaticItem5.Id = 6;
        barStaticItem5.ImageOptions.ImageIndex = 4;
        barStaticItem5.Name = "barStaticItem5";
        barStaticItem5.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        // 
        // barStaticItem6
        // 
        barStaticItem6.Caption = "Следующая запись";
        barStaticItem6.Id = 8;
        barStaticItem6.ImageOptions.ImageIndex = 3;
        barStaticItem6.Name = "barStaticItem6";
        barStaticItem6.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        // 
        // barStaticItem7
        // 
        barStaticItem7.Caption = "График";
        barStaticItem7.Id = 9;
        barStaticItem7.ImageOptions.ImageIndex = 1;
        barStaticItem7.Name = "barStaticItem7";
        barStaticItem7.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        // 
        // barStaticItem8
        // 
        barStaticItem8.Caption = "Таблица";
        barStaticItem8.Id = 10;
        barStaticItem8.ImageOptions.ImageIndex = 7;
        barStaticItem8.Name = "barStaticItem8";
        barStaticItem8.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        // 
        // barStaticItem9
        // 
        barStaticItem9.Caption = "Журнал работы";
        barStaticItem9.Id = 11;
        barStaticItem9.ImageOptions.ImageIndex = 11;
        barStaticItem9.Name = "barStaticItem9";
        barStaticItem9.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        // 
        // barStaticItem10
        // 
        barStaticItem10.Caption = "Закрыть";
        barStaticItem10.Id = 12;
        barStaticItem10.Name = "barStaticItem10";
        // 
        // barSubItem2
        // 
        barSubItem2.Caption = "Опрос";
        barSubItem2.Id = 13;
        barSubItem2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(barStaticItem11), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem12), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem13), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem14), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem15, true), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem16) });
        barSubItem2.Name = "barSubItem2";
        // 
        // barStaticItem11
        // 
        barStaticItem11.Caption = "Циклический запрос всех параметров";
        barStaticItem11.Id = 14;
        barStaticItem11.ImageOptions.ImageIndex = 6;
        barStaticItem11.Name = "barStaticItem11";
        barStaticItem11.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionGlyph;
        // 
        // barStaticItem12
        // 
        barStaticItem12.Caption = "Однократный запрос всех параметров";
        barStaticItem12.Id = 15;
        barStaticItem12.Name = "barStaticItem12";
        // 
        // barStaticItem13
        // 
        barStaticItem13.Caption = "Циклический запрос выделенных параметров";
        barStaticItem13.Id = 16;
        barStaticItem13.Name = "barStaticItem13";
        // 
        // barStaticItem14
        // 
        barStaticItem14.Caption = "Однократный запрос выделенных параметров";
        barStaticItem14.Id = 17;
        barStaticItem14.Name = "barStaticItem14";
        // 
        // barStaticItem15
        // 
        barStaticItem15.Caption = "Остановить";
        barStaticItem15.Id = 18;
        barStaticItem15.Name = "barStaticItem15";
        // 
        // barStaticItem16
        // 
        barStaticItem16.Caption = "Настройка связи";
        barStaticItem16.Id = 19;
        barStaticItem16.Name = "barStaticItem16";
        // 
        // barSubItem3
        // 
        barSubItem3.Caption = "Окно";
        barSubItem3.Id = 20;
        barSubItem3.Name = "barSubItem3";
        // 
        // barSubItem4
        // 
        barSubItem4.Caption = "Вид";
        barSubItem4.Id = 21;
        barSubItem4.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(barSubItem5), new DevExpress.XtraBars.LinkPersistInfo(barSubItem6) });
        barSubItem4.Name = "barSubItem4";
        // 
        // barSubItem5
        // 
        barSubItem5.Caption = "Наименования параметров";
        barSubItem5.Id = 22;
        barSubItem5.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(barStaticItem17), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem19) });
        barSubItem5.Name = "barSubItem5";
        // 
        // barStaticItem17
        // 
        barStaticItem17.Caption = "Из мнемосхемы";
        barStaticItem17.Id = 24;
        barStaticItem17.Name = "barStaticItem17";
        // 
        // barStaticItem19
        // 
        barStaticItem19.Caption = "Из системы";
        barStaticItem19.Id = 26;
        barStaticItem19.Name = "barStaticItem19";
        // 
        // barSubItem6
        // 
        barSubItem6.Caption = "Всплывающие подсказки";
        barSubItem6.Id = 23;
        barSubItem6.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(barStaticItem18), new DevExpress.XtraBars.LinkPersistInfo(barStaticItem20) });
        barSubItem6.Name = "barSubItem6";
        // 
        // barStaticItem18
        // 
        barStaticItem18.Caption = "Из мнемосхемы";
        barStaticItem18.Id = 25;
        barStaticItem18.Name = "barStaticItem18";
        // 
        // barStaticItem20
        // 
        barStaticItem20.Caption = "Из системы";
        barStaticItem20.Id = 27;
        barStaticItem20.Name = "barStaticItem20";
        // 
        // barStaticItem21
        // 
        barStaticItem21.Caption = "no";
        barStaticItem21.Id = 50;
        barStaticItem21.Name = "barStaticItem21";
        // 
        // repositoryItemCheckEdit1
        // 
        repositoryItemCheckEdit1.AutoHeight = false;
        repositoryItemCheckEdit1.Name = "repositoryItemCheckEdit1";
        // 
        // vspPrintHelper
        // 
        vspPrintHelper.AutoFitToPagesWidth = 1;
        vspPrintHelper.Bottom = 9.91D;
        vspPrintHelper.Component = layoutControl;
        vspPrintHelper.Enabled = true;
        vspPrintHelper.ExportFileName = "Document";
        vspPrintHelper.FontFooter = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point);
        vspPrintHelper.FontHeader = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point);
        vspPrintHelper.Landscape = true;
        vspPrintHelper.Left = 20.07D;
        vspPrintHelper.PaperKind = System.Drawing.Printing.PaperKind.A4;
        vspPrintHelper.ReportFooter = null;
        vspPrintHelper.ReportHeader = null;
        vspPrintHelper.Right = 9.91D;
        vspPrintHelper.ScaleFactor = 100F;
        vspPrintHelper.Top = 9.91D;
        // 
        // timerCurrentTime
        // 
        timerCurrentTime.Interval = 1000;
        timerCurrentTime.Tick += timerCurrentTime_Tick;
        // 
        // VspFormSymbolSchemeViewer
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        AutoScrollMargin = new System.Drawing.Size(5, 5);
        ClientSize = new System.Drawing.Size(1234, 643);
        Controls.Add(VspSymbolScheme);
        Controls.Add(barDockControlLeft);
        Controls.Add(barDockControlRight);
        Controls.Add(barDockControlBottom);
        Controls.Add(barDockControlTop);
        IconOptions.Icon = (System.Drawing.Icon) a.GetObject("VspFormSymbolSchemeViewer.IconOptions.Icon");
        IconOptions.Image = ObvaTo.Forms.Properties.Resources.SymbolSchemaReal_16x16;
        LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
        LookAndFeel.UseDefaultLookAndFeel = false;
        LookAndFeel.UseWindowsXPTheme = true;
        MinimumSize = new System.Drawing.Size(900, 200);
        Name = "VspFormSymbolSchemeViewer";
        StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
        Text = "Параметры прибора";
        FormClosing += VspSymbolSchemeViewer_FormClosing;
        Load += VspSymbolSchemeViewer_Load;
        Resize += VspFormSymbolSchemeViewer_Resize;
        ((System.ComponentModel.ISupportInitialize)(layoutControl)).EndInit();
        layoutControl.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(pictureEdit.Properties)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(layoutControlGroup)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(layoutControlItem)).EndInit();
        VspSymbolScheme.ResumeLayout(false);
        VspSymbolScheme.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(barManager)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(repositoryItemComboBox1)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(imageCollection)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(repositoryItemCheckEdit1)).EndInit();
        ResumeLayout(false);
        PerformLayout();
      }
      #endregion
    }
  }
