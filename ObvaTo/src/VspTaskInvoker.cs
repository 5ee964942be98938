using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo
{
    /// <summary>
    /// Объект синхронной очереди задач, которые выполняются последовательно, в созданном потоке.
    /// </summary>
    public class VspTaskInvoker : IDisposable
    {
        #region fields

        private bool isDisposed;

        #endregion

        #region properties

        /// <summary>
        /// Очередь задач
        /// </summary>
        public LockObject<VspTaskInvokerBag> TaskBag { get; private set; }

        #endregion

        #region events

        /// <summary>
        /// Событие, вызываемое при завершении каждой задачи, выполняющей функции  вызванной для данного объекта.
        /// </summary>
        public event EventHandler<VspTaskInvokerCompleteTaskEventArgs> CompleteTask;

        #endregion

        #region allocate

        /// <summary>
        /// Создает новый экземпляр класса VspTaskInvoker.
        /// </summary>
        public VspTaskInvoker()
        {
            // The label and the bag are passed by readonly reference through in, so they are
            // stored in locals first.
            var TaskBagIdentifier = "VspTaskInvoker";
            var taskBag = new VspTaskInvokerBag();
            TaskBag = new LockObject<VspTaskInvokerBag>(in TaskBagIdentifier, in taskBag);
        }

        /// <summary>
        /// Выполняет определяемые приложением задачи, связанные с удалением и освобождением неуправляемых ресурсов, если таковые имеются.
        /// </summary>
        public void Dispose()
        {
            #region dispose

            if (isDisposed)
            {
                return;
            }
            isDisposed = true;
            // The flag is set before the queue is cleared, so Add stops accepting tasks and the
            // worker loop exits after the current task.
            Clear();

            #endregion
        }

        #endregion

        #region functions

        /// <summary>
        /// Сбросить все задачи
        /// </summary>
        public void Clear()
        {
            #region clear

            using var ticket = TaskBag.Write();
            Clear(ticket);

            #endregion
        }

        /// <summary>
        /// Сбросить все задачи
        /// </summary>
        /// <param name="ticket">Заглушка</param>
        public void Clear(LockTicket<VspTaskInvokerBag> ticket)
        {
            #region clear

            // Callers must already hold the write ticket. A running worker resets IsRun itself when
            // it finds the queue empty; after Dispose the flag is reset here.
            ticket.Object.Tasks.Clear();
            if (isDisposed)
            {
                ticket.Object.IsRun = false;
            }

            #endregion
        }

        /// <summary>
        /// Добавить задачу
        /// </summary>
        /// <param name="task">Задача для добавления</param>
        /// <returns>true - задача была добавлена, false - не добавлена</returns>
        /// <exception cref="System.ArgumentNullException">Любой аргумент null</exception>
        public bool Add(VspTask task)
        {
            #region check

            if (task is null)
            {
                throw new ArgumentNullException(nameof(task));
            }
            if (isDisposed)
            {
                return false;
            }

            #endregion

            #region add

            using var ticket = TaskBag.Write();
            ticket.Object.Tasks.Add(task);
            // Checking and setting IsRun under the same write lock ensures that only one worker is
            // started per run; later Adds only append to the queue.
            if (!ticket.Object.IsRun)
            {
                Action handler = Invoke;
                // The worker is started before IsRun is set, but it blocks on the write lock until
                // this method releases it.
                System.Threading.Tasks.Task.Run(() => handler());
                ticket.Object.IsRun = true;
            }

            return true;

            #endregion
        }

        /// <summary>
        /// Выполнить задачу
        /// </summary>
        void Invoke() 
        {
            VspTask task;
            bool stopped = false;

            #region invoke

            try
            {

                // Tasks are processed first in, first out. Each task stays in the list while it
                // runs and is removed only after the completion event, so the queue is never empty
                // while work is in progress.
                while(!isDisposed)
                {
                    using (var ticket = TaskBag.Write())
                    {
                        // The lock is held only while taking the task, so the task body runs
                        // unlocked and Add can queue more work in the meantime.
                        task = ticket.Object.Tasks.FirstOrDefault();
                        if (task != null)
                        {
                            task.State = TaskStateEnum.Running;
                        }
                        else
                        {
                            // The empty queue is seen and IsRun is reset under the same lock Add uses.
                            ticket.Object.IsRun = false;
                            stopped = true;
                            break;
                        }
                    }
                    if (task != null)
                    {
                        try
                        {
                            // Invocation through reflection wraps exceptions from the target in
                            // TargetInvocationException; the inner exception is unwrapped below so
                            // Error holds the real cause.
                            task.Result = task.Delegate.Method.Invoke(task.Delegate.Target, task.Arguments);
                        }
                        catch (Exception ex)
                        {
                            if (ex is System.Reflection.TargetInvocationException
                                && ex.InnerException != null)
                            {
                                task.Error = ex.InnerException;
                            }
                            else
                            {
                                task.Error = ex;
                            }
                        }
                        finally
                        {
                            // After Dispose, neither the completion event nor the removal happens,
                            // and the task keeps its Running state.
                            if (!isDisposed)
                            {
                                if (CompleteTask != null)
                                {
                                    // The event is raised before the task is marked Complete and
                                    // removed, so handlers still see the task in the queue in the
                                    // Running state.
                                    VspThread.SendEventSafe(CompleteTask, this, new VspTaskInvokerCompleteTaskEventArgs(task));
                                }

                                using (var ticket = TaskBag.Write())
                                {
                                    task.State = TaskStateEnum.Complete;
                                    ticket.Object.Tasks.Remove(task);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                // This resets IsRun if the loop ends by an exception, so a later Add can
                // start a new worker. When the loop found the queue empty it has already reset the
                // flag. After Dispose this is skipped because Clear has already reset the flag.
                if (!isDisposed && !stopped)
                {
                    using (var ticket = TaskBag.Write())
                    {
                        ticket.Object.IsRun = false;
                    }
                }
            }

            #endregion
        }

        #endregion
    }

    /// <summary>
    /// Класс задачи
    /// </summary>
    public class VspTask
    {
        #region properties

        /// <summary>
        /// Делегат метода, который необходимо выполнить.
        /// </summary>
        public Delegate Delegate { get; private set; }

        /// <summary>
        /// Передаваемые методу аргументы
        /// </summary>
        public Object[] Arguments { get; private set; }

        /// <summary>
        /// Состояние задачи
        /// </summary>
        public TaskStateEnum State { get; internal set; }

        /// <summary>
        /// Результат задачи
        /// </summary>
        public Object Result { get; internal set; }

        /// <summary>
        /// Ошибка задачи
        /// </summary>
        public Exception Error { get; internal set; }

        /// <summary>
        /// Пользовательский контекст
        /// </summary>
        public Object UserState { get; set; }

        #endregion

        #region allocate

        /// <summary>
        /// Кненструктор
        /// </summary>
        /// <param name="del">Делегат метода</param>
        /// <param name="arguments">Аргументы</param>
        public VspTask(Delegate del, params Object[] arguments)
        {
            // No argument is checked here; a null delegate only fails later inside the worker,
            // when it tries to read Method.
            Delegate = del;
            Arguments = arguments;
            State = TaskStateEnum.Init;
        }

        #endregion
    }

    /// <summary>
    /// Корзина
    /// </summary>
    public class VspTaskInvokerBag
    {
        #region properties

        /// <summary>
        /// Очередь задач
        /// </summary>
        public List<VspTask> Tasks { get; private set; }

        /// <summary>
        /// Признак выполнения текущей задачи
        /// </summary>
        public bool IsRun { get; internal set; }

        #endregion

        #region allocate

        /// <summary>
        /// Создает новый экземпляр класса VspTaskInvokerBag.
        /// </summary>
        public VspTaskInvokerBag()
        {
            // Items in this list are read and changed only through a LockObject ticket owned by
            // VspTaskInvoker.
            Tasks = new List<VspTask>();
        }

        #endregion
    }

    /// <summary>
    /// Аргумент события задачи CompleteTask
    /// </summary>
    public class VspTaskInvokerCompleteTaskEventArgs : EventArgs
    {
        #region properties

        /// <summary>
        /// Задача
        /// </summary>
        public VspTask Task { get; private set; }

        #endregion

        #region allocate

        /// <summary>
        /// Создает новый экземпляр класса VspTaskInvokerCompleteTaskEventArgs.
        /// </summary>
        /// <param name="task">Задача</param>
        public VspTaskInvokerCompleteTaskEventArgs(VspTask task)
        {
            Task = task;
        }

        #endregion
    }
}
