/*
 * Lists the user rights and the groups that split their list into tabs. Each value from 0 to 64
 * carries a UserRight attribute with a dotted key and a caption, plus either a parent right as the
 * third constructor argument or a named Group; a right given a parent never sets Group here.
 * Values 65 to 211 carry no attribute and get their numbers by position. Every name after them is
 * an alias set with an explicit = to a value from 1 to 64, so several names share one stored
 * number.
 */
using ObvaTo.Data.SymbolSchema;
using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Группа прав пользователей (отображение подробного списка прав на закладках). Величины не изменяются.
    /// </summary>
    public enum UserRightGroupEnum
    {
        /// <summary>
        /// Both None and Other carry the description "Прочее", so a lookup from description text
        /// back to a value cannot tell them apart.
        /// </summary>
        [Description("Прочее")]
        None = 0,
        /// <summary>
        /// Group numbers form their own sequence: a cast to UserRightEnum would turn Admin (2) into
        /// SystemNodeEdit (2), which sits in the SystemNode group.
        /// </summary>
        [Description("Экземпляр сервера")]
        SystemNode = 1,
        /// <summary>
        /// Five rights name Admin directly: SystemPropertyEdit, HimselfUserEdit, License,
        /// InstallUpdate and CustomProperty; the rest of the Administration region sits below them
        /// or below SystemNode.
        /// </summary>
        [Description("Администрирование")]
        Admin = 2, 
        [Description("Объекты")]
        Objects = 3,
        [Description("Опрос")]
        Poll = 4,
        [Description("Справочники")]
        Directory = 5,
        [Description("Отчеты")]
        Report = 6,
        [Description("Данные")]
        Data = 7,
        /// <summary>
        /// No right here names None as its Group; Map, SystemMessageStatusReset and WebLoginAllow
        /// are the ones that name Other.
        /// </summary>
        [Description("Прочее")]
        Other = 8
    }

    /// <summary>
    /// Права пользователей. Величины не изменяются.
    /// </summary>
    public enum UserRightEnum
    {
        #region Групповые права (не назначается, показывают права в группах)
        /// <summary>
        /// Placeholder with empty key and caption; nothing can be granted through it, and 0 is also
        /// what an unset field of this enum holds.
        /// </summary>
        [UserRight("", "")]
        None = 0, 

        /// <summary>
        /// The group-level right heads the SystemNode group; the administration rights below name
        /// it as their parent instead of setting Group.
        /// </summary>
        [UserRight("SystemNode", "Просмотр экземпляра сервера", Group = UserRightGroupEnum.SystemNode)]
        SystemNode = 1,


        #endregion

        #region Группа Администрирование
        /// <summary>
        /// A right given a parent right in the constructor takes its place under that parent; one
        /// given only Group = ... is a top-level entry of that group.
        /// </summary>
        [UserRight("SystemNode.Edit", "Редактирование экземпляра сервера", UserRightEnum.SystemNode)]
        SystemNodeEdit = 2, 

        /// <summary>
        /// This caption ends in a trailing space, which is carried into any list or comparison
        /// built from it.
        /// </summary>
        [UserRight("SipAccount.Edit", "Редактирование SIP-аккаунтов ", UserRightEnum.SystemNode)]
        SipAccountEdit = 3,

        [UserRight("ModemPool.Edit", "Редактирование модемных пулов", UserRightEnum.SystemNode)]
        ModemPoolEdit = 4,

        [UserRight("RedirectEndpoint.Edit", "Редактирование конечных точек перенаправления", UserRightEnum.SystemNode)]
        RedirectEndpointEdit = 5,

        /// <summary>
        /// The key shares no prefix with its parent's key "SystemNode", so the parent comes only
        /// from the third argument and not from the key text.
        /// </summary>
        [UserRight("LoRaServer.Edit", "Редактирование настроек серверов LoRa", UserRightEnum.SystemNode)]
        LoRaServerEdit = 6,

        /// <summary>
        /// An edit right with no view right above it, placed at the top of the Admin group by Group
        /// alone; SysParams is another name for it.
        /// </summary>
        [UserRight("SystemProperty.Edit", "Редактирование системных параметров", Group = UserRightGroupEnum.Admin)]
        SystemPropertyEdit = 7,

        [UserRight("HimselfUser.Edit", "Редактирование своей учетной записи", Group = UserRightGroupEnum.Admin)]
        HimselfUserEdit = 8,

        /// <summary>
        /// Parent is HimselfUserEdit, so managing all accounts sits beneath editing one's own
        /// account in the tree.
        /// </summary>
        [UserRight("User.Edit", "Управление учетными записями пользователей", UserRightEnum.HimselfUserEdit)]
        UserEdit = 9,
        
        /// <summary>
        /// The key has three dotted parts, but the right sits only one level under HimselfUserEdit,
        /// whose key is "HimselfUser.Edit".
        /// </summary>
        [UserRight("Web.View.Edit", "Редактирование настроек вида для Web", UserRightEnum.HimselfUserEdit)]
        WebViewEdit = 10,

        /// <summary>
        /// Administrator is another name for this value (11), so a check made under that name tests
        /// this license right.
        /// </summary>
        [UserRight("License", "Просмотр, активация и удаление активации лицензии", Group = UserRightGroupEnum.Admin)]
        License = 11,

        [UserRight("InstallUpdate", "Установка обновления", Group = UserRightGroupEnum.Admin)]
        InstallUpdate = 12, 

        /// <summary>
        /// CustomProperty is also reached as CustomPropGroup, UserParams, USettingsRead and
        /// OpenTablesList; all carry 13.
        /// </summary>
        [UserRight("CustomProperty", "Просмотр описания пользовательских параметров", Group = UserRightGroupEnum.Admin)]
        CustomProperty = 13,

        /// <summary>
        /// CustomPropGroupSave, USettingsWrite and CustomPropertyManage all carry 14, the value of
        /// this right.
        /// </summary>
        [UserRight("CustomProperty.Edit", "Редактирование описания пользовательских параметров", UserRightEnum.CustomProperty)]
        CustomPropertyEdit = 14, 
        #endregion

        #region Группа Объекты
        [UserRight("Equip", "Просмотр приборов и групп", Group = UserRightGroupEnum.Objects)]
        Equip = 15,

        /// <summary>
        /// Many aliases resolve to 16: SaveEquip, GroupConnectionsEdit, ConnGroup_Edit,
        /// EquipEditInfo, EquipModify, EditEquip, GroupConnectionModify and GroupConnectionEdit.
        /// </summary>
        [UserRight("Equip.Edit", "Редактирование приборов и групп", UserRightEnum.Equip)]
        EquipEdit = 16,

        /// <summary>
        /// Three-level chain: EquipEditFull under EquipEdit under Equip. MeasureSchemeEditFull
        /// repeats the same pattern.
        /// </summary>
        [UserRight("Equip.Edit.Full", "Добавление, удаление приборов и групп", UserRightEnum.EquipEdit)]
        EquipEditFull = 17,

        /// <summary>
        /// Viewing and building lists without saving stays with this right; saving and deleting
        /// need the child EquipListEdit (19), also named EquipListGroupSave, AccessToEquipListForms
        /// and EquipListModify.
        /// </summary>
        [UserRight("EquipList", "Просмотр и создание (без сохранения) списков приборов", Group = UserRightGroupEnum.Objects)]
        EquipList = 18,

        [UserRight("EquipList.Edit", "Сохранение и удаление списков приборов", UserRightEnum.EquipList)]
        EquipListEdit = 19,

        /// <summary>
        /// NodeView, AddrView, AdressRead and NodeRead all carry 20; the positional
        /// MeasureSchemeRead (150) is a separate value, not this right.
        /// </summary>
        [UserRight("MeasureScheme", "Просмотр точек и объектов учета", Group = UserRightGroupEnum.Objects)]
        MeasureScheme = 20, 

        [UserRight("MeasureScheme.Edit", "Редактирование точек и объектов учета", UserRightEnum.MeasureScheme)]
        MeasureSchemeEdit = 21,

        /// <summary>
        /// AddrRemove, AdressCreate and NodeInsert carry 22, so removing and creating a point both
        /// resolve to this deepest right of the chain.
        /// </summary>
        [UserRight("MeasureScheme.Edit.Full", "Добавление, удаление, перетаскивание точек и объектов учета", UserRightEnum.MeasureSchemeEdit)]
        MeasureSchemeEditFull = 22,
        
        [UserRight("MeasureSchemeList", "Просмотр и создание (без сохранения) списков точек учета", Group = UserRightGroupEnum.Objects)]
        MeasureSchemeList = 23,

        [UserRight("MeasureSchemeList.Edit", "Сохранение и удаление списков точек учета", UserRightEnum.MeasureSchemeList)]
        MeasureSchemeListEdit = 24,
        
        [UserRight("BalanceGroup", "Просмотр балансовых групп", Group = UserRightGroupEnum.Objects)]
        BalanceGroup = 25,

        [UserRight("BalanceGroup.Edit", "Редактирование балансовых групп", UserRightEnum.BalanceGroup)]
        BalanceGroupEdit = 26, 
        #endregion

        #region Группа Объекты. Схемы обработки данных
        /// <summary>
        /// The region title differs, but the group is still Objects, so these rights appear under
        /// the Objects tab.
        /// </summary>
        [UserRight("MeasureSchemeGroup", "Просмотр групп точек учета", Group = UserRightGroupEnum.Objects)]
        MeasureSchemeGroup = 27, 
        /// <summary>
        /// DELETE_MEASURE_SCHEME_GROUP and PointGroupEdit both carry 28, so deleting a group
        /// resolves to this edit right.
        /// </summary>
        [UserRight("MeasureSchemeGroup.Edit", "Редактирование групп точек учета", UserRightEnum.MeasureSchemeGroup)]
        MeasureSchemeGroupEdit = 28, 
        #endregion

        #region Группа Данные
        /// <summary>
        /// Every Data right stands at the top of its group except DataImportDefines;
        /// DeviceDataExport and ExportData are other names for 29.
        /// </summary>
        [UserRight("Data.Export", "Экспорт данных", Group = UserRightGroupEnum.Data)]
        DataExport = 29,

        [UserRight("Data.Import", "Импорт данных", Group = UserRightGroupEnum.Data)]
        DataImport = 30,

        /// <summary>
        /// AddEquip carries 31, so that name checks the right to add object descriptions while
        /// importing, not a right from the Objects group.
        /// </summary>
        [UserRight("Data.Import.Defines", "Добавление описания объектов при импорте данных", UserRightEnum.DataImport)]
        DataImportDefines = 31,

        [UserRight("PollData.Delete", "Удаление собранных данных", Group = UserRightGroupEnum.Data)]
        PollDataDelete = 32,

        /// <summary>
        /// The key starts with "Data." and the group is Data, yet DataRead and DataWrite also use
        /// the "Data." prefix and sit in Poll, so a key's prefix does not decide its group.
        /// </summary>
        [UserRight("Data.Analyse", "Анализ данных", Group = UserRightGroupEnum.Data)]
        Analyse = 33,

        [UserRight("PollDataView", "Просмотр собранных данных", Group = UserRightGroupEnum.Data)]
        PollDataView = 34,
        #endregion

        #region Группа Опрос
        /// <summary>
        /// SetPoll and CanStartPoll carry 35, the same value as this right.
        /// </summary>
        [UserRight("Data.Read", "Чтение данных (параметров и архивов)", Group = UserRightGroupEnum.Poll)]
        DataRead = 35,

        /// <summary>
        /// SetPollWrite and CanWriteData carry 36; writing to equipment has no parent and is
        /// granted apart from reading.
        /// </summary>
        [UserRight("Data.Write", "Запись данных (дистанционная настройка оборудования)", Group = UserRightGroupEnum.Poll)]
        DataWrite = 36,

        /// <summary>
        /// Declared in the Poll region but parented to DataRead, so it shows under reading data
        /// rather than as its own entry.
        /// </summary>
        [UserRight("Set.Edit", "Редактирование наборов и мнемосхем", UserRightEnum.DataRead)]
        SetEdit = 37,

        /// <summary>
        /// Automatic collection is the parent of PollDataManual (39), which EquipPoll and
        /// ConstructorOperationFEInterrogate also name.
        /// </summary>
        [UserRight("PollData", "Автоматический сбор данных", Group = UserRightGroupEnum.Poll)]
        PollData = 38,

        [UserRight("PollData.Manual", "Ручной сбор данных", UserRightEnum.PollData)]
        PollDataManual = 39, 

        [UserRight("TransportSession", "Просмотр открытых сеансов опроса", Group = UserRightGroupEnum.Poll)]
        TransportSession = 40,

        /// <summary>
        /// ListTS names the parent (40) and DeleteTS this right (41), so closing sessions is
        /// granted apart from viewing them.
        /// </summary>
        [UserRight("TransportSession.Delete", "Закрытие сеансов опроса", UserRightEnum.TransportSession)]
        TransportSessionDelete = 41,
        #endregion

        #region Группа Справочники
        /// <summary>
        /// Consumer (42) and its child ConsumerEdit (43) are also named ConsumerRead and
        /// ConsumerWrite.
        /// </summary>
        [UserRight("Consumer", "Просмотр потребителей", Group = UserRightGroupEnum.Directory)]
        Consumer = 42,

        [UserRight("Consumer.Edit", "Редактирование потребителей", UserRightEnum.Consumer)]
        ConsumerEdit = 43,

        [UserRight("TemperatureOutside", "Просмотр территории", Group = UserRightGroupEnum.Directory)]
        TemperatureOutside = 44,

        [UserRight("TemperatureOutside.Edit", "Редактирование территории", UserRightEnum.TemperatureOutside)]
        TemperatureOutsideEdit = 45,

        /// <summary>
        /// UserGraphEnabled and TemperatureGraphRead carry 46, the value of this view right.
        /// </summary>
        [UserRight("TemperatureGraph", "Просмотр температурного графика", Group = UserRightGroupEnum.Directory)]
        TemperatureGraph = 46,

        [UserRight("TemperatureGraph.Edit", "Редактирование температурного графика", UserRightEnum.TemperatureGraph)]
        TemperatureGraphEdit = 47,

        /// <summary>
        /// EquipTypesBrowse and DeviceTypeFolder carry 48; EquipTypesEdit and
        /// EditEquipTypeProperties carry 49.
        /// </summary>
        [UserRight("EquipType", "Просмотр моделей оборудования", Group = UserRightGroupEnum.Directory)]
        EquipType = 48,

        [UserRight("EquipType.Edit", "Редактирование моделей оборудования", UserRightEnum.EquipType)]
        EquipTypeEdit = 49,

        /// <summary>
        /// AllowManageSchemes carries 50, this view right, while EditScheme carries 51.
        /// </summary>
        [UserRight("Scheme", "Просмотр схем подключения", Group = UserRightGroupEnum.Directory)]
        Scheme = 50,

        [UserRight("Scheme.Edit", "Редактирование схем подключения", UserRightEnum.Scheme)]
        SchemeEdit = 51,

        /// <summary>
        /// Both SchemeEdit and SchemeReportEdit hang directly off Scheme; neither one implies the
        /// other.
        /// </summary>
        [UserRight("SchemeReport.Edit", "Редактирование схем подключения. Отчеты", UserRightEnum.Scheme)]
        SchemeReportEdit = 52,

        /// <summary>
        /// An edit right with no view right in the Directory group; ParametersReportTemplates and
        /// Settings_Reports_Write both carry 53.
        /// </summary>
        [UserRight("ReportFileNameTemplate.Edit", "Редактирование шаблонов имен файлов отчетов", Group = UserRightGroupEnum.Directory)]
        ReportFileNameTemplateEdit = 53,

        [UserRight("SetDataColdWaterSource", "Просмотр источников параметров ХВ", Group = UserRightGroupEnum.Directory)]
        SetDataColdWaterSource = 54,

        [UserRight("SetDataColdWaterSource.Edit", "Редактирование источников параметров ХВ", UserRightEnum.SetDataColdWaterSource)]
        SetDataColdWaterSourceEdit = 55,
        #endregion

        #region Группа Отчеты
        /// <summary>
        /// ViewReports carries 56, so that name checks the right to build reports; ReportFile (59)
        /// is the right to view reports already built.
        /// </summary>
        [UserRight("Report", "Формировать отчеты", Group = UserRightGroupEnum.Report)]
        Report = 56,

        [UserRight("Report.Edit", "Редактирование отчетных форм", UserRightEnum.Report)]
        ReportEdit = 57,

        /// <summary>
        /// RptEnabled and ReportTaskModify carry 58; the positional ReportTaskFull (178) and
        /// ReportTaskRead (179) are separate values with no attribute.
        /// </summary>
        [UserRight("ReportTask.Edit", "Редактирование заданий на автоматическое формирование отчетов", Group = UserRightGroupEnum.Report)]
        ReportTaskEdit = 58,

        [UserRight("ReportFile", "Просмотр сформированных отчетов", Group = UserRightGroupEnum.Report)]
        ReportFile = 59,

        /// <summary>
        /// ReportFileDelete carries 60, so deleting built reports resolves to this edit right.
        /// </summary>
        [UserRight("ReportFile.Edit", "Редактирование сформированных отчетов", UserRightEnum.ReportFile)]
        ReportFileEdit = 60,
        #endregion

        #region Группа Прочие
        [UserRight("Map", "Просмотр карты", Group = UserRightGroupEnum.Other)]
        Map = 61,

        [UserRight("Map.Edit", "Редактирование карты", UserRightEnum.Map)]
        MapEdit = 62,

        /// <summary>
        /// Has no view or edit pair and no child, so resetting events is granted on its own.
        /// </summary>
        [UserRight("SystemMessageStatus.Reset", "Сброс событий", Group = UserRightGroupEnum.Other)]
        SystemMessageStatusReset = 63,

        /// <summary>
        /// Values are numbered 0 to 64 with no gaps; keep the numbers fixed and give a new right
        /// the next free number.
        /// </summary>
        [UserRight("Web.Login.Allow", "Вход через Web", Group = UserRightGroupEnum.Other)]
        WebLoginAllow = 64,
        #endregion,
        // Members used by other parts (appended after the existing values; no existing value changed)
        AccessEquip = 65,
        /// <summary>
        /// Takes 66 by counting on from AccessEquip = 65, and each name below adds one, up to
        /// VspSymbolSchemeWriteData = 211; inserting a name anywhere in this run renumbers every
        /// name after it.
        /// </summary>
        AddEditNode,
        AddressFolders,
        AdminMenu1028,
        AdministratorAccess,
        AllowEditWebDisplaySettings,
        AnalyseTimeSeries,
        /// <summary>
        /// Analysis is 72 and has no attribute; it is not an alias of Analyse (33), which
        /// AnalyzeView names.
        /// </summary>
        Analysis,
        AnalysisManage,
        AnalysisQualityHws,
        AnalysisSetting,
        AnalysisSpecific,
        AnalysisTemperatureGraph,
        Analysis_UseCommon,
        AssvControl,
        CanEditAddress,
        CanRequestPollData,
        CanSetAnalysis,
        CanSetMapSizeAdnNodeSize,
        CanViewMeasureSchemeReports,
        CanViewPollData,
        ChangePollData,
        CheckUpdates,
        ConfigureSystem,
        DataWork,
        DenyEditUserYourself,
        DeviceCommands,
        DeviceControl,
        DeviceSets,
        Display,
        EDIT_LIST_PT,
        EditAnalysisRegimeConsumption,
        EditMeasureScheme,
        EditMeasureSchemes,
        EditStatus,
        EnableDisableSchedule,
        EquipAdd,
        EquipAnalysisEquipCustomizingView,
        EquipBrowse,
        EquipCustomizingAnalysis,
        EquipData,
        EquipEditCanAddress,
        EquipEditCustomization,
        EquipEditPollData,
        EquipEditSchedule,
        EquipGroupEdit,
        EquipGroupOperationChange,
        EquipGroupOperationConnectionChange,
        EquipGroupOperationConnectionChangeAdressAssvBySms,
        EquipListCreate,
        EquipListNew,
        EquipManagement,
        EquipPollData,
        EquipPollDataRequest,
        EquipPollDataView,
        EquipProperties,
        EquipReadArchive,
        EquipReadPollData,
        EquipRegistrationCreation,
        EquipReportManage,
        EquipShowPollData,
        EquipWrite,
        Equip_UseTypes,
        EquipmentCompanyModify,
        EquipmentEdit,
        Equipment_View,
        EquipsCanView,
        EventAnalysisSettingsUpdate,
        EventAnalysisUpdate,
        ExecGroup,
        ExportReportAccess,
        ExtensionServiceUpdate,
        FindEquip,
        GallezaLiteProgramSchemesAssignment,
        GroupTask,
        Insert,
        IsEquip,
        IsMeasureSchemeList,
        IsSystemMessageShowAdmin,
        List,
        LogsEditTemperatureGraph,
        Maps,
        MeasureSchemeAnaliz,
        MeasureSchemeCounters,
        MeasureSchemeParameters,
        MeasureSchemeRead,
        MeasureSchemeWrite,
        MeasureScheme_EditCommon,
        MeasureScheme_Manage,
        MeasureScheme_ManageBalanceGroup,
        MeasureScheme_ManageLists,
        MeasureScheme_ManageMeasureSchemeGroup,
        MeasureScheme_Modify,
        MeasureScheme_Open,
        MeasureScheme_ViewArchives,
        MeasureScheme_ViewBalanceGroup,
        MeasureScheme_ViewCommon,
        MeasureScheme_ViewLists,
        MeasureScheme_ViewMeasureSchemeGroup,
        NodeEquipEdit,
        NodeWrite,
        OpcuaConfig,
        PlaybackSchemesAnalysis_View,
        PointAdd,
        PointEdit,
        PointMove,
        PollDataSettings,
        ProgramMeasureSchemeListModify,
        ProgramMeasureSchemeListRead,
        ProjectChange1028,
        REQDATA,
        ReadEquip,
        ReportFileRead,
        ReportTaskFull,
        ReportTaskRead,
        ReportYearlyArchivingAllow,
        Reports,
        ReportsView_EquipCustomizing,
        ReportsView_Files,
        ReportsView_MeasureSchemeScatter,
        RightSetDbUser,
        RightSettingsEdit,
        RightUserViewWeb,
        RootNodeWrite,
        SETTINGS_FULL,
        SET_TYPE_PARAM_EDIT,
        SchemeList,
        SchemesAndSetsView,
        Service,
        SetArchive,
        SettingEditUserGroups,
        SpEquipsAdd,
        SpEquipsSearch,
        SpManager,
        Sp_Page_Mnems_Modification,
        Sp_Page_Mnems_View,
        SymbolSchemeAdd,
        /// <summary>
        /// TemperatureGraphView is 202 and TemperatureGraphsUse 203; neither is the same right as
        /// TemperatureGraph (46).
        /// </summary>
        TemperatureGraphView,
        TemperatureGraphsUse,
        Update,
        UsAS01_Analysis,
        UserGraphsMnems,
        UserManagement,
        ViewDevExpMap,
        ViewIndex,
        ViewSettingsManagement,
        /// <summary>
        /// Highest stored number, 211; every name after it has an explicit = and takes an existing
        /// value, so no alias continues this count.
        /// </summary>
        VspSymbolSchemeWriteData,
        // Other names of the stored rights above, as the web service's controllers and tree use them
        Administrator = License, AnalyzeView = Analyse, ControlPanel = UserEdit, Administration = UserEdit,
        /// <summary>
        /// When several names share a value, Enum.ToString and Enum.GetName return one of them with
        /// no fixed choice, so 17 may print as EquipEditFull, CreateEquip or any other name given
        /// 17.
        /// </summary>
        CreateEquip = EquipEditFull, SaveEquip = EquipEdit, ViewEquip = Equip, CustomPropGroup = CustomProperty,
        CustomPropGroupSave = CustomPropertyEdit, DELETE_MEASURE_SCHEME_GROUP = MeasureSchemeGroupEdit, DeviceTypeFolder = EquipType,
        EquipListGroup = EquipList, EquipListGroupSave = EquipListEdit, EquipPoll = PollDataManual,
        ConstructorOperationFEInterrogate = PollDataManual, EquipTypesBrowse = EquipType, EquipTypesEdit = EquipTypeEdit,
        /// <summary>
        /// NodeEdit is 21 (MeasureSchemeEdit), while the positional NodeEquipEdit is 164; the
        /// similar names are different values.
        /// </summary>
        EquipView = Equip, NodeView = MeasureScheme, NodeEdit = MeasureSchemeEdit, GetBalanceGroup = BalanceGroup,
        GetPointGroup = MeasureSchemeGroup, GroupConnectionsCreate = EquipEditFull, GroupConnectionsEdit = EquipEdit,
        GroupConnectionsView = Equip, LoraConfig = LoRaServerEdit, ModemsConfig = ModemPoolEdit, RedirectConfig = RedirectEndpointEdit,
        SipConfig = SipAccountEdit, SystemNodeConfig = SystemNodeEdit, ManualImport = DataImport, PointGroupEdit = MeasureSchemeGroupEdit,
        /// <summary>
        /// PointListEdit carries 23, the view-and-create list right, while PointListSave carries
        /// 24, the save-and-delete right.
        /// </summary>
        PointListEdit = MeasureSchemeList, PointListSave = MeasureSchemeListEdit, ReportFormEdit = ReportEdit,
        SaveBalanceGroup = BalanceGroupEdit, ViewBalanceGroup = BalanceGroup, ViewBalanceGroupItem = BalanceGroup, SetPoll = DataRead,
        SetPollWrite = DataWrite, accessToTheMap = Map, RptEnabled = ReportTaskEdit, UserGraphEnabled = TemperatureGraph,
        SysParams = SystemPropertyEdit, UserParams = CustomProperty, AddrView = MeasureScheme, AddrEdit = MeasureSchemeEdit,
        /// <summary>
        /// Nodes carries 21 as well, alongside AddrEdit, AdressWrite and NodeUpdate.
        /// </summary>
        AddrRemove = MeasureSchemeEditFull, Nodes = MeasureSchemeEdit,
        // Other names of the stored rights above, as the desktop's screens (ObvaTo.Forms, ObvaTo.Map) and the data reader use them
        AccessLoRaServers = LoRaServerEdit, AccessModems = ModemPoolEdit, AccessRedirect = RedirectEndpointEdit,
        /// <summary>
        /// Configurate carries 1 and the bare name Edit carries 2, which is SystemNodeEdit and not
        /// a general edit right.
        /// </summary>
        AccessSipAccounts = SipAccountEdit, Configurate = SystemNode, Edit = SystemNodeEdit, AccessToEquipListForms = EquipListEdit,
        MeasureSchemeListsSave = MeasureSchemeListEdit, AdressCreate = MeasureSchemeEditFull, AdressRead = MeasureScheme,
        AdressWrite = MeasureSchemeEdit, ConnGroup_Add = EquipEditFull, ConnGroup_Edit = EquipEdit, ConnGroup_Read = Equip,
        ConsumerRead = Consumer, ConsumerWrite = ConsumerEdit, Create = EquipEditFull, EquipRead = Equip, EquipEditInfo = EquipEdit,
        EquipCreate = EquipEditFull, EquipModify = EquipEdit, EditEquip = EquipEdit, NewEquip = EquipEditFull, EquipNew = EquipEditFull,
        GroupConnectionModify = EquipEdit, GroupConnectionEdit = EquipEdit, SystemNodeModify = SystemNodeEdit,
        EquipListModify = EquipListEdit, NodeInsert = MeasureSchemeEditFull, NodeRead = MeasureScheme, NodeUpdate = MeasureSchemeEdit,
        TemperatureGraphRead = TemperatureGraph, TemperatureGraphUpdate = TemperatureGraphEdit,
        /// <summary>
        /// ProfileViewItem and ProfileAddItem carry 44 and 45, the territory view and edit rights.
        /// </summary>
        TemperatureOutsideCRUD = TemperatureOutsideEdit, ProfileViewItem = TemperatureOutside, ProfileAddItem = TemperatureOutsideEdit,
        ListTS = TransportSession, DeleteTS = TransportSessionDelete, ReportTaskModify = ReportTaskEdit, ReportRead = ReportFile,
        ReportFileDelete = ReportFileEdit, ViewReports = Report, USettingsRead = CustomProperty, USettingsWrite = CustomPropertyEdit,
        CustomPropertyManage = CustomPropertyEdit, OpenTablesList = CustomProperty, EditEquipTypeProperties = EquipTypeEdit,
        EditScheme = SchemeEdit, AllowManageSchemes = Scheme, ParametersReportTemplates = ReportFileNameTemplateEdit,
        Settings_Reports_Write = ReportFileNameTemplateEdit, ManagementUserGroups = UserEdit, EditUsers = UserEdit,
        /// <summary>
        /// ManagementUserGroups, EditUsers, UsersManagement and Users, together with ControlPanel
        /// and Administration, all carry 9, UserEdit.
        /// </summary>
        UsersManagement = UserEdit, Users = UserEdit, DeviceDataExport = DataExport, ImputDbOrAsdvFiles = DataImport,
        AddEquip = DataImportDefines, MapNodeEdit = MapEdit, EditMapNodes = MapEdit, ExportData = DataExport, ImportData = DataImport,
        UpdateProduct = InstallUpdate, EquipDeletePollData = PollDataDelete, CanWriteData = DataWrite, CanStartPoll = DataRead,
        /// <summary>
        /// CanEditStructure, SetTree_Add, SetTree_Modify and SchemesAndSetsEdit all carry 37
        /// (SetEdit), while the positional SchemesAndSetsView is a separate value, 192.
        /// </summary>
        CanEditStructure = SetEdit, SetTree_Add = SetEdit, SetTree_Modify = SetEdit, SchemesAndSetsEdit = SetEdit,
    }
}
