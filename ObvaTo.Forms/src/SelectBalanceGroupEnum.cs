namespace ObvaTo.Forms
{
    /// <summary>
    /// Тип выбираемой группы
    /// </summary>
    public enum SelectBalanceGroupEnum
    {
        /// <summary>
        /// No group type chosen.
        /// </summary>
        None,

        /// <summary>
        /// Группа балансов
        /// </summary>
        BalanceGroup,

        /// <summary>
        /// Подгруппа балансов
        /// </summary>
        BalanceSubGroup,

        /// <summary>
        /// Подгруппа балансов с вложенными балансами
        /// </summary>
        BalanceSubGroups
    };
}
