using System;
using System.Collections.Generic;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Клиентский контент
    /// </summary>
    internal class DsClientContent
    {
        #region Атрибуты
        /// <summary>
        /// Идентификатор контента
        /// </summary>
        internal int Id { get; private set; }
        /// <summary>
        /// Сервис
        /// </summary>
        internal DataService Service { get; private set; }
        /// <summary>
        /// Задачи опросного технологического прибора
        /// </summary>
        internal List<DsClientTask> Tasks { get; private set; }
        /// <summary>
        /// Ошибка
        /// </summary>
        internal ErrorEnum Error { get; private set; }
        /// <summary>
        /// Состояние сервисной задачи
        /// </summary>
        internal TaskStateEnum State { get; set; }
        /// <summary>
        /// Отправитель запроса
        /// </summary>
        internal VspMessageEndPoint Sender { get; set; }
        /// <summary>
        /// Допустим обратный вызов
        /// </summary>
        internal bool AllowCallback { get; set; }
        /// <summary>
        /// Сервисные задачи
        /// </summary>
        internal List<IServiceTask> ServiceTasks { get; private set; }
        /// <summary>
        /// Событие завершения(true)
        /// </summary>
        internal ManualResetEventSlim CompleteEvent { get; private set; }
        /// <summary>
        /// Запрос конетнта
        /// </summary>
        internal VspContentRequest ContentRequest { get; private set; }
        /// <summary>
        /// Ответ контента
        /// </summary>
        internal VspContentResponse ContentResponse { get; set; }
        /// <summary>
        /// Recursive locking is allowed, so code already holding this lock can take it again, for
        /// example while completing the content.
        /// </summary>
        internal readonly VspLockerSlim Locker = new VspLockerSlim(nameof(DsClientContent), System.Threading.LockRecursionPolicy.SupportsRecursion);
        #endregion
        #region Конструктор
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="service">собственник</param>
        /// <param name="id">Id контента</param>
        /// <param name="contentRequest">контент запроса</param>
        internal DsClientContent(DataService service, int id, VspContentRequest contentRequest)
        {
            this.Service = service;
            this.Id = id;
            this.ContentRequest = contentRequest;
            this.State = TaskStateEnum.inQueue;
            this.Error = ErrorEnum.UnknownError;
            this.CompleteEvent = new ManualResetEventSlim(false);
            this.Tasks = new List<DsClientTask>();
            this.ServiceTasks = new List<IServiceTask>();
        }
        #endregion
        #region Методы
        // завершить задачу
        internal void Complete(ErrorEnum error)
        {
            // Completing stops every service task and empties the list, so a second call stops
            // nothing twice.
            this.State = TaskStateEnum.Done;
            this.Error = error;
            if (this.ServiceTasks.Count > 0)
            {
                // Stop is called on each task while the list is enumerated; a task must not remove
                // itself from this list during Stop.
                foreach (var it in this.ServiceTasks) it.Stop();
                this.ServiceTasks.Clear();
            }
        }
        #endregion
    }

    /// <summary>
    /// Параметры службы данных
    /// </summary>
    internal class DataServiceSettings
    {
        internal int MaxClientContents { get; set; }
        internal int MaxPollDataEquipTasks { get; set; }
        internal TimeSpan TimeoutServerBuzy { get; set; }
        // конструктор
        internal DataServiceSettings()
        {
            // Defaults are 1000 client contents, 200 concurrent poll-data tasks, and a 10-minute
            // busy timeout.
            MaxClientContents = 1000;
            MaxPollDataEquipTasks = 200;
            TimeoutServerBuzy = new TimeSpan(0, 10, 0);
        }
    }

}
