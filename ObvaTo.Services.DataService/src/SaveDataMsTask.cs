using System;
using System.Threading;
using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Выполняет сохранение результатов измерений - миллисекундной архивной таблицы.
    /// </summary>
    internal class SaveDataMsTask : IServiceTask
    {
        /// <summary>
        /// Контент для получения данных запроса, отправки ответа клиенту.
        /// </summary>
        internal DsClientContent ClientContent { get; private set; }
        /// <summary>
        /// Контент запроса Клиента.
        /// </summary>
        internal DsSaveDataMsRequestContent ClientRequest { get; private set; }
        /// <summary>
        /// Поток в котором выполняется задача.
        /// </summary>
        internal VspThread Worker { get; private set; }

        /// <summary>
        /// Создает новый объект задачи.
        /// </summary>
        /// <param name="clientContent">Контент запроса Клиента с данными.</param>
        public SaveDataMsTask(DsClientContent clientContent)
        {
            ClientContent = clientContent;
            // The direct cast throws InvalidCastException if the request content is of another
            // type, so the task is never built for a wrong request.
            ClientRequest = (DsSaveDataMsRequestContent)ClientContent.ContentRequest;
            Worker = new VspThread();
            // BelowNormal keeps long database writes from slowing the server's other threads.
            Worker.Priority = ThreadPriority.BelowNormal;
            Worker.Work += Worker_Work;
            Worker.Complete += Worker_Complete;
            // DataTable may be null here; the thread name then omits the table name, and
            // Worker_Work later reports ArgumentNull instead of saving.
            if (ClientRequest.DataTable != null)
            {
                Worker.ThreadName = string.Format(@"Save Data: MeasureSchemeId={0}, TableName={1}",
                    ClientRequest.MeasureScheme.Id, ClientRequest.DataTable.TableName);
            }
            else
            {
                Worker.ThreadName = string.Format(@"Save Data: MeasureSchemeId={0}, UnknownTable",
                    ClientRequest.MeasureScheme.Id);
            }
        }

        /// <summary>
        /// Запускает выполнение задачи в отдельном потоке.
        /// </summary>
        public void Start()
        {
            Worker.Run();
        }

        /// <summary>
        /// Останавливает выполнение задачи.
        /// </summary>
        public void Stop()
        {
            Worker.Abort(true);
        }


        /// <summary>
        /// Основной метод, в котором выполняется задача.
        /// </summary>
        /// <param name="sender">Ссылка на объект, который инициировал событие.</param>
        /// <param name="e">Параметры вызова события.</param>
        private void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            ErrorEnum result = ErrorEnum.UnknownError;
            try
            {
                var xpoDb = new VspDatabase(VspDataHelper.GetConnectionProvider(
                    VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource)));
                try
                {
                    if (ClientRequest.DataTable != null)
                        result = PollDataHelper.SaveArchiveMs(xpoDb, ClientRequest.MeasureScheme, ClientRequest.DataTable, PollDataCommonHelper.GetArchiveType(ClientRequest.PollDataType)); // Сохранение данных в БД
                    else
                        result = ErrorEnum.ArgumentNull;
                }
                finally
                {
                    // The database object is disposed even when saving throws, before the outer
                    // catch decides whether to log.
                    xpoDb?.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Если ThreadAbortException или если пришла команда отмены в очереди задач.
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;

                // When a cancellation is pending, the exception is neither logged nor turned into
                // a failure code, and the result stays UnknownError.
                if (!e.Cancel)
                {
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка в Save Data Ms", ex, true);
                    result = ErrorEnum.SaveResultsMsFailure;
                }
            }
            // The result is set only when no cancellation exception was rethrown; Worker_Complete
            // checks that it is an ErrorEnum before replying.
            e.Result = result;
        }

        /// <summary>
        /// Возникает перед завершением основного метода задачи.
        /// </summary>
        /// <param name="sender">Ссылка на объект, который инициировал событие.</param>
        /// <param name="e">Параметры вызова события.</param>
        private void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // Не отвечаем клиенту, если получили команду отмены выполнения задачи.
            if (!e.IsCanceled && e.Result is ErrorEnum && ClientContent != null)
            {
                // The client content is locked for read and write so the reply does not overlap
                // other access to it.
                using (LockTicket.Create(ClientContent.Locker, LockTypeEnum.Write))
                    ClientContent.Complete((ErrorEnum)e.Result);
            }
        }
    }
}
