/*
 * Declares the fields and builds the constructor of an equipment editing form, one part of the
 * partial class VspFormEquip. The constructor adds the navigation tree nodes and maps each of them
 * to a tab page through navTreeLinks. Because the tab headers are hidden, the pages cannot be
 * picked from their headers. It then limits the length of the text editors to the sizes of the
 * mapped DbEquip columns, and sets the date range and day-level format of the two checking dates.
 * Three nodes are added to the tree without any page mapping.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraTab;
using DevExpress.XtraTab.Buttons;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Api;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Forms.Controls.Common;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
  public partial class VspFormEquip : VspDataForm
  {
    const string DynamicTabPrefix = "Dynamic";

    // Список связей узлов навигатора со страницами.
    Dictionary<DevExpress.XtraTreeList.Nodes.TreeListNode, VspFormEquipPage> navTreeLinks =
      new Dictionary<DevExpress.XtraTreeList.Nodes.TreeListNode, VspFormEquipPage>();

    /// <summary>
    /// Node fields are assigned inside the constructor's navTree.AddItem calls. Only the first nine
    /// are keys in navTreeLinks; nodeDynamics, nodeEquipSettings and nodeEquipAssigns are not.
    /// </summary>
    DevExpress.XtraTreeList.Nodes.TreeListNode
      nodeMain, nodeMeasurement, nodePollData, nodeSeasons, 
      nodeReports, nodeFiles, nodeCustomProperties, nodeDynamics, 
      nodeEquipSettings, nodeEquipAssigns, nodeAnalysis, nodeSetDataColdWater;

    /// <summary>
    /// The value 3 of imDynamics, imEquipSettings and imEquipAssigns is the integer passed to
    /// navTree.AddItem for the three nodes that have no page. The singular-named fields hold 4.
    /// </summary>
    readonly int imDynamics = 3,
      imDynamic = 4,
      imEquipSettings = 3,
      imEquipSetting = 4,
      imEquipAssigns = 3,
      imEquipAssign = 4;

    ObvaTo.Data.SpDef.DbEquip Equip;
    /// <summary>
    /// Declared internal rather than private, so other types in the same assembly can read or
    /// replace it.
    /// </summary>
    internal EquipPropertiesScope equipPropertiesSpecified;
    PollDataProperties pollDataProperties;
    EquipPropertiesScope equipPropertiesReport;
    EquipPropertiesReportPeriod equipPropertiesReportPeriod;
    EquipPropertiesAnalysisCustomizing equipPropertiesAnalysisCustomizing;
    EquipPropertiesSetDataColdWater equipPropertiesSetDataColdWater;
    EquipPropertiesExpVolumeSensorSettings sensorPropertiesScope;
    EquipPropertiesTimeZone timeZonePropertieScope;

    /// <summary>
    /// Field initializers run before the constructor body, so these two controls exist before
    /// InitializeComponent is called.
    /// </summary>
    VspControlEquipTypes equipTypesControl = new VspControlEquipTypes();
    VspControlEquipTypeModificationsDb equipTypeModificationsControl = new VspControlEquipTypeModificationsDb();
    /// <summary>
    /// These lists start empty rather than null, so code can iterate over them before any data is
    /// loaded.
    /// </summary>
    List<ObvaTo.Forms.EquipSeason.WrapEquipSeason> equipSeasons = new List<EquipSeason.WrapEquipSeason>();
    List<EquipReport.WrapEquipReport> equipReports = new List<EquipReport.WrapEquipReport>();
    List<WrapObjectCustomProperty> equipCustomProperties = new List<WrapObjectCustomProperty>();
    List<WrapEquipAssign> equipAssigns = new List<WrapEquipAssign>();
    List<WrapEquipSetting> equipSettings = new List<WrapEquipSetting>();

    CommonProperties commonProperties;

    /// <summary>
    /// Starts with no value; a value appears only after it is assigned.
    /// </summary>
    TimeSpan? equipTimeSpan = null;

    bool visibleGroupConnection;

    System.ComponentModel.IContainer components;
    DevExpress.XtraEditors.PanelControl panelControl1;
    DevExpress.XtraEditors.SimpleButton butOk;
    DevExpress.XtraEditors.SimpleButton butCancel;
    DevExpress.XtraEditors.PanelControl panelControl2;
    DevExpress.XtraTab.XtraTabControl pages;
    DevExpress.XtraTab.XtraTabPage pageMain;
    DevExpress.XtraTab.XtraTabPage pageEquipSetting;
    VspSplitContainerControl vspSplitContainerControl1;
    VspNavTreeList navTree;
    DevExpress.Utils.ImageCollection imagesNav;
    DevExpress.XtraEditors.LabelControl labelControl2;
    DevExpress.XtraEditors.SpinEdit spinEquipBusAddress;
    DevExpress.XtraEditors.TextEdit textEquipPassword;
    DevExpress.XtraEditors.TextEdit textEquipId;
    DevExpress.XtraEditors.TextEdit textEquipName;
    DevExpress.XtraEditors.LabelControl labelEquipPassword;
    DevExpress.XtraEditors.LabelControl labelEquipBusAddress;
    DevExpress.XtraEditors.LabelControl labelControl3;
    DevExpress.XtraEditors.LabelControl labelControl1;
    DevExpress.XtraEditors.GroupControl groupMain;
    VspGroupConnectionControl groupConnectionControl;
    DevExpress.Utils.ImageCollection imagesEquipType;
    DevExpress.XtraTab.XtraTabPage pagePollData;
    VspPollDataControl pollDataPropertiesControl;
    DevExpress.XtraTab.XtraTabPage pageReports;
    DevExpress.XtraTab.XtraTabPage pageEquipAssign;
    VspEquipAssignControl equipAssignControl;
    DevExpress.XtraBars.PopupMenu navTreePopup;
    DevExpress.XtraBars.BarButtonItem menuEquipAssignAdd;
    DevExpress.XtraBars.BarButtonItem menuEquipAssignRemove;
    DevExpress.XtraBars.BarManager barManager;
    DevExpress.XtraBars.BarDockControl barDockControlTop;
    DevExpress.XtraBars.BarDockControl barDockControlBottom;
    DevExpress.XtraBars.BarDockControl barDockControlLeft;
    DevExpress.XtraBars.BarDockControl barDockControlRight;
    VspEquipSettingsControl equipSettingControl;
    DevExpress.XtraEditors.GroupControl groupEquipReports;
    VspEquipReportsControl equipReportsControl;
    DevExpress.XtraTab.XtraTabPage pageSeasons;
    DevExpress.XtraEditors.GroupControl groupEquipSeasons;
    VspEquipSeasonsControl equipSeasonsControl;
    DevExpress.XtraEditors.LabelControl labelControl5;
    DevExpress.XtraEditors.TextEdit textEquipNote;
    DevExpress.XtraEditors.LabelControl labelEquipProtocol;
    DevExpress.XtraEditors.ImageComboBoxEdit comboEquipProtocol;
    DevExpress.XtraEditors.LabelControl labEquipTime;
    System.Windows.Forms.Timer timerUpdateEquipTime;
    DevExpress.XtraTab.XtraTabPage pageEquipCustomProperties;
    DevExpress.XtraEditors.GroupControl groupEquipCustomProperty;
    VspObjectCustomPropertyControl equipCustomPropertiesControl;
    VspPopupContainerEdit comboEquipTypes;
    DevExpress.XtraTab.XtraTabPage pageMeasurement;
    VspPopupContainerEdit editEquipTypeModification;
    DevExpress.XtraEditors.LabelControl labelControl4;
    VspDateEdit dateTimeLastChecking;
    DevExpress.XtraEditors.LabelControl labelControl6;
    DevExpress.XtraEditors.GroupControl groupControl1;
    DevExpress.XtraEditors.GroupControl groupReportHeader;
    DevExpress.XtraEditors.LabelControl lConsumer;
    DevExpress.XtraEditors.LabelControl lPressure;
    DevExpress.XtraEditors.TextEdit textAddress;
    DevExpress.XtraEditors.TextEdit textPressure;
    DevExpress.XtraEditors.LabelControl lAddress;
    DevExpress.XtraEditors.LabelControl lTemperature;
    DevExpress.XtraEditors.TextEdit textContract;
    DevExpress.XtraEditors.TextEdit textTemperature;
    DevExpress.XtraEditors.LabelControl lContract;
    DevExpress.XtraEditors.LabelControl lAdd2;
    DevExpress.XtraEditors.TextEdit textConsumer;
    DevExpress.XtraEditors.TextEdit textAdd2;
    DevExpress.XtraEditors.TextEdit textAdd1;
    DevExpress.XtraEditors.LabelControl lAdd1;
    VspReportPeriodControl reportPeriodControl;
    DevExpress.XtraEditors.TextEdit textNetworkId;
    DevExpress.XtraEditors.LabelControl labelNetworkAdress;
    DevExpress.XtraTab.XtraTabPage pageFiles;
    DevExpress.XtraEditors.GroupControl groupEquipFiles;
    VspObjectFilesControl equipFilesControl;
    VspDateEdit dateTimeNextChecking;
    DevExpress.XtraEditors.LabelControl labelControl7;
    DevExpress.XtraEditors.LabelControl labelControl9;
    DevExpress.XtraEditors.ImageComboBoxEdit comboComPortParity;
    DevExpress.XtraEditors.LabelControl labelControl8;
    DevExpress.XtraEditors.ImageComboBoxEdit comboComPortStopBits;
    DevExpress.XtraEditors.SimpleButton butSetNextChecking;
    DevExpress.XtraTab.XtraTabPage pageAnalysis;
    DevExpress.XtraTab.XtraTabControl pagesAnalysis;
    DevExpress.XtraTab.XtraTabPage pageAnalysisCustomizing;
    VspEquipAnalysisCustomizingControl equipAnalysisCustomizingControl;
    DevExpress.XtraEditors.LabelControl labelRetry;
    DevExpress.XtraEditors.ImageComboBoxEdit comboRetry;
    DevExpress.XtraTab.XtraTabPage pageSetDataColdWater;
    VspEquipSetDataColdWaterControl equipSetDataColdWaterControl;
    DevExpress.XtraEditors.GroupControl ExpSensorGroupControl;
    DevExpress.XtraEditors.TextEdit ExpSensorImpulseWeightValue;
    DevExpress.XtraEditors.LabelControl ExpSensorImpulseWeightLabel;
    DevExpress.XtraEditors.LabelControl labelControl10;
    TimeZoneSelectControl timeZoneSelect;
    DevExpress.XtraEditors.LabelControl timeZoneLabel;
    DevExpress.XtraEditors.LabelControl labelEquipId;

    /// <summary>
    /// The order here matters: the controls are created first, then the navigation is built, and
    /// only then are the editor limits applied.
    /// </summary>
    public VspFormEquip()
    {
      // Must stay first. Every later line dereferences control fields such as
      // groupConnectionControl, pages, navTree and the text editors, which have no initializer
      // here; calling them earlier would throw NullReferenceException.
      InitializeComponent();
      // Writes the connection group's size and location at debug level, as they stand right after
      // component initialization.
      VspFormManager.Log.Write(VspLogMessageType.Debug, string.Format(
        "groupConnectionControl size={0}; Location={1}", groupConnectionControl.Size, groupConnectionControl.Location));

      // With the headers hidden, the user cannot switch between pages by clicking tabs.
      pages.ShowTabHeader = DevExpress.Utils.DefaultBoolean.False;
      // With a custom sort mode, the order in which nodes are displayed is set by the tree's
      // custom comparison, not necessarily by the order of the AddItem calls below.
      navTree.ColumnName.SortMode = DevExpress.XtraGrid.ColumnSortMode.Custom;
      navTree.ColumnName.SortOrder = System.Windows.Forms.SortOrder.Ascending;
      // Each call creates the node, stores it in its field through the assignment expression, and
      // uses it as the dictionary key. Dictionary.Add throws ArgumentException on a duplicate key,
      // so each node must be a distinct object. The second VspFormEquipPage argument is null for
      // every page added here.
      navTreeLinks.Add(
        nodeMain = navTree.AddItem("Общие параметры", 0),
        new VspFormEquipPage(pageMain, null));
      navTreeLinks.Add(
        nodeMeasurement = navTree.AddItem("Средство измерения", 0),
        new VspFormEquipPage(pageMeasurement, null));
      navTreeLinks.Add(
        nodePollData = navTree.AddItem("Сбор и рассылка данных", 2),
        new VspFormEquipPage(pagePollData, null));
      navTreeLinks.Add(
        nodeAnalysis = navTree.AddItem("Анализ", 9),
        new VspFormEquipPage(pageAnalysis, null));
      navTreeLinks.Add(
        nodeSetDataColdWater = navTree.AddItem("Рассылка параметров ХВ", 10),
        new VspFormEquipPage(pageSetDataColdWater, null));
      navTreeLinks.Add(
        nodeSeasons = navTree.AddItem("Режимы работы", 6),
        new VspFormEquipPage(pageSeasons, null));
      navTreeLinks.Add(
        nodeFiles = navTree.AddItem("Файлы", 8),
        new VspFormEquipPage(pageFiles, null));
      navTreeLinks.Add(
        nodeReports = navTree.AddItem("Отчеты", 1),
        new VspFormEquipPage(pageReports, null));
      navTreeLinks.Add(
        nodeCustomProperties = navTree.AddItem("Пользовательские параметры", 7),
        new VspFormEquipPage(pageEquipCustomProperties, null));
      // These three nodes are added to the tree but not to navTreeLinks. A TryGetValue on them
      // returns false, and the dictionary indexer would throw KeyNotFoundException.
      nodeDynamics = navTree.AddItem("Дополнительно", imDynamics);
      nodeEquipSettings = navTree.AddItem("Настройки прибора", imEquipSettings);
      nodeEquipAssigns = navTree.AddItem("Периоды", imEquipAssigns);

      // Each limit comes from the mapped field size of the named DbEquip member, so typed text
      // cannot be longer than its column allows. The members are looked up by string, so renaming
      // the persistent property Name, Note, SerialNumber, Password or NetworkId means updating
      // these strings too.
      textEquipName.Properties.MaxLength =
        ObvaTo.Data.VspDataHelper.XpoClasses.DbEquip.FindMember("Name").MappingFieldSize;
      textEquipNote.Properties.MaxLength =
        ObvaTo.Data.VspDataHelper.XpoClasses.DbEquip.FindMember("Note").MappingFieldSize;
      // The serial number editor is limited by the SerialNumber member, not by a member named
      // after the editor.
      textEquipId.Properties.MaxLength =
        ObvaTo.Data.VspDataHelper.XpoClasses.DbEquip.FindMember("SerialNumber").MappingFieldSize;
      textEquipPassword.Properties.MaxLength =
        ObvaTo.Data.VspDataHelper.XpoClasses.DbEquip.FindMember("Password").MappingFieldSize;
      textNetworkId.Properties.MaxLength =
        ObvaTo.Data.VspDataHelper.XpoClasses.DbEquip.FindMember("NetworkId").MappingFieldSize;
      // The last and next checking dates get the same archive timestamp limits and the same
      // day-level format, so both editors accept the same range of dates and show them the same
      // way.
      VspFormCommonHelper.SetArchiveTimeStampLimits(dateTimeLastChecking.Properties);
      VspFormCommonHelper.SetDateTimeFormat(dateTimeLastChecking.Properties,
        DateTimeAccuracyLevelEnum.Day);
      VspFormCommonHelper.SetArchiveTimeStampLimits(dateTimeNextChecking.Properties);
      VspFormCommonHelper.SetDateTimeFormat(dateTimeNextChecking.Properties,
        DateTimeAccuracyLevelEnum.Day);
      // The bar manager is added to the same LookAndFeelComponents collection used by the form's
      // other components.
      LookAndFeelComponents.Add(barManager);
      timeZoneSelect.EnableUseSystemSettingsItem();
    }
  }
}
