/*
 * Drives one equipment time-synchronisation task: in the WriteTime stage ProcessRequest builds a
 * transport write request carrying the database server time shifted into the equipment's time
 * zone, and ProcessResponse checks the transport reply and, on success, stores the written value
 * as a current-value row and refreshes the cached statistics. ProcessRequest keeps its RequestDef
 * in LastRequest, which ProcessResponse reads back for the parameter id, unit and value. A
 * response is accepted only while the stage is WriteTime and RequestId holds a value. Each return
 * from ProcessResponse first calls Complete with the resulting error code.
 */
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Linq;
using System.Threading;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.Transport;
using ObvaTo.Services.DataService;
using ObvaTo.Services.DataService.Tasks.TimeSync;

namespace ObvaTo.Services.DataService
{
    class DsEquipTaskTimeSync : DsEquipTask
    {
        DsEquipTaskTimeSyncStageEnum stage;

        internal PollDataTypeEnum PollDataType { get; private set; }
        RequestDef LastRequest { get; set; }

        internal DsEquipTaskTimeSync(DsEquip equip, PreTaskTimeSync task) : base(equip, task)
        {
            this.PollDataType = task.PollDataType;
            Stage = DsEquipTaskTimeSyncStageEnum.Init;
        }

        /// <summary>
        /// Assigning a different stage clears RequestId, so ProcessResponse rejects a reply that
        /// belongs to the previous stage; UpdateLastTransaction is called even when the same stage
        /// is assigned again.
        /// </summary>
        internal DsEquipTaskTimeSyncStageEnum Stage
        {
            get { return stage; }
            set
            {
                if (stage != value)
                {
                    stage = value;
                    this.RequestId = null;
                }
                this.UpdateLastTransaction();
            }
        }

