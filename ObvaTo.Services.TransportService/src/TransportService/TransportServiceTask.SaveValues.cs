/*
 * Copies the results of finished equipment tasks into the client requests that are waiting for
 * them, then removes tasks that have nothing left to deliver. Under a write lock on the shared
 * bag, each session it can lock without waiting has its equipment task lists walked. Each task's
 * result, value or archive rows go to every open client request with the same equipment and
 * parameter. Closed sessions force their pending tasks and rows to finish with the session's error
 * so they can be flushed. IsEqualConnections decides whether two connection definitions reach the
 * same endpoint.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObvaTo.Drivers;
using ObvaTo.Data.Transport;
using ObvaTo.Data;
using System.Xml.Serialization;
using System.Threading.Channels;
using System.IO;
using DevExpress.Xpo;
using ObvaTo.Services;

namespace ObvaTo.Services.TransportService
{
    internal partial class TransportServiceTask
    {
        #region Private Methods
        #region Client Tasks Processing

        private void Process_SaveValuesToClientTasks(ICancel e)
        {
            // The bag handle is held for the whole pass and disposed when the method returns, so
            // CommSessions and ClientTasks are read and changed under one write lock.
            using var Bag = this.Bag.Write(e.CancellationToken);

            foreach (var sess in Bag.Object.CommSessions)
            {
                // With a zero timeout the lock is only tried, never waited on; a null ticket means
                // the session is busy, and its tasks are left untouched until a later call.
                using var pool_locker = LockTicket.Create(sess.Locker, LockTypeEnum.Write, TimeSpan.Zero, e.CancellationToken, true, false);

                if (pool_locker == null)
                    continue;

                // Read once per session, before any task is looked at, so every task and row of
                // this session in this pass is handled under the same closed-or-open decision.
                var is_dead_session = sess.State == TsSessionStateEnum.Closed;

                // Sessions without equipment are skipped; default for the count is zero.
                if (sess.Equips.Count == default)
                    continue;

                // MaxTaskPriority is reset to zero for every equipment of a locked session, even
                // one with no tasks, and is raised again further down only by array tasks that
                // still hold undelivered rows.
                foreach (var equip in sess.Equips)
                {
                    //MaxTaskPriority - расчитываем для последующего использования
                    equip.MaxTaskPriority = 0;

                    if (equip.EquipTasks.Count == default)
                        continue;

                    // An index loop is used because tasks are removed in place; each RemoveAt is
                    // followed by i--, so the element shifted into slot i is not skipped. Example:
                    // removing index 2 of five sets i to 1, the loop increments it to 2, and the
                    // former index-3 task is checked next.
                    for (int i = 0; i < equip.EquipTasks.Count; i++)
                    {
                        EquipTask task = equip.EquipTasks[i];

                        // An Error of -1 marks a task still waiting for an answer; across this
                        // method results are only copied once Error is zero or above. On a closed
                        // session such a task is completed with the session's error instead of
                        // waiting.
                        if ((int)task.Error == -1 && is_dead_session)
                        {
                            task.Complete(sess.Error);

                            // Resetting ArrayCode to zero makes the task count as a single-shot
                            // request further down, so it is removed once handled instead of being
                            // kept for its rows.
                            if (task.ReqParam != null)
                                task.ReqParam.ArrayCode = default;
                        }
                        //Если это запрос-задача, то обрабатываем её отдельно
                        if (task.RequestType == RequestTypeEnum.WriteTaskAndMonitoring)
                        {
                            // Rows or a final result, either one is enough: partial rows are
                            // passed on as they arrive, and the final result is passed when Error
                            // reaches zero or above.
                            bool all_mine_task_complete = task.Rows.Count > 0 || task.Error >= 0;

                            if (all_mine_task_complete)
                            {
                                //проходимся по всем запросам, список которых включат exec_task.References
                                foreach (var content in Bag.Object.ClientTasks)
                                {
                                    // Client tasks already in the Executed state take no more
                                    // data.
                                    if (content.State == TaskStateEnum.Executed)
                                        continue;

                                    // Write-and-monitoring results go only to requests that this
                                    // task references, that target the same equipment, whose
                                    // archive job equals the task's, and that are already bound to
                                    // this session's id.
                                    foreach (var rdef in content.ContentRequest.Requests)
                                        if (task.References.Contains(rdef)
                                            && IsEqualEquips(sess, equip, content, rdef)
                                            && rdef.RequestType == RequestTypeEnum.WriteTaskAndMonitoring
                                            && rdef.ArchiveJob != null
                                            && rdef.ArchiveJob.Equals(task.ArchiveJob))
                                            if (rdef.SessionId == sess.Id)
                                            {
                                                // The span is copied on every match, while rows are
                                                // appended and value and result are copied only when
                                                // the task actually has them.
                                                rdef.Span = task.Span;

                                                if (task.Rows.Count > 0)
                                                {
                                                    rdef.SessionId = sess.Id;
                                                    rdef.Rows.AddRange(task.Rows);
                                                }

                                                if (task.Error >= 0)
                                                {
                                                    rdef.SessionId = sess.Id;
                                                    rdef.Value = task.Value;
                                                    rdef.Result = task.Error;
                                                }
                                            }
                                }

                                // Rows are cleared after being handed out so the next pass does
                                // not append them a second time; the task itself stays until its
                                // final result arrives.
                                task.Rows.Clear();

                                // Only a final result ends the task; with rows only, it remains
                                // and keeps collecting.
                                if (task.Error >= 0)
                                {
                                    task.IsDeleted = true;

                                    equip.EquipTasks.RemoveAt(i);
                                    i--;
                                }
                            }
                        }
                        else if (task.Error >= 0 || task.Rows.Count > 0)
                        {
                            // Ordinary requests: the task's result is offered to every open client
                            // request that matches it, then the task is removed or kept depending
                            // on whether it is an array task.
                            foreach (var content in Bag.Object.ClientTasks)
                            {
                                // Executed client tasks and tasks with an empty request list are
                                // skipped.
                                if (content.State == TaskStateEnum.Executed || content.ContentRequest.Requests.Count == default)
                                    continue;

                                foreach (var rdef in content.ContentRequest.Requests)
                                {
                                    var equips_equal = IsEqualEquips(sess, equip, content, rdef);
                                    var params_equal = IsEqualParams(rdef, task);
                                    // A task with ArrayCode zero may satisfy any matching request,
                                    // while an array task only fills requests it references.
                                    // Equipment and parameter must match, and write-and-monitoring
                                    // requests are excluded here because they are handled in the
                                    // branch above.
                                    if (task.ReqParam.ArrayCode == default || task.References.Contains(rdef))
                                    if (equips_equal && params_equal && rdef.RequestType != RequestTypeEnum.WriteTaskAndMonitoring)
                                    {
                                        // The match starts as true and is cleared by any of the
                                        // checks below that fails.
                                        var req_equals = true;

                                        // A ParamId of zero means the request has no parameter
                                        // record; the same null path is taken when the lookup
                                        // returns null.
                                        var param = rdef.ParamId == default ? null : Program.ServiceCore.GetParam(rdef.ParamId);

                                        //сохраняем результытат выполнения запроса

                                        if (param == null)
                                        {
                                            // Without a parameter record only the built-in request
                                            // types listed here are accepted; any other type
                                            // leaves req_equals false and receives nothing.
                                            switch (rdef.RequestType)
                                            {
                                                //Data chamber
                                                case RequestTypeEnum.AbsentTime:
                                                case RequestTypeEnum.ReqWR:
                                                case RequestTypeEnum.CommStatusBits:
                                                case RequestTypeEnum.UdsObjState:
                                                case RequestTypeEnum.ReqWRInt64:
                                                case RequestTypeEnum.GetBDI3:
                                                case RequestTypeEnum.ReqWI:
                                                case RequestTypeEnum.ReqWC:
                                                case RequestTypeEnum.ReqWF:
                                                case RequestTypeEnum.GetRMT:
                                                case RequestTypeEnum.CommStatusBitsΔ:
                                                case RequestTypeEnum.CurrBoilerHouse:
                                                case RequestTypeEnum.ReqBDI:
                                                case RequestTypeEnum.Connect:
                                                case RequestTypeEnum.KeepAlive:
                                                    break;

                                                default:
                                                    req_equals = false;
                                                    break;
                                            }
                                        }
                                        else
                                        {
                                            //custom params
                                            if (rdef.ReadCode >= 0)
                                            {
                                                if (task.ReqParam.ReadCode != rdef.ReadCode)
                                                    req_equals = false;
                                            }
                                            else
                                            {
                                                if (task.ReqParam.ReadCode != param.ReadCode)
                                                    req_equals = false;
                                            }

                                            // The write code follows the same override rule as the
                                            // read code.
                                            if (rdef.WriteCode >= 0)
                                            {
                                                if (task.ReqParam.WriteCode != rdef.WriteCode)
                                                    req_equals = false;
                                            }
                                            else
                                            {
                                                if (task.ReqParam.WriteCode != param.WriteCode)
                                                    req_equals = false;
                                            }

                                            // The channel number follows the same rule; one
                                            // differing code out of the three is enough to reject
                                            // the match.
                                            if (rdef.ChannelNumber >= 0)
                                            {
                                                if (task.ReqParam.ChannelNumber != rdef.ChannelNumber)
                                                    req_equals = false;
                                            }
                                            else
                                            {
                                                if (task.ReqParam.ChannelNumber != param.ChannelNumber)
                                                    req_equals = false;
                                            }
                                        }

                                        if (req_equals)
                                        {
                                            // Only a request that has not yet been answered
                                            // (NotInitialized, or InterfaceNotSupported as set by
                                            // an error fan-out below) is filled, so a request that
                                            // already has a real result keeps the first one it
                                            // received.
                                            if (rdef.Result == ErrorEnum.NotInitialized || rdef.Result == ErrorEnum.InterfaceNotSupported)
                                            {
                                                rdef.Result = task.Error;
                                                rdef.Span = task.Span;
                                                rdef.SessionId = sess.Id;

                                                // Request and response times are copied only when
                                                // the request asked for them through its property
                                                // flags and the task actually recorded them.
                                                if (rdef.Properties.HasFlag(RequestPropertiesEnum.RequestTime))
                                                    if (task.RequestTime != null)
                                                        rdef.RequestTime = task.RequestTime.Value;

                                                if (rdef.Properties.HasFlag(RequestPropertiesEnum.ResponseTime))
                                                    if (task.ResponseTime != null)
                                                        rdef.ResponseTime = task.ResponseTime.Value;

                                                // For ReqDAT the raw response bytes are turned into
                                                // a hex string when present; otherwise, and for all
                                                // other types, the task's own value is used.
                                                if (rdef.RequestType == RequestTypeEnum.ReqDAT)
                                                {
                                                    if (task.ResponseData != null)
                                                        rdef.Value = HexString.FromBytes(task.ResponseData);
                                                    else
                                                        rdef.Value = task.Value;
                                                }
                                                else
                                                    rdef.Value = task.Value;

                                                // Raw bytes are attached only when the request set
                                                // the RawData property.
                                                if (rdef.Properties.HasFlag(RequestPropertiesEnum.RawData))
                                                    rdef.RawData = task.ResponseData;

                                                // A zero result is success; only then are session
                                                // diagnostics attached for GetBDI3, ReqBDI and Connect.
                                                if (rdef.Result == default)
                                                {
                                                    //заполняем информацию о сессии
                                                    if (rdef.RequestType == RequestTypeEnum.GetBDI3 || rdef.RequestType == RequestTypeEnum.ReqBDI || rdef.RequestType == RequestTypeEnum.Connect)
                                                    {
                                                        // A null result from the connection-type lookup is
                                                        // handled below by recording the group connection id
                                                        // instead of adapter information.
                                                        ConnectionTypeInfo groupConnectionType = ConnectionTypeHelper.FindConnectionType(sess.GroupConnection.Type);

                                                        // One ListRow is added per successful GetBDI3,
                                                        // ReqBDI or Connect result, describing the session
                                                        // that answered: its id, any session error, and the
                                                        // system information of the session's adapter group.
                                                        var lstr = new Data.Transport.ListRow();

                                                        lstr.IsAlive = true;

                                                        lstr.CommSessionId = sess.Id;

                                                        // The session's error is copied only when it differs
                                                        // from Ok.
                                                        if (sess.Error != ErrorEnum.Ok)
                                                            lstr.Error = sess.Error;

                                                        // Each adapter group copies its own
                                                        // system-information block from the session, and a
                                                        // group not named in the chain gets the group
                                                        // connection id instead.
                                                        if (groupConnectionType != null)
                                                        {
                                                            if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Assv)
                                                                lstr.AssvSysInfo = sess.AssvSysInfo;
                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Spd)
                                                                lstr.SpdSysInfo = sess.SpdSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Teleofis)
                                                                lstr.TeleofisSysInfo = sess.TeleofisSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.EscoGPRS)
                                                                lstr.EscoGPRSSysInfo = sess.EscoGPRSSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.EldisGPRS)
                                                                lstr.EldisGPRSSysInfo = sess.EldisGPRSSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Bars)
                                                                lstr.Bars02MultiportGPRSSysInfo = sess.Bars02MultiportGPRSSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.UsrGprs730)
                                                                lstr.UsrGprs730SysInfo = sess.UsrGprs730SysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.iRZ)
                                                                lstr.iRZSysInfo = sess.iRZSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.BitCordSprutNet)
                                                                lstr.BitCordSprutNetSysInfo = sess.BitCordSprutNetGPRSSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Pulsar)
                                                                lstr.PulsarGPRSSysInfo = sess.PulsarGPRSSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Robustel)
                                                                lstr.RobustelGPRSSysInfo = sess.RobustelGPRSSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Ebyte)
                                                                lstr.EbyteGPRSSysInfo = sess.EbyteGPRSSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Lers_Lite)
                                                                lstr.LersLiteSysInfo = sess.LersLiteSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Lers_Plus)
                                                                lstr.LersPlusSysInfo = sess.LersPlusSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Karat902)
                                                                lstr.Karat902SysInfo = sess.Karat902SysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Gprs)
                                                                lstr.GPRSSysInfo = sess.GPRSSysInfo;

                                                            else if (groupConnectionType.AdapterGroup == ConnectionAdapterGroupEnum.Eldis1203GPRS)
                                                                lstr.Eldis1203GPRSSysInfo = sess.Eldis1203GPRSSysInfo;

                                                            else lstr.GroupConnectionId = sess.GroupConnection.Id;
                                                        }
                                                        else lstr.GroupConnectionId = sess.GroupConnection.Id;

                                                        // The row is appended, so a request matched again by
                                                        // another task collects one row per answering
                                                        // session.
                                                        rdef.ListRows.Add(lstr);
                                                    }
                                                }
                                                //если ошибка при выполнении запроса
                                                else if (rdef.Result > 0)
                                                {
                                                    //если есть ответсвтия мгновенные запросы и произошла ошибка, то возвращаем ошибку и для них
                                                    if (content.ContentRequest.ParamEvents.HasFlag(ResponseEventTypeEnum.ResultError))
                                                    {
                                                        // When the client asked to be told of errors, one
                                                        // failed request fails the whole content. Each
                                                        // request still NotInitialized, and each of its
                                                        // rows, is set to InterfaceNotSupported with that
                                                        // code's description as value. Because the check
                                                        // above also accepts InterfaceNotSupported, a later
                                                        // real answer can still overwrite these.
                                                        foreach (var def in content.ContentRequest.Requests)
                                                        {
                                                            if (def.Result == ErrorEnum.NotInitialized)
                                                            {
                                                                def.Result = ErrorEnum.InterfaceNotSupported;
                                                                def.Value = VspCommonHelper.GetDescription(def.Result);
                                                            }

                                                            foreach (var row in def.Rows)
                                                            {
                                                                if (row.Result == ErrorEnum.NotInitialized)
                                                                {
                                                                    row.Result = ErrorEnum.InterfaceNotSupported;
                                                                    row.Value = VspCommonHelper.GetDescription(row.Result);
                                                                }
                                                            }
                                                        }

                                                        // The content's own error is set to the first error
                                                        // that triggers this fan-out, which is the error of
                                                        // the request being filled.
                                                        content.Error = rdef.Result;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            // A non-array task has delivered its one answer, so it is removed and
                            // marked deleted.
                            if (task.ReqParam.ArrayCode == 0)
                            {
                                task.IsDeleted = true;

                                equip.EquipTasks.RemoveAt(i);
                                i--;
                            }
                            else
                            {
                                // An array task ending with a positive error is removed at once,
                                // and any rows it still holds are not delivered.
                                if (task.Error > 0)
                                {
                                    task.IsDeleted = true;

                                    equip.EquipTasks.RemoveAt(i);
                                    i--;
                                }
                                else
                                {
                                    if (task.Rows.Count > 0)
                                    {
                                        // cnt tracks the live row count because rows are removed
                                        // inside the loop; every RemoveAt below is paired with j--
                                        // and cnt-- so the index and the bound stay in step.
                                        int cnt = task.Rows.Count;

                                        for (int j = 0; j < cnt; j++)
                                        {
                                            var row = task.Rows[j];

                                            // A row still NotInitialized on a closed session takes
                                            // the session's error.
                                            if (is_dead_session && row.Result == ErrorEnum.NotInitialized)
                                            {
                                                row.Result = sess.Error;

                                                // Once a closed session leaves a row unanswered,
                                                // every later unanswered row is marked
                                                // OperationTimedOut, so they all pass the delivery
                                                // check below and are flushed instead of waiting on
                                                // a session that will not answer.
                                                for (int k = j + 1; k < cnt; k++)
                                                    if (task.Rows[k].Result == ErrorEnum.NotInitialized)
                                                        task.Rows[k].Result = ErrorEnum.OperationTimedOut;
                                            }

                                            // A row is ready to deliver when it has a value, when
                                            // it has timed out, or when the session is closed;
                                            // rows not ready stay in the task for a later pass.
                                            if (row.Value != null || row.Result == ErrorEnum.OperationTimedOut || is_dead_session)
                                            {
                                                // Unlike the single-shot path, rows go only to
                                                // requests the task references that carry the same
                                                // parameter id, equipment and range key type, with
                                                // both ranges set.
                                                foreach (var content in Bag.Object.ClientTasks)
                                                {
                                                    if (content.State == TaskStateEnum.Executed || content.ContentRequest.Requests.Count == default)
                                                        continue;

                                                    foreach (var rdef in content.ContentRequest.Requests)
                                                        if (task.References.Contains(rdef))
                                                        {
                                                            var equips_equal = IsEqualEquips(sess, equip, content, rdef);

                                                            if (
                                                                rdef.ParamId == task.ReqParam.Id
                                                                && equips_equal
                                                                && rdef.RequestType != RequestTypeEnum.WriteTaskAndMonitoring
                                                                && rdef.Range != null
                                                                && task.Range != null
                                                                && rdef.Range.KeyType == task.Range.KeyType
                                                            )
                                                            {
                                                                // With an archive range, the row is kept only if its
                                                                // key time, as a timestamp of the task's span, falls
                                                                // inside TimeStart..TimeEnd, both ends included. An
                                                                // Empty task span is replaced by the span of
                                                                // TimeStart.
                                                                if (task.ArchiveRange != null)
                                                                {
                                                                    ArchiveTimeSpan span = task.Span != ArchiveTimeSpan.Empty ? task.Span : task.ArchiveRange.TimeStart.Span;
                                                                    ArchiveTimeStamp ts = new ArchiveTimeStamp(span, row.Key.GetTime());

                                                                    if (task.ArchiveRange.TimeStart <= ts && ts <= task.ArchiveRange.TimeEnd)
                                                                    {
                                                                        // Each request gets its own copy of the row, so
                                                                        // changing it for one request (hex value, raw data)
                                                                        // does not touch the task's row or other requests.
                                                                        Row newRow = new Row(row);

                                                                        // ReqDAT rows with raw bytes carry them as a hex
                                                                        // string in place of the value.
                                                                        if (rdef.RequestType == RequestTypeEnum.ReqDAT && row.RawData != null)
                                                                            newRow.Value = HexString.FromBytes(row.RawData);

                                                                        if (rdef.Properties.HasFlag(RequestPropertiesEnum.RawData))
                                                                            newRow.RawData = row.RawData;

                                                                        rdef.Rows.Add(newRow);
                                                                    }
                                                                }
                                                                else if (rdef.Range.Contains(row.Key))
                                                                {
                                                                    // Without an archive range, the request's own range
                                                                    // decides through Contains on the row key.
                                                                    Row newRow = new Row(row);

                                                                    if (rdef.RequestType == RequestTypeEnum.ReqDAT && row.RawData != null)
                                                                        newRow.Value = HexString.FromBytes(row.RawData);

                                                                    if (rdef.Properties.HasFlag(RequestPropertiesEnum.RawData))
                                                                        newRow.RawData = row.RawData;

                                                                    rdef.Rows.Add(newRow);
                                                                }
                                                            }
                                                        }
                                                }

                                                // The removal locks on the row list object itself,
                                                // the same monitor any other code that locks
                                                // task.Rows uses.
                                                lock (task.Rows)
                                                    task.Rows.RemoveAt(j);
                                                // Stepping j back keeps the next row, now shifted
                                                // into slot j, from being skipped.
                                                j--;
                                                cnt--;
                                            }
                                            else if (task.Priority > equip.MaxTaskPriority)
                                                equip.MaxTaskPriority = task.Priority;
                                        }
                                    }

                                    //удаляем задачу из списка, если мы её полностью выполнили
                                    bool complete_task = true;

                                    // The task is finished only when no undelivered rows remain.
                                    if (task.Rows.Count > 0)
                                        complete_task = false;

                                    // An array task with no rows left but Error still below zero
                                    // has not finished, so it stays in the list.
                                    if (complete_task && task.Error >= 0)
                                    {
                                        task.IsDeleted = true;

                                        equip.EquipTasks.RemoveAt(i);
                                        i--;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #endregion        

        //выполнем освобождение занятой сессии
        private void Command_FreeSession(TsClientContent task)
        {
        }

        //проверяет, что равны соединения
        public bool IsEqualConnections(GroupConnectionDef Conn1, GroupConnectionDef Conn2)
        {
            //проверяем равно ли соединение
            if (Conn1.Id != default && Conn2.Id != default)
                return Conn1.Id == Conn2.Id;

            // Connections are compared by id only when both ids are set; if either is the default
            // value, the comparison falls through to the connection types.
            ConnectionTypeInfo gc1_type = ConnectionTypeHelper.FindConnectionType(Conn1.Type);
            ConnectionTypeInfo gc2_type = ConnectionTypeHelper.FindConnectionType(Conn2.Type);

            // An unknown connection type on either side means the two are never treated as equal.
            if (gc1_type == null || gc2_type == null)
                return false;

            // Connections of different adapter groups never match.
            if (gc1_type.AdapterGroup != gc2_type.AdapterGroup)
                return false;

            // For any adapter group other than Universal, the comparison is handed to
            // AdaptersHelper using the group and its identifier type.
            if (gc1_type.AdapterGroup != ConnectionAdapterGroupEnum.Universal)
                return AdaptersHelper.EqualAdaptersId(gc1_type.AdapterGroup, gc1_type.AdapterIdentificatorType, Conn1, Conn2);
            else
            {
                // Universal connections are compared by transport fields; any connection type not
                // listed here, or a field mismatch, falls through to false.
                switch (Conn1.Type)
                {
                    // COM and USRSERVER are treated as the same transport. Example: COM3 at 9600
                    // on COM matches COM3 at 9600 on USRSERVER, while a different speed does not.
                    case ConnectionTypeEnum.COM:
                    case ConnectionTypeEnum.USRSERVER:
                        switch (Conn2.Type)
                        {
                            case ConnectionTypeEnum.COM:
                            case ConnectionTypeEnum.USRSERVER:
                                {
                                    if (Conn1.ComPortName == Conn2.ComPortName && Conn1.ComSpeed == Conn2.ComSpeed)
                                        return true;
                                }
                                break;
                        }
                        break;

                    case ConnectionTypeEnum.Usb:
                        if (Conn2.Type == ConnectionTypeEnum.Usb)
                        {
                            // A null USB device on the first connection never matches, even when
                            // the second device is null as well.
                            if (Conn1.VspUsbDevice != null && Conn1.VspUsbDevice.Equals(Conn2.VspUsbDevice))
                                return true;
                        }
                        break;



                    // TCP matches only TCP and UDP only UDP, and address and port must both be
                    // equal.
                    case ConnectionTypeEnum.Tcp:
                    case ConnectionTypeEnum.Udp:
                        if (Conn2.Type == Conn1.Type)
                        {
                            if (Conn1.NetworkAddress == Conn2.NetworkAddress && Conn1.NetworkPort == Conn2.NetworkPort)
                                return true;
                        }
                        break;

                    // GSM connections match on phone number alone.
                    case ConnectionTypeEnum.GSM:
                        switch (Conn2.Type)
                        {
                            case ConnectionTypeEnum.GSM:
                                if (Conn1.PhoneNumber == Conn2.PhoneNumber)
                                    return true;
                                break;
                        }
                        break;

                    // LoRa connections match on server id alone.
                    case ConnectionTypeEnum.LoRa:
                        switch (Conn2.Type)
                        {
                            case ConnectionTypeEnum.LoRa:
                                if (Conn1.LoRaServerId == Conn2.LoRaServerId)
                                    return true;
                                break;
                        }
                        break;
                }
            }

            // Reached when no rule above found a match, including pairs of Universal types that
            // differ, such as TCP against GSM.
            return false;
        }
    }
}
