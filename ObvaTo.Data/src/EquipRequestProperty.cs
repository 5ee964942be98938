namespace ObvaTo.Data
{
    /// <summary>
    /// Биты свойств параметра (ParamDef.Property).
    /// </summary>
    public static class EquipRequestProperty
    {
        /// <summary>
        /// Запрос параметра не объединяется с другими в один пакет.
        /// </summary>
        public const int NotMerge = 8;
    }
}
