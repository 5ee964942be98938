/*
 * Runs one client's message update request on a background thread with below-normal priority.
 * Start launches the worker, which opens its own database layer and unit of work and passes the
 * request's update data to the service core. The ErrorEnum result is then reported back to the
 * client content under a write lock. Stop aborts the worker.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Задача обновления данных системных сообщений;
    /// </summary>
    internal class UpdateMessageTask : IServiceTask
    {
        internal DsClientContent ClientContent { get; private set; }
        internal DsUpdateMessageRequestContent ClientRequest { get; private set; }

        internal ObvaTo.VspThread Worker { get; private set; }


        public UpdateMessageTask(DsClientContent clientContent)
        {
            ClientContent = clientContent;
            // Assumes the client's request is an update message request; any other content type
            // makes the constructor throw.
            ClientRequest = (DsUpdateMessageRequestContent)ClientContent.ContentRequest;

            Worker = new ObvaTo.VspThread();
            Worker.Work += Worker_Work;
            Worker.Complete += Worker_Complete;
            Worker.Priority = System.Threading.ThreadPriority.BelowNormal;
            Worker.ThreadName = string.Format("UpdateMessageTask");
        }

        public void Start()
        {
            Worker.Run();
        }

        public void Stop()
        {
            Worker.Abort(true);
        }

        private void Worker_Work(object sender, ObvaTo.VspThreadWorkEventArgs e)
        {
            ErrorEnum error = ErrorEnum.CriticalError;
            try
            {
                // A fresh data layer and session are created for each run, and both are disposed
                // when the update finishes or fails.
                using (var dataLayer = new VspDatabase(
                    VspDataHelper.GetConnectionProvider(
                        VspDataHelper.GetConnectionString(ObvaTo.VspGlobal.ServerConfiguration.DataSource, null),
                        DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true),
                    DataLayerTypeEnum.Simple, CachedTableCollection.Default, false))
                using (var session = dataLayer.CreateUnitOfWork(false))
                {
                    Program.ServiceCore.UpdateMessages(session, ClientRequest.UpdateMessageDatas);
                }
                error = ErrorEnum.Ok;
            }
            catch (Exception ex)
            {
                // A failure that happens when cancellation was not requested is logged and
                // reported as CriticalError. When cancellation was requested, the exception is
                // rethrown and no result is set.
                if (!e.Cancel)
                {
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка в UpdateMessageTask", ex, true);
                    error = ErrorEnum.CriticalError;
                }
                else
                    throw;
            }
            e.Result = error;
        }

        private void Worker_Complete(object sender, ObvaTo.VspThreadCompleteEventArgs e)
        {
            // A canceled run, or one that ended without an ErrorEnum result, never calls Complete,
            // so the client receives no result from it. Complete runs under a write lock on the
            // client's Locker.
            if (!e.IsCanceled && e.Result is ErrorEnum && ClientContent != null)
            {
                using (LockTicket.Create(ClientContent.Locker, LockTypeEnum.Write))
                {
                    ClientContent.Complete((ErrorEnum)e.Result);
                }
            }
        }
    }
}
