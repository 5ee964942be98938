namespace ObvaTo.Api.Services.GroupConnection
{
    /// <summary>
    /// Flags that filter and tune the connection group types offered by the type service. All are
    /// off by default except ValidateAdapter and the two port mask flags.
    /// </summary>
    public class GroupConnectionTypeServiceOptions
    {
        /// <summary>
        /// Поиск будет только в группе
        /// </summary>
        public bool MustBeInSearch { get; set; } = false;
        /// <summary>
        /// Только добавление в группу
        /// </summary>
        public bool MustBeInGroup { get; set; } = false;
        /// <summary>
        /// Только чтение архива в группе
        /// </summary>
        public bool MustBeInArchiveReader { get; set; } = false;
        /// <summary>
        /// Расчет оптимальной скорости
        /// </summary>
        public bool HasAutoSpeed { get; set; } = false;
        /// <summary>
        /// Проверять тип адаптиера
        /// </summary>
        public bool ValidateAdapter { get; set; } = true;
        /// <summary>
        /// Не заменять весь порт на маску (1)\r\nприменяется не только к регистрации каналом, но и к другим запращивающим процессам, таким как: некоторые функциии в скриптах или доп.функционал конфигуратора
        /// </summary>
        public bool AllowUseNotExistPort1 { get; set; } = true;
        /// <summary>
        /// Не заменять весь порт на маску (2)\r\nполе host_name в таблицах исскуственно сбрасывается, система приравнивает его к регистрации каналом
        /// </summary>
        public bool AllowUseNotExistSelectedPort { get; set; } = true;
        /// <summary>
        /// Подбор первого свободного использования адаптера
        /// </summary>
        public bool AllowSelectFirstPort { get; set; } = false;
    }
}
