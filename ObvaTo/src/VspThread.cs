/*
 * Runs a Work handler on its own background thread and raises ProgressChanged and Complete through
 * an AsyncOperation created in Run, so both arrive in the synchronization context that was current
 * when Run was called. Run sets up the per-run state under the sync lock: IsWork, tokenSource,
 * asyncOperation and thread. RequestCancel reads that state under the same lock, and ThreadProc
 * clears it after Work returns. Cancellation sets CancellationPending and cancelEvent, which the
 * instance Sleep waits on, and can also cancel the linked token source. SendEventSafe is a static
 * helper that raises any event subscriber by subscriber and marshals calls to controls that need
 * Invoke.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace ObvaTo
{
    /// <summary>
    /// Фоновый поток: Run запускает обработчик Work в отдельном потоке, ProgressChanged и
    /// Complete приходят в контекст синхронизации того, кто вызвал Run (в окне - в поток окна).
    /// Отмена выставляет признак e.Cancel и (по желанию) отменяет e.CancellationToken.
    /// </summary>
    public class VspThread : Component, ISetProgress
    {
        #region Делегаты и события

        public delegate void VspThreadWorkHandler(object sender, VspThreadWorkEventArgs e);

        public delegate void VspThreadCompleteHandler(object sender, VspThreadCompleteEventArgs e);

        public delegate void VspThreadProgressChangedHandler(object sender, VspThreadProgressChangedEventArgs e);

        public event VspThreadWorkHandler Work;

        public event VspThreadCompleteHandler Complete;

        public event VspThreadProgressChangedHandler ProgressChanged;

        #endregion Делегаты и события

        #region Свойства

        public string ThreadName { get; set; }

        public ThreadPriority Priority { get; set; } = ThreadPriority.Normal;

        /// <summary>
        /// Поток запущен и еще не завершился.
        /// </summary>
        public bool IsWork { get; private set; }

        /// <summary>
        /// Запрошена отмена текущего запуска.
        /// </summary>
        public bool CancellationPending { get; private set; }

        /// <summary>
        /// Outside a run, tokenSource is null, so this returns CancellationToken.None.
        /// </summary>
        internal CancellationToken CancellationToken => tokenSource?.Token ?? CancellationToken.None;

        #endregion Свойства

        #region Конструкторы

        public VspThread()
        {
        }

        public VspThread(IContainer container)
        {
            container?.Add(this);
        }

        #endregion Конструкторы

        #region Запуск и отмена

        /// <summary>
        /// false, если поток уже работает.
        /// </summary>
        public bool Run(object argument = null, CancellationToken token = default)
        {
            // IsWork is checked and set under the lock, so when Run is called concurrently only
            // one call starts a thread.
            lock (sync)
            {
                if (IsWork)
                {
                    return false;
                }

                IsWork = true;
                CancellationPending = false;
                // Clears a cancel signal left from the previous run; otherwise the instance Sleep
                // would return at once.
                cancelEvent.Reset();
                // The linked source is cancelled either by the caller's token or by RequestCancel.
                // With the default token, only RequestCancel can cancel it.
                tokenSource = CancellationTokenSource.CreateLinkedTokenSource(token);
                // Captures SynchronizationContext.Current; progress and completion callbacks are
                // posted to it.
                asyncOperation = AsyncOperationManager.CreateOperation(null);
                // A background thread does not keep the process alive after the foreground threads
                // end.
                thread = new Thread(() => ThreadProc(argument))
                {
                    IsBackground = true,
                    Name = ThreadName,
                    Priority = Priority
                };
                thread.Start();
                return true;
            }
        }

        /// <summary>
        /// Запрос отмены без ожидания: e.Cancel и e.CancellationToken.
        /// </summary>
        public void CancelAsync()
        {
            RequestCancel(true);
        }

        /// <summary>
        /// Запрос отмены и ожидание завершения потока.
        /// </summary>
        public void Cancel()
        {
            RequestCancel(true);
            WaitEnd(Timeout.Infinite);
        }

        /// <summary>
        /// Запрос отмены и ожидание завершения не дольше millisecondsTimeout; throwByTokenSource
        /// отменяет и e.CancellationToken, иначе выставляется только e.Cancel.
        /// </summary>
        public void Cancel(int millisecondsTimeout, bool throwByTokenSource)
        {
            RequestCancel(throwByTokenSource);
            WaitEnd(millisecondsTimeout);
        }

        /// <summary>
        /// Прерывание без ожидания: выставляет e.Cancel, при throwByTokenSource отменяет
        /// e.CancellationToken, чтобы ожидания в обработчике прервались исключением.
        /// </summary>
        public void Abort(bool throwByTokenSource = true)
        {
            RequestCancel(throwByTokenSource);
        }

        private void RequestCancel(bool throwByTokenSource)
        {
            lock (sync)
            {
                // When no run is active, tokenSource is null, so the request is ignored rather
                // than touching it.
                if (!IsWork)
                {
                    return;
                }

                CancellationPending = true;
                // Wakes a Work handler that is waiting in the instance Sleep.
                cancelEvent.Set();
                if (throwByTokenSource)
                {
                    tokenSource.Cancel();
                }
            }
        }

        private void WaitEnd(int millisecondsTimeout)
        {
            // The field is copied to a local because ThreadProc sets it to null when the run ends.
            var current = thread;
            // Joining the current thread would never return, for example when Cancel is called
            // from inside Work.
            if (current != null && current != Thread.CurrentThread)
            {
                // The Join result is ignored, so Cancel with a timeout can return while Work is
                // still running.
                current.Join(millisecondsTimeout);
            }
        }

        #endregion Запуск и отмена

        #region Прогресс

        public void SetProgress()
        {
            SetProgress(null, null);
        }

        public void SetProgress(int percent)
        {
            SetProgress(percent, null);
        }

        public void SetProgress(object userState)
        {
            SetProgress(null, userState);
        }

        public void SetProgress(int? percent, object userState)
        {
            var operation = asyncOperation;
            // Progress reported outside a run, or with no subscribers, is dropped.
            if (operation == null || ProgressChanged == null)
            {
                return;
            }

            var args = new VspThreadProgressChangedEventArgs(percent, userState);
            // Post does not wait for the handler. The handler is looked up again when the callback
            // runs, because it may have been removed by then.
            operation.Post(state => ProgressChanged?.Invoke(this, (VspThreadProgressChangedEventArgs)state), args);
        }

        #endregion Прогресс

        #region Ожидание

        /// <summary>
        /// Пауза, которая прерывается запросом отмены этого потока (без исключения).
        /// </summary>
        public void Sleep(int millisecondsTimeout)
        {
            // Returns early, without an exception, once cancellation is requested; the caller
            // should then check CancellationPending.
            cancelEvent.Wait(millisecondsTimeout);
        }

        /// <summary>
        /// Пауза с токеном; при отмене токена бросает OperationCanceledException.
        /// </summary>
        public static void Sleep(int millisecondsTimeout, CancellationToken cancellationToken = default)
        {
            if (cancellationToken.CanBeCanceled)
            {
                // For example, with a timeout of 1000 ms and a cancel at 200 ms, the wait ends at
                // about 200 ms and the next line throws.
                cancellationToken.WaitHandle.WaitOne(millisecondsTimeout);
                cancellationToken.ThrowIfCancellationRequested();
            }
            else
            {
                Thread.Sleep(millisecondsTimeout);
            }
        }

        #endregion Ожидание

        #region События других объектов

        /// <summary>
        /// Вызывает каждого подписчика; подписчику-элементу окна, ждущему вызова в своем потоке,
        /// событие передается через Invoke, а уже закрытый элемент пропускается.
        /// </summary>
        public static void SendEventSafe(Delegate handler, object sender, EventArgs e)
        {
            if (handler == null)
            {
                return;
            }

            // Each subscriber is handled on its own, so a closed control does not block delivery
            // to the rest.
            foreach (var item in handler.GetInvocationList())
            {
                if (item.Target is ISynchronizeInvoke invoker && IsInvokeRequired(invoker))
                {
                    try
                    {
                        // Invoke blocks until the control's thread has run the handler.
                        invoker.Invoke(item, new[] { sender, e });
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                    catch (InvalidOperationException)
                    {
                        // The control's handle is already destroyed.
                    }
                }
                else
                {
                    // Runs on the calling thread; an exception from this handler propagates and
                    // skips the remaining subscribers.
                    item.DynamicInvoke(sender, e);
                }
            }
        }

        public static bool IsInvokeRequired(ISynchronizeInvoke invoker)
        {
            try
            {
                return invoker.InvokeRequired;
            }
            catch (ObjectDisposedException)
            {
                // A disposed invoker is treated as not needing Invoke, so its handler is called
                // directly.
                return false;
            }
        }

        #endregion События других объектов

        #region Поток

        private void ThreadProc(object argument)
        {
            var e = new VspThreadWorkEventArgs(this, argument);
            Exception error = null;
            try
            {
                // An exception from Work is not rethrown; it is passed to Complete as the error.
                Work?.Invoke(this, e);
            }
            catch (Exception ex)
            {
                error = ex;
            }

            AsyncOperation operation;
            VspThreadCompleteEventArgs args;
            lock (sync)
            {
                // The run counts as cancelled if cancellation was requested or if
                // VspCommonHelper.IsCancelException accepts the error.
                args = new VspThreadCompleteEventArgs(argument, e.Result, error,
                    CancellationPending || error != null && VspCommonHelper.IsCancelException(error));
                operation = asyncOperation;
                asyncOperation = null;
                // All run state is cleared before IsWork becomes false, so a following Run starts
                // from a clean state.
                tokenSource.Dispose();
                tokenSource = null;
                thread = null;
                IsWork = false;
            }

            // Posted after the lock is released and IsWork is false, so a Complete handler can
            // call Run again. A Run made before this callback is delivered can start a new run
            // first.
            operation.PostOperationCompleted(state => Complete?.Invoke(this, (VspThreadCompleteEventArgs)state), args);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposal only requests cancellation; it does not wait for the thread to end.
                CancelAsync();
            }
            base.Dispose(disposing);
        }

        #endregion Поток

        #region private

        /// <summary>
        /// Guards IsWork, CancellationPending, tokenSource, asyncOperation and thread across Run,
        /// RequestCancel and ThreadProc.
        /// </summary>
        private readonly object sync = new object();
        private readonly ManualResetEventSlim cancelEvent = new ManualResetEventSlim(false);
        private CancellationTokenSource tokenSource;
        private AsyncOperation asyncOperation;
        private Thread thread;

        #endregion private
    }
}