        /// <summary>
        /// Builds a request only in the WriteTime stage; every other stage, every unmet
        /// precondition and every caught exception yields null.
        /// </summary>
        internal override VspContentRequest ProcessRequest(in CancellationToken ct)
        {
            switch (this.stage)
            {
                case DsEquipTaskTimeSyncStageEnum.WriteTime:
                    {
                        var session = this.Equip.Session;
                        var equip = this.Equip;
                        TsRequestContent ret = null;

                        try
                        {
                            using (var db = CreateDatabaseInstanceForTask())
                            using (var unitOfWork = db.CreateSessionBag())
                            {
                                // TimeSync is tested as a bit mask, so other flags set alongside
                                // it in PollDataType do not matter.
                                bool isSyncTime = (PollDataType & PollDataTypeEnum.TimeSync) == PollDataTypeEnum.TimeSync;
                                bool allowSetDateTime = this.Equip.Driver.EquipTypeInfo.AllowSetDateTime();
                                if (isSyncTime && allowSetDateTime &&
                                    Program.ServiceCore.EnableEquipSetDateTime(Equip.EquipDef.Id, out EquipPropertiesTimeZone timeZoneProperties))
                                {
                                    var moAll = Equip.Driver.EquipTypeInfo.GetSetDateTimeMeasureParams();
                                    // With no writable time parameter, or no SecondUnix unit, null
                                    // is returned without calling Complete; the using blocks still
                                    // dispose the database and session objects.
                                    if (moAll == null || !moAll.Any()) { return null;}
                                    // Only the first parameter the driver reports for setting the
                                    // date and time is written.
                                    var mo = moAll.First();
                                    var unitInfo = MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.SecondUnix, false);
                                    if (unitInfo == null) { return null;}
                                    ret = new TsRequestContent();
                                    ret.GroupConnections.Add(Equip.Session.GroupConnection);
                                    if (Equip.Session.SipAccount != null)
                                    {
                                        ret.SipAccounts.Add(Equip.Session.SipAccount);
                                    }
                                    ret.Equips.Add(equip.EquipDef);                                    
                                    ret.CommandType = TransportServiceCommandEnum.Write;                                    

                                    // A time zone index of 0 stands for no zone, so the default
                                    // zone becomes null when no default is configured or its index
                                    // is 0.
                                    var defTZ = Program.ServiceCore.DefaultEquipTimeZone != null ? Program.ServiceCore.DefaultEquipTimeZone.TimeZoneIndex : 0;
                                    VspTimeZone defaultTZ = defTZ == 0 ? null : VspGlobal.TimeZones[defTZ];

                                    int eqTZ = timeZoneProperties == null ? -1 : timeZoneProperties.TimeZoneIndex;
                                    // eqTZ is -1 when no equipment properties came back, which
                                    // falls back to the default zone. With 0 the equipment has no
                                    // zone, and any other index is looked up; e.g. eqTZ = -1 with
                                    // a default index of 3 uses zone 3, while eqTZ = 5 uses zone
                                    // 5.
                                    VspTimeZone equipTz = eqTZ == -1 ? defaultTZ : eqTZ == 0 ? null : VspGlobal.TimeZones[eqTZ];

                                    // When eqTZ is 0, null is passed for the default zone as well,
                                    // so GetTimeForEquip sees both zones as null and applies the
                                    // server's own offset.
                                    MeasureValue value = MeasureValue.FromValue(GetTimeForEquip(unitOfWork.SessionSpDef, eqTZ == 0 ? null : defaultTZ, equipTz), DataTypeInfo.DateTime, unitInfo);
                                    var param = ParamDef.FromDb(unitOfWork.SessionSpDef, mo.EquipTypeParamId.Value);
                                    ret.Params.Add(param);
                                    RequestDef item = new RequestDef();
                                    item.EquipId = equip.EquipDef.Id;
                                    item.ParamId = param.Id;
                                    item.RequestType = RequestTypeEnum.AppWrite;
                                    item.Properties = RequestPropertiesEnum.SyncTime;
                                    // Value is set as well as ValueWrite because ProcessResponse
                                    // stores Value in the current-value row.
                                    item.Value = item.ValueWrite = value.ToString();
                                    item.MeasureUnitType = MeasureUnitTypeEnum.SecondUnix;
                                    // Kept so that ProcessResponse can build the stored row from
                                    // the request that was sent.
                                    this.LastRequest = item;

                                    ret.Requests.Add(item);
                                    return ret;
                                }
                                else
                                {
                                    // Only a requested sync on a driver that cannot set the time
                                    // completes the task here; when the flag is missing or
                                    // EnableEquipSetDateTime returns false, null is returned and
                                    // the task is left open.
                                    if (isSyncTime && !allowSetDateTime)
                                    {
                                        this.Complete(ErrorEnum.DriverNotSupportRequestType);
                                        return null;
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Any exception while building the request is logged at debug level
                            // only, and the method falls through to return null.
                            string msg = $"Ошибка при формировании запроса для прибора Id={equip.EquipDef.Id}";
                            Program.Log.Write(VspLogMessageType.Debug, "Создание запроса", msg);
                        }
                    }
                    break;
            }
            return null;
        }


        internal override void ProcessResponse(in VspContentResponse dataResponse, in CancellationToken cancellationToken)
        {
            // A response is valid only in the WriteTime stage after a request id has been
            // assigned; otherwise the task completes with RequestNotPresent.
            bool mayBeProcessed = false;
            if (this.Stage == DsEquipTaskTimeSyncStageEnum.WriteTime)
                mayBeProcessed = this.RequestId.HasValue;

            if (!mayBeProcessed)
            {
                this.Complete(ErrorEnum.RequestNotPresent);
                return;
            }
            if (dataResponse is not TsResponseContentBase typedResponseContent)
            {
                this.Complete(ErrorEnum.TransportTypeNotEqualsWaited);
                return;
            }
            var taskResult = dataResponse.Error;

            var equip = this.Equip;
            // The rest of the handling, including the database write and Complete, runs under the
            // equipment session's write lock and honours the cancellation token while waiting for
            // it.
            using (LockTicket.Create(this.Equip.Session.Locker, LockTypeEnum.Write, cancellationToken))
            {
                if (taskResult == ErrorEnum.Ok)
                {
                    // An Ok transport result is refined from the individual responses. No
                    // responses gives ResponseNotPresent, and the result stays Ok if at least one
                    // response has a result in CurrentResultsForSave. When none has, a shared
                    // result such as all three responses reporting the same error becomes the task
                    // result, while mixed results give ResponseNotPresent.
                    if (typedResponseContent.Responses.Count == 0)
                    {
                        taskResult = ErrorEnum.ResponseNotPresent;
                    }
                    //Есть ли в ответе результат, подходящий для сохранения в таблицу текущих значений 
                    else if (!typedResponseContent.Responses.Any(c => DsEquipTaskPollCurrent.CurrentResultsForSave.Contains(c.Result)))
                    {
                        //Если нет, то берем результат первого ответа 
                        if (typedResponseContent.Responses
                            .All(c => c.Result == typedResponseContent.Responses[0].Result))
                        {
                            taskResult = typedResponseContent.Responses[0].Result;
                        }
                        else
                        {
                            taskResult = ErrorEnum.ResponseNotPresent;
                        }
                    }
                }

                //Сохранение в БД текущих значений
                if (taskResult == ErrorEnum.Ok)
                {
                    using (var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource)), DataLayerTypeEnum.Linq, CachedTableCollection.Default))
                    {
                        // LastPollDataStartTime is set and persisted only the first time, taken
                        // from the service core's local system time.
                        if (!equip.LastPollDataStartTime.HasValue)
                        {
                            //попЫтка отсечь блоки данных, пришедшие позднее начала работы задачи
                            equip.LastPollDataStartTime = Program.ServiceCore.SystemTimeOffset.LocalDateTime;
                            Program.ServiceCore.UpdateLastPollDataStartTime(equip.EquipDef.Id, equip.LastPollDataStartTime.Value, db);
                        }

                        {
                            using (var unitOfWork = db.CreateSessionBag())
                            {

                                XPClassInfo tableXpClassInfo = VspDataHelper.CreateSpDataCurrentClass(unitOfWork.SessionSpData.Dictionary);
                                // Makes sure the current-values table for this class exists before
                                // a row is created in it.
                                db.CreateArchiveTableIfNotExists("{VSpDb:spbase}", tableXpClassInfo, SystemMessageObjectTypeEnum.Current, PollDataTypeEnum.All_Currents);
                                // The latest ResponseTime among the responses is used; when none
                                // carry one, the local current time is used instead.
                                var time = typedResponseContent.Responses.Where(c => c.ResponseTime.HasValue).ToArray();
                                DateTimeOffset responseTime;
                                if (time.Length > 0)
                                {
                                    responseTime = time.Max(c => c.ResponseTime.Value);
                                }
                                else
                                {
                                    responseTime = DateTimeOffset.Now;
                                }
                                var newData_0 = (DbTable_CurVal_ParamsBase)tableXpClassInfo.CreateObject(unitOfWork.SessionSpData);
                                newData_0.Key.EquipId = this.Equip.EquipDef.Id;
                                // The key time goes through LimitAsCurrentTS, while TimeUtc keeps
                                // the unmodified response time.
                                newData_0.Key.PollTimeUtc = VspCommonHelper.LimitAsCurrentTS(responseTime.UtcDateTime);
                                newData_0.Key.EquipTypeParamId = this.LastRequest.ParamId;
                                // Channel -1 is the channel number written for this row.
                                newData_0.Key.ChannelNumber = -1;
                                newData_0.TimeUtc = responseTime.UtcDateTime;
                                newData_0.PollDataType = (int)PollDataTypeEnum.TimeSync;
                                newData_0.Error = (int)taskResult;
                                newData_0.MeasureUnit = (int)this.LastRequest.MeasureUnitType;
                                // The stored value is the time string that was written to the
                                // equipment, taken from LastRequest, not a value read back from
                                // the response.
                                newData_0.Value = this.LastRequest.Value;
                                var newData_1 = new DbTable_CurVal_ParamsBase[] { newData_0};

                                // The row is committed before the statistics are updated, so the
                                // rebuild from the table below can see it.
                                unitOfWork.SessionSpData.CommitChanges();

                                var current = Program.ServiceCore.GetCurrentStatistic(equip.EquipDef.Id, PollDataTypeEnum.TimeSync);
                                if (current != null)
                                {
                                    // A cached statistic is extended with the new row and replaced
                                    // only when rows were actually appended.
                                    if (current.AppendFromRows(unitOfWork, newData_1, out PollDataCurrentStatistic actuallyApended))
                                    {
                                        Program.ServiceCore.UpdateCurrentStatistic(equip.EquipDef.Id, actuallyApended);
                                    }
                                }
                                else
                                {
                                    // Without a cached statistic, it is rebuilt from the table for
                                    // this equipment and TimeSync.
                                    var fromDb = PollDataCurrentStatistic.CollectFromDbTable(unitOfWork, equip.EquipDef.Id, PollDataTypeEnum.TimeSync);
                                    Program.ServiceCore.UpdateCurrentStatistic(equip.EquipDef.Id, fromDb);
                                }
                            }
                        }
                    }
                }
                // Complete runs with the final result whether or not a row was saved, and still
                // inside the session lock.
                this.Complete(taskResult);

            }
        }

        /// <summary>
        /// Returns the database server's UTC time shifted by the equipment zone's offset, else the
        /// default zone's offset, else, when both are null, the server offset reported by the
        /// session.
        /// </summary>
        DateTime GetTimeForEquip(UnitOfWork session, VspTimeZone defaultTZ, VspTimeZone equipTZ)
        {
            var ret = session.GetSystemTimeUtc();
            var timeSpanOffset = session.GetSystemTimeUtcSpanOffset();
            // Rebuilding from components gives a DateTime with unspecified Kind that keeps only
            // whole milliseconds.
            var retUtc = new DateTime(ret.Year, ret.Month, ret.Day, ret.Hour, ret.Minute, ret.Second, ret.Millisecond);
            TimeSpan addTime;
            if (defaultTZ == null &&  equipTZ == null)
            {
                addTime = timeSpanOffset;
            }
            else
            {
                if(equipTZ == null)
                {
                    addTime = defaultTZ.Offset;
                }
                else
                {
                    addTime = equipTZ.Offset;
                }
            }
            // For example, a server UTC time of 10:00 with an equipment zone offset of +03:00
            // gives 13:00.
            var retEquip = retUtc + addTime;
            return retEquip;
        }
    }
}
