namespace ObvaTo
{
    /// <summary>
    /// Тип запущенного приложения
    /// </summary>
    public enum VspApplicationEnum
    {
        Client,
        Server,
        Service,
        WindowsService,
        AppService,
        DataService,
        TransportService,
        WebService,
        OpcService,
        OpcServiceProxy,
        ExtensionService,
        ObvaToService,
        UpdateService,
        Updater,
        Setup,
        ReportViewer,
        MailClient,
        Drivers,
        Mobile,
        VSPTSAdmin,
        VSP_Standalone,
        VspRnm,
        GallezaServerStartFindEquipTask
    }
}
