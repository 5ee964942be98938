/*
 * Runs one work cycle of the transport service and keeps serial-port usage records. Every cycle it
 * may first log a statistics line, then runs a fixed chain of stages: saving answers, replying to
 * clients, spgdata polls, monitors, incoming sessions, port activity, old-session removal,
 * description sync and loading client tasks into sessions. Each stage has its own try/catch, so a
 * failed stage is logged and the next one still runs, while cancellation is rethrown and ends the
 * cycle. Then it drives every communication session under that session's write lock and applies
 * pending group-connection cancellations. All stages share the Bag, which is reached only through
 * Read/Write tickets.
 */
using DevExpress.Xpo;
using Google.Protobuf;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.TransportService
{
    internal partial class TransportServiceTask
    {
        /// <summary>
        /// Stage order matters: answers are saved into client tasks before clients are answered,
        /// and client tasks are loaded into sessions just before the sessions are processed in the
        /// same cycle.
        /// </summary>
        internal void Process(VspThreadWorkEventArgs e)
        {
            // Statistics are gathered only when Information messages would actually be written, so
            // the lock-taking walk over services and sessions is skipped at higher log levels.
            if((int)VspLogMessageType.Information.LogLevel >= (int)Program.Log.CurrentConfiguration.MinLogLevel)
            {
                // Statistics are due on the first call, while statTick is still null, or once at
                // least 30000 ms have passed since the last statistics line.
                if ((!this.statTick.HasValue) || VspCommonHelper.GetTickCountDiff(this.statTick.Value) >= 30000)
                {
                    // Stays true unless some session lock cannot be taken at once; in that case
                    // the line is not written and statTick keeps its old value, so the next cycle
                    // tries again.
                    var withTimeouts = true;
                    var servicesCount = 0;
                    var respTasksCount = 0;
                    // Services are held under a read lock while each service's response task bag
                    // is read-locked in turn to sum its task count.
                    using (var serviceTicket = Program.ServiceCore.Services.Read(e.CancellationToken))
                    {
                        servicesCount = serviceTicket.Object.Count;
                        foreach(var service in serviceTicket.Object.Values)
                        {
                            using (var responseTicket = service.ResponseInvoker.TaskBag.Read(e.CancellationToken))
                                respTasksCount += responseTicket.Object.Tasks.Count;
                        }
                    }
                    var respsCount = 0;
                    var requestsCount = 0;
                    var sessionsCount = 0;
                    var equipTasksCount = 0;
                    // In the log line, the number of ClientTasks is shown as Requests and the sum
                    // of ContentRequest.Requests is shown as Tasks; tasks without a ContentRequest
                    // add nothing.
                    using (var bagTicket = Bag.Read(e.CancellationToken))
                    {
                        respsCount = bagTicket.Object.ClientTasks.Count;
                        foreach (var c in bagTicket.Object.ClientTasks)
                        {
                            if (c.ContentRequest != null)
                                requestsCount += c.ContentRequest.Requests.Count;
                        }
                        sessionsCount = bagTicket.Object.CommSessions.Count;
                        foreach(var session in bagTicket.Object.CommSessions)
                        {
                            // A zero timeout makes Create return null when the session is busy,
                            // and the null check below stops the count early instead of waiting on
                            // a session.
                            using (var lockTicket = LockTicket.Create(session.Locker, LockTypeEnum.Read, TimeSpan.Zero, e.CancellationToken, true, false))
                            {
                                if (lockTicket == null)
                                {
                                    withTimeouts = false;
                                    break;
                                }
                                foreach (var equip in session.Equips)
                                    equipTasksCount += equip.EquipTasks.Count;
                            }
                        }
                    }
                    if (withTimeouts)
                    {
                        Program.Log.Write(VspLogMessageType.Information, $"STAT: Clients: {servicesCount} (Requests: {respsCount}, Tasks: {requestsCount}, Responses: {respTasksCount}), Sessions: {sessionsCount} (EquipTasks: {equipTasksCount})");
                        // The tick is stored only after a complete line has been written.
                        this.statTick = VspCommonHelper.GetTickCount();
                    }
                }
            }
            //Сохранение ответов в ClientTasks
            try
            {
                // Each stage below follows one pattern: a cancellation exception is rethrown, a
                // LockTimeOutException is logged as Error with its own message, and any other
                // exception is logged at Debug level with stage-specific text.
                this.Process_SaveValuesToClientTasks(e);
            }
            catch(Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;
                if (ex is LockTimeOutException)
                    Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                else
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка при сохранении ответов.", ex, true);
            }
            //Ответы клиентам
            try
            {
                this.Process_SendAnswerToClients(e);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;
                if (ex is LockTimeOutException)
                    Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                else
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка при ответах клиентам.", ex, true);
            }
            //Опросы спг-данных
            try 
            {
                this.Process_DoSpgdataNeeds(e);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;
                if (ex is LockTimeOutException)
                    Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                else
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка при ответах Spgdata.", ex, true);
            }
            //Мониторы
            try
            {
                this.Process_Monitor(e);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;
                if (ex is LockTimeOutException)
                    Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                else
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка в мониторах.", ex, true);
            }
            //Обработка входящих подключений
            try
            {
                this.Process_IncomingSessions(e);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;
                if (ex is LockTimeOutException)
                    Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                else
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка при обработке входящих соединений.", ex, true);
            }
            //Обновление состояний по активностям и блокировкам
            try
            {
                this.Process_UpdateActivesAndBlocks(e);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;
                if (ex is LockTimeOutException)
                    Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                else
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка при обновлении сведений о ресурсах.", ex, true);
            }
            //Уничтожение устаревших сессий
            try
            {
                this.Process_DeleteOldSessions(e);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;
                if (ex is LockTimeOutException)
                    Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                else
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка при уничтожении сессий.", ex, true);
            }
            //Синхронизация описаний
            try
            {
                // The bag is write-locked while each source collection is tried with a zero
                // timeout; if a source is busy, the bag's copy of that collection stays as it was
                // last cycle.
                using (var bagTicket = Bag.Write(e.CancellationToken))
                {
                    using (var poolsTicket = Program.ServiceCore.ModemPools.TryRead(TimeSpan.Zero, e.CancellationToken))
                    {
                        if (poolsTicket != null)
                        {
                            // Drops pool keys that no longer exist in the source, then upserts the
                            // rest; for example, with bag keys {1,2,3} and source keys {2,3,4},
                            // key 1 is removed, 2 and 3 are updated and 4 is added.
                            bagTicket.Object.ModemPools.RemoveAll(c => !poolsTicket.Object.ContainsKey(c.Key));
                            bagTicket.Object.ModemPools.UpsertRange(poolsTicket.Object);
                        }
                    }
                    using (var modemsTicket = Program.ServiceCore.Modems.TryRead(TimeSpan.Zero, e.CancellationToken))
                    {
                        if (modemsTicket != null)
                        {
                            bagTicket.Object.Modems.RemoveAll(c => !modemsTicket.Object.ContainsKey(c.Key));
                            bagTicket.Object.Modems.UpsertRange(modemsTicket.Object);
                        }
                    }
                    using (var sipAccountsTicket = Program.ServiceCore.SipAccounts.TryRead(TimeSpan.Zero, e.CancellationToken))
                    {
                        if (sipAccountsTicket != null)
                        {
                            bagTicket.Object.SipAccounts.RemoveAll(c => !sipAccountsTicket.Object.ContainsKey(c.Key));
                            bagTicket.Object.SipAccounts.UpsertRange(sipAccountsTicket.Object);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;
                if (ex is LockTimeOutException)
                    Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                else
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка при синхронизации описаний.", ex, true);
            }
            //запросы к удаленным устройствам, подключениям
            try
            {
                this.Process_LoadClientTasksIntoSessions(e);
            }
            catch (Exception ex)
            {
                if (VspCommonHelper.IsCancelException(ex, e))
                    throw;
                if (ex is LockTimeOutException)
                    Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                else
                    Program.Log.Write(VspLogMessageType.Debug, "Ошибка при создании сессий.", ex, true);
            }
            // The ids are copied into a local set so the shared set's lock is released before the
            // long session loop starts.
            var groupConnectionToCancel = default(HashSet<int>);
            using (var groupConnectionToCancelTicket = this.GroupConnectionToCancel.Read(e.CancellationToken))
            {
                groupConnectionToCancel = new HashSet<int>(groupConnectionToCancelTicket.Object);
            }
            //основные запросы/ответы
            using (var bagTicket = Bag.Read(e.CancellationToken))
            {
                bagTicket.Object.UpdateStatistics();
                var commSessions = bagTicket.Object.CommSessions;
                foreach (var session in commSessions)
                {
                    if (e.Cancel) break;
                    // While groups are waiting to be cancelled, the loop waits as long as needed
                    // for each session lock so that no targeted session is skipped; otherwise a
                    // busy session is simply left for the next cycle.
                    var timeOut = groupConnectionToCancel.Count > 0 ? LockTicketHelper.TimeSpanMax : TimeSpan.Zero;
                    using (var sessionTicket = LockTicket.Create(session.Locker, LockTypeEnum.Write, timeOut, e.CancellationToken, true, false))
                    {
                        // A null ticket means the lock could not be taken within timeOut.
                        if (sessionTicket == null) continue;
                        // Group id 0 never matches, so sessions with that id are never broken by a
                        // group cancellation.
                        if (groupConnectionToCancel.Count > 0 && session.GroupConnection.Id != 0 && groupConnectionToCancel.Contains(session.GroupConnection.Id))
                            session.LetsBreakConnectionStart(ErrorEnum.Other_Manual);
                        try
                        {
                            // Check, serial-port data and state processing are caught separately,
                            // so a failure in one step still lets the later steps run for the same
                            // session.
                            session.ProcessCheck();
                        }
                        catch (Exception ex)
                        {
                            if (VspCommonHelper.IsCancelException(ex, e))
                                throw;
                            Program.Log.Write(VspLogMessageType.Error, "Ошибка при проверке сессии.", ex, true);
                        }
                        // Serial-port input is processed only for sessions that have a port.
                        if (session.SerialPort != null)
                        {
                            try
                            {
                                session.ProcessSerialPortDataRecevied();
                            }
                            catch (Exception ex)
                            {
                                if (VspCommonHelper.IsCancelException(ex, e))
                                    throw;
                                Program.Log.Write(VspLogMessageType.Error, "Ошибка при обработке данных последовательного порта.", ex, true);
                            }
                        }
                        try
                        {
                            // ProcessState receives the bag, which stays read-locked by the
                            // surrounding ticket for the whole loop.
                            session.ProcessState(bagTicket.Object);
                        }
                        catch (Exception ex)
                        {
                            if (VspCommonHelper.IsCancelException(ex, e))
                                throw;
                            else if (ex is LockTimeOutException)
                                Program.Log.Write(VspLogMessageType.Error, ex.Message, ex, true);
                            else
                            {
                                // Any failure that is neither cancellation nor a lock timeout
                                // starts breaking the session's connection with InternalError, and
                                // the removal is logged with the session Id.
                                Program.Log.Write(VspLogMessageType.Debug, $"Ошибка при обработке состояний сессий.", ex, true);
                                session.LetsBreakConnectionStart(ErrorEnum.InternalError);
                                Program.Log.Write(VspLogMessageType.Debug, $"Запускаем удаление сессии Id={session.Id}.");
                            }
                        }
                    }
                }
            }
            // Only ids present in the snapshot are removed, so ids added to the shared set during
            // this cycle stay there for the next one.
            if(groupConnectionToCancel.Count > 0)
            {
                using (var groupConnectionToCancelTicket = this.GroupConnectionToCancel.Write(e.CancellationToken))
                {
                    groupConnectionToCancelTicket.Object.RemoveWhere(it => groupConnectionToCancel.Contains(it));
                    groupConnectionToCancel.Clear();
                }
            }
        }

        /// <summary>
        /// Updates per-serial-port activity records in the bag from the sessions that use those
        /// ports, and periodically logs the records.
        /// </summary>
        void Process_UpdateActivesAndBlocks(ICancel e)
        {
            // Under the bag write lock, first drops records idle for at least 28800000 ms; records
            // that have no LastActiveTime are kept.
            using (var bagTicket = Bag.Write(e.CancellationToken))
            {
                //удаление старых
                bagTicket.Object.SerialPortUsings.RemoveAll(c => c.Value.LastActiveTime.HasValue && VspCommonHelper.GetTickCountDiff(c.Value.LastActiveTime.Value) >= 28800000);

                //обновление
                foreach (var session in bagTicket.Object.CommSessions)
                {
                    // A session that is busy is skipped for this cycle rather than waited on.
                    using (var sessionTicket = LockTicket.Create(session.Locker, LockTypeEnum.Write, TimeSpan.Zero, e.CancellationToken, true, false))
                    {
                        if (sessionTicket == null) continue;
                        // Only sessions that name a port and have recorded port activity
                        // contribute to a record.
                        if (!StringHelper.IsNullOrWhiteSpace(session.UsedSerialPortName) && session.LastSerialPortActive.HasValue)
                        {
                            var spu = bagTicket.Object.GetSerialPortUsing(session.UsedSerialPortName);
                            // The record keeps the latest time: with a record time of 1000 and a
                            // session time of 900 nothing changes, and with a session time of 1200
                            // the record becomes 1200. OkTime follows the same rule but only while
                            // the channel state is Ok.
                            if (!(spu.LastActiveTime.HasValue && spu.LastActiveTime.Value >= session.LastSerialPortActive.Value))
                                spu.LastActiveTime = session.LastSerialPortActive.Value;
                            if (session.ChannelState == TsChannelStateEnum.Ok && !(spu.OkTime.HasValue && spu.OkTime.Value >= session.LastSerialPortActive.Value))
                                spu.OkTime = session.LastSerialPortActive.Value;
                        }
                    }
                }
                // The port usage dump is throttled to one every 10000 ms, and the timestamp is set
                // before the text is built.
                if (VspCommonHelper.GetTickCountDiff(this.lastLogSerialPortUsings) >= 10000)
                {
                    this.lastLogSerialPortUsings = VspCommonHelper.GetTickCount();
                    // Records are listed in key order, one tab-indented line each; a missing time
                    // falls back to DateTime.MinValue and so prints as 00:00:00.000.
                    var str = String.Join("\r\n", bagTicket.Object.SerialPortUsings.OrderBy(it => it.Key).Select(it => $"\t{it.Key}: LastActiveTime: {it.Value.GetLastActiveTime() ?? DateTime.MinValue:HH:mm:ss.fff}, LastOkTime: {it.Value.GetLastOkTime() ?? DateTime.MinValue:HH:mm:ss.fff}, LastBlockTime: {it.Value.GetLastBlockTime() ?? DateTime.MinValue:HH:mm:ss.fff}, Status: {it.Value.GetStatus()}"));
                    VspLog.Default?.Write(VspLogMessageType.Debug, "Использование COM-портов:", str);
                }
            }
        }
    }
}
