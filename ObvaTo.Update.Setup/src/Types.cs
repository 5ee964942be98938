namespace ObvaTo.Update.Setup;

/// <summary>
/// Причина перезагрузки.
/// </summary>
public enum RebootReasonEnum
{
    /// <summary>
    /// Установка необходимых файлов компонентов.
    /// </summary>
    InstallComponent,

    /// <summary>
    /// В процессе установки было обнаружено отсутствие SQL Server.
    /// </summary>
    InstallServerDb,
}

/// <summary>
/// Состояние обработчика при выполнении фоновой работы.
/// </summary>
public enum WorkerStateStage
{
    /// <summary>
    /// Состояние зависит от установленных параметров.
    /// </summary>
    None,

    /// <summary>
    /// Начальные действия.
    /// </summary>
    Init,

    /// <summary>
    /// Установка компонентов.
    /// </summary>
    ComponentInstall,

    /// <summary>
    /// Установка.
    /// </summary>
    Install,

    /// <summary>
    /// Проверка подключения к SQL Server.
    /// </summary>
    CheckConnection,

    /// <summary>
    /// Проверка подключения к базе данных.
    /// </summary>
    CheckBaseConnection,

    /// <summary>
    /// Установка SQL Server.
    /// </summary>
    InstallServerDb,

    /// <summary>
    /// Восстановление БД из резервного файла.
    /// </summary>
    RestoreBase,
}

/// <summary>
/// Type of installer.
/// </summary>
public enum InstallerType
{
    /// <summary>
    /// There is server setup files.
    /// </summary>
    WithSqlserver = 0,

    /// <summary>
    /// No server setup files.
    /// </summary>
    NoSqlserver = 1
}
