/*
 * Runs a background worker that, about once a second, matches the enabled Vega-type LoRa server
 * rows for this system node against a dictionary of per-server IOTVegaTask objects. It creates a
 * task for each new row, rebuilds a task whose database row version changed, closes tasks whose
 * rows are gone, and calls Work on every remaining task to advance its connection state. The
 * dictionary is shared between the worker loop, Stop and Send, and each of them reaches it only
 * under Locker. Start launches the loop, and Stop aborts the worker before closing and clearing
 * the tasks. A debug watchdog entry is written on the first pass and then roughly once a minute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObvaTo.Data;

namespace ObvaTo.Services.DataService
{
    public class IOTVegaServiceTask
    {
        /// <summary>
        /// Only wires the worker's events; nothing runs until Start is called.
        /// </summary>
        internal IOTVegaServiceTask()
        {
            Worker = new VspThread();
            Worker.ThreadName = "IOTVegaService";
            Worker.Priority = ThreadPriority.BelowNormal;
            Worker.Work += Worker_Work;
            Worker.Complete += Worker_Complete;
        }

        VspThread Worker { get; set; }

        /// <summary>
        /// Guards IOTVegaTasks; recursive policy lets a thread already holding the lock take it
        /// again without deadlocking.
        /// </summary>
        public readonly VspLockerSlim Locker = new VspLockerSlim("IOTVegaServiceTask", LockRecursionPolicy.SupportsRecursion);

        /// <summary>
        /// An end without cancellation is treated as an unplanned stop and logged at Error level; a
        /// cancelled end is logged at Debug.
        /// </summary>
        void Worker_Complete(object sender, VspThreadCompleteEventArgs e)
        {
            if (!e.IsCanceled)
                Program.Log.Write(VspLogMessageType.Error, "Внеплановая остановка задачи \"" + Worker.ThreadName + "\".", e.Error, true);
            else
                Program.Log.Write(VspLogMessageType.Debug, "Остановка задачи \"" + Worker.ThreadName + "\".", e.Error, true);
        }

        internal void Start(CancellationToken cancellationToken)
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
                Worker.Run(null, cancellationToken);
        }

        /// <summary>
        /// The worker is aborted first, under the same write lock the loop takes, so a
        /// reconciliation pass cannot interleave and recreate tasks that are being closed.
        /// </summary>
        internal void Stop()
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Write))
            {
                Worker.Abort(true);
                IOTVegaTasks.ForEach(it => it.Value.Close());
                IOTVegaTasks.Clear();
            }
        }

        void Worker_Work(object sender, VspThreadWorkEventArgs e)
        {
            // Null makes the watchdog entry fire on the first pass.
            uint? dbg = null;
            while (!e.Cancel)
            {
                try
                {
                    // Tick difference in milliseconds, so 60000 is one minute between watchdog
                    // entries.
                    if (!dbg.HasValue || VspCommonHelper.GetTickCountDiff(dbg.Value) >= 60000) // 1 min
                    {
                        string message = String.Empty;
                        try
                        {
                            // When the DbSystemNode metadata has no GroupConnections member, the
                            // entry lists the member names; a failure is appended to the text
                            // instead of stopping the loop.
                            if (VspDataHelper.XpoClasses.DbSystemNode.FindMember(nameof(Data.SpDef.DbSystemNode.GroupConnections)) == null)
                            {
                                message += "Members:";
                                foreach (var it in VspDataHelper.XpoClasses.DbSystemNode.Members)
                                    message += "\r\n" + it.Name;
                            }
                        }
                        catch (Exception exc)
                        {
                            message += "Error = " + exc.Message;
                        }
                        dbg = VspCommonHelper.GetTickCount();
                        Program.Log.Write(VspLogMessageType.Debug, "Watch dog service: \"" + Worker.ThreadName + "\".", message);
                    }

                    // A new database connection and unit of work are built on every pass, with
                    // SchemaAlreadyExists so no schema is created here.
                    using (var vdatabase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), DevExpress.Xpo.DB.AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.FullAccess, CachedTableCollection.Default))
                    {
                        using (var work = vdatabase.CreateUnitOfWork())
                        {
                            using (LockTicket.Create(Locker, LockTypeEnum.Write))
                            {
                                // Из БД загружаем список автономных объектов - это LoRaServer.
                                var dblorasrvs = work.Query<Data.SpDef.DbLoRaServer>().Where(it => it.SystemNodeId.Id == Program.ServiceCore.SystemNode.Id && it.Type == (int)LoRaTypeEnum.Vega && !it.IsDisabled).ToArray().ToDictionary(it => it.Id);
                                foreach (var dblorasrv in dblorasrvs.Values)
                                {
                                    // tsk is null when the Id is unknown, so the null-conditional
                                    // Close only applies to a replaced task; for example, an
                                    // edited row gives a new row version, and the old connection
                                    // is closed and rebuilt from fresh settings.
                                    if (!IOTVegaTasks.TryGetValue(dblorasrv.Id, out var tsk) || tsk.LoRaServer.RowVersion != VspDataHelper.GetRowVersion(dblorasrv))
                                    {
                                        tsk?.Close();
                                        IOTVegaTasks[dblorasrv.Id] = tsk = new IOTVegaTask(LoRaServerDef.FromDb(dblorasrv));
                                    }
                                    // Called on every pass for every enabled server, changed or
                                    // not, because each call advances that task's state machine
                                    // one step.
                                    tsk.Work();
                                }
                                // ToArray takes a snapshot so entries can be removed while
                                // iterating.
                                foreach (var it in IOTVegaTasks.ToArray())
                                    if (!dblorasrvs.ContainsKey(it.Key))
                                    {
                                        it.Value.Close();
                                        IOTVegaTasks.Remove(it.Key);
                                    }
                            }
                        }
                    }
                }
                catch (Exception exc)
                {
                    // Cancellation is rethrown to end the worker; any other error is logged and
                    // the loop carries on.
                    if (VspCommonHelper.IsCancelException(exc, e))
                        throw;
                    Program.Log.Write(VspLogMessageType.Error, "Ошибка в IOTVegaServiceTask.", exc, true);
                }
                // One-second pause between passes unless cancelled.
                if (!e.Cancel)
                    e.Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// Keyed by LoRa server Id; read and written only under Locker.
        /// </summary>
        Dictionary<int, IOTVegaTask> IOTVegaTasks = new Dictionary<int, IOTVegaTask>();

        /// <summary>
        /// A read lock is enough here because the dictionary is only looked up; an unknown Id gives
        /// LoRaIsNotConnected, otherwise the task's own result is returned.
        /// </summary>
        public ErrorEnum Send(int loraId, string message)
        {
            using (LockTicket.Create(Locker, LockTypeEnum.Read))
            {
                if (IOTVegaTasks.TryGetValue(loraId, out var tsk))
                    return tsk.Send(message);
            }
            return ErrorEnum.LoRaIsNotConnected;
        }
    }
}
