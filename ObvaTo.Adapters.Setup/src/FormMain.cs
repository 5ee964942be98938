/*
 * Declares the state of the main window of an adapter setup tool, a form derived from VspForm. It
 * holds constants for a default adapter type and for settings keys. It also holds lookup
 * collections that tie groups of editors on the form together, and three DataTables with their
 * columns that back the event and log grids. The designer-created bars, tab pages, editors and
 * grids follow. An integer counter lets code suppress event-table updates, and the
 * IsLockUpdateTabEvents property reports a lock whenever that counter is nonzero.
 */
using DevExpress.Utils;
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraTab;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Forms;
using ObvaTo.Services;

namespace ObvaTo.Adapters.Setup
{
    public partial class FormMain : VspForm
    {
        #region Private constants
        /// <summary>
        /// Default adapter type. Being a const, its value is compiled into each place that reads
        /// it, so every such place must be rebuilt if the enum member L2121 changes.
        /// </summary>
        private const ObvaTo.Data.AssvDeviceTypeEnum DefaultAdapterType = AssvDeviceTypeEnum.L2121;
        /// <summary>
        /// Common prefix of the three keys below: each of them is this text followed by Templates,
        /// Logs or Drivers. They are written as full literals, not built from this constant, so
        /// changing the prefix means editing all four strings.
        /// </summary>
        private const string InitPathBase = "InitPathOf";
        /// <summary>
        /// Key equal to InitPathBase plus "Templates".
        /// </summary>
        private const string InitPathOfTemplates = "InitPathOfTemplates";
        /// <summary>
        /// Key equal to InitPathBase plus "Logs".
        /// </summary>
        private const string InitPathOfLogs = "InitPathOfLogs";
        /// <summary>
        /// Key equal to InitPathBase plus "Drivers".
        /// </summary>
        private const string InitPathOfDrivers = "InitPathOfDrivers";
        #endregion

        #region Private fields

        /// <summary>
        /// Readonly with no initializer, so it is null until a constructor of this class assigns
        /// it. Reading from it before then throws NullReferenceException. Looking up an absent key
        /// with the indexer throws KeyNotFoundException, whereas TryGetValue does not.
        /// </summary>
        private readonly Dictionary<string, string> InitPaths;
        /// <summary>
        /// Explicitly null. Because it is readonly, only a constructor of this class can replace
        /// that null, so every use must follow such an assignment or check for null first.
        /// </summary>
        private readonly LockObject<AssvReader> assvReaderBag = null;
        /// <summary>
        /// Lock counter behind IsLockUpdateTabEvents: zero means unlocked and any other value,
        /// negative included, means locked. As a count rather than a flag it can track nested
        /// locks, where only the release that brings it back to zero ends the lock.
        /// </summary>
        private int lockUpdateTabEvents = 0;

        // коллекции контекстов редакторов
        private readonly Dictionary<AssvOperatorEnum, Tuple<string, string, string>> APNs = new();
        /// <summary>
        /// Maps one image combo box to three text editors linked with it, so a handler given the
        /// combo can reach its companions in one lookup. Like InitPaths, it is readonly without an
        /// initializer and stays null until a constructor sets it. Indexing with a combo that has
        /// no entry throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ImageComboBoxEdit, Tuple<TextEdit, TextEdit, TextEdit>> AssvAPNEditors;
        /// <summary>
        /// Each entry groups two text editors with one spin editor. The designer fields include
        /// three numbered sets, textAbonentPhoneN, textAbonentIPN and spinAbonentPortN, that fit
        /// this shape. Null until a constructor assigns it.
        /// </summary>
        private readonly List<Tuple<TextEdit, TextEdit, SpinEdit>> AssvAbonentEditors;
        /// <summary>
        /// Each entry holds, in order, a check box, three text boxes, an image combo and a second
        /// check box. The four counter groups declared below fit this shape: countersCheckEditN,
        /// three countersText fields, countersComboUnitsN and countersCheckEditResetN. Null until a
        /// constructor assigns it.
        /// </summary>
        private readonly List<Tuple<CheckEdit, TextEdit, TextEdit, TextEdit, ImageComboBoxEdit, CheckEdit>> AssvCountersCheckEditEditors;
        /// <summary>
        /// A list of one-element tuples, each wrapping a single text editor. The three
        /// textAsevAbonentIPN fields fit this shape. Null until a constructor assigns it.
        /// </summary>
        private readonly List<Tuple<TextEdit>> AsevAbonentEditors;

