namespace ObvaTo
{
    /// <summary>
    /// Папка внутри хранилища (VspPathStoreEnum); VspGlobal.GetPath строит из пары полный путь.
    /// </summary>
    public enum VspPathEnum
    {
        None,
        Root,
        Bin,
        App,
        MainApp,
        WorkPath,
        FullNameApp,
        Programs,
        Services,
        Assv,
        Startup,
        EquipTypeDriver,
        Logs,
        AppLogs,
        Config,
        Settings,
        Data,
        DataDir,
        DataPath,
        DataBackup,
        DataError,
        BackupCommonService,
        ParsedFile,
        UnknownFile,
        Outbox,
        FtpReceive,
        Databases,
        DeviceSettings,
        EquipHourlySetting,
        Firmware,
        GridLogs,
        Help,
        IOConfigPath,
        ReportsPath,
        ReportFiles,
        ReportTemplate,
        ReportOutput,
        ReportHistory,
        Scheme,
        Schemes,
        SystemScheme,
        VspSchemeLibSchemes,
        VspSchemeLibSystemSchemes,
        Technician,
        Temp,
        TempDownload,
        Update,
        UpdatePath,
        Setup,
        WebPath,
        WWW,
        ServerWeb,
        IisExpressDir,
        ImportExport,
        Login,
        AsdvTemp,
        UserDocuments,
        PfxPath,
        Cache,
        BingCache,
        OSTileCache,
        // Ядро (драйверы приборов) адаптеров АССВ
        Core
    }

    /// <summary>
    /// Хранилище (корневая папка), от которого отсчитывается VspPathEnum.
    /// </summary>
    public enum VspPathStoreEnum
    {
        // Папка установки
        Root,
        App,
        Application,
        Exe,
        Program,
        Assv,
        GeneratedOnly,
        XmlConfig,
        PathSetup,
        PathSoftwarePath,
        SystemAndUserClasses,
        // Файлы настроек рядом с программой (Linux) / в папке установки (Windows)
        RegistrySettings,
        ServerConfig,
        // Общие данные
        Common,
        CommonData,
        CommonAppData,
        ProgramData,
        PathDataPath,
        Data,
        Log,
        LoggerData,
        Queues,
        Archive,
        AslSt,
        IecArchive,
        VspSchemeLib,
        // Данные пользователя
        User,
        UserData,
        UserPath,
        VspUserSchemeLib,
        AppData,
        Local,
        userController,
        // Системные (общие) и пользовательские файлы (отчетные формы и т.п.)
        SystemStore,
        UserStore
    }

    /// <summary>
    /// Пара "хранилище + папка", передаваемая туда, где путь вычисляется позже.
    /// </summary>
    public sealed class VspPathInfo
    {
        public VspPathStoreEnum Store { get; private set; }

        public VspPathEnum Path { get; private set; }

        private VspPathInfo(VspPathStoreEnum store, VspPathEnum path)
        {
            Store = store;
            Path = path;
        }

        public static VspPathInfo Create(VspPathStoreEnum store, VspPathEnum path)
        {
            return new VspPathInfo(store, path);
        }

        public override string ToString()
        {
            return VspGlobal.GetPath(this);
        }
    }
}
