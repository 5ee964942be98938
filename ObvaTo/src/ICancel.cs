using System.Threading;

namespace ObvaTo
{
    /// <summary>
    /// Признак отмены длительной работы (поток, задача).
    /// </summary>
    public interface ICancel
    {
        bool Cancel { get; }

        CancellationToken CancellationToken { get; }
    }
}
