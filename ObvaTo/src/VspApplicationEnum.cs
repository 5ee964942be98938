namespace ObvaTo
{
    /// <summary>
    /// Тип запущенного приложения
    /// </summary>
    public enum VspApplicationEnum
    {
        Client,
        Server,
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
        GallezaServerStartFindEquipTask,
        // Another name of Server: the web and application services set Server, ServiceHelper asks for Service.
        Service = Server
    }
}
