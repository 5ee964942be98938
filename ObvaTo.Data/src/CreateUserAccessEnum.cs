namespace ObvaTo.Data
{
    /// <summary>
    /// Тип права доступа использующего объект назначения пользователя
    /// </summary>
    public enum CreateUserAccessEnum
    {
        /// <summary>
        /// Unknown is zero, so an unset field reads as Unknown rather than as the default.
        /// </summary>
        Unknown = 0,
        NoLimit = 1,    // unlimited access
        DoLimit = 2,    // restricted access
        /// <summary>
        /// Default is an alias, so it has the same value as NoLimit.
        /// </summary>
        Default = NoLimit,
        // Members used by other parts
        Limited = 3,
    }
}
