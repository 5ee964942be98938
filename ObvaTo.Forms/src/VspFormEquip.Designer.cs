using DevExpress.XtraEditors.DXErrorProvider;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraVerticalGrid;
using DevExpress.XtraVerticalGrid.Rows;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using ObvaTo.Api;
using ObvaTo.Data;
using ObvaTo.Forms.Controls.Common;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
    public partial class VspFormEquip : VspDataForm
    {

        #region Windows Form Designer generated code

        ///<summary>
        ///Required method for Designer support - do not modify
        ///the contents of this method with the code editor.
        ///</summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormEquip));
            panelControl1 = new DevExpress.XtraEditors.PanelControl();
            labEquipTime = new DevExpress.XtraEditors.LabelControl();
            butOk = new DevExpress.XtraEditors.SimpleButton();
            butCancel = new DevExpress.XtraEditors.SimpleButton();
            panelControl2 = new DevExpress.XtraEditors.PanelControl();
            pages = new DevExpress.XtraTab.XtraTabControl();
            pageMain = new DevExpress.XtraTab.XtraTabPage();
            groupConnectionControl = new VspGroupConnectionControl();
            groupMain = new DevExpress.XtraEditors.GroupControl();
            timeZoneSelect = new Controls.Common.TimeZoneSelectControl();
            timeZoneLabel = new DevExpress.XtraEditors.LabelControl();
            labelRetry = new DevExpress.XtraEditors.LabelControl();
            labelControl9 = new DevExpress.XtraEditors.LabelControl();
            comboRetry = new DevExpress.XtraEditors.ImageComboBoxEdit();
            comboComPortParity = new DevExpress.XtraEditors.ImageComboBoxEdit();
            labelControl8 = new DevExpress.XtraEditors.LabelControl();
            comboComPortStopBits = new DevExpress.XtraEditors.ImageComboBoxEdit();
            labelNetworkAdress = new DevExpress.XtraEditors.LabelControl();
            comboEquipTypes = new VspPopupContainerEdit();
            barManager = new DevExpress.XtraBars.BarManager(components);
            barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            menuEquipAssignAdd = new DevExpress.XtraBars.BarButtonItem();
            menuEquipAssignRemove = new DevExpress.XtraBars.BarButtonItem();
            labelControl5 = new DevExpress.XtraEditors.LabelControl();
            textEquipNote = new DevExpress.XtraEditors.TextEdit();
            labelControl1 = new DevExpress.XtraEditors.LabelControl();
            labelEquipId = new DevExpress.XtraEditors.LabelControl();
            spinEquipBusAddress = new DevExpress.XtraEditors.SpinEdit();
            textEquipId = new DevExpress.XtraEditors.TextEdit();
            labelEquipBusAddress = new DevExpress.XtraEditors.LabelControl();
            textEquipName = new DevExpress.XtraEditors.TextEdit();
            textEquipPassword = new DevExpress.XtraEditors.TextEdit();
            labelEquipProtocol = new DevExpress.XtraEditors.LabelControl();
            labelEquipPassword = new DevExpress.XtraEditors.LabelControl();
            labelControl2 = new DevExpress.XtraEditors.LabelControl();
            comboEquipProtocol = new DevExpress.XtraEditors.ImageComboBoxEdit();
            textNetworkId = new DevExpress.XtraEditors.TextEdit();
            pageMeasurement = new DevExpress.XtraTab.XtraTabPage();
            ExpSensorGroupControl = new DevExpress.XtraEditors.GroupControl();
            labelControl10 = new DevExpress.XtraEditors.LabelControl();
            ExpSensorImpulseWeightValue = new DevExpress.XtraEditors.TextEdit();
            ExpSensorImpulseWeightLabel = new DevExpress.XtraEditors.LabelControl();
            groupControl1 = new DevExpress.XtraEditors.GroupControl();
            butSetNextChecking = new DevExpress.XtraEditors.SimpleButton();
            dateTimeNextChecking = new VspDateEdit();
            labelControl7 = new DevExpress.XtraEditors.LabelControl();
            labelControl4 = new DevExpress.XtraEditors.LabelControl();
            dateTimeLastChecking = new VspDateEdit();
            labelControl6 = new DevExpress.XtraEditors.LabelControl();
            editEquipTypeModification = new VspPopupContainerEdit();
            pageEquipSetting = new DevExpress.XtraTab.XtraTabPage();
            equipSettingControl = new VspEquipSettingsControl();
            pagePollData = new DevExpress.XtraTab.XtraTabPage();
            pollDataPropertiesControl = new VspPollDataControl();
            pageReports = new DevExpress.XtraTab.XtraTabPage();
            reportPeriodControl = new VspReportPeriodControl();
            groupReportHeader = new DevExpress.XtraEditors.GroupControl();
            lConsumer = new DevExpress.XtraEditors.LabelControl();
            lPressure = new DevExpress.XtraEditors.LabelControl();
            textAddress = new DevExpress.XtraEditors.TextEdit();
            textPressure = new DevExpress.XtraEditors.TextEdit();
            lAddress = new DevExpress.XtraEditors.LabelControl();
            lTemperature = new DevExpress.XtraEditors.LabelControl();
            textContract = new DevExpress.XtraEditors.TextEdit();
            textTemperature = new DevExpress.XtraEditors.TextEdit();
            lContract = new DevExpress.XtraEditors.LabelControl();
            lAdd2 = new DevExpress.XtraEditors.LabelControl();
            textConsumer = new DevExpress.XtraEditors.TextEdit();
            textAdd2 = new DevExpress.XtraEditors.TextEdit();
            textAdd1 = new DevExpress.XtraEditors.TextEdit();
            lAdd1 = new DevExpress.XtraEditors.LabelControl();
            groupEquipReports = new DevExpress.XtraEditors.GroupControl();
            equipReportsControl = new VspEquipReportsControl();
            pageEquipAssign = new DevExpress.XtraTab.XtraTabPage();
            equipAssignControl = new VspEquipAssignControl();
            pageSeasons = new DevExpress.XtraTab.XtraTabPage();
            groupEquipSeasons = new DevExpress.XtraEditors.GroupControl();
            equipSeasonsControl = new VspEquipSeasonsControl();
            pageEquipCustomProperties = new DevExpress.XtraTab.XtraTabPage();
            groupEquipCustomProperty = new DevExpress.XtraEditors.GroupControl();
            equipCustomPropertiesControl = new VspObjectCustomPropertyControl();
            pageFiles = new DevExpress.XtraTab.XtraTabPage();
            groupEquipFiles = new DevExpress.XtraEditors.GroupControl();
            equipFilesControl = new VspObjectFilesControl();
            pageAnalysis = new DevExpress.XtraTab.XtraTabPage();
            pagesAnalysis = new DevExpress.XtraTab.XtraTabControl();
            pageAnalysisCustomizing = new DevExpress.XtraTab.XtraTabPage();
            equipAnalysisCustomizingControl = new VspEquipAnalysisCustomizingControl();
            pageSetDataColdWater = new DevExpress.XtraTab.XtraTabPage();
            equipSetDataColdWaterControl = new VspEquipSetDataColdWaterControl();
            imagesEquipType = new DevExpress.Utils.ImageCollection(components);
            vspSplitContainerControl1 = new VspSplitContainerControl();
            navTree = new VspNavTreeList();
            imagesNav = new DevExpress.Utils.ImageCollection(components);
            navTreePopup = new DevExpress.XtraBars.PopupMenu(components);
            timerUpdateEquipTime = new System.Windows.Forms.Timer(components);
            ((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
            panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pages).BeginInit();
            pages.SuspendLayout();
            pageMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupMain).BeginInit();
            groupMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)comboRetry.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboComPortParity.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboComPortStopBits.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboEquipTypes.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textEquipNote.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)spinEquipBusAddress.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textEquipId.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textEquipName.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textEquipPassword.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)comboEquipProtocol.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textNetworkId.Properties).BeginInit();
            pageMeasurement.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ExpSensorGroupControl).BeginInit();
            ExpSensorGroupControl.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)ExpSensorImpulseWeightValue.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupControl1).BeginInit();
            groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)dateTimeNextChecking.Properties.CalendarTimeProperties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dateTimeNextChecking.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dateTimeLastChecking.Properties.CalendarTimeProperties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)dateTimeLastChecking.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)editEquipTypeModification.Properties).BeginInit();
            pageEquipSetting.SuspendLayout();
            pagePollData.SuspendLayout();
            pageReports.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupReportHeader).BeginInit();
            groupReportHeader.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)textAddress.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textPressure.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textContract.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textTemperature.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textConsumer.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textAdd2.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)textAdd1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupEquipReports).BeginInit();
            groupEquipReports.SuspendLayout();
            pageEquipAssign.SuspendLayout();
            pageSeasons.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupEquipSeasons).BeginInit();
            groupEquipSeasons.SuspendLayout();
            pageEquipCustomProperties.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupEquipCustomProperty).BeginInit();
            groupEquipCustomProperty.SuspendLayout();
            pageFiles.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)groupEquipFiles).BeginInit();
            groupEquipFiles.SuspendLayout();
            pageAnalysis.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)pagesAnalysis).BeginInit();
            pagesAnalysis.SuspendLayout();
            pageAnalysisCustomizing.SuspendLayout();
            pageSetDataColdWater.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)imagesEquipType).BeginInit();
            ((System.ComponentModel.ISupportInitialize)vspSplitContainerControl1).BeginInit();
            vspSplitContainerControl1.Panel1.SuspendLayout();
            vspSplitContainerControl1.Panel2.SuspendLayout();
            vspSplitContainerControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)navTree).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imagesNav).BeginInit();
            ((System.ComponentModel.ISupportInitialize)navTreePopup).BeginInit();
            SuspendLayout();
            // 
            // panelControl1
            // 
            panelControl1.Controls.Add(labEquipTime);
            panelControl1.Controls.Add(butOk);
            panelControl1.Controls.Add(butCancel);
            panelControl1.Dock = DockStyle.Bottom;
            panelControl1.Location = new System.Drawing.Point(0, 554);
            panelControl1.Name = "panelControl1";
            panelControl1.Size = new System.Drawing.Size(787, 45);
            panelControl1.TabIndex = 2;
            // 
            // labEquipTime
            // 
            labEquipTime.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            labEquipTime.Location = new System.Drawing.Point(12, 15);
            labEquipTime.Name = "labEquipTime";
            labEquipTime.Size = new System.Drawing.Size(264, 13);
            labEquipTime.TabIndex = 2;
            labEquipTime.Text = "Расчетные дата и время прибора: 01.01.2017 12:00";
            // 
            // butOk
            // 
            butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butOk.ImageOptions.Image = Properties.Resources.Action_Save;
            butOk.Location = new System.Drawing.Point(569, 10);
            butOk.Name = "butOk";
            butOk.Size = new System.Drawing.Size(100, 23);
            butOk.TabIndex = 0;
            butOk.Text = "Сохранить";
            butOk.Click += new EventHandler(butOk_Click);
            // 
            // butCancel
            // 
            butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            butCancel.DialogResult = DialogResult.Cancel;
            butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
            butCancel.Location = new System.Drawing.Point(675, 10);
            butCancel.Name = "butCancel";
            butCancel.Size = new System.Drawing.Size(100, 23);
            butCancel.TabIndex = 1;
            butCancel.Text = "Отмена";
            butCancel.Click += new EventHandler(butCancel_Click);
            // 
            // panelControl2
            // 
            panelControl2.Dock = DockStyle.Top;
            panelControl2.Location = new System.Drawing.Point(0, 0);
            panelControl2.Name = "panelControl2";
            panelControl2.Size = new System.Drawing.Size(787, 28);
            panelControl2.TabIndex = 0;
            // 
            // pages
            // 
            pages.Dock = DockStyle.Fill;
            pages.Location = new System.Drawing.Point(0, 0);
            pages.Name = "pages";
            pages.SelectedTabPage = pageMain;
            pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
            pages.Size = new System.Drawing.Size(573, 518);
            pages.TabIndex = 0;
            pages.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { pageMain, pageMeasurement, pageEquipSetting, pagePollData, pageReports, pageEquipAssign, pageSeasons, pageEquipCustomProperties, pageFiles, pageAnalysis, pageSetDataColdWater });
            pages.TabStop = false;
            // 
            // pageMain
            // 
            pageMain.Controls.Add(groupConnectionControl);
            pageMain.Controls.Add(groupMain);
            pageMain.Name = "pageMain";
            pageMain.Size = new System.Drawing.Size(565, 490);
            pageMain.Text = "pageMain";
            // 
            // groupConnectionControl
            // 
            groupConnectionControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupConnectionControl.Appearance.BackColor = System.Drawing.Color.Transparent;
            groupConnectionControl.Appearance.Options.UseBackColor = true;
            groupConnectionControl.AutoScroll = true;
            groupConnectionControl.Location = new System.Drawing.Point(3, 200);
            groupConnectionControl.LookAndFeel.UseDefaultLookAndFeel = false;
            groupConnectionControl.LookAndFeel.UseWindowsXPTheme = true;
            groupConnectionControl.Name = "groupConnectionControl";
            groupConnectionControl.Size = new System.Drawing.Size(558, 287);
            groupConnectionControl.TabIndex = 1;
            groupConnectionControl.ConnectionTypeChanged += new EventHandler<VspDataTypeConnectionChangedEventArgs>(groupConnectionControl_ConnectionTypeChanged_1);
            groupConnectionControl.LocationChanged += new EventHandler(groupConnectionControl_LocationChanged);
            groupConnectionControl.SizeChanged += new EventHandler(groupConnectionControl_SizeChanged);
            // 
            // groupMain
            // 
            groupMain.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupMain.Appearance.BackColor = System.Drawing.Color.Transparent;
            groupMain.Appearance.Options.UseBackColor = true;
            groupMain.Controls.Add(timeZoneSelect);
            groupMain.Controls.Add(timeZoneLabel);
            groupMain.Controls.Add(labelRetry);
            groupMain.Controls.Add(labelControl9);
            groupMain.Controls.Add(comboRetry);
            groupMain.Controls.Add(comboComPortParity);
            groupMain.Controls.Add(labelControl8);
            groupMain.Controls.Add(comboComPortStopBits);
            groupMain.Controls.Add(labelNetworkAdress);
            groupMain.Controls.Add(comboEquipTypes);
            groupMain.Controls.Add(labelControl5);
            groupMain.Controls.Add(textEquipNote);
            groupMain.Controls.Add(labelControl1);
            groupMain.Controls.Add(labelEquipId);
            groupMain.Controls.Add(spinEquipBusAddress);
            groupMain.Controls.Add(textEquipId);
            groupMain.Controls.Add(labelEquipBusAddress);
            groupMain.Controls.Add(textEquipName);
            groupMain.Controls.Add(textEquipPassword);
            groupMain.Controls.Add(labelEquipProtocol);
            groupMain.Controls.Add(labelEquipPassword);
            groupMain.Controls.Add(labelControl2);
            groupMain.Controls.Add(comboEquipProtocol);
            groupMain.Controls.Add(textNetworkId);
            groupMain.Location = new System.Drawing.Point(3, 3);
            groupMain.Name = "groupMain";
            groupMain.Size = new System.Drawing.Size(558, 191);
            groupMain.TabIndex = 0;
            groupMain.Text = "Основные параметры";
            // 
            // timeZoneSelect
            // 
            timeZoneSelect.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            timeZoneSelect.Location = new System.Drawing.Point(111, 159);
            timeZoneSelect.Name = "timeZoneSelect";
            timeZoneSelect.Size = new System.Drawing.Size(435, 20);
            timeZoneSelect.TabIndex = 22;
            timeZoneSelect.TimeZoneIndex = 0;
            // 
            // timeZoneLabel
            // 
            timeZoneLabel.Location = new System.Drawing.Point(10, 162);
            timeZoneLabel.Name = "timeZoneLabel";
            timeZoneLabel.Size = new System.Drawing.Size(72, 13);
            timeZoneLabel.TabIndex = 21;
            timeZoneLabel.Text = "Часовой пояс:";
            // 
            // labelRetry
            // 
            labelRetry.Location = new System.Drawing.Point(363, 136);
            labelRetry.Name = "labelRetry";
            labelRetry.Size = new System.Drawing.Size(87, 13);
            labelRetry.TabIndex = 19;
            labelRetry.Text = "Попытки опроса:";
            // 
            // labelControl9
            // 
            labelControl9.Location = new System.Drawing.Point(199, 136);
            labelControl9.Name = "labelControl9";
            labelControl9.Size = new System.Drawing.Size(52, 13);
            labelControl9.TabIndex = 17;
            labelControl9.Text = "Четность:";
            // 
            // comboRetry
            // 
            comboRetry.Location = new System.Drawing.Point(456, 133);
            comboRetry.Name = "comboRetry";
            comboRetry.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboRetry.Properties.DropDownRows = 13;
            comboRetry.Size = new System.Drawing.Size(90, 20);
            comboRetry.TabIndex = 20;
            // 
            // comboComPortParity
            // 
            comboComPortParity.Location = new System.Drawing.Point(257, 133);
            comboComPortParity.Name = "comboComPortParity";
            comboComPortParity.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboComPortParity.Properties.DropDownRows = 13;
            comboComPortParity.Size = new System.Drawing.Size(90, 20);
            comboComPortParity.TabIndex = 18;
            // 
            // labelControl8
            // 
            labelControl8.Location = new System.Drawing.Point(10, 136);
            labelControl8.Name = "labelControl8";
            labelControl8.Size = new System.Drawing.Size(84, 13);
            labelControl8.TabIndex = 15;
            labelControl8.Text = "Стоповые биты:";
            // 
            // comboComPortStopBits
            // 
            comboComPortStopBits.Location = new System.Drawing.Point(111, 133);
            comboComPortStopBits.Name = "comboComPortStopBits";
            comboComPortStopBits.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboComPortStopBits.Properties.DropDownRows = 13;
            comboComPortStopBits.Size = new System.Drawing.Size(75, 20);
            comboComPortStopBits.TabIndex = 16;
            // 
            // labelNetworkAdress
            // 
            labelNetworkAdress.Location = new System.Drawing.Point(10, 110);
            labelNetworkAdress.Name = "labelNetworkAdress";
            labelNetworkAdress.Size = new System.Drawing.Size(80, 13);
            labelNetworkAdress.TabIndex = 8;
            labelNetworkAdress.Text = "Сетевой адрес:";
            labelNetworkAdress.Visible = false;
            // 
            // comboEquipTypes
            // 
            comboEquipTypes.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            comboEquipTypes.Location = new System.Drawing.Point(111, 81);
            comboEquipTypes.MenuManager = barManager;
            comboEquipTypes.Name = "comboEquipTypes";
            comboEquipTypes.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboEquipTypes.Size = new System.Drawing.Size(226, 20);
            comboEquipTypes.TabIndex = 5;
            comboEquipTypes.EditValueChanged += new EventHandler(comboEquipTypes_EditValueChanged);
            // 
            // barManager
            // 
            barManager.AllowCustomization = false;
            barManager.AllowMoveBarOnToolbar = false;
            barManager.AllowQuickCustomization = false;
            barManager.AllowShowToolbarsPopup = false;
            barManager.DockControls.Add(barDockControlTop);
            barManager.DockControls.Add(barDockControlBottom);
            barManager.DockControls.Add(barDockControlLeft);
            barManager.DockControls.Add(barDockControlRight);
            barManager.Form = this;
            barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] { menuEquipAssignAdd, menuEquipAssignRemove });
            barManager.MaxItemId = 2;
            // 
            // barDockControlTop
            // 
            barDockControlTop.CausesValidation = false;
            barDockControlTop.Dock = DockStyle.Top;
            barDockControlTop.Location = new System.Drawing.Point(0, 0);
            barDockControlTop.Manager = barManager;
            barDockControlTop.Size = new System.Drawing.Size(787, 0);
            // 
            // barDockControlBottom
            // 
            barDockControlBottom.CausesValidation = false;
            barDockControlBottom.Dock = DockStyle.Bottom;
            barDockControlBottom.Location = new System.Drawing.Point(0, 599);
            barDockControlBottom.Manager = barManager;
            barDockControlBottom.Size = new System.Drawing.Size(787, 0);
            // 
            // barDockControlLeft
            // 
            barDockControlLeft.CausesValidation = false;
            barDockControlLeft.Dock = DockStyle.Left;
            barDockControlLeft.Location = new System.Drawing.Point(0, 0);
            barDockControlLeft.Manager = barManager;
            barDockControlLeft.Size = new System.Drawing.Size(0, 599);
            // 
            // barDockControlRight
            // 
            barDockControlRight.CausesValidation = false;
            barDockControlRight.Dock = DockStyle.Right;
            barDockControlRight.Location = new System.Drawing.Point(787, 0);
            barDockControlRight.Manager = barManager;
            barDockControlRight.Size = new System.Drawing.Size(0, 599);
            // 
            // menuEquipAssignAdd
            // 
            menuEquipAssignAdd.Caption = "Создать";
            menuEquipAssignAdd.Id = 0;
            menuEquipAssignAdd.Name = "menuEquipAssignAdd";
            menuEquipAssignAdd.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(menuEquipAssignAdd_ItemClick);
            // 
            // menuEquipAssignRemove
            // 
            menuEquipAssignRemove.Caption = "Удалить";
            menuEquipAssignRemove.Id = 1;
            menuEquipAssignRemove.Name = "menuEquipAssignRemove";
            menuEquipAssignRemove.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(menuEquipAssignRemove_ItemClick);
            // 
            // labelControl5
            // 
            labelControl5.Location = new System.Drawing.Point(10, 57);
            labelControl5.Name = "labelControl5";
            labelControl5.Size = new System.Drawing.Size(65, 13);
            labelControl5.TabIndex = 2;
            labelControl5.Text = "Примечание:";
            // 
            // textEquipNote
            // 
            textEquipNote.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textEquipNote.Location = new System.Drawing.Point(111, 54);
            textEquipNote.Name = "textEquipNote";
            textEquipNote.Size = new System.Drawing.Size(435, 20);
            textEquipNote.TabIndex = 3;
            // 
            // labelControl1
            // 
            labelControl1.Location = new System.Drawing.Point(10, 31);
            labelControl1.Name = "labelControl1";
            labelControl1.Size = new System.Drawing.Size(77, 13);
            labelControl1.TabIndex = 0;
            labelControl1.Text = "Наименование:";
            // 
            // labelEquipId
            // 
            labelEquipId.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            labelEquipId.Location = new System.Drawing.Point(345, 84);
            labelEquipId.Name = "labelEquipId";
            labelEquipId.Size = new System.Drawing.Size(91, 13);
            labelEquipId.TabIndex = 6;
            labelEquipId.Text = "Заводской номер:";
            // 
            // spinEquipBusAddress
            // 
            spinEquipBusAddress.EditValue = new decimal(new int[] { 0, 0, 0, 0 });
            spinEquipBusAddress.Location = new System.Drawing.Point(111, 107);
            spinEquipBusAddress.Name = "spinEquipBusAddress";
            spinEquipBusAddress.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Up), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Down) });
            spinEquipBusAddress.Properties.Mask.EditMask = "\\d+";
            spinEquipBusAddress.Properties.Mask.MaskType = DevExpress.XtraEditors.Mask.MaskType.RegEx;
            spinEquipBusAddress.Properties.MaxValue = new decimal(new int[] { 2147483646, 0, 0, 0 });
            spinEquipBusAddress.Size = new System.Drawing.Size(75, 20);
            spinEquipBusAddress.TabIndex = 10;
            // 
            // textEquipId
            // 
            textEquipId.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            textEquipId.Location = new System.Drawing.Point(442, 81);
            textEquipId.Name = "textEquipId";
            textEquipId.Size = new System.Drawing.Size(104, 20);
            textEquipId.TabIndex = 7;
            textEquipId.EditValueChanged += new EventHandler(textEquipName_EditValueChanged);
            // 
            // labelEquipBusAddress
            // 
            labelEquipBusAddress.Location = new System.Drawing.Point(10, 110);
            labelEquipBusAddress.Name = "labelEquipBusAddress";
            labelEquipBusAddress.Size = new System.Drawing.Size(80, 13);
            labelEquipBusAddress.TabIndex = 8;
            labelEquipBusAddress.Text = "Сетевой адрес:";
            // 
            // textEquipName
            // 
            textEquipName.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            textEquipName.Location = new System.Drawing.Point(111, 28);
            textEquipName.Name = "textEquipName";
            textEquipName.Size = new System.Drawing.Size(435, 20);
            textEquipName.TabIndex = 1;
            textEquipName.EditValueChanged += new EventHandler(textEquipName_EditValueChanged);
            // 
            // textEquipPassword
            // 
            textEquipPassword.Location = new System.Drawing.Point(257, 107);
            textEquipPassword.Name = "textEquipPassword";
            textEquipPassword.Size = new System.Drawing.Size(149, 20);
            textEquipPassword.TabIndex = 12;
            // 
            // labelEquipProtocol
            // 
            labelEquipProtocol.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            labelEquipProtocol.Location = new System.Drawing.Point(345, 110);
            labelEquipProtocol.Name = "labelEquipProtocol";
            labelEquipProtocol.Size = new System.Drawing.Size(53, 13);
            labelEquipProtocol.TabIndex = 13;
            labelEquipProtocol.Text = "Протокол:";
            // 
            // labelEquipPassword
            // 
            labelEquipPassword.Location = new System.Drawing.Point(199, 110);
            labelEquipPassword.Name = "labelEquipPassword";
            labelEquipPassword.Size = new System.Drawing.Size(41, 13);
            labelEquipPassword.TabIndex = 11;
            labelEquipPassword.Text = "Пароль:";
            // 
            // labelControl2
            // 
            labelControl2.Location = new System.Drawing.Point(10, 84);
            labelControl2.Name = "labelControl2";
            labelControl2.Size = new System.Drawing.Size(43, 13);
            labelControl2.TabIndex = 4;
            labelControl2.Text = "Модель:";
            // 
            // comboEquipProtocol
            // 
            comboEquipProtocol.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            comboEquipProtocol.Location = new System.Drawing.Point(404, 107);
            comboEquipProtocol.MenuManager = barManager;
            comboEquipProtocol.Name = "comboEquipProtocol";
            comboEquipProtocol.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            comboEquipProtocol.Properties.Sorted = true;
            comboEquipProtocol.Size = new System.Drawing.Size(142, 20);
            comboEquipProtocol.TabIndex = 14;
            comboEquipProtocol.EditValueChanged += new EventHandler(comboEquipProtocol_EditValueChanged);
            // 
            // textNetworkId
            // 
            textNetworkId.Location = new System.Drawing.Point(111, 107);
            textNetworkId.Name = "textNetworkId";
            textNetworkId.Size = new System.Drawing.Size(295, 20);
            textNetworkId.TabIndex = 14;
            textNetworkId.Visible = false;
            // 
            // pageMeasurement
            // 
            pageMeasurement.Controls.Add(ExpSensorGroupControl);
            pageMeasurement.Controls.Add(groupControl1);
            pageMeasurement.Name = "pageMeasurement";
            pageMeasurement.Size = new System.Drawing.Size(565, 519);
            pageMeasurement.Text = "Средство измерения";
            // 
            // ExpSensorGroupControl
            // 
            ExpSensorGroupControl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            ExpSensorGroupControl.Appearance.BackColor = System.Drawing.Color.Transparent;
            ExpSensorGroupControl.Appearance.Options.UseBackColor = true;
            ExpSensorGroupControl.Controls.Add(labelControl10);
            ExpSensorGroupControl.Controls.Add(ExpSensorImpulseWeightValue);
            ExpSensorGroupControl.Controls.Add(ExpSensorImpulseWeightLabel);
            ExpSensorGroupControl.Location = new System.Drawing.Point(3, 128);
            ExpSensorGroupControl.Name = "ExpSensorGroupControl";
            ExpSensorGroupControl.Size = new System.Drawing.Size(558, 69);
            ExpSensorGroupControl.TabIndex = 1;
            ExpSensorGroupControl.Text = "Параметры датчика расхода";
            // 
            // labelControl10
            // 
            labelControl10.Location = new System.Drawing.Point(261, 34);
            labelControl10.Margin = new System.Windows.Forms.Padding(6);
            labelControl10.Name = "labelControl10";
            labelControl10.Size = new System.Drawing.Size(28, 13);
            labelControl10.TabIndex = 3;
            labelControl10.Text = "л/имп";
            // 
            // ExpSensorImpulseWeightValue
            // 
            ExpSensorImpulseWeightValue.Location = new System.Drawing.Point(139, 31);
            ExpSensorImpulseWeightValue.Margin = new System.Windows.Forms.Padding(6);
            ExpSensorImpulseWeightValue.Name = "ExpSensorImpulseWeightValue";
            ExpSensorImpulseWeightValue.Size = new System.Drawing.Size(110, 20);
            ExpSensorImpulseWeightValue.TabIndex = 2;
            // 
            // ExpSensorImpulseWeightLabel
            // 
            ExpSensorImpulseWeightLabel.Location = new System.Drawing.Point(10, 34);
            ExpSensorImpulseWeightLabel.Margin = new System.Windows.Forms.Padding(6);
            ExpSensorImpulseWeightLabel.Name = "ExpSensorImpulseWeightLabel";
            ExpSensorImpulseWeightLabel.Size = new System.Drawing.Size(71, 13);
            ExpSensorImpulseWeightLabel.TabIndex = 1;
            ExpSensorImpulseWeightLabel.Text = "Вес импульса:";
            // 
            // groupControl1
            // 
            groupControl1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            groupControl1.Controls.Add(butSetNextChecking);
            groupControl1.Controls.Add(dateTimeNextChecking);
            groupControl1.Controls.Add(labelControl7);
            groupControl1.Controls.Add(labelControl4);
            groupControl1.Controls.Add(dateTimeLastChecking);
            groupControl1.Controls.Add(labelControl6);
            groupControl1.Controls.Add(editEquipTypeModification);
            groupControl1.Location = new System.Drawing.Point(3, 3);
            groupControl1.Name = "groupControl1";
            groupControl1.Size = new System.Drawing.Size(558, 119);
            groupControl1.TabIndex = 0;
            groupControl1.Text = "Средство измерения";
            // 
            // butSetNextChecking
            // 
            butSetNextChecking.Location = new System.Drawing.Point(286, 78);
            butSetNextChecking.Name = "butSetNextChecking";
            butSetNextChecking.Size = new System.Drawing.Size(75, 23);
            butSetNextChecking.TabIndex = 6;
            butSetNextChecking.Text = "Заполнить";
            butSetNextChecking.Click += new EventHandler(butSetNextChecking_Click);
            // 
            // dateTimeNextChecking
            // 
            dateTimeNextChecking.EditValue = null;
            dateTimeNextChecking.Location = new System.Drawing.Point(139, 80);
            dateTimeNextChecking.MenuManager = barManager;
            dateTimeNextChecking.Name = "dateTimeNextChecking";
            dateTimeNextChecking.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Plus) });
            dateTimeNextChecking.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateTimeNextChecking.Size = new System.Drawing.Size(141, 20);
            dateTimeNextChecking.TabIndex = 5;
            dateTimeNextChecking.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(dateTimeLastChecking_ButtonPressed);
            // 
            // labelControl7
            // 
            labelControl7.Location = new System.Drawing.Point(10, 83);
            labelControl7.Name = "labelControl7";
            labelControl7.Size = new System.Drawing.Size(111, 13);
            labelControl7.TabIndex = 4;
            labelControl7.Text = "Следующая поверка:";
            // 
            // labelControl4
            // 
            labelControl4.Location = new System.Drawing.Point(10, 31);
            labelControl4.Name = "labelControl4";
            labelControl4.Size = new System.Drawing.Size(64, 13);
            labelControl4.TabIndex = 0;
            labelControl4.Text = "Исполнение:";
            // 
            // dateTimeLastChecking
            // 
            dateTimeLastChecking.EditValue = null;
            dateTimeLastChecking.Location = new System.Drawing.Point(139, 54);
            dateTimeLastChecking.MenuManager = barManager;
            dateTimeLastChecking.Name = "dateTimeLastChecking";
            dateTimeLastChecking.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo), new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Plus) });
            dateTimeLastChecking.Properties.CalendarTimeProperties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            dateTimeLastChecking.Size = new System.Drawing.Size(141, 20);
            dateTimeLastChecking.TabIndex = 3;
            dateTimeLastChecking.ButtonPressed += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(dateTimeLastChecking_ButtonPressed);
            dateTimeLastChecking.EditValueChanged += new EventHandler(dateTimeLastChecking_EditValueChanged);
            // 
            // labelControl6
            // 
            labelControl6.Location = new System.Drawing.Point(10, 57);
            labelControl6.Name = "labelControl6";
            labelControl6.Size = new System.Drawing.Size(104, 13);
            labelControl6.TabIndex = 2;
            labelControl6.Text = "Последняя поверка:";
            // 
            // editEquipTypeModification
            // 
            editEquipTypeModification.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            editEquipTypeModification.Location = new System.Drawing.Point(139, 28);
            editEquipTypeModification.MenuManager = barManager;
            editEquipTypeModification.Name = "editEquipTypeModification";
            editEquipTypeModification.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] { new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo) });
            editEquipTypeModification.Size = new System.Drawing.Size(407, 20);
            editEquipTypeModification.TabIndex = 1;
            // 
            // pageEquipSetting
            // 
            pageEquipSetting.Controls.Add(equipSettingControl);
            pageEquipSetting.Name = "pageEquipSetting";
            pageEquipSetting.Size = new System.Drawing.Size(565, 519);
            pageEquipSetting.Text = "pageEquipSettings";
            // 
            // equipSettingControl
            // 
            equipSettingControl.AutoScroll = true;
            equipSettingControl.AutoSize = true;
            equipSettingControl.Dock = DockStyle.Fill;
            equipSettingControl.Location = new System.Drawing.Point(0, 0);
            equipSettingControl.LookAndFeel.UseDefaultLookAndFeel = false;
            equipSettingControl.LookAndFeel.UseWindowsXPTheme = true;
            equipSettingControl.Name = "equipSettingControl";
            equipSettingControl.Size = new System.Drawing.Size(565, 519);
            equipSettingControl.TabIndex = 0;
            equipSettingControl.Value = null;
            // 
            // pagePollData
            // 
            pagePollData.AutoScroll = true;
            pagePollData.Controls.Add(pollDataPropertiesControl);
            pagePollData.Name = "pagePollData";
            pagePollData.Size = new System.Drawing.Size(565, 519);
            pagePollData.Text = "pagePollData";
            // 
            // pollDataPropertiesControl
            // 
            pollDataPropertiesControl.Appearance.BackColor = System.Drawing.Color.Transparent;
            pollDataPropertiesControl.Appearance.Options.UseBackColor = true;
            pollDataPropertiesControl.AutoSize = true;
            pollDataPropertiesControl.Location = new System.Drawing.Point(3, 3);
            pollDataPropertiesControl.LookAndFeel.UseDefaultLookAndFeel = false;
            pollDataPropertiesControl.LookAndFeel.UseWindowsXPTheme = true;
            pollDataPropertiesControl.Name = "pollDataPropertiesControl";
            pollDataPropertiesControl.Size = new System.Drawing.Size(531, 601);
            pollDataPropertiesControl.TabIndex = 0;
            // 
            // pageReports
            // 
            pageReports.Controls.Add(reportPeriodControl);
            pageReports.Controls.Add(groupReportHeader);
            pageReports.Controls.Add(groupEquipReports);
            pageReports.Name = "pageReports";
            pageReports.Size = new System.Drawing.Size(565, 519);
            pageReports.Text = "pageReports";
            // 
            // reportPeriodControl
            // 
            reportPeriodControl.AutoSize = true;
            reportPeriodControl.Location = new System.Drawing.Point(0, 174);
            reportPeriodControl.LookAndFeel.UseDefaultLookAndFeel = false;
            reportPeriodControl.LookAndFeel.UseWindowsXPTheme = true;
            reportPeriodControl.Name = "reportPeriodControl";
            reportPeriodControl.Size = new System.Drawing.Size(440, 88);
            reportPeriodControl.TabIndex = 115;
            // 
            // groupReportHeader
            // 
            groupReportHeader.Controls.Add(lConsumer);
            groupReportHeader.Controls.Add(lPressure);
            groupReportHeader.Controls.Add(textAddress);
            groupReportHeader.Controls.Add(textPressure);
            groupReportHeader.Controls.Add(lAddress);
            groupReportHeader.Controls.Add(lTemperature);
            groupReportHeader.Controls.Add(textContract);
            groupReportHeader.Controls.Add(textTemperature);
            groupReportHeader.Controls.Add(lContract);
            groupReportHeader.Controls.Add(lAdd2);
            groupReportHeader.Controls.Add(textConsumer);
            groupReportHeader.Controls.Add(textAdd2);
            groupReportHeader.Controls.Add(textAdd1);
            groupReportHeader.Controls.Add(lAdd1);
            groupReportHeader.Location = new System.Drawing.Point(3, 3);
            groupReportHeader.Name = "groupReportHeader";
            groupReportHeader.Size = new System.Drawing.Size(521, 165);
            groupReportHeader.TabIndex = 114;
            groupReportHeader.Text = "Параметры отчетов";
            // 
            // lConsumer
            // 
            lConsumer.Location = new System.Drawing.Point(10, 31);
            lConsumer.Name = "lConsumer";
            lConsumer.Size = new System.Drawing.Size(71, 13);
            lConsumer.TabIndex = 0;
            lConsumer.Text = "Потребитель:";
            // 
            // lPressure
            // 
            lPressure.Location = new System.Drawing.Point(297, 135);
            lPressure.Name = "lPressure";
            lPressure.Size = new System.Drawing.Size(136, 13);
            lPressure.TabIndex = 12;
            lPressure.Text = "Давление холодной воды:";
            // 
            // textAddress
            // 
            textAddress.Location = new System.Drawing.Point(87, 54);
            textAddress.MinimumSize = new System.Drawing.Size(400, 0);
            textAddress.Name = "textAddress";
            textAddress.Size = new System.Drawing.Size(422, 20);
            textAddress.TabIndex = 3;
            textAddress.Tag = "2";
            // 
            // textPressure
            // 
            textPressure.Location = new System.Drawing.Point(455, 132);
            textPressure.MinimumSize = new System.Drawing.Size(54, 0);
            textPressure.Name = "textPressure";
            textPressure.Size = new System.Drawing.Size(54, 20);
            textPressure.TabIndex = 13;
            textPressure.Tag = "7";
            // 
            // lAddress
            // 
            lAddress.Location = new System.Drawing.Point(10, 57);
            lAddress.Name = "lAddress";
            lAddress.Size = new System.Drawing.Size(35, 13);
            lAddress.TabIndex = 2;
            lAddress.Text = "Адрес:";
            // 
            // lTemperature
            // 
            lTemperature.Location = new System.Drawing.Point(297, 109);
            lTemperature.Name = "lTemperature";
            lTemperature.Size = new System.Drawing.Size(152, 13);
            lTemperature.TabIndex = 8;
            lTemperature.Text = "Температура холодной воды:";
            // 
            // textContract
            // 
            textContract.Location = new System.Drawing.Point(87, 80);
            textContract.MinimumSize = new System.Drawing.Size(400, 0);
            textContract.Name = "textContract";
            textContract.Size = new System.Drawing.Size(422, 20);
            textContract.TabIndex = 5;
            textContract.Tag = "3";
            // 
            // textTemperature
            // 
            textTemperature.Location = new System.Drawing.Point(455, 106);
            textTemperature.MinimumSize = new System.Drawing.Size(54, 0);
            textTemperature.Name = "textTemperature";
            textTemperature.Size = new System.Drawing.Size(54, 20);
            textTemperature.TabIndex = 9;
            textTemperature.Tag = "6";
            // 
            // lContract
            // 
            lContract.Location = new System.Drawing.Point(10, 83);
            lContract.Name = "lContract";
            lContract.Size = new System.Drawing.Size(47, 13);
            lContract.TabIndex = 4;
            lContract.Text = "Договор:";
            // 
            // lAdd2
            // 
            lAdd2.Location = new System.Drawing.Point(10, 135);
            lAdd2.Name = "lAdd2";
            lAdd2.Size = new System.Drawing.Size(219, 13);
            lAdd2.TabIndex = 10;
            lAdd2.Text = "Наибольший расход теплоносителя Gmax: ";
            // 
            // textConsumer
            // 
            textConsumer.Location = new System.Drawing.Point(87, 28);
            textConsumer.MinimumSize = new System.Drawing.Size(400, 0);
            textConsumer.Name = "textConsumer";
            textConsumer.Size = new System.Drawing.Size(422, 20);
            textConsumer.TabIndex = 1;
            textConsumer.Tag = "1";
            // 
            // textAdd2
            // 
            textAdd2.Location = new System.Drawing.Point(235, 132);
            textAdd2.MinimumSize = new System.Drawing.Size(54, 0);
            textAdd2.Name = "textAdd2";
            textAdd2.Size = new System.Drawing.Size(54, 20);
            textAdd2.TabIndex = 11;
            textAdd2.Tag = "5";
            // 
            // textAdd1
            // 
            textAdd1.Location = new System.Drawing.Point(235, 106);
            textAdd1.MinimumSize = new System.Drawing.Size(54, 0);
            textAdd1.Name = "textAdd1";
            textAdd1.Size = new System.Drawing.Size(54, 20);
            textAdd1.TabIndex = 7;
            textAdd1.Tag = "4";
            // 
            // lAdd1
            // 
            lAdd1.Location = new System.Drawing.Point(10, 109);
            lAdd1.Name = "lAdd1";
            lAdd1.Size = new System.Drawing.Size(215, 13);
            lAdd1.TabIndex = 6;
            lAdd1.Text = "Наименьший расход теплоносителя Gmin: ";
            // 
            // groupEquipReports
            // 
            groupEquipReports.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupEquipReports.Controls.Add(equipReportsControl);
            groupEquipReports.Location = new System.Drawing.Point(3, 267);
            groupEquipReports.Name = "groupEquipReports";
            groupEquipReports.Size = new System.Drawing.Size(558, 223);
            groupEquipReports.TabIndex = 2;
            groupEquipReports.Text = "Отчеты";
            // 
            // equipReportsControl
            // 
            equipReportsControl.Dock = DockStyle.Fill;
            equipReportsControl.ExportFileName = "Document";
            equipReportsControl.Location = new System.Drawing.Point(4, 19);
            equipReportsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            equipReportsControl.LookAndFeel.UseWindowsXPTheme = true;
            equipReportsControl.Name = "equipReportsControl";
            equipReportsControl.Size = new System.Drawing.Size(550, 199);
            equipReportsControl.TabIndex = 1;
            // 
            // pageEquipAssign
            // 
            pageEquipAssign.Controls.Add(equipAssignControl);
            pageEquipAssign.Name = "pageEquipAssign";
            pageEquipAssign.Size = new System.Drawing.Size(565, 519);
            pageEquipAssign.Text = "pageEquipAssign";
            // 
            // equipAssignControl
            // 
            equipAssignControl.AutoScroll = true;
            equipAssignControl.AutoSize = true;
            equipAssignControl.Dock = DockStyle.Fill;
            equipAssignControl.Location = new System.Drawing.Point(0, 0);
            equipAssignControl.LookAndFeel.UseDefaultLookAndFeel = false;
            equipAssignControl.LookAndFeel.UseWindowsXPTheme = true;
            equipAssignControl.Name = "equipAssignControl";
            equipAssignControl.Size = new System.Drawing.Size(565, 519);
            equipAssignControl.TabIndex = 0;
            equipAssignControl.Value = null;
            // 
            // pageSeasons
            // 
            pageSeasons.Controls.Add(groupEquipSeasons);
            pageSeasons.Name = "pageSeasons";
            pageSeasons.Size = new System.Drawing.Size(565, 519);
            pageSeasons.Text = "pageSeasons";
            // 
            // groupEquipSeasons
            // 
            groupEquipSeasons.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupEquipSeasons.Controls.Add(equipSeasonsControl);
            groupEquipSeasons.Location = new System.Drawing.Point(3, 3);
            groupEquipSeasons.Name = "groupEquipSeasons";
            groupEquipSeasons.Size = new System.Drawing.Size(558, 487);
            groupEquipSeasons.TabIndex = 3;
            groupEquipSeasons.Text = "Режимы работы";
            // 
            // equipSeasonsControl
            // 
            equipSeasonsControl.Dock = DockStyle.Fill;
            equipSeasonsControl.ExportFileName = "Document";
            equipSeasonsControl.Location = new System.Drawing.Point(4, 19);
            equipSeasonsControl.LookAndFeel.UseDefaultLookAndFeel = false;
            equipSeasonsControl.LookAndFeel.UseWindowsXPTheme = true;
            equipSeasonsControl.Name = "equipSeasonsControl";
            equipSeasonsControl.Size = new System.Drawing.Size(550, 463);
            equipSeasonsControl.TabIndex = 0;
            // 
            // pageEquipCustomProperties
            // 
            pageEquipCustomProperties.Controls.Add(groupEquipCustomProperty);
            pageEquipCustomProperties.Name = "pageEquipCustomProperties";
            pageEquipCustomProperties.Size = new System.Drawing.Size(565, 519);
            pageEquipCustomProperties.Text = "pageEquipCustomProperties";
            // 
            // groupEquipCustomProperty
            // 
            groupEquipCustomProperty.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupEquipCustomProperty.Controls.Add(equipCustomPropertiesControl);
            groupEquipCustomProperty.Location = new System.Drawing.Point(3, 3);
            groupEquipCustomProperty.Name = "groupEquipCustomProperty";
            groupEquipCustomProperty.Size = new System.Drawing.Size(558, 487);
            groupEquipCustomProperty.TabIndex = 4;
            groupEquipCustomProperty.Text = "Пользовательские параметры";
            // 
            // equipCustomPropertiesControl
            // 
            equipCustomPropertiesControl.CustomPropertyObjectType = CustomPropertyObjectTypeEnum.Equip;
            equipCustomPropertiesControl.Dock = DockStyle.Fill;
            equipCustomPropertiesControl.Location = new System.Drawing.Point(4, 19);
            equipCustomPropertiesControl.Name = "equipCustomPropertiesControl";
            equipCustomPropertiesControl.Size = new System.Drawing.Size(550, 463);
            equipCustomPropertiesControl.TabIndex = 0;
            // 
            // pageFiles
            // 
            pageFiles.Controls.Add(groupEquipFiles);
            pageFiles.Name = "pageFiles";
            pageFiles.Size = new System.Drawing.Size(565, 519);
            pageFiles.Text = "pageFiles";
            // 
            // groupEquipFiles
            // 
            groupEquipFiles.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            groupEquipFiles.Controls.Add(equipFilesControl);
            groupEquipFiles.Location = new System.Drawing.Point(3, 3);
            groupEquipFiles.Name = "groupEquipFiles";
            groupEquipFiles.Size = new System.Drawing.Size(558, 490);
            groupEquipFiles.TabIndex = 0;
            groupEquipFiles.Text = "Файлы";
            // 
            // equipFilesControl
            // 
            equipFilesControl.Dock = DockStyle.Fill;
            equipFilesControl.ExportFileName = "Document";
            equipFilesControl.Location = new System.Drawing.Point(4, 19);
            equipFilesControl.LookAndFeel.UseDefaultLookAndFeel = false;
            equipFilesControl.LookAndFeel.UseWindowsXPTheme = true;
            equipFilesControl.Name = "equipFilesControl";
            equipFilesControl.Size = new System.Drawing.Size(550, 466);
            equipFilesControl.TabIndex = 0;
            // 
            // pageAnalysis
            // 
            pageAnalysis.Controls.Add(pagesAnalysis);
            pageAnalysis.Name = "pageAnalysis";
            pageAnalysis.Size = new System.Drawing.Size(565, 519);
            pageAnalysis.Text = "Анализ";
            // 
            // pagesAnalysis
            // 
            pagesAnalysis.Dock = DockStyle.Fill;
            pagesAnalysis.Location = new System.Drawing.Point(0, 0);
            pagesAnalysis.Name = "pagesAnalysis";
            pagesAnalysis.SelectedTabPage = pageAnalysisCustomizing;
            pagesAnalysis.Size = new System.Drawing.Size(565, 519);
            pagesAnalysis.TabIndex = 0;
            pagesAnalysis.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] { pageAnalysisCustomizing });
            // 
            // pageAnalysisCustomizing
            // 
            pageAnalysisCustomizing.Controls.Add(equipAnalysisCustomizingControl);
            pageAnalysisCustomizing.Name = "pageAnalysisCustomizing";
            pageAnalysisCustomizing.Size = new System.Drawing.Size(557, 491);
            pageAnalysisCustomizing.Text = "Настроечные параметры";
            // 
            // equipAnalysisCustomizingControl
            // 
            equipAnalysisCustomizingControl.Location = new System.Drawing.Point(3, 3);
            equipAnalysisCustomizingControl.LookAndFeel.UseWindowsXPTheme = true;
            equipAnalysisCustomizingControl.Name = "equipAnalysisCustomizingControl";
            equipAnalysisCustomizingControl.Size = new System.Drawing.Size(436, 137);
            equipAnalysisCustomizingControl.TabIndex = 0;
            // 
            // pageSetDataColdWater
            // 
            pageSetDataColdWater.Controls.Add(equipSetDataColdWaterControl);
            pageSetDataColdWater.Name = "pageSetDataColdWater";
            pageSetDataColdWater.Size = new System.Drawing.Size(565, 519);
            pageSetDataColdWater.Text = "Рассылка параметров ХВ";
            // 
            // equipSetDataColdWaterControl
            // 
            equipSetDataColdWaterControl.Location = new System.Drawing.Point(3, 3);
            equipSetDataColdWaterControl.LookAndFeel.UseDefaultLookAndFeel = false;
            equipSetDataColdWaterControl.LookAndFeel.UseWindowsXPTheme = true;
            equipSetDataColdWaterControl.Name = "equipSetDataColdWaterControl";
            equipSetDataColdWaterControl.Size = new System.Drawing.Size(436, 98);
            equipSetDataColdWaterControl.TabIndex = 0;
            // 
            // imagesEquipType
            // 
            imagesEquipType.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imagesEquipType.ImageStream");
            imagesEquipType.InsertImage(Properties.Resources.EquipType_Common_16x16, "EquipType_Common_16x16", typeof(Properties.Resources), 0);
            imagesEquipType.Images.SetKeyName(0, "EquipType_Common_16x16");
            imagesEquipType.InsertImage(Properties.Resources.EquipType_Logika_16x16, "EquipType_Logika_16x16", typeof(Properties.Resources), 1);
            imagesEquipType.Images.SetKeyName(1, "EquipType_Logika_16x16");
            // 
            // vspSplitContainerControl1
            // 
            vspSplitContainerControl1.Dock = DockStyle.Fill;
            vspSplitContainerControl1.ImeMode = ImeMode.NoControl;
            vspSplitContainerControl1.Location = new System.Drawing.Point(0, 28);
            vspSplitContainerControl1.Name = "vspSplitContainerControl1";
            // 
            // vspSplitContainerControl1.Panel1
            // 
            vspSplitContainerControl1.Panel1.Controls.Add(navTree);
            vspSplitContainerControl1.Panel1.MinSize = 100;
            vspSplitContainerControl1.Panel1.Text = "Panel1";
            // 
            // vspSplitContainerControl1.Panel2
            // 
            vspSplitContainerControl1.Panel2.Controls.Add(pages);
            vspSplitContainerControl1.Panel2.MinSize = 500;
            vspSplitContainerControl1.Panel2.Text = "Panel2";
            vspSplitContainerControl1.Size = new System.Drawing.Size(787, 526);
            vspSplitContainerControl1.SplitterPosition = 200;
            vspSplitContainerControl1.TabIndex = 1;
            vspSplitContainerControl1.Text = "vspSplitContainerControl1";
            // 
            // navTree
            // 
            navTree.Dock = DockStyle.Fill;
            navTree.Location = new System.Drawing.Point(0, 0);
            navTree.Name = "navTree";
            navTree.RowHeight = 23;
            navTree.Size = new System.Drawing.Size(196, 518);
            navTree.StateImageList = imagesNav;
            navTree.TabIndex = 0;
            navTree.CompareNodeValues += new CompareNodeValuesEventHandler(navTree_CompareNodeValues);
            navTree.BeforeCollapse += new BeforeCollapseEventHandler(navTree_BeforeCollapse);
            navTree.BeforeFocusNode += new BeforeFocusNodeEventHandler(navTree_BeforeFocusNode);
            navTree.AfterFocusNode += new NodeEventHandler(navTree_AfterFocusNode);
            navTree.KeyDown += new KeyEventHandler(navTree_KeyDown);
            navTree.MouseClick += new MouseEventHandler(navTree_MouseClick);
            // 
            // imagesNav
            // 
            imagesNav.ImageStream = (DevExpress.Utils.ImageCollectionStreamer)resources.GetObject("imagesNav.ImageStream");
            imagesNav.InsertImage(Properties.Resources.Equip_Properties, "Equip_Properties", typeof(Properties.Resources), 0);
            imagesNav.Images.SetKeyName(0, "Equip_Properties");
            imagesNav.InsertImage(Properties.Resources.Menu_Reports_16x16, "Menu_Reports_16x16", typeof(Properties.Resources), 1);
            imagesNav.Images.SetKeyName(1, "Menu_Reports_16x16");
            imagesNav.InsertImage(Properties.Resources.Equip_PollData, "Equip_PollData", typeof(Properties.Resources), 2);
            imagesNav.Images.SetKeyName(2, "Equip_PollData");
            imagesNav.InsertImage(Properties.Resources.EquipType_Group_16x16, "EquipType_Group_16x16", typeof(Properties.Resources), 3);
            imagesNav.Images.SetKeyName(3, "EquipType_Group_16x16");
            imagesNav.InsertImage(Properties.Resources.Equip_Settings, "Equip_Settings", typeof(Properties.Resources), 4);
            imagesNav.Images.SetKeyName(4, "Equip_Settings");
            imagesNav.InsertImage(Properties.Resources.Equip_Object, "Equip_Object", typeof(Properties.Resources), 5);
            imagesNav.Images.SetKeyName(5, "Equip_Object");
            imagesNav.InsertImage(Properties.Resources.Seasons, "Seasons", typeof(Properties.Resources), 6);
            imagesNav.Images.SetKeyName(6, "Seasons");
            imagesNav.InsertImage(Properties.Resources.Menu_CustomProperty_16x16, "Menu_CustomProperty_16x16", typeof(Properties.Resources), 7);
            imagesNav.Images.SetKeyName(7, "Menu_CustomProperty_16x16");
            imagesNav.InsertImage(Properties.Resources.Menu_Files_16x16, "Menu_Files_16x16", typeof(Properties.Resources), 8);
            imagesNav.Images.SetKeyName(8, "Menu_Files_16x16");
            imagesNav.InsertImage(Properties.Resources.Menu_Analysis_16x16, "water", typeof(Properties.Resources), 9, "Menu_Analysis_16x16");
            imagesNav.Images.SetKeyName(9, "water");
            imagesNav.InsertImage(Properties.Resources.water, "water", typeof(Properties.Resources), 10);
            imagesNav.Images.SetKeyName(10, "water");
            // 
            // navTreePopup
            // 
            navTreePopup.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] { new DevExpress.XtraBars.LinkPersistInfo(menuEquipAssignAdd), new DevExpress.XtraBars.LinkPersistInfo(menuEquipAssignRemove) });
            navTreePopup.Manager = barManager;
            navTreePopup.Name = "navTreePopup";
            navTreePopup.BeforePopup += new System.ComponentModel.CancelEventHandler(navTreePopup_BeforePopup);
            // 
            // timerUpdateEquipTime
            // 
            timerUpdateEquipTime.Interval = 60000;
            timerUpdateEquipTime.Tick += new EventHandler(timerUpdateEquipTime_Tick);
            // 
            // VspFormEquip
            // 
            AcceptButton = butOk;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = butCancel;
            ClientSize = new System.Drawing.Size(787, 599);
            Controls.Add(vspSplitContainerControl1);
            Controls.Add(panelControl2);
            Controls.Add(panelControl1);
            Controls.Add(barDockControlLeft);
            Controls.Add(barDockControlRight);
            Controls.Add(barDockControlBottom);
            Controls.Add(barDockControlTop);
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("VspFormEquip.IconOptions.Icon");
            IconOptions.Image = Properties.Resources.EquipType_Common_16x16;
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Flat;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new System.Drawing.Size(803, 600);
            Name = "VspFormEquip";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Оборудование";
            FormClosed += new FormClosedEventHandler(VspFormEquip_FormClosed);
            Shown += new EventHandler(VspFormEquip_Shown);
            ((System.ComponentModel.ISupportInitialize)panelControl1).EndInit();
            panelControl1.ResumeLayout(false);
            panelControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)panelControl2).EndInit();
            ((System.ComponentModel.ISupportInitialize)pages).EndInit();
            pages.ResumeLayout(false);
            pageMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupMain).EndInit();
            groupMain.ResumeLayout(false);
            groupMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)comboRetry.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboComPortParity.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboComPortStopBits.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboEquipTypes.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)barManager).EndInit();
            ((System.ComponentModel.ISupportInitialize)textEquipNote.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)spinEquipBusAddress.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textEquipId.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textEquipName.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textEquipPassword.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)comboEquipProtocol.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textNetworkId.Properties).EndInit();
            pageMeasurement.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)ExpSensorGroupControl).EndInit();
            ExpSensorGroupControl.ResumeLayout(false);
            ExpSensorGroupControl.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)ExpSensorImpulseWeightValue.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupControl1).EndInit();
            groupControl1.ResumeLayout(false);
            groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)dateTimeNextChecking.Properties.CalendarTimeProperties).EndInit();
            ((System.ComponentModel.ISupportInitialize)dateTimeNextChecking.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)dateTimeLastChecking.Properties.CalendarTimeProperties).EndInit();
            ((System.ComponentModel.ISupportInitialize)dateTimeLastChecking.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)editEquipTypeModification.Properties).EndInit();
            pageEquipSetting.ResumeLayout(false);
            pageEquipSetting.PerformLayout();
            pagePollData.ResumeLayout(false);
            pagePollData.PerformLayout();
            pageReports.ResumeLayout(false);
            pageReports.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)groupReportHeader).EndInit();
            groupReportHeader.ResumeLayout(false);
            groupReportHeader.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)textAddress.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textPressure.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textContract.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textTemperature.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textConsumer.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textAdd2.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)textAdd1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupEquipReports).EndInit();
            groupEquipReports.ResumeLayout(false);
            pageEquipAssign.ResumeLayout(false);
            pageEquipAssign.PerformLayout();
            pageSeasons.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupEquipSeasons).EndInit();
            groupEquipSeasons.ResumeLayout(false);
            pageEquipCustomProperties.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupEquipCustomProperty).EndInit();
            groupEquipCustomProperty.ResumeLayout(false);
            pageFiles.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)groupEquipFiles).EndInit();
            groupEquipFiles.ResumeLayout(false);
            pageAnalysis.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)pagesAnalysis).EndInit();
            pagesAnalysis.ResumeLayout(false);
            pageAnalysisCustomizing.ResumeLayout(false);
            pageSetDataColdWater.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)imagesEquipType).EndInit();
            vspSplitContainerControl1.Panel1.ResumeLayout(false);
            vspSplitContainerControl1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)vspSplitContainerControl1).EndInit();
            vspSplitContainerControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)navTree).EndInit();
            ((System.ComponentModel.ISupportInitialize)imagesNav).EndInit();
            ((System.ComponentModel.ISupportInitialize)navTreePopup).EndInit();
            ResumeLayout(false);
            PerformLayout();

        }
        #endregion


    }

}
