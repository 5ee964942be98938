using System;
using System.Threading;

namespace ObvaTo
{
    /// <summary>
    /// Аргумент события Work фонового потока.
    /// </summary>
    public class VspThreadWorkEventArgs : EventArgs, ICancel
    {
        /// <summary>
        /// Поток, выполняющий работу (null, если работа вызвана напрямую).
        /// </summary>
        public VspThread Thread { get; private set; }

        public object Argument { get; private set; }

        /// <summary>
        /// Результат работы, передается в Complete.
        /// </summary>
        public object Result { get; set; }

        /// <summary>
        /// Запрошена отмена.
        /// </summary>
        public bool Cancel => Thread != null && Thread.CancellationPending;

        public CancellationToken CancellationToken { get; private set; }

        public VspThreadWorkEventArgs(VspThread thread)
            : this(thread, null)
        {
        }

        public VspThreadWorkEventArgs(VspThread thread, object argument)
        {
            Thread = thread;
            Argument = argument;
            CancellationToken = thread?.CancellationToken ?? CancellationToken.None;
        }
    }

    /// <summary>
    /// Аргумент события Complete фонового потока.
    /// </summary>
    public class VspThreadCompleteEventArgs : EventArgs
    {
        public object Argument { get; private set; }

        public object Result { get; private set; }

        /// <summary>
        /// Исключение, которым завершилась работа (null - без ошибки).
        /// </summary>
        public Exception Error { get; private set; }

        /// <summary>
        /// Работа завершилась по запросу отмены.
        /// </summary>
        public bool IsCanceled { get; private set; }

        public VspThreadCompleteEventArgs(object argument, object result, Exception error, bool isCanceled)
        {
            Argument = argument;
            Result = result;
            Error = error;
            IsCanceled = isCanceled;
        }
    }
}
