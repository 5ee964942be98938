using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Результат выполнения транспортного запроса
    /// </summary>
    public interface ITransportResult
    {
        /// <summary>
        /// Error is read and written through the interface.
        /// </summary>
        ErrorEnum Error { get; set; }
    }
}
