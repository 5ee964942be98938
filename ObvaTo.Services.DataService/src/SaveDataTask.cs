/*
 * Saves one client's received data on a below-normal-priority background thread. It first saves
 * the device settings and stops there if they fail. It then saves either the archive table,
 * optionally followed by the present-view build, or the current data table, depending on the poll
 * type and which table the request holds. The resulting error code completes the client content
 * under its write lock. `Stop` aborts the worker.
 */
using System;
using System.IO;
using System.Threading;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Задача сохранения полученных значений Данных
    /// </summary>
    internal class SaveDataTask : IServiceTask
    {
        /// <summary>
        /// Клиентский контент
        /// </summary>
        internal DsClientContent ClientContent { get; private set; }
        /// <summary>
        /// Запрос к Сервису Данных
        /// </summary>
        internal DsSaveDataRequestContent ClientRequest { get; private set; }
        /// <summary>
        /// Фоновая задача
        /// </summary>
        internal VspThread Worker { get; private set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="clientContent">клиентский контент</param>
        public SaveDataTask(DsClientContent clientContent)
        {
            // The content's request must be a save-data request, because the cast throws
            // otherwise.
            this.ClientContent = clientContent; this.ClientRequest = (DsSaveDataRequestContent)ClientContent.ContentRequest;
            this.Worker = new VspThread();
            this.Worker.Priority = ThreadPriority.BelowNormal;
            this.Worker.Work += Worker_Work;
            this.Worker.Complete += Worker_Complete;
            // The thread name identifies the device and whichever table is set, with the archive
            // table checked first.
            if (ClientRequest.Table != null) Worker.ThreadName = string.Format("Save Data: EquipId={0}, TablePostfix={1}", ClientRequest.Equip.Id, ClientRequest.Table.TableInfoBag.TableInfo.Postfix);
            else if (ClientRequest.DataTable != null) Worker.ThreadName = string.Format("Save Data: EquipId={0}, TableName={1}", ClientRequest.Equip.Id, ClientRequest.DataTable.TableName);
            else Worker.ThreadName = string.Format("Save Data: EquipId={0}, UnknownTable", ClientRequest.Equip.Id);
        }

        // запуск
        public void Start()
        {
            Worker.Run();
        }

        // отмена
        public void Stop()
        {
            Worker.Abort(true);
        }

        // задача
        private void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Stays `UnknownError` if an exception occurs after cancellation, because the catch
            // then leaves it unchanged.
            ErrorEnum globalError = ErrorEnum.UnknownError;
            try
            {
                // `SchemaOnly` lets the save calls create missing schema, and the `using`
                // declaration disposes the database when the method ends.
                using var globalDb = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaOnly), DataLayerTypeEnum.Concurrent, CachedTableCollection.Default);
                // Settings are saved first, with device auto-creation enabled, and the data save
                // is attempted only when this returns `Ok`.
                globalError = FileParserTask.SaveEquipSettings(globalDb, ClientRequest.Equip, autoCreateEquips: true, ClientRequest.GroupConnection, ClientRequest.UserId);
                if (globalError == ErrorEnum.Ok)
                {
                    DateTime? makePresentLookTimeStart = null;
                    // Archive data wins when the poll type has any archive and a table is given.
                    // The current branch runs only if that fails, so both are never saved in one
                    // run.
                    if (PollDataCommonHelper.HasAnyArchive(ClientRequest.PollDataType) && ClientRequest.Table != null)
                    {
                        globalError = FileParserTask.SaveEquipArchive(globalDb, ClientRequest.Equip, ClientRequest.Table, allowUpdateTableStatistic: !ClientRequest.DontMakeStatistic, pollDataSource: ClientRequest.PollDataSource, out makePresentLookTimeStart);
                        if (globalError == ErrorEnum.Ok && !ClientRequest.DontMakePresent)
                        {
                            // The look-back start for the present build is merged from the archive
                            // save's output and the request's own start.
                            makePresentLookTimeStart = VspCommonHelper.MinFromExists(makePresentLookTimeStart, ClientRequest.MakePresentLookTimeStart);
                            FileParserTask.MakeEquipPresent(globalDb, ClientRequest.Equip, ClientRequest.Table, allowUpdateTableStatistic: !ClientRequest.DontMakeStatistic, makePresentLookTimeStart);
                        }
                    }
                    else if (PollDataCommonHelper.HasAnyCurrent(ClientRequest.PollDataType) && ClientRequest.DataTable != null)
                    {
                        globalError = FileParserTask.SaveEquipCurrent(globalDb, ClientRequest.Equip, ClientRequest.DataTable, allowUpdateTableStatistic: !ClientRequest.DontMakeStatistic, pollDataSource: ClientRequest.PollDataSource);
                    }
                    else globalError = ErrorEnum.ServerInternalError;
                }
            }
            catch (Exception exc)
            {
                // Cancellation exceptions are rethrown so the worker ends as cancelled. Other
                // errors are logged and mapped to `dataPackageSaveError` unless cancellation was
                // already requested.
                if (VspCommonHelper.IsCancelException(exc, e)) throw;
                if (!e.Cancel) { Program.Log.Write(VspLogMessageType.Error, "Ошибка в Save Data", exc, true); globalError = ErrorEnum.dataPackageSaveError; }
            }
            // The error code is passed to `Worker_Complete` through the event result.
            e.Result = globalError;
        }
        private void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            // Cancelled runs, or results that are not an error code, leave the client content
            // untouched.
            if (!e.IsCanceled && e.Result is ErrorEnum && ClientContent != null)
            {
                // The content is completed under its write lock, which sets its state to `Done`
                // and records the error.
                using (LockTicket ticket = LockTicket.Create(in ClientContent.Locker, LockTypeEnum.Write))
                    ClientContent.Complete((ErrorEnum)e.Result);
            }
        }
    }
}
