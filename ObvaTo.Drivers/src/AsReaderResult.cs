/*
 * Holds the outcome of one exchange with an adapter: either an error code alone, or the received
 * buffer with its byte count, in which case Error is Ok.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Результат обмена с адаптером: ошибка либо принятые байты
    /// </summary>
    public class AsReaderResult
    {
        public ErrorEnum Error { get; private set; }

        public byte[] Buffer { get; private set; }

        public int ReceivedByteCount { get; private set; }

        public AsReaderResult(ErrorEnum error)
        {
            // On this path Buffer stays null and ReceivedByteCount stays zero.
            Error = error;
        }

        public AsReaderResult(byte[] buffer, int receivedByteCount)
        {
            Error = ErrorEnum.Ok;
            Buffer = buffer;
            ReceivedByteCount = receivedByteCount;
        }
    }
}
