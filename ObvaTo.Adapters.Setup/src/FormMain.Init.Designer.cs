using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Collections.Generic;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using ObvaTo.Forms;
using ObvaTo.Services;
namespace ObvaTo.Adapters.Setup
{
	public partial class FormMain : VspForm
	{
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			barAndDockingController = new DevExpress.XtraBars.BarAndDockingController(components);
			barManager = new DevExpress.XtraBars.BarManager(components);
			bar1 = new DevExpress.XtraBars.Bar();
			barButOpen = new DevExpress.XtraBars.BarButtonItem();
			barButSave = new DevExpress.XtraBars.BarButtonItem();
			barButClear = new DevExpress.XtraBars.BarButtonItem();
			barButExit = new DevExpress.XtraBars.BarButtonItem();
			barButRead = new DevExpress.XtraBars.BarButtonItem();
			barButWrite = new DevExpress.XtraBars.BarButtonItem();
			barEditSerialPorts = new DevExpress.XtraBars.BarEditItem();
			repositoryItemSerialPorts = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			barEditAdapterTypes = new DevExpress.XtraBars.BarEditItem();
			repositoryItemAdapterTypes = new DevExpress.XtraEditors.Repository.RepositoryItemImageComboBox();
			bar2 = new DevExpress.XtraBars.Bar();
			barSubItem1 = new DevExpress.XtraBars.BarSubItem();
			barMenuOpen = new DevExpress.XtraBars.BarButtonItem();
			barMenuSave = new DevExpress.XtraBars.BarButtonItem();
			barMenuClear = new DevExpress.XtraBars.BarButtonItem();
			barMenuRead = new DevExpress.XtraBars.BarButtonItem();
			barMenuWrite = new DevExpress.XtraBars.BarButtonItem();
			barMenuWriteKernel = new DevExpress.XtraBars.BarButtonItem();
			barMenuWriteDriver = new DevExpress.XtraBars.BarButtonItem();
			barMenuWriteEeprom = new DevExpress.XtraBars.BarButtonItem();
			barMenuExit = new DevExpress.XtraBars.BarButtonItem();
			barSubItem2 = new DevExpress.XtraBars.BarSubItem();
			barOpenUserPath = new DevExpress.XtraBars.BarButtonItem();
			barOpenCommonPath = new DevExpress.XtraBars.BarButtonItem();
			barMenuTest232 = new DevExpress.XtraBars.BarButtonItem();
			barMenuTest485 = new DevExpress.XtraBars.BarButtonItem();
			barMenuTestTcp = new DevExpress.XtraBars.BarButtonItem();
			barMenuTestPing = new DevExpress.XtraBars.BarButtonItem();
			barDesign = new DevExpress.XtraBars.BarSubItem();
			barSubItem3 = new DevExpress.XtraBars.BarSubItem();
			barHelpSp = new DevExpress.XtraBars.BarButtonItem();
			barHelpAssvWithDB9 = new DevExpress.XtraBars.BarButtonItem();
			barHelpAssvWithOutDB9 = new DevExpress.XtraBars.BarButtonItem();
			barHelpAsev = new DevExpress.XtraBars.BarButtonItem();
			barHelpWeb = new DevExpress.XtraBars.BarButtonItem();
			barHelpForum = new DevExpress.XtraBars.BarButtonItem();
			barHelpInfo = new DevExpress.XtraBars.BarButtonItem();
			bar3 = new DevExpress.XtraBars.Bar();
			barDockControlTop = new DevExpress.XtraBars.BarDockControl();
			barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
			barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
			barDockControlRight = new DevExpress.XtraBars.BarDockControl();
			svgImages = new DevExpress.Utils.SvgImageCollection(components);
			barButtonItem9 = new DevExpress.XtraBars.BarButtonItem();
			openFileDialog = new System.Windows.Forms.OpenFileDialog();
			pages = new DevExpress.XtraTab.XtraTabControl();
			pageConnectionAssv = new DevExpress.XtraTab.XtraTabPage();
			groupControl7 = new DevExpress.XtraEditors.GroupControl();
			spinAbonentTimeOut = new DevExpress.XtraEditors.SpinEdit();
			spinAbonentPort3 = new DevExpress.XtraEditors.SpinEdit();
			spinAbonentPort2 = new DevExpress.XtraEditors.SpinEdit();
			spinAbonentPort1 = new DevExpress.XtraEditors.SpinEdit();
			labelControl39 = new DevExpress.XtraEditors.LabelControl();
			labelControl38 = new DevExpress.XtraEditors.LabelControl();
			labelControl37 = new DevExpress.XtraEditors.LabelControl();
			labelControl34 = new DevExpress.XtraEditors.LabelControl();
			labelControl21 = new DevExpress.XtraEditors.LabelControl();
			textAbonentIP3 = new DevExpress.XtraEditors.TextEdit();
			labelControl36 = new DevExpress.XtraEditors.LabelControl();
			textAbonentIP2 = new DevExpress.XtraEditors.TextEdit();
			labelControl33 = new DevExpress.XtraEditors.LabelControl();
			labelControl35 = new DevExpress.XtraEditors.LabelControl();
			textAbonentIP1 = new DevExpress.XtraEditors.TextEdit();
			labelControl31 = new DevExpress.XtraEditors.LabelControl();
			textAbonentPhone3 = new DevExpress.XtraEditors.TextEdit();
			labelControl32 = new DevExpress.XtraEditors.LabelControl();
			textAbonentPhone2 = new DevExpress.XtraEditors.TextEdit();
			labelControl22 = new DevExpress.XtraEditors.LabelControl();
			textAbonentPhone1 = new DevExpress.XtraEditors.TextEdit();
			groupControl6 = new DevExpress.XtraEditors.GroupControl();
			textPin2 = new DevExpress.XtraEditors.TextEdit();
			labelControl29 = new DevExpress.XtraEditors.LabelControl();
			textSMSCenter2 = new DevExpress.XtraEditors.TextEdit();
			textPin1 = new DevExpress.XtraEditors.TextEdit();
			labelControl30 = new DevExpress.XtraEditors.LabelControl();
			textSMSCenter1 = new DevExpress.XtraEditors.TextEdit();
			labelControl17 = new DevExpress.XtraEditors.LabelControl();
			labelControl24 = new DevExpress.XtraEditors.LabelControl();
			groupControl5 = new DevExpress.XtraEditors.GroupControl();
			comboAPN2 = new DevExpress.XtraEditors.ImageComboBoxEdit();
			textGPRSPassword2 = new DevExpress.XtraEditors.TextEdit();
			comboAPN1 = new DevExpress.XtraEditors.ImageComboBoxEdit();
			labelControl28 = new DevExpress.XtraEditors.LabelControl();
			textGPRSPassword1 = new DevExpress.XtraEditors.TextEdit();
			textGPRSUser2 = new DevExpress.XtraEditors.TextEdit();
			labelControl23 = new DevExpress.XtraEditors.LabelControl();
			labelControl27 = new DevExpress.XtraEditors.LabelControl();
			textGPRSUser1 = new DevExpress.XtraEditors.TextEdit();
			textGPRSAPN2 = new DevExpress.XtraEditors.TextEdit();
			labelControl20 = new DevExpress.XtraEditors.LabelControl();
			labelControl26 = new DevExpress.XtraEditors.LabelControl();
			textGPRSAPN1 = new DevExpress.XtraEditors.TextEdit();
			labelControl16 = new DevExpress.XtraEditors.LabelControl();
			groupControl3 = new DevExpress.XtraEditors.GroupControl();
			checkEnergySaving = new DevExpress.XtraEditors.CheckEdit();
			checkRoaming = new DevExpress.XtraEditors.CheckEdit();
			checkAllowSim2 = new DevExpress.XtraEditors.CheckEdit();
			spinServerPort = new DevExpress.XtraEditors.SpinEdit();
			comboCommunication = new DevExpress.XtraEditors.ImageComboBoxEdit();
			textServerUrl = new DevExpress.XtraEditors.TextEdit();
			textServerPhone = new DevExpress.XtraEditors.TextEdit();
			labelControl25 = new DevExpress.XtraEditors.LabelControl();
			labelControl15 = new DevExpress.XtraEditors.LabelControl();
			labelControl18 = new DevExpress.XtraEditors.LabelControl();
			labelControl19 = new DevExpress.XtraEditors.LabelControl();
			pageAdapter = new DevExpress.XtraTab.XtraTabPage();
			groupControl1 = new DevExpress.XtraEditors.GroupControl();
			spinRequestPeriod = new DevExpress.XtraEditors.SpinEdit();
			spinRetryCount = new DevExpress.XtraEditors.SpinEdit();
			comboEquips = new DevExpress.XtraEditors.LookUpEdit();
			comboEquipProtocol = new DevExpress.XtraEditors.ImageComboBoxEdit();
			labelControl13 = new DevExpress.XtraEditors.LabelControl();
			comboSpeeds = new DevExpress.XtraEditors.ImageComboBoxEdit();
			textEquipPassword = new DevExpress.XtraEditors.TextEdit();
			textEquipBusAddress = new DevExpress.XtraEditors.TextEdit();
			labelControl12 = new DevExpress.XtraEditors.LabelControl();
			labelControl14 = new DevExpress.XtraEditors.LabelControl();
			labelControl7 = new DevExpress.XtraEditors.LabelControl();
			labelControl10 = new DevExpress.XtraEditors.LabelControl();
			labelControl8 = new DevExpress.XtraEditors.LabelControl();
			labelControl9 = new DevExpress.XtraEditors.LabelControl();
			groupControl2 = new DevExpress.XtraEditors.GroupControl();
			comboAdapterMode = new DevExpress.XtraEditors.ImageComboBoxEdit();
			textAdapterPassword = new DevExpress.XtraEditors.TextEdit();
			labelControl6 = new DevExpress.XtraEditors.LabelControl();
			textAdapterId = new DevExpress.XtraEditors.TextEdit();
			labelControl5 = new DevExpress.XtraEditors.LabelControl();
			comboInterface = new DevExpress.XtraEditors.ImageComboBoxEdit();
			labelControl3 = new DevExpress.XtraEditors.LabelControl();
			labelControl11 = new DevExpress.XtraEditors.LabelControl();
			groupAdapterInfo = new DevExpress.XtraEditors.GroupControl();
			labelControl51 = new DevExpress.XtraEditors.LabelControl();
			butErrorReset = new DevExpress.XtraEditors.SimpleButton();
			labelControl2 = new DevExpress.XtraEditors.LabelControl();
			labelControl4 = new DevExpress.XtraEditors.LabelControl();
			labelKernelVersion = new DevExpress.XtraEditors.LabelControl();
			pageConnectionAsev = new DevExpress.XtraTab.XtraTabPage();
			groupAsevModem = new DevExpress.XtraEditors.GroupControl();
			comboAsevModemSpeeds = new DevExpress.XtraEditors.ImageComboBoxEdit();
			labelControl80 = new DevExpress.XtraEditors.LabelControl();
			spinAsevTransmitDelay = new DevExpress.XtraEditors.SpinEdit();
			spinAsevAutoAnswer = new DevExpress.XtraEditors.SpinEdit();
			comboAsevModemType = new DevExpress.XtraEditors.ImageComboBoxEdit();
			labelControl82 = new DevExpress.XtraEditors.LabelControl();
			labelControl69 = new DevExpress.XtraEditors.LabelControl();
			labelControl81 = new DevExpress.XtraEditors.LabelControl();
			labelControl52 = new DevExpress.XtraEditors.LabelControl();
			labelControl1 = new DevExpress.XtraEditors.LabelControl();
			checkAsevModem = new DevExpress.XtraEditors.CheckEdit();
			groupAsevEthernet = new DevExpress.XtraEditors.GroupControl();
			checkAsevEthernet = new DevExpress.XtraEditors.CheckEdit();
			groupAsevEthernetAdapter = new DevExpress.XtraEditors.GroupControl();
			textAsevGateIP = new DevExpress.XtraEditors.TextEdit();
			labelControl72 = new DevExpress.XtraEditors.LabelControl();
			spinAsevSelfPort = new DevExpress.XtraEditors.SpinEdit();
			textAsevSelfMask = new DevExpress.XtraEditors.TextEdit();
			labelControl71 = new DevExpress.XtraEditors.LabelControl();
			textAsevSelfIP = new DevExpress.XtraEditors.TextEdit();
			labelControl70 = new DevExpress.XtraEditors.LabelControl();
			labelControl43 = new DevExpress.XtraEditors.LabelControl();
			groupAsevEthernetAbonents = new DevExpress.XtraEditors.GroupControl();
			spinAsevAbonentTimeOut = new DevExpress.XtraEditors.SpinEdit();
			labelControl78 = new DevExpress.XtraEditors.LabelControl();
			labelControl79 = new DevExpress.XtraEditors.LabelControl();
			textAsevAbonentIP3 = new DevExpress.XtraEditors.TextEdit();
			labelControl77 = new DevExpress.XtraEditors.LabelControl();
			textAsevAbonentIP2 = new DevExpress.XtraEditors.TextEdit();
			labelControl74 = new DevExpress.XtraEditors.LabelControl();
			textAsevAbonentIP1 = new DevExpress.XtraEditors.TextEdit();
			labelControl73 = new DevExpress.XtraEditors.LabelControl();
			checkAsevAbonentsLimit = new DevExpress.XtraEditors.CheckEdit();
			checkAsevAbonentsAny = new DevExpress.XtraEditors.CheckEdit();
			groupAsevEthernetServer = new DevExpress.XtraEditors.GroupControl();
			spinAsevServerPort = new DevExpress.XtraEditors.SpinEdit();
			textAsevServerUrl = new DevExpress.XtraEditors.TextEdit();
			labelControl75 = new DevExpress.XtraEditors.LabelControl();
			labelControl76 = new DevExpress.XtraEditors.LabelControl();
			pageControl = new DevExpress.XtraTab.XtraTabPage();
			groupControl11 = new DevExpress.XtraEditors.GroupControl();
			labelControl48 = new DevExpress.XtraEditors.LabelControl();
			labelControl47 = new DevExpress.XtraEditors.LabelControl();
			labelControl49 = new DevExpress.XtraEditors.LabelControl();
			labelControl46 = new DevExpress.XtraEditors.LabelControl();
			labelControl45 = new DevExpress.XtraEditors.LabelControl();
			checkDio4 = new DevExpress.XtraEditors.CheckEdit();
			checkDio3 = new DevExpress.XtraEditors.CheckEdit();
			checkDio2 = new DevExpress.XtraEditors.CheckEdit();
			checkDio1 = new DevExpress.XtraEditors.CheckEdit();
			checkDopBlock = new DevExpress.XtraEditors.CheckEdit();
			gridEquipEvents = new ObvaTo.Forms.VspGridControl();
			gridViewEquipEvents = new DevExpress.XtraGrid.Views.Grid.GridView();
			colEquipNumber = new DevExpress.XtraGrid.Columns.GridColumn();
			colEquipV = new DevExpress.XtraGrid.Columns.GridColumn();
			colEquipU = new DevExpress.XtraGrid.Columns.GridColumn();
			colEquipS = new DevExpress.XtraGrid.Columns.GridColumn();
			colEquipName = new DevExpress.XtraGrid.Columns.GridColumn();
			gridAdapterEvents = new ObvaTo.Forms.VspGridControl();
			gridViewAdapterEvents = new DevExpress.XtraGrid.Views.Grid.GridView();
			colAdapterNumber = new DevExpress.XtraGrid.Columns.GridColumn();
			colAdapterV = new DevExpress.XtraGrid.Columns.GridColumn();
			colAdapterU = new DevExpress.XtraGrid.Columns.GridColumn();
			colAdapterS = new DevExpress.XtraGrid.Columns.GridColumn();
			colAdapterName = new DevExpress.XtraGrid.Columns.GridColumn();
			checkControl = new DevExpress.XtraEditors.CheckEdit();
			pageTask = new DevExpress.XtraTab.XtraTabPage();
			groupTask = new DevExpress.XtraEditors.GroupControl();
			groupControl9 = new DevExpress.XtraEditors.GroupControl();
			timeTaskAllowEnd = new DevExpress.XtraEditors.TimeEdit();
			labelControl42 = new DevExpress.XtraEditors.LabelControl();
			timeTaskAllowStart = new DevExpress.XtraEditors.TimeEdit();
			labelControl41 = new DevExpress.XtraEditors.LabelControl();
			groupControl10 = new DevExpress.XtraEditors.GroupControl();
			checkTaskConnectPeriod = new DevExpress.XtraEditors.CheckEdit();
			timeTaskConnectPeriod = new DevExpress.XtraEditors.TimeEdit();
			checkTaskSingleSuccessConnect = new DevExpress.XtraEditors.CheckEdit();
			timeTaskConnectFirst = new DevExpress.XtraEditors.TimeEdit();
			labelControl44 = new DevExpress.XtraEditors.LabelControl();
			checkTask = new DevExpress.XtraEditors.CheckEdit();
			comboTaskDay = new DevExpress.XtraEditors.ImageComboBoxEdit();
			labelControl40 = new DevExpress.XtraEditors.LabelControl();
			pageCounters = new DevExpress.XtraTab.XtraTabPage();
			groupControl15 = new DevExpress.XtraEditors.GroupControl();
			countersComboUnits2 = new DevExpress.XtraEditors.ImageComboBoxEdit();
			countersTextStart2 = new DevExpress.XtraEditors.TextEdit();
			countersTextWeight2 = new DevExpress.XtraEditors.TextEdit();
			countersTextCurrent2 = new DevExpress.XtraEditors.TextEdit();
			countersCheckEditReset2 = new DevExpress.XtraEditors.CheckEdit();
			countersCheckEdit2 = new DevExpress.XtraEditors.CheckEdit();
			labelControl57 = new DevExpress.XtraEditors.LabelControl();
			labelControl58 = new DevExpress.XtraEditors.LabelControl();
			labelControl59 = new DevExpress.XtraEditors.LabelControl();
			labelControl60 = new DevExpress.XtraEditors.LabelControl();
			groupControl17 = new DevExpress.XtraEditors.GroupControl();
			countersComboUnits4 = new DevExpress.XtraEditors.ImageComboBoxEdit();
			countersTextStart4 = new DevExpress.XtraEditors.TextEdit();
			countersTextWeight4 = new DevExpress.XtraEditors.TextEdit();
			countersTextCurrent4 = new DevExpress.XtraEditors.TextEdit();
			countersCheckEditReset4 = new DevExpress.XtraEditors.CheckEdit();
			countersCheckEdit4 = new DevExpress.XtraEditors.CheckEdit();
			labelControl65 = new DevExpress.XtraEditors.LabelControl();
			labelControl66 = new DevExpress.XtraEditors.LabelControl();
			labelControl67 = new DevExpress.XtraEditors.LabelControl();
			labelControl68 = new DevExpress.XtraEditors.LabelControl();
			groupControl16 = new DevExpress.XtraEditors.GroupControl();
			countersComboUnits3 = new DevExpress.XtraEditors.ImageComboBoxEdit();
			countersTextStart3 = new DevExpress.XtraEditors.TextEdit();
			countersTextWeight3 = new DevExpress.XtraEditors.TextEdit();
			countersTextCurrent3 = new DevExpress.XtraEditors.TextEdit();
			countersCheckEditReset3 = new DevExpress.XtraEditors.CheckEdit();
			countersCheckEdit3 = new DevExpress.XtraEditors.CheckEdit();
			labelControl61 = new DevExpress.XtraEditors.LabelControl();
			labelControl62 = new DevExpress.XtraEditors.LabelControl();
			labelControl63 = new DevExpress.XtraEditors.LabelControl();
			labelControl64 = new DevExpress.XtraEditors.LabelControl();
			groupControl14 = new DevExpress.XtraEditors.GroupControl();
			countersComboUnits1 = new DevExpress.XtraEditors.ImageComboBoxEdit();
			countersTextStart1 = new DevExpress.XtraEditors.TextEdit();
			countersTextWeight1 = new DevExpress.XtraEditors.TextEdit();
			countersTextCurrent1 = new DevExpress.XtraEditors.TextEdit();
			countersCheckEditReset1 = new DevExpress.XtraEditors.CheckEdit();
			countersCheckEdit1 = new DevExpress.XtraEditors.CheckEdit();
			labelControl56 = new DevExpress.XtraEditors.LabelControl();
			labelControl55 = new DevExpress.XtraEditors.LabelControl();
			labelControl54 = new DevExpress.XtraEditors.LabelControl();
			labelControl53 = new DevExpress.XtraEditors.LabelControl();
			pageDop = new DevExpress.XtraTab.XtraTabPage();
			groupControl13 = new DevExpress.XtraEditors.GroupControl();
			simpleButton3 = new DevExpress.XtraEditors.SimpleButton();
			gridLog = new ObvaTo.Forms.VspGridControl();
			gridViewLog = new DevExpress.XtraGrid.Views.Grid.GridView();
			colLogNumber = new DevExpress.XtraGrid.Columns.GridColumn();
			colLogPosition = new DevExpress.XtraGrid.Columns.GridColumn();
			colLogError = new DevExpress.XtraGrid.Columns.GridColumn();
			colLogComment = new DevExpress.XtraGrid.Columns.GridColumn();
			groupControl12 = new DevExpress.XtraEditors.GroupControl();
			panelControl1 = new DevExpress.XtraEditors.PanelControl();
			checkPause = new DevExpress.XtraEditors.CheckEdit();
			checkSync = new DevExpress.XtraEditors.CheckEdit();
			panelAsevMac = new DevExpress.XtraEditors.PanelControl();
			butAsevWriteMac = new DevExpress.XtraEditors.SimpleButton();
			textAsevMacF1 = new DevExpress.XtraEditors.TextEdit();
			textAsevMacF2 = new DevExpress.XtraEditors.TextEdit();
			checkAsevLogTcpErrors = new DevExpress.XtraEditors.CheckEdit();
			textAsevMacC2 = new DevExpress.XtraEditors.TextEdit();
			textAsevMacC1 = new DevExpress.XtraEditors.TextEdit();
			labelControl84 = new DevExpress.XtraEditors.LabelControl();
			labelControl83 = new DevExpress.XtraEditors.LabelControl();
			butRemoteRestart = new DevExpress.XtraEditors.SimpleButton();
			checkDailyReboot = new DevExpress.XtraEditors.CheckEdit();
			labelDopPause = new DevExpress.XtraEditors.LabelControl();
			spinPause = new DevExpress.XtraEditors.SpinEdit();
			saveFileDialog = new System.Windows.Forms.SaveFileDialog();
			workerSerialPorts = new VspThread(components);
			((System.ComponentModel.ISupportInitialize)barAndDockingController).BeginInit();
			((System.ComponentModel.ISupportInitialize)barManager).BeginInit();
			((System.ComponentModel.ISupportInitialize)repositoryItemSerialPorts).BeginInit();
			((System.ComponentModel.ISupportInitialize)repositoryItemAdapterTypes).BeginInit();
			((System.ComponentModel.ISupportInitialize)svgImages).BeginInit();
			((System.ComponentModel.ISupportInitialize)pages).BeginInit();
			pages.SuspendLayout();
			pageConnectionAssv.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)groupControl7).BeginInit();
			groupControl7.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)spinAbonentTimeOut.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)spinAbonentPort3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)spinAbonentPort2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)spinAbonentPort1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAbonentIP3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAbonentIP2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAbonentIP1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAbonentPhone3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAbonentPhone2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAbonentPhone1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupControl6).BeginInit();
			groupControl6.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)textPin2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textSMSCenter2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textPin1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textSMSCenter1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupControl5).BeginInit();
			groupControl5.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)comboAPN2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textGPRSPassword2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)comboAPN1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textGPRSPassword1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textGPRSUser2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textGPRSUser1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textGPRSAPN2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textGPRSAPN1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupControl3).BeginInit();
			groupControl3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)checkEnergySaving.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkRoaming.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkAllowSim2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)spinServerPort.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)comboCommunication.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textServerUrl.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textServerPhone.Properties).BeginInit();
			pageAdapter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)groupControl1).BeginInit();
			groupControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)spinRequestPeriod.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)spinRetryCount.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)comboEquips.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)comboEquipProtocol.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)comboSpeeds.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textEquipPassword.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textEquipBusAddress.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupControl2).BeginInit();
			groupControl2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)comboAdapterMode.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAdapterPassword.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAdapterId.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)comboInterface.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupAdapterInfo).BeginInit();
			groupAdapterInfo.SuspendLayout();
			pageConnectionAsev.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)groupAsevModem).BeginInit();
			groupAsevModem.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)comboAsevModemSpeeds.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)spinAsevTransmitDelay.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)spinAsevAutoAnswer.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)comboAsevModemType.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkAsevModem.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupAsevEthernet).BeginInit();
			groupAsevEthernet.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)checkAsevEthernet.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupAsevEthernetAdapter).BeginInit();
			groupAsevEthernetAdapter.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)textAsevGateIP.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)spinAsevSelfPort.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAsevSelfMask.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAsevSelfIP.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupAsevEthernetAbonents).BeginInit();
			groupAsevEthernetAbonents.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)spinAsevAbonentTimeOut.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAsevAbonentIP3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAsevAbonentIP2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAsevAbonentIP1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkAsevAbonentsLimit.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkAsevAbonentsAny.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupAsevEthernetServer).BeginInit();
			groupAsevEthernetServer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)spinAsevServerPort.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAsevServerUrl.Properties).BeginInit();
			pageControl.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)groupControl11).BeginInit();
			groupControl11.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)checkDio4.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkDio3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkDio2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkDio1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkDopBlock.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridEquipEvents).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridViewEquipEvents).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridAdapterEvents).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridViewAdapterEvents).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkControl.Properties).BeginInit();
			pageTask.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)groupTask).BeginInit();
			groupTask.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)groupControl9).BeginInit();
			groupControl9.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)timeTaskAllowEnd.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)timeTaskAllowStart.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupControl10).BeginInit();
			groupControl10.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)checkTaskConnectPeriod.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)timeTaskConnectPeriod.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkTaskSingleSuccessConnect.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)timeTaskConnectFirst.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkTask.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)comboTaskDay.Properties).BeginInit();
			pageCounters.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)groupControl15).BeginInit();
			groupControl15.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)countersComboUnits2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextStart2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextWeight2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextCurrent2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersCheckEditReset2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersCheckEdit2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupControl17).BeginInit();
			groupControl17.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)countersComboUnits4.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextStart4.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextWeight4.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextCurrent4.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersCheckEditReset4.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersCheckEdit4.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupControl16).BeginInit();
			groupControl16.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)countersComboUnits3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextStart3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextWeight3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextCurrent3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersCheckEditReset3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersCheckEdit3.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupControl14).BeginInit();
			groupControl14.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)countersComboUnits1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextStart1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextWeight1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersTextCurrent1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersCheckEditReset1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)countersCheckEdit1.Properties).BeginInit();
			pageDop.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)groupControl13).BeginInit();
			groupControl13.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)gridLog).BeginInit();
			((System.ComponentModel.ISupportInitialize)gridViewLog).BeginInit();
			((System.ComponentModel.ISupportInitialize)groupControl12).BeginInit();
			groupControl12.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)panelControl1).BeginInit();
			panelControl1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)checkPause.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkSync.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)panelAsevMac).BeginInit();
			panelAsevMac.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)textAsevMacF1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAsevMacF2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkAsevLogTcpErrors.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAsevMacC2.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)textAsevMacC1.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)checkDailyReboot.Properties).BeginInit();
			((System.ComponentModel.ISupportInitialize)spinPause.Properties).BeginInit();
			SuspendLayout();
			//
			// barAndDockingController
			//
			barAndDockingController.PropertiesBar.AllowLinkLighting = false;
			barAndDockingController.PropertiesBar.SubmenuHasShadow = false;
			//
			// barManager
			//
			barManager.AllowCustomization = false;
			barManager.AllowItemAnimatedHighlighting = false;
			barManager.AllowMoveBarOnToolbar = false;
			barManager.AllowQuickCustomization = false;
			barManager.AllowShowToolbarsPopup = false;
			barManager.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
				bar1,
				bar2,
				bar3
			});
			barManager.Controller = barAndDockingController;
			barManager.DockControls.Add(barDockControlTop);
			barManager.DockControls.Add(barDockControlBottom);
			barManager.DockControls.Add(barDockControlLeft);
			barManager.DockControls.Add(barDockControlRight);
			barManager.Form = this;
			barManager.Images = svgImages;
			barManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
				barSubItem1,
				barEditSerialPorts,
				barMenuExit,
				barButExit,
				barDesign,
				barSubItem2,
				barOpenUserPath,
				barOpenCommonPath,
				barSubItem3,
				barHelpInfo,
				barMenuOpen,
				barMenuSave,
				barMenuRead,
				barMenuWrite,
				barMenuClear,
				barHelpAssvWithDB9,
				barHelpAssvWithOutDB9,
				barHelpAsev,
				barButtonItem9,
				barHelpSp,
				barHelpWeb,
				barHelpForum,
				barButOpen,
				barButSave,
				barButClear,
				barButRead,
				barButWrite,
				barEditAdapterTypes,
				barMenuWriteKernel,
				barMenuWriteDriver,
				barMenuWriteEeprom,
				barMenuTest232,
				barMenuTest485,
				barMenuTestTcp,
				barMenuTestPing
			});
			barManager.MainMenu = bar2;
			barManager.MaxItemId = 36;
			barManager.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
				repositoryItemSerialPorts,
				repositoryItemAdapterTypes
			});
			barManager.ShowFullMenus = true;
			barManager.StatusBar = bar3;
			//
			// bar1
			//
			bar1.BarName = "Сервис";
			bar1.DockCol = 0;
			bar1.DockRow = 1;
			bar1.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			bar1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(barButOpen),
				new DevExpress.XtraBars.LinkPersistInfo(barButSave),
				new DevExpress.XtraBars.LinkPersistInfo(barButClear),
				new DevExpress.XtraBars.LinkPersistInfo(barButExit),
				new DevExpress.XtraBars.LinkPersistInfo(barButRead, true),
				new DevExpress.XtraBars.LinkPersistInfo(barButWrite),
				new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, barEditSerialPorts, "", true, true, true, 95),
				new DevExpress.XtraBars.LinkPersistInfo(DevExpress.XtraBars.BarLinkUserDefines.Width, barEditAdapterTypes, "", true, true, true, 104)
			});
			bar1.OptionsBar.AllowQuickCustomization = false;
			bar1.OptionsBar.DrawDragBorder = false;
			bar1.OptionsBar.UseWholeRow = true;
			bar1.Text = "Сервис";
			//
			// barButOpen
			//
			barButOpen.Caption = "Открыть шаблон...";
			barButOpen.Id = 23;
			barButOpen.ImageOptions.ImageIndex = 3;
			barButOpen.Name = "barButOpen";
			barButOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuOpen_ItemClick);
			//
			// barButSave
			//
			barButSave.Caption = "Сохранить шаблон...";
			barButSave.Id = 24;
			barButSave.ImageOptions.ImageIndex = 4;
			barButSave.Name = "barButSave";
			barButSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuSave_ItemClick);
			//
			// barButClear
			//
			barButClear.Caption = "Очистить поля";
			barButClear.Id = 25;
			barButClear.ImageOptions.ImageIndex = 5;
			barButClear.Name = "barButClear";
			barButClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuClear_ItemClick);
			//
			// barButExit
			//
			barButExit.Alignment = DevExpress.XtraBars.BarItemLinkAlignment.Right;
			barButExit.Caption = "Выход";
			barButExit.Id = 4;
			barButExit.ImageOptions.ImageIndex = 0;
			barButExit.Name = "barButExit";
			barButExit.Visibility = DevExpress.XtraBars.BarItemVisibility.OnlyInCustomizing;
			barButExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuExit_ItemClick);
			//
			// barButRead
			//
			barButRead.Caption = "Чтение конфигурации";
			barButRead.Id = 26;
			barButRead.ImageOptions.ImageIndex = 6;
			barButRead.Name = "barButRead";
			barButRead.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuRead_ItemClick);
			//
			// barButWrite
			//
			barButWrite.Caption = "Запись конфигурации";
			barButWrite.Id = 27;
			barButWrite.ImageOptions.ImageIndex = 7;
			barButWrite.Name = "barButWrite";
			barButWrite.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuWrite_ItemClick);
			//
			// barEditSerialPorts
			//
			barEditSerialPorts.Caption = "Порт:";
			barEditSerialPorts.Edit = repositoryItemSerialPorts;
			barEditSerialPorts.Id = 2;
			barEditSerialPorts.Name = "barEditSerialPorts";
			barEditSerialPorts.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
			barEditSerialPorts.EditValueChanged += barEditSerialPorts_EditValueChanged;
			//
			// repositoryItemSerialPorts
			//
			repositoryItemSerialPorts.AutoHeight = false;
			repositoryItemSerialPorts.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			repositoryItemSerialPorts.Name = "repositoryItemSerialPorts";
			//
			// barEditAdapterTypes
			//
			barEditAdapterTypes.Caption = "Тип адаптера:";
			barEditAdapterTypes.Edit = repositoryItemAdapterTypes;
			barEditAdapterTypes.Id = 28;
			barEditAdapterTypes.Name = "barEditAdapterTypes";
			barEditAdapterTypes.PaintStyle = DevExpress.XtraBars.BarItemPaintStyle.CaptionInMenu;
			barEditAdapterTypes.EditValueChanged += barEditAdapterTypes_EditValueChanged;
			//
			// repositoryItemAdapterTypes
			//
			repositoryItemAdapterTypes.AutoHeight = false;
			repositoryItemAdapterTypes.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			repositoryItemAdapterTypes.Name = "repositoryItemAdapterTypes";
			//
			// bar2
			//
			bar2.BarName = "Главное меню";
			bar2.DockCol = 0;
			bar2.DockRow = 0;
			bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
			bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(barSubItem1),
				new DevExpress.XtraBars.LinkPersistInfo(barSubItem2),
				new DevExpress.XtraBars.LinkPersistInfo(barDesign),
				new DevExpress.XtraBars.LinkPersistInfo(barSubItem3)
			});
			bar2.OptionsBar.AllowQuickCustomization = false;
			bar2.OptionsBar.DrawDragBorder = false;
			bar2.OptionsBar.MultiLine = true;
			bar2.OptionsBar.UseWholeRow = true;
			bar2.Text = "Главное меню";
			//
			// barSubItem1
			//
			barSubItem1.Caption = "Файл";
			barSubItem1.Id = 0;
			barSubItem1.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(barMenuOpen),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuSave),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuClear),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuRead, true),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuWrite),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuWriteKernel, true),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuWriteDriver),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuWriteEeprom),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuExit, true)
			});
			barSubItem1.Name = "barSubItem1";
			//
			// barMenuOpen
			//
			barMenuOpen.Caption = "Открыть шаблон...";
			barMenuOpen.Id = 11;
			barMenuOpen.ImageOptions.ImageIndex = 3;
			barMenuOpen.Name = "barMenuOpen";
			barMenuOpen.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuOpen_ItemClick);
			//
			// barMenuSave
			//
			barMenuSave.Caption = "Сохранить шаблон...";
			barMenuSave.Id = 12;
			barMenuSave.ImageOptions.ImageIndex = 4;
			barMenuSave.Name = "barMenuSave";
			barMenuSave.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuSave_ItemClick);
			//
			// barMenuClear
			//
			barMenuClear.Caption = "Очистить поля";
			barMenuClear.Id = 15;
			barMenuClear.ImageOptions.ImageIndex = 5;
			barMenuClear.Name = "barMenuClear";
			barMenuClear.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuClear_ItemClick);
			//
			// barMenuRead
			//
			barMenuRead.Caption = "Чтение конфигурации";
			barMenuRead.Id = 13;
			barMenuRead.ImageOptions.ImageIndex = 6;
			barMenuRead.Name = "barMenuRead";
			barMenuRead.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuRead_ItemClick);
			//
			// barMenuWrite
			//
			barMenuWrite.Caption = "Запись конфигурации";
			barMenuWrite.Id = 14;
			barMenuWrite.ImageOptions.ImageIndex = 7;
			barMenuWrite.Name = "barMenuWrite";
			barMenuWrite.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuWrite_ItemClick);
			//
			// barMenuWriteKernel
			//
			barMenuWriteKernel.Caption = "Запись ядра";
			barMenuWriteKernel.Id = 29;
			barMenuWriteKernel.ImageOptions.ImageIndex = 7;
			barMenuWriteKernel.Name = "barMenuWriteKernel";
			barMenuWriteKernel.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuWriteKernel_ItemClick);
			//
			// barMenuWriteDriver
			//
			barMenuWriteDriver.Caption = "Запись драйвера";
			barMenuWriteDriver.Id = 30;
			barMenuWriteDriver.ImageOptions.ImageIndex = 7;
			barMenuWriteDriver.Name = "barMenuWriteDriver";
			barMenuWriteDriver.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuWriteDriver_ItemClick);
			//
			// barMenuWriteEeprom
			//
			barMenuWriteEeprom.Caption = "Запись настроек";
			barMenuWriteEeprom.Id = 31;
			barMenuWriteEeprom.ImageOptions.ImageIndex = 7;
			barMenuWriteEeprom.Name = "barMenuWriteEeprom";
			barMenuWriteEeprom.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuWriteEeprom_ItemClick);
			//
			// barMenuExit
			//
			barMenuExit.Caption = "Выход";
			barMenuExit.Id = 3;
			barMenuExit.ImageOptions.ImageIndex = 0;
			barMenuExit.Name = "barMenuExit";
			barMenuExit.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuExit_ItemClick);
			//
			// barSubItem2
			//
			barSubItem2.Caption = "Сервис";
			barSubItem2.Id = 6;
			barSubItem2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(barOpenUserPath),
				new DevExpress.XtraBars.LinkPersistInfo(barOpenCommonPath),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuTest232, true),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuTest485),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuTestTcp),
				new DevExpress.XtraBars.LinkPersistInfo(barMenuTestPing)
			});
			barSubItem2.Name = "barSubItem2";
			//
			// barOpenUserPath
			//
			barOpenUserPath.Caption = "Открыть пользовательский каталог...";
			barOpenUserPath.Id = 7;
			barOpenUserPath.ImageOptions.ImageIndex = 3;
			barOpenUserPath.Name = "barOpenUserPath";
			barOpenUserPath.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barOpenUserPath_ItemClick);
			//
			// barOpenCommonPath
			//
			barOpenCommonPath.Caption = "Открыть общий каталог...";
			barOpenCommonPath.Id = 8;
			barOpenCommonPath.ImageOptions.ImageIndex = 3;
			barOpenCommonPath.Name = "barOpenCommonPath";
			barOpenCommonPath.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barOpenCommonPath_ItemClick);
			//
			// barMenuTest232
			//
			barMenuTest232.Caption = "Тест RS-232";
			barMenuTest232.Id = 32;
			barMenuTest232.Name = "barMenuTest232";
			barMenuTest232.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuTestRS_ItemClick);
			//
			// barMenuTest485
			//
			barMenuTest485.Caption = "Тест RS-485";
			barMenuTest485.Id = 33;
			barMenuTest485.Name = "barMenuTest485";
			barMenuTest485.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuTestRS_ItemClick);
			//
			// barMenuTestTcp
			//
			barMenuTestTcp.Caption = "Tест TCP/IP";
			barMenuTestTcp.Id = 34;
			barMenuTestTcp.Name = "barMenuTestTcp";
			barMenuTestTcp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuTestTcp_ItemClick);
			//
			// barMenuTestPing
			//
			barMenuTestPing.Caption = "Тест Ping";
			barMenuTestPing.Id = 35;
			barMenuTestPing.Name = "barMenuTestPing";
			barMenuTestPing.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barMenuTestPing_ItemClick);
			//
			// barDesign
			//
			barDesign.Caption = "Оформление";
			barDesign.Id = 5;
			barDesign.Name = "barDesign";
			//
			// barSubItem3
			//
			barSubItem3.Caption = "Справка";
			barSubItem3.Id = 9;
			barSubItem3.ImageOptions.ImageIndex = 2;
			barSubItem3.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
				new DevExpress.XtraBars.LinkPersistInfo(barHelpSp),
				new DevExpress.XtraBars.LinkPersistInfo(barHelpAssvWithDB9),
				new DevExpress.XtraBars.LinkPersistInfo(barHelpAssvWithOutDB9),
				new DevExpress.XtraBars.LinkPersistInfo(barHelpAsev),
				new DevExpress.XtraBars.LinkPersistInfo(barHelpWeb, true),
				new DevExpress.XtraBars.LinkPersistInfo(barHelpForum),
				new DevExpress.XtraBars.LinkPersistInfo(barHelpInfo, true)
			});
			barSubItem3.Name = "barSubItem3";
			//
			// barHelpSp
			//
			barHelpSp.Caption = "Справка Взлет СП";
			barHelpSp.Id = 20;
			barHelpSp.ImageOptions.ImageIndex = 2;
			barHelpSp.ItemShortcut = new DevExpress.XtraBars.BarShortcut(System.Windows.Forms.Keys.F1);
			barHelpSp.Name = "barHelpSp";
			barHelpSp.ShortcutKeyDisplayString = "F1";
			barHelpSp.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barHelpSp_ItemClick);
			//
			// barHelpAssvWithDB9
			//
			barHelpAssvWithDB9.Caption = "Справка по настройке АССВ-030 с внешним DB9";
			barHelpAssvWithDB9.Id = 16;
			barHelpAssvWithDB9.ImageOptions.ImageIndex = 2;
			barHelpAssvWithDB9.Name = "barHelpAssvWithDB9";
			barHelpAssvWithDB9.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barHelpAssvWithDB9_ItemClick);
			//
			// barHelpAssvWithOutDB9
			//
			barHelpAssvWithOutDB9.Caption = "Справка по настройке АССВ-030 без внешнего DB9";
			barHelpAssvWithOutDB9.Id = 17;
			barHelpAssvWithOutDB9.ImageOptions.ImageIndex = 2;
			barHelpAssvWithOutDB9.Name = "barHelpAssvWithOutDB9";
			barHelpAssvWithOutDB9.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barHelpAssvWithOutDB9_ItemClick);
			//
			// barHelpAsev
			//
			barHelpAsev.Caption = "Справка по настройке АСЕВ-040";
			barHelpAsev.Id = 18;
			barHelpAsev.ImageOptions.ImageIndex = 2;
			barHelpAsev.Name = "barHelpAsev";
			barHelpAsev.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barHelpAsev_ItemClick);
			//
			// barHelpWeb
			//
			barHelpWeb.Caption = "Сайт Взлет";
			barHelpWeb.Id = 21;
			barHelpWeb.Name = "barHelpWeb";
			barHelpWeb.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barHelpWeb_ItemClick);
			//
			// barHelpForum
			//
			barHelpForum.Caption = "Форум Взлет";
			barHelpForum.Id = 22;
			barHelpForum.Name = "barHelpForum";
			barHelpForum.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barHelpForum_ItemClick);
			//
			// barHelpInfo
			//
			barHelpInfo.Caption = "О программе...";
			barHelpInfo.Id = 10;
			barHelpInfo.ImageOptions.ImageIndex = 1;
			barHelpInfo.Name = "barHelpInfo";
			barHelpInfo.ItemClick += new DevExpress.XtraBars.ItemClickEventHandler(barHelpInfo_ItemClick);
			//
			// bar3
			//
			bar3.BarName = "Строка состояния";
			bar3.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Bottom;
			bar3.DockCol = 0;
			bar3.DockRow = 0;
			bar3.DockStyle = DevExpress.XtraBars.BarDockStyle.Bottom;
			bar3.OptionsBar.AllowQuickCustomization = false;
			bar3.OptionsBar.DrawDragBorder = false;
			bar3.OptionsBar.UseWholeRow = true;
			bar3.Text = "Строка состояния";
			//
			// barDockControlTop
			//
			barDockControlTop.CausesValidation = false;
			barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
			barDockControlTop.Location = new System.Drawing.Point(0, 0);
			barDockControlTop.Manager = barManager;
			barDockControlTop.Size = new System.Drawing.Size(616, 47);
			//
			// barDockControlBottom
			//
			barDockControlBottom.CausesValidation = false;
			barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
			barDockControlBottom.Location = new System.Drawing.Point(0, 574);
			barDockControlBottom.Manager = barManager;
			barDockControlBottom.Size = new System.Drawing.Size(616, 20);
			//
			// barDockControlLeft
			//
			barDockControlLeft.CausesValidation = false;
			barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
			barDockControlLeft.Location = new System.Drawing.Point(0, 47);
			barDockControlLeft.Manager = barManager;
			barDockControlLeft.Size = new System.Drawing.Size(0, 527);
			//
			// barDockControlRight
			//
			barDockControlRight.CausesValidation = false;
			barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
			barDockControlRight.Location = new System.Drawing.Point(616, 47);
			this.InitializeComponentPart2();
			this.InitializeComponentPart3();
			this.InitializeComponentPart4();
			this.InitializeComponentPart5();
		}
	}
}
