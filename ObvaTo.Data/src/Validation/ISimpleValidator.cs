namespace ObvaTo.Data.Validation
{
    /// <summary>
    /// Предоставляет возможность простой валидации объекта
    /// </summary>
    public interface ISimpleValidator
    {
        /// <summary>
        /// Returns false when validation fails, with the reason put in error.
        /// </summary>
        public bool Validate(out string error);
    }
}
