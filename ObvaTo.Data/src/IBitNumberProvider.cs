namespace ObvaTo.Data
{
    /// <summary>
    /// Значение из номеров битов (наборы событий, флагов), которое форматирует BitNumberFormatter.
    /// </summary>
    public interface IBitNumberProvider
    {
    }
}