        // таблицы событий
        private DataTable tabAdapterEvents, tabEquipEvents, tabLog;

        // колонки таблицы событий
        private DataColumn
            tcAdapterNumber, tcAdapterV, tcAdapterU, tcAdapterS, tcAdapterName,
            tcEquipNumber, tcEquipV, tcEquipU, tcEquipS, tcEquipName,
            tcLogNumber, tcLogIndicator, tcLogText, tcLogText2;
        /// <summary>
        /// Flag columns for the adapter and equipment tables. Unlike the single named columns
        /// above, their number is set by whatever array is assigned, and both stay null until then.
        /// </summary>
        private DataColumn[] tcAdapterFlags, tcEquipFlags;

        #endregion // Private fields

        #region Designer fields

        /// <summary>
        /// Designer fields from here on are assigned when the designer's initialization code runs,
        /// so each is null before that point. The container collects non-control components created
        /// by the designer.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Supplies shared look-and-feel settings to the bar manager and docking elements that
        /// reference it.
        /// </summary>
        private BarAndDockingController barAndDockingController;
        /// <summary>
        /// Owns bar1, bar2, bar3, the four dock controls and every bar item declared below. Bar
        /// items must belong to a manager to appear on any bar.
        /// </summary>
        private BarManager barManager;
        private Bar bar1;
        private Bar bar2;
        private Bar bar3;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private SvgImageCollection svgImages;
        private BarSubItem barSubItem1;
        /// <summary>
        /// A BarEditItem only holds EditValue. The editor it shows, including the list of choices,
        /// comes from the repository item assigned to it, here repositoryItemSerialPorts.
        /// </summary>
        private BarEditItem barEditSerialPorts;
        private RepositoryItemImageComboBox repositoryItemSerialPorts;
        private BarButtonItem barMenuExit;
        private BarButtonItem barButExit;
        private BarSubItem barDesign;
        private BarSubItem barSubItem2;
        private BarButtonItem barOpenUserPath;
        private BarButtonItem barOpenCommonPath;
        private BarSubItem barSubItem3;
        private BarButtonItem barHelpInfo;
        private BarButtonItem barMenuOpen;
        private BarButtonItem barMenuSave;
        private BarButtonItem barMenuRead;
        private BarButtonItem barMenuWrite;
        private BarButtonItem barMenuClear;
        private BarButtonItem barHelpAssvWithDB9;
        private BarButtonItem barHelpAssvWithOutDB9;
        private BarButtonItem barHelpAsev;
        private BarButtonItem barButtonItem9;
        private BarButtonItem barHelpSp;
        private BarButtonItem barHelpWeb;
        private BarButtonItem barHelpForum;
        private BarButtonItem barButOpen;
        private BarButtonItem barButSave;
        private BarButtonItem barButClear;
        private BarButtonItem barButRead;
        private BarButtonItem barButWrite;
        private OpenFileDialog openFileDialog;
        /// <summary>
        /// Tab control hosting the pages. Seven XtraTabPage fields are declared in this class: two
        /// connection pages, adapter, task, control, extra and counters.
        /// </summary>
        private XtraTabControl pages;
        private XtraTabPage pageConnectionAssv;
        private XtraTabPage pageAdapter;
        private GroupControl groupControl2;
        private GroupControl groupAdapterInfo;
        private SimpleButton butErrorReset;
        private LabelControl labelControl2;
        private LabelControl labelControl4;
        private LabelControl labelKernelVersion;
        private ImageComboBoxEdit comboAdapterMode;
        private TextEdit textAdapterPassword;
        private LabelControl labelControl6;
        private TextEdit textAdapterId;
        private LabelControl labelControl5;
        private LabelControl labelControl3;
        private GroupControl groupControl1;
        private ImageComboBoxEdit comboInterface;
        private TextEdit textEquipBusAddress;
        private LabelControl labelControl7;
        private LabelControl labelControl8;
        private LabelControl labelControl9;
        private SpinEdit spinRequestPeriod;
        private SpinEdit spinRetryCount;
        private LookUpEdit comboEquips;
        private ImageComboBoxEdit comboSpeeds;
        private ImageComboBoxEdit comboEquipProtocol;
        private TextEdit textEquipPassword;
        private LabelControl labelControl12;
        private LabelControl labelControl14;
        private LabelControl labelControl13;
        private LabelControl labelControl11;
        private LabelControl labelControl10;
        private GroupControl groupControl3;
        private SpinEdit spinServerPort;
        private ImageComboBoxEdit comboCommunication;
        private TextEdit textServerUrl;
        private LabelControl labelControl15;
        private LabelControl labelControl18;
        private LabelControl labelControl19;
        private TextEdit textPin1;
        private LabelControl labelControl24;
        private TextEdit textPin2;
        private LabelControl labelControl17;
        private TextEdit textServerPhone;
        private LabelControl labelControl25;
        private GroupControl groupControl5;
        private ImageComboBoxEdit comboAPN2;
        private TextEdit textGPRSPassword2;
        private ImageComboBoxEdit comboAPN1;
        private LabelControl labelControl28;
        private TextEdit textGPRSPassword1;
        private TextEdit textGPRSUser2;
        private LabelControl labelControl23;
        private LabelControl labelControl27;
        private TextEdit textGPRSUser1;
        private TextEdit textGPRSAPN2;
        private LabelControl labelControl20;
        private LabelControl labelControl26;
        private TextEdit textGPRSAPN1;
        private LabelControl labelControl16;
        private TextEdit textSMSCenter2;
        private TextEdit textSMSCenter1;
        private LabelControl labelControl30;
        private LabelControl labelControl29;
        private GroupControl groupControl6;
        private GroupControl groupControl7;
        private LabelControl labelControl21;
        private TextEdit textAbonentIP1;
        private LabelControl labelControl22;
        private TextEdit textAbonentPhone1;
        private SpinEdit spinAbonentPort1;
        private LabelControl labelControl32;
        private SpinEdit spinAbonentTimeOut;
        private SpinEdit spinAbonentPort3;
        private SpinEdit spinAbonentPort2;
        private LabelControl labelControl38;
        private LabelControl labelControl37;
        private LabelControl labelControl34;
        private TextEdit textAbonentIP3;
        private LabelControl labelControl36;
        private TextEdit textAbonentIP2;
        private LabelControl labelControl33;
        private LabelControl labelControl35;
        private LabelControl labelControl31;
        private TextEdit textAbonentPhone3;
        private TextEdit textAbonentPhone2;
        private LabelControl labelControl39;
        private CheckEdit checkAllowSim2;
        private XtraTabPage pageTask;
        private GroupControl groupTask;
        private CheckEdit checkTask;
        private ImageComboBoxEdit comboTaskDay;
        private LabelControl labelControl40;
        private GroupControl groupControl9;
        private LabelControl labelControl41;
        private TimeEdit timeTaskAllowEnd;
        private LabelControl labelControl42;
        private TimeEdit timeTaskAllowStart;
        private CheckEdit checkDailyReboot;
        private GroupControl groupControl10;
        private TimeEdit timeTaskConnectPeriod;
        private CheckEdit checkTaskSingleSuccessConnect;
        private TimeEdit timeTaskConnectFirst;
        private LabelControl labelControl44;
        private XtraTabPage pageControl;
        private GroupControl groupControl11;
        private CheckEdit checkControl;
        /// <summary>
        /// Grid and its view for the adapter event table. GridControl displays data through its
        /// main view, so columns are defined on gridViewAdapterEvents, not on the control.
        /// </summary>
        private VspGridControl gridAdapterEvents;
        private GridView gridViewAdapterEvents;
        private CheckEdit checkDopBlock;
        private VspGridControl gridEquipEvents;
        private GridView gridViewEquipEvents;
        private LabelControl labelControl48;
        private LabelControl labelControl47;
        private LabelControl labelControl49;
        private LabelControl labelControl46;
        private LabelControl labelControl45;
        private CheckEdit checkDio4;
        private CheckEdit checkDio3;
        private CheckEdit checkDio2;
        private CheckEdit checkDio1;
        /// <summary>
        /// Grid columns colAdapterNumber through colAdapterName carry the same suffixes, Number, V,
        /// U, S and Name, as the DataColumns tcAdapterNumber through tcAdapterName.
        /// </summary>
        private GridColumn colAdapterNumber;
        private GridColumn colAdapterV;
        private GridColumn colAdapterU;
        private GridColumn colAdapterS;
        private GridColumn colAdapterName;
        /// <summary>
        /// Grid columns colEquipNumber through colEquipName carry the same suffixes as the
        /// DataColumns tcEquipNumber through tcEquipName.
        /// </summary>
        private GridColumn colEquipNumber;
        private GridColumn colEquipV;
        private GridColumn colEquipU;
        private GridColumn colEquipS;
        private GridColumn colEquipName;
        private XtraTabPage pageDop;
        private LabelControl labelDopPause;
        private SpinEdit spinPause;
        private CheckEdit checkRoaming;
        private SimpleButton butRemoteRestart;
        private CheckEdit checkSync;
        private CheckEdit checkPause;
        private GroupControl groupControl13;
        private GroupControl groupControl12;
        private SimpleButton simpleButton3;
        /// <summary>
        /// Grid and view for the log table. Its four columns below are named Number, Position,
        /// Error and Comment, which do not match the tcLog column suffixes (Number, Indicator,
        /// Text, Text2) one to one.
        /// </summary>
        private VspGridControl gridLog;
        private GridView gridViewLog;
        private GridColumn colLogNumber;
        private GridColumn colLogPosition;
        private GridColumn colLogError;
        private GridColumn colLogComment;
        private CheckEdit checkEnergySaving;
        private LabelControl labelControl51;
        private XtraTabPage pageCounters;
        private GroupControl groupControl14;
        private ImageComboBoxEdit countersComboUnits1;
        private TextEdit countersTextStart1;
        private TextEdit countersTextWeight1;
        private TextEdit countersTextCurrent1;
        private CheckEdit countersCheckEditReset1;
        private CheckEdit countersCheckEdit1;
        private LabelControl labelControl56;
        private LabelControl labelControl55;
        private LabelControl labelControl54;
        private LabelControl labelControl53;
        private GroupControl groupControl15;
        private ImageComboBoxEdit countersComboUnits2;
        private TextEdit countersTextStart2;
        private TextEdit countersTextWeight2;
        private TextEdit countersTextCurrent2;
        private CheckEdit countersCheckEditReset2;
        private CheckEdit countersCheckEdit2;
        private LabelControl labelControl57;
        private LabelControl labelControl58;
        private LabelControl labelControl59;
        private LabelControl labelControl60;
        private GroupControl groupControl17;
        private ImageComboBoxEdit countersComboUnits4;
        private TextEdit countersTextStart4;
        private TextEdit countersTextWeight4;
        private TextEdit countersTextCurrent4;
        private CheckEdit countersCheckEditReset4;
        private CheckEdit countersCheckEdit4;
        private LabelControl labelControl65;
        private LabelControl labelControl66;
        private LabelControl labelControl67;
        private LabelControl labelControl68;
        private GroupControl groupControl16;
        private ImageComboBoxEdit countersComboUnits3;
        private TextEdit countersTextStart3;
        private TextEdit countersTextWeight3;
        private TextEdit countersTextCurrent3;
        private CheckEdit countersCheckEditReset3;
        private CheckEdit countersCheckEdit3;
        private LabelControl labelControl61;
        private LabelControl labelControl62;
        private LabelControl labelControl63;
        private LabelControl labelControl64;
        /// <summary>
        /// Bar editor for choosing the adapter type. As with the serial-port item, the choices live
        /// in repositoryItemAdapterTypes and the chosen value is this item's EditValue.
        /// </summary>
        private BarEditItem barEditAdapterTypes;
        private RepositoryItemImageComboBox repositoryItemAdapterTypes;
        private BarButtonItem barMenuWriteKernel;
        private BarButtonItem barMenuWriteDriver;
        private BarButtonItem barMenuWriteEeprom;
        /// <summary>
        /// Check box placed beside timeTaskConnectPeriod in the task group.
        /// </summary>
        private CheckEdit checkTaskConnectPeriod;
        /// <summary>
        /// Counterpart of openFileDialog for saving. Both are declared once and reused for each
        /// open or save rather than created per call.
        /// </summary>
        private SaveFileDialog saveFileDialog;
        private XtraTabPage pageConnectionAsev;
        private CheckEdit checkAsevEthernet;
        private SpinEdit spinAsevSelfPort;
        private LabelControl labelControl43;
        private GroupControl groupAsevEthernetAbonents;
        private TextEdit textAsevAbonentIP3;
        private LabelControl labelControl77;
        private TextEdit textAsevAbonentIP2;
        private LabelControl labelControl74;
        private TextEdit textAsevAbonentIP1;
        private LabelControl labelControl73;
        private CheckEdit checkAsevAbonentsLimit;
        private CheckEdit checkAsevAbonentsAny;
        private GroupControl groupAsevEthernetServer;
        private SpinEdit spinAsevServerPort;
        private TextEdit textAsevServerUrl;
        private LabelControl labelControl75;
        private LabelControl labelControl76;
        private GroupControl groupAsevEthernetAdapter;
        private TextEdit textAsevGateIP;
        private LabelControl labelControl72;
        private TextEdit textAsevSelfMask;
        private LabelControl labelControl71;
        private TextEdit textAsevSelfIP;
        private LabelControl labelControl70;
        private CheckEdit checkAsevModem;
        private SpinEdit spinAsevAbonentTimeOut;
        private LabelControl labelControl78;
        private LabelControl labelControl79;
        private GroupControl groupAsevModem;
        private GroupControl groupAsevEthernet;
        private ImageComboBoxEdit comboAsevModemType;
        private LabelControl labelControl1;
        private SpinEdit spinAsevAutoAnswer;
        private LabelControl labelControl69;
        private LabelControl labelControl52;
        private ImageComboBoxEdit comboAsevModemSpeeds;
        private LabelControl labelControl80;
        private SpinEdit spinAsevTransmitDelay;
        private LabelControl labelControl82;
        private LabelControl labelControl81;
        private CheckEdit checkAsevLogTcpErrors;
        /// <summary>
        /// Panel grouping four text boxes, textAsevMacF1, F2, C1 and C2, with the butAsevWriteMac
        /// button.
        /// </summary>
        private PanelControl panelAsevMac;
        private SimpleButton butAsevWriteMac;
        private TextEdit textAsevMacF1;
        private TextEdit textAsevMacF2;
        private TextEdit textAsevMacC2;
        private TextEdit textAsevMacC1;
        private LabelControl labelControl84;
        private LabelControl labelControl83;
        private BarButtonItem barMenuTest232;
        private BarButtonItem barMenuTest485;
        private BarButtonItem barMenuTestTcp;
        private BarButtonItem barMenuTestPing;
        /// <summary>
        /// Declared as a designer field, so it is created with the other components and is null
        /// before the designer's initialization code runs.
        /// </summary>
        private VspThread workerSerialPorts;
        private PanelControl panelControl1;

        #endregion // Designer fields

        #region Properties

        /// <summary>
        /// Свойство блокировки обновления таблиц и связанных с ними переменных
        /// </summary>
        protected bool IsLockUpdateTabEvents => lockUpdateTabEvents != 0;

        #endregion // Properties
    }
}
