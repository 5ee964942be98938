/*
 * Runs one current-data poll of a device as a staged task, driven by alternating calls to
 * ProcessRequest and ProcessResponse. In ReadSettings it sends the setting requests held in
 * EquipSettingProcessInfo, repeating rounds until none remain. It then checks the device type and
 * serial number, saves the settings and moves to ReadParams. In ReadParams it gathers the
 * parameters chosen by the PollDataType flags into Items and sends them as one request. It matches
 * the responses back to Items and, on success, writes one current-value row per parameter and
 * channel, raises device events and refreshes telemetry statistics. Changing Stage clears
 * RequestId, and ProcessResponse ends by setting the next stage, by waiting for more of a partial
 * reply, or by calling Complete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services.DataService;

namespace ObvaTo.Services.DataService
{
    internal class DsEquipTaskPollCurrent : DsEquipTask
    {
        #region Fields

        /// <summary>
        /// Result codes that count as a usable answer for the poll as a whole. In ReadParams, when
        /// the overall result is Ok but no matched response carries any of these codes, the overall
        /// result is replaced: by the shared code if every response has the same one, otherwise by
        /// ResponseExpected.
        /// </summary>
        internal static readonly HashSet<ErrorEnum> CurrentResultsForSave = new HashSet<ErrorEnum>
        {
            ErrorEnum.Ok, ErrorEnum.ReceiveDataEmpty,
            ErrorEnum.CanNotParseResponse, ErrorEnum.WrongResponseLength,
            ErrorEnum.AlyansErrorInterval, ErrorEnum.AlyansWrongParamCode, ErrorEnum.AlyansDataNotReadyFlag,
            ErrorEnum.AlyansWrongExtPaymentDate, ErrorEnum.AlyansReqAndResAllZero, ErrorEnum.AlyansReqAndResNotEqual,
            ErrorEnum.AlyansUnknownRequestCode, ErrorEnum.AlyansRequestBufferOverflow, ErrorEnum.AlyansParamCodeNotInCCIT,
            ErrorEnum.AlyansWrongDateTimeInParams, ErrorEnum.AlyansNoTelegramUrovProtocol, ErrorEnum.AlyansWrongResponseCode,
            ErrorEnum.SpTmKingParamIsNotSupported,
            ErrorEnum.IecParamWithUnknownMeasureUnit, ErrorEnum.WinDirTable408StatusWord
        };

        #endregion

        #region Properties

        /// <summary>
        /// Parameters requested in ReadParams, one entry per distinct parameter as judged by
        /// RequestDef.EqualsParam, each tagged with the PollDataType flags that asked for it.
        /// ProcessResponse attaches the matching response to each entry and builds the database
        /// rows from them.
        /// </summary>
        private List<DsEquipTaskPollCurrentItem> Items = new List<DsEquipTaskPollCurrentItem>();

        /// <summary> "Должен" Вид запрашиваемых данных: текущие и/или настройки прибора </summary>
        internal PollDataTypeEnum PollDataType { get; private set; }
        /// <summary> Принудительно запросить настройки прибора </summary>
        internal bool ForcePollEquipSettings { get; private set; }

        /// <summary> Информация для обработки настроек прибора </summary>
        internal EquipSettingProcessInfo EquipSettingProcessInfo { get; private set; }

        /// <summary> Стадия выполнения задания </summary>
        private DsEquipTaskPollCurrentStageEnum stage;
        internal DsEquipTaskPollCurrentStageEnum Stage
        {
            get => stage;
            set
            {
                // Only a real change clears RequestId, so ProcessResponse rejects replies from the
                // previous stage until RequestId is set again.
                if (stage != value)
                {
                    stage = value;
                    RequestId = null;
                }

                // Any assignment, even of the same stage, refreshes the last-transaction time.
                UpdateLastTransaction();
            }
        }

        /// <summary>
        /// Установить стадию выполнения задания
        /// </summary>
        /// <param name="stage">Стадия выполнения задания</param>
        internal void SetStage(DsEquipTaskPollCurrentStageEnum stage)
        {
            var oldStage = Stage;
            Stage = stage;

            // The setter keeps RequestId when the stage does not change, so another ReadSettings
            // round started from ReadSettings clears it explicitly here. A repeat of any other
            // stage keeps RequestId.
            if(stage == DsEquipTaskPollCurrentStageEnum.ReadSettings && stage == oldStage)
                RequestId = null;
        }

        #endregion

        #region Init

        internal DsEquipTaskPollCurrent(DsEquip equip, PreTaskPollCurrent task) : base(equip, task)
        {
            // The task starts in Init, for which ProcessRequest builds nothing; the poll flags are
            // copied from the pre-task and have private setters, so they stay fixed for the task's
            // life.
            Stage = DsEquipTaskPollCurrentStageEnum.Init;
            PollDataType = task.PollDataType;
            ForcePollEquipSettings = task.ForcePollEquipSettings;
        }

        #endregion

        /// <summary>
        /// Returns null for any stage other than ReadSettings and ReadParams. It also returns null
        /// when no setting requests remain, when a setting parameter is missing from the database,
        /// when an exception occurs, and when ReadParams selects no parameters (after completing
        /// the task with Ok).
        /// </summary>
        internal override VspContentRequest ProcessRequest(in CancellationToken cancellationToken)
        {
            switch (Stage)
            {
                case DsEquipTaskPollCurrentStageEnum.ReadSettings:
                case DsEquipTaskPollCurrentStageEnum.ReadParams: break;
                default: return null;
            }

            var session = Equip.Session;
            var equip = Equip;
            try
            {
                switch (Stage)
                {
                    case DsEquipTaskPollCurrentStageEnum.ReadSettings:
                    {
                        // Created once per task and kept across rounds; after each settings reply
                        // ProcessResponse checks its Requests list to decide whether another
                        // ReadSettings round is needed.
                        if (EquipSettingProcessInfo == null)
                            EquipSettingProcessInfo = Equip.Driver.EquipTypeInfo.GetEquipSettingProcessInfo(
                                EquipSettingProcessReasonEnum.Poll, equip.EquipDef.Id, equip.EquipDef.Settings);

                        if (EquipSettingProcessInfo.Requests.Count == 0)
                            return null;

                        var request = new TsRequestContent();
                        AddGroupConnectionDef(request, session);
                        request.Equips.Add(equip.EquipDef);

                        // A short-lived database session used only to look up parameter
                        // definitions; both are disposed when the case block ends.
                        using var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists));
                        using Session dbSession = db.CreateSession();
                        request.ParamEvents = ResponseEventTypeEnum.OnlyServerError;
                        DbEquipTypeParam equipTypeParam;
                        foreach (var requestDef in EquipSettingProcessInfo.Requests)
                        {
                            // A single missing parameter definition aborts the whole settings
                            // request: nothing is sent and the task stays in ReadSettings.
                            if ((equipTypeParam = dbSession.Query<DbEquipTypeParam>()
                                .FirstOrDefault(c => c.Id == requestDef.ParamId)) == null)
                                return null;

                            request.Params.Add(ParamDef.FromDb(equipTypeParam));
                            request.Requests.Add(requestDef);
                        }
                        return request;
                    }
                    case DsEquipTaskPollCurrentStageEnum.ReadParams:
                    {
                        // The database copy of the device, equipDb, is needed to read its
                        // parameter sets.
                        using var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists));
                        using var dbSession = db.CreateSession();
                        var equipDb = dbSession.GetObjectByKey<DbEquip>(equip.EquipDef.Id);
                        var request = new TsRequestContent();

                        // Unlike ReadSettings, the group connection and the optional SIP account
                        // are taken directly from the session instead of through
                        // AddGroupConnectionDef.
                        request.GroupConnections.Add(Equip.Session.GroupConnection);
                        if (Equip.Session.SipAccount != null)
                            request.SipAccounts.Add(Equip.Session.SipAccount);

                        request.Equips.Add(equip.EquipDef);
                        request.CommandType = TransportServiceCommandEnum.EquipData;
                        request.ParamEvents = ResponseEventTypeEnum.OnlyStatusWordAndParamValue;

                        RequestDef paramCalc;
                        if (PollDataType.HasFlag(PollDataTypeEnum.SetParams) ||
                            PollDataType.HasFlag(PollDataTypeEnum.EquipCustomizing))
                        {
                            // SetParams selects every set with IsPollAllowed; EquipCustomizing
                            // selects the IsCustomizing sets whose ids the service core lists for
                            // this device. A set matching both is added twice, and AddItem merges
                            // the repeated parameters.
                            var sets = SetHelper.GetEquipSets(equipDb);

                            //выбрать необходимые наборы
                            var selectedSets = new List<WrapEquipSet>();

                            //нужны наборы параметров с опрашиваемыми параметрами
                            if (PollDataType.HasFlag(PollDataTypeEnum.SetParams))
                                selectedSets.AddRange(sets.Where(c => c.Set.IsPollAllowed));

                            //нужны настраиваемые параметры
                            if (PollDataType.HasFlag(PollDataTypeEnum.EquipCustomizing))
                            {
                                // A null or empty id list selects no customizing sets.
                                var setIds = Program.ServiceCore.GetEquipCustomizingSetIds(equip.EquipDef);
                                if (setIds != null && setIds.Length > 0)
                                {
                                    selectedSets.AddRange(
                                        sets.Where(c => c.Set.IsCustomizing && setIds.Contains(c.Set.Id)));
                                }
                            }

                            //если есть выбранные параметры
                            if(selectedSets.Count > 0)
                            {
                                ParamDef paramDef;
                                foreach (var set in selectedSets)
                                {
                                    foreach (var setParamWrap in SetHelper.GetEquipSetParams(set))
                                    {
                                        //новый ParamDef
                                        paramDef = ParamDef.FromDb(setParamWrap.SetParam.EquipTypeParamId);
                                        // Upsert keeps one ParamDef per parameter even when
                                        // several sets contain it.
                                        request.Params.Upsert(paramDef);

                                        // новый RequestDef
                                        paramCalc = new RequestDef
                                        {
                                            EquipId = equip.EquipDef.Id,
                                            ParamId = setParamWrap.SetParam.EquipTypeParamId.Id,
                                            RequestType = RequestTypeEnum.Current,
                                            Properties = RequestPropertiesEnum.ParamValue
                                        };

                                        // Channel, read code and write code are copied from the
                                        // set parameter only when IsNeedEnterChannel requires an
                                        // entered channel, and each only when the set gives a
                                        // value; otherwise the RequestDef keeps its defaults.
                                        if (EquipTypeInfo.IsNeedEnterChannel(paramDef.ChannelNumber))
                                        {
                                            if (setParamWrap.SetParam.ChannelNumber != null)
                                                paramCalc.ChannelNumber = setParamWrap.SetParam.ChannelNumber.Value;
                                            if (setParamWrap.SetParam.ReadCode != null)
                                                paramCalc.ReadCode = setParamWrap.SetParam.ReadCode.Value;
                                            if (setParamWrap.SetParam.WriteCode != null)
                                                paramCalc.WriteCode = setParamWrap.SetParam.WriteCode.Value;
                                        }

                                        // The tag is the requested flags limited to SetParams and
                                        // EquipCustomizing, not the kind of set the parameter came
                                        // from. With PollDataType = SetParams | EquipCustomizing |
                                        // EquipEvents, every set parameter is tagged SetParams |
                                        // EquipCustomizing; with only SetParams, it is tagged
                                        // SetParams.
                                        AddItem(paramCalc, PollDataType & (PollDataTypeEnum.SetParams | PollDataTypeEnum.EquipCustomizing));
                                    }
                                    
                                }
                            }
                        }

                        // Reused by the three blocks below; each fills it with the device type's
                        // parameter ids for its own flag.
                        List<int> equipTypeParamIds = null;

                        //нужны нормированные параметры защиты
                        if (PollDataType.HasFlag(PollDataTypeEnum.EquipEvents))
                        {
                            // Ids with no matching DbEquipTypeParam row produce no request.
                            // ToArray runs the query before ParamDef.FromDb maps each row in
                            // memory. These RequestDefs carry no channel, read or write code.
                            equipTypeParamIds = Equip.Driver.EquipTypeInfo.GetStatusWordCurrentParams();
                            if (equipTypeParamIds.Count > 0)
                            {
                                foreach (var paramDef in dbSession.Query<DbEquipTypeParam>()
                                    .Where(c => equipTypeParamIds.Contains(c.Id))
                                    .ToArray()
                                    .Select(c => ParamDef.FromDb(c)))
                                {
                                    request.Params.Upsert(paramDef);

                                    paramCalc = new RequestDef
                                    {
                                        EquipId = equip.EquipDef.Id,
                                        ParamId = paramDef.Id,
                                        RequestType = RequestTypeEnum.Current,
                                        Properties = RequestPropertiesEnum.ParamValue
                                    };

                                    AddItem(paramCalc, PollDataTypeEnum.EquipEvents);
                                }
                            }
                        }

                        //нужны исходные параметры защиты
                        if (PollDataType.HasFlag(PollDataTypeEnum.ColdWater))
                        {
                            // Same pattern for the cold-water parameters, tagged ColdWater.
                            equipTypeParamIds = Equip.Driver.EquipTypeInfo.GetColdWaterCurrentParams();
                            if (equipTypeParamIds.Count > 0)
                            {
                                foreach (var paramDef in dbSession.Query<DbEquipTypeParam>()
                                             .Where(c => equipTypeParamIds.Contains(c.Id))
                                             .ToArray()
                                             .Select(c => ParamDef.FromDb(c)))
                                {
                                    request.Params.Upsert(paramDef);

                                    paramCalc = new RequestDef
                                    {
                                        EquipId = equip.EquipDef.Id,
                                        ParamId = paramDef.Id,
                                        RequestType = RequestTypeEnum.Current,
                                        Properties = RequestPropertiesEnum.ParamValue
                                    };

                                    AddItem(paramCalc, PollDataTypeEnum.ColdWater);
                                }
                            }
                        }

                        //нужны параметры базы данных
                        if (PollDataType.HasFlag(PollDataTypeEnum.EquipDatabaseParams))
                        {
                            // The database parameter list can repeat a ParamId, so Distinct keeps
                            // one id of each before the lookup.
                            equipTypeParamIds = Equip.Driver.EquipTypeInfo.EquipDatabaseParams.Select(it => it.ParamId).Distinct().ToList();
                            if (equipTypeParamIds.Count > 0)
                            {
                                foreach (var paramDef in dbSession.Query<DbEquipTypeParam>()
                                    .Where(c => equipTypeParamIds.Contains(c.Id))
                                    .ToArray()
                                    .Select(c => ParamDef.FromDb(c)))
                                {
                                    request.Params.Upsert(paramDef);

                                    paramCalc = new RequestDef
                                    {
                                        EquipId = equip.EquipDef.Id,
                                        ParamId = paramDef.Id,
                                        RequestType = RequestTypeEnum.Current,
                                        Properties = RequestPropertiesEnum.ParamValue
                                    };

                                    AddItem(paramCalc, PollDataTypeEnum.EquipDatabaseParams);
                                }
                            }
                        }

                        // Each Item becomes one request, so a parameter asked for by several flags
                        // is requested once.
                        request.Requests.AddRange(Items.Select(it => it.Request));
                        // With nothing selected there is nothing to poll, so the task finishes
                        // with Ok here and no empty request is sent.
                        if(request.Requests.Count == 0)
                        {
                            Complete(ErrorEnum.Ok);
                            return null;
                        }

                        return request;
                    }
                }
            }
            catch
            {
                // Any exception while building the request is only logged at Debug level. The task
                // is not completed, and null means nothing is sent.
                var message = $"Ошибка при формировании запроса для прибора Id={equip.EquipDef.Id}";
                Program.Log.Write(VspLogMessageType.Debug, "Создание запроса", message);
                return null;
            }

            return null;
        }

        internal override void ProcessResponse(in VspContentResponse dataResponse, in CancellationToken cancellationToken)
        {
            // Replies are accepted only in the two working stages and only while RequestId is set.
            // Because a stage change clears RequestId, a late reply after the change ends the task
            // with MessageBoxDifferentRequestId.
            if (!(Stage == DsEquipTaskPollCurrentStageEnum.ReadSettings ||
                  Stage == DsEquipTaskPollCurrentStageEnum.ReadParams) ||
                !RequestId.HasValue)
            {
                Complete(ErrorEnum.MessageBoxDifferentRequestId);
                return;
            }

            // в случае успеха
            var responseContent = dataResponse as TsResponseContentBase;
            //если не является ответом сервера
            if (responseContent == null)
            {
                // A reply that is not transport response content ends the task.
                Complete(ErrorEnum.ResponseTypeMismatch);
                return;
            }

            // The transport-level error of the whole reply; each stage may replace it with a
            // result derived from the individual responses.
            var error = dataResponse.Error;
            // A write lock on the device session is held until the method returns, covering the
            // settings save, the row writes and Complete.
            using var lockTicket = LockTicket.Create(Equip.Session.Locker, LockTypeEnum.Write, cancellationToken);

            var pollDataEquip = Equip;

            switch (Stage)
            {
                case DsEquipTaskPollCurrentStageEnum.ReadSettings:
                {
                    var tmp = (TsResponseContentBase)dataResponse;
                    if (tmp.Responses.Count == 0)
                    {
                        Complete(ErrorEnum.ReceiveDataEmpty);
                        return;
                    }

                    // ErrorEnum is compared by numeric value. The first response whose result is
                    // greater than Ok replaces the reply's error; if every result is Ok or lower,
                    // the reply's own error stands.
                    var firstError = tmp.Responses.FirstOrDefault(c => c.Result > ErrorEnum.Ok);
                    error = firstError?.Result ?? error;

                    if (error != ErrorEnum.Ok)
                    {
                        Complete(error);
                        return;
                    }

                    //если есть необработанные настройки, то слать запрос
                    pollDataEquip.Driver.EquipTypeInfo.ProcessEquipSettingResponses(EquipSettingProcessInfo, tmp.Responses);
                    // Leftover setting requests start another ReadSettings round. SetStage clears
                    // RequestId so the next ProcessRequest sends what remains in
                    // EquipSettingProcessInfo.Requests.
                    if (EquipSettingProcessInfo.Requests.Count > 0)
                    {
                        SetStage(DsEquipTaskPollCurrentStageEnum.ReadSettings);
                        return;
                    }

                    //запись данных в БД
                    using var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists));
                    // The unit of work exists before the checks below; on a mismatch it is
                    // disposed without CommitChanges, so no settings are saved.
                    using var unitOfWork = db.CreateUnitOfWork();
                    // The device type derived from the reported "Version" setting must equal the
                    // driver's type code; otherwise the task ends with EquipTypeMismatch.
                    if (pollDataEquip.Driver.EquipTypeInfo.Code !=
                        EquipTypeHelper.GetEquipTypeByVersion(pollDataEquip.EquipDef.Settings["Version"], pollDataEquip.Driver.EquipTypeInfo.SearchGroup,
                            pollDataEquip.Driver.EquipTypeInfo))
                    {
                        Complete(ErrorEnum.EquipTypeMismatch);
                        return;
                    }
                    

                    // The stored serial number must match the one read from the device, either as
                    // is or with the suffix "(1)" or "(2)", compared by the driver's
                    // SerialNumberType. If none of the three match, the task also ends with
                    // EquipTypeMismatch.
                    if (!EquipTypeInfo.EqualSerialNumbers(pollDataEquip.Driver.EquipTypeInfo.SerialNumberType,
                            pollDataEquip.EquipDef.SerialNumber, (string)pollDataEquip.EquipDef.Settings.TempData["SerialNumber"]) &&
                        !EquipTypeInfo.EqualSerialNumbers(pollDataEquip.Driver.EquipTypeInfo.SerialNumberType,
                            pollDataEquip.EquipDef.SerialNumber, (string)pollDataEquip.EquipDef.Settings.TempData["SerialNumber"] + "(1)") &&
                        !EquipTypeInfo.EqualSerialNumbers(pollDataEquip.Driver.EquipTypeInfo.SerialNumberType,
                            pollDataEquip.EquipDef.SerialNumber, (string)pollDataEquip.EquipDef.Settings.TempData["SerialNumber"] + "(2)"))
                    {
                        Complete(ErrorEnum.EquipTypeMismatch);
                        return;
                    }

                    // The settings are committed before the last-settings-poll time and the
                    // UPDATE_EQUIP_SETTINGS message are recorded.
                    EquipSettingsInfo.SaveEquipSettings(unitOfWork, pollDataEquip.EquipDef.Id, pollDataEquip.Driver.EquipTypeInfo, pollDataEquip.EquipDef.Settings);
                    unitOfWork.CommitChanges();
                    Program.ServiceCore.UpdateLastPollDataEquipSettings(pollDataEquip.EquipDef.Id, Program.ServiceCore.SystemTimeOffset, db);
                    Program.ServiceCore.UpdateMessage(unitOfWork, SystemMessageObject.FromEquip(pollDataEquip.EquipDef.Id),
                        SystemMessageCode.FromEnum(PollDataMessageEnum.UPDATE_EQUIP_SETTINGS), ErrorEnum.Ok);

                    // The settings part is done. The task stays active and moves to ReadParams, so
                    // the next ProcessRequest builds the parameter request.
                    SetStage(DsEquipTaskPollCurrentStageEnum.ReadParams);
                    return;
                }
                case DsEquipTaskPollCurrentStageEnum.ReadParams:
                {
                    // данные имеются
                    foreach (var response in responseContent.Responses)
                    {
                        // Each response is attached to the Item with the same parameter; responses
                        // with no matching Item are ignored. Items persist between calls, so
                        // partial replies accumulate, and a later response for the same Item
                        // replaces an earlier one.
                        var item = Items.FirstOrDefault(it => RequestDef.EqualsParam(it.Request, response));
                        if (item != null)
                            item.Response = response;
                    }

                    //общий результат чтения
                    if (error == ErrorEnum.LinkCanceled_SystemNotWork)
                    {
                        // The transport service marks a partial answer (requests still pending)
                        // with LinkCanceled_SystemNotWork: the reply is not final. Responses are kept,
                        // activity is noted and the task waits for more.
                        UpdateLastTransaction();
                        return;
                    }

                    //проверка необходимости общей ошибки по всем заданиям (Responses)
                    if (error == ErrorEnum.Ok)
                    {
                        // Only Items that received a response count. If two responses both carry
                        // code A and A is outside CurrentResultsForSave, the result is A. Codes A
                        // and B, both outside the set, give ResponseExpected. A single Ok response
                        // keeps the result Ok.
                        var responses = Items.Select(it => it.Response).Where(it => it != null).ToArray();
                        if (responses.Length == 0)
                            error = ErrorEnum.ResponseExpected;
                        else if (!responses.Any(c => CurrentResultsForSave.Contains(c.Result)))
                        {
                            if (responses.All(c => c.Result == responses[0].Result))
                                error = responses[0].Result;
                            else
                                error = ErrorEnum.ResponseExpected;
                        }
                    }

                    if (error == ErrorEnum.Ok)
                    {
                        //проверка наличия значений "Начало опроса текущих данных"
                        using var db = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaOnly));

                        // The start time of current-data polling is written once per device, only
                        // while it is unset, from the service's system time.
                        if (!pollDataEquip.LastPollDataStartTime.HasValue)
                        {
                            //запись времени начала опроса текущих данных
                            pollDataEquip.LastPollDataStartTime = Program.ServiceCore.SystemTimeOffset.LocalDateTime;
                            Program.ServiceCore.UpdateLastPollDataStartTime(pollDataEquip.EquipDef.Id, pollDataEquip.LastPollDataStartTime.Value, db);
                        }

                        //запись данных в БД
                        using var session = db.CreateSessionBag<UnitOfWork, UnitOfWork>();

                        // The current-values class is built from the session's dictionary, and its
                        // archive table is created if absent, registered for the listed poll-data
                        // flags.
                        var xpClassSpData = VspDataHelper.CreateSpDataCurrentClass(session.SessionSpData.Dictionary);
                        db.CreateArchiveTableIfNotExists("{VSpDb:spbase}", xpClassSpData, SystemMessageObjectTypeEnum.Equip,
                            PollDataTypeEnum.CURRENT_CHANNEL_OWEN | PollDataTypeEnum.CURRENT_CHANNEL_MODBUS |
                            PollDataTypeEnum.SetParams | PollDataTypeEnum.EquipEvents |
                            PollDataTypeEnum.EquipCustomizing | PollDataTypeEnum.ColdWater |
                            PollDataTypeEnum.EquipDatabaseParams);

                        // All rows share one poll time: the latest ResponseTime among the
                        // responses, or the local current time when no response carries one.
                        var pollTime = Items.Where(it => it.Response?.ResponseTime != null).ToArray() switch
                        {
                            var tmpPollTime when tmpPollTime.Length != 0 => tmpPollTime.Max(c => c.Response.ResponseTime.Value),
                            _ => DateTimeOffset.Now
                        };

                        DbTable_CurVal_ParamsBase dbRow;
                        var dbRows = new List<DbTable_CurVal_ParamsBase>();
                        var allPollDataType = PollDataTypeEnum.None;

                        foreach (var item in Items)
                        {
                            if (item.Response is { } response)
                            {
                                var itemPollDataType = item.PollDataType;
                                // Rows are keyed by device, poll time normalised by
                                // LimitAsCurrentTS, parameter and channel. When two Items answer
                                // for the same parameter and channel, only the first gets a row,
                                // and the later Item's flags are not added to allPollDataType.
                                if ((dbRow = dbRows.FirstOrDefault(c =>
                                    c.Key.EquipId == pollDataEquip.EquipDef.Id &&
                                    VspCommonHelper.LimitAsCurrentTS(c.Key.PollTimeUtc) == VspCommonHelper.LimitAsCurrentTS(pollTime.UtcDateTime) &&
                                    c.Key.EquipTypeParamId == response.ParamId &&
                                    c.Key.ChannelNumber == response.ChannelNumber)) == null)
                                {
                                    dbRow = (DbTable_CurVal_ParamsBase)xpClassSpData.CreateObject((Session) session.SessionSpData);
                                    dbRow.Key.EquipId = pollDataEquip.EquipDef.Id;
                                    dbRow.Key.PollTimeUtc = VspCommonHelper.LimitAsCurrentTS(pollTime.UtcDateTime);
                                    dbRow.Key.EquipTypeParamId = response.ParamId;
                                    dbRow.Key.ChannelNumber = response.ChannelNumber;
                                    // The row's own time is the response's time, falling back to
                                    // the shared poll time.
                                    dbRow.TimeUtc = (response.ResponseTime?.UtcDateTime) ?? pollTime.UtcDateTime;
                                    dbRow.PollDataType = (int?)itemPollDataType;
                                    allPollDataType |= itemPollDataType;

                                    // A failed response stores no value. Its error is its own
                                    // result code, except ResponseNotReceivedAfterSendRequest,
                                    // which is replaced by the overall result held in error.
                                    if (response.Result == ErrorEnum.Ok)
                                    {
                                        // Values[0] is stored as the value. Values[1], when
                                        // present and not blank, is looked up as the measure unit;
                                        // an unknown unit leaves MeasureUnit unset.
                                        var responseData = ResponseData.Parse(response);
                                        MeasureUnitInfo measureUnitInfo = null;
                                        if (responseData.Values.Length > 1 && !responseData.Values[1].IsNullOrWhiteSpace())
                                            measureUnitInfo = MeasureUnitHelper.FindMeasureUnit(responseData.Values[1], false);
                                        dbRow.Value = responseData.Values[0];
                                        if (measureUnitInfo != null)
                                            dbRow.MeasureUnit = (int) measureUnitInfo.Type;
                                        dbRow.Error = (int) response.Result;
                                    }
                                    else
                                        dbRow.Error = (int) (response.Result != ErrorEnum.ResponseNotReceivedAfterSendRequest ? response.Result : error);

                                    dbRows.Add(dbRow);
                                }
                            }
                        }

                        // поиск событий
                        List<UpdateMessageData> eventMessages = null;
                        // The rows created above are pending objects of the SpData session. Events
                        // are searched and the rows committed only when there are pending objects.
                        var newObjects = ((Session)session.SessionSpData).GetObjectsToSave();
                        if (newObjects != null && newObjects.Count > 0)
                        {
                            // Both selections depend on IsNewObject and are materialised with
                            // ToArray before CommitChanges, after which the rows no longer count
                            // as new. Device events need the driver's permission; customizing
                            // events need an active subscription and at least one saved row
                            // flagged EquipCustomizing.
                            var dbRowsToParseEvents = Equip.Driver.EquipTypeInfo.AllowPollDataEquipEvents()
                                ? newObjects.OfType<DbTable_CurVal_ParamsBase>().Where(c =>
                                        ((Session)session.SessionSpData).IsNewObject(c))
                                    .ToArray()
                                : null;

                            //поиск настроек для записи событий с настраиваемыми параметрами
                            var dbRowsToCustomizing = Program.ServiceCore.HasActiveSubscription && allPollDataType.HasFlag(PollDataTypeEnum.EquipCustomizing)
                                ? newObjects.OfType<DbTable_CurVal_ParamsBase>().Where(c =>
                                        ((Session)session.SessionSpData).IsNewObject(c) && c.PollDataType.HasValue &&
                                        ((PollDataTypeEnum) c.PollDataType.Value).HasFlag(PollDataTypeEnum.EquipCustomizing))
                                    .ToArray()
                                : null;

                            //сохранение измерений после поиска событий
                            session.SessionSpData.CommitChanges();

                            //запись событий прибора
                            if (dbRowsToParseEvents?.Length > 0)
                            {
                                // Events from both parsers are merged into one list so that a
                                // single UpdateMessages call writes them all.
                                var parsedEvents = PollDataHelper.ParseCurrentEquipEvents(session,
                                    dbRowsToParseEvents,
                                    Equip.Driver.EquipTypeInfo, Equip.EquipDef.Id);
                                if (parsedEvents != null && parsedEvents.Count > 0)
                                {
                                    if (eventMessages == null)
                                        eventMessages = parsedEvents;
                                    else
                                        eventMessages.AddRange(parsedEvents);
                                }
                            }

                            //запись событий для настраиваемых параметров
                            if (dbRowsToCustomizing?.Length > 0)
                            {
                                var parsedEvents = PollDataHelper.ParseCurrentEquipCustomizing(session, dbRowsToCustomizing,
                                    Equip.Driver.EquipTypeInfo, Equip.EquipDef);
                                if (parsedEvents != null && parsedEvents.Count > 0)
                                {
                                    if (eventMessages == null)
                                        eventMessages = parsedEvents;
                                    else
                                        eventMessages.AddRange(parsedEvents);
                                }
                            }
                        }

                        if (eventMessages?.Count > 0)
                            Program.ServiceCore.UpdateMessages(session.SessionSpDef, eventMessages);


                        //обновить суммы телеметрии
                        foreach (var pollDataType in VspCommonHelper.GetEnumUsedFlagValues<PollDataTypeEnum>(PollDataCommonHelper.GetCurrents(allPollDataType)))
                        {
                            // Runs once for each flag that GetCurrents keeps from allPollDataType.
                            // An existing statistic is extended from the new rows and stored only
                            // when AppendFromRows reports a change; with no statistic yet, one is
                            // collected from the table.
                            var statistic = Program.ServiceCore.GetCurrentStatistic(pollDataEquip.EquipDef.Id, pollDataType);
                            if (statistic != null)
                            {
                                if (statistic.AppendFromRows(session, dbRows, out var newStatistic))
                                    Program.ServiceCore.UpdateCurrentStatistic(pollDataEquip.EquipDef.Id, newStatistic, true);
                            }
                            else
                            {
                                var statistic2 = PollDataCurrentStatistic.CollectFromDbTable(session, pollDataEquip.EquipDef.Id, pollDataType);
                                Program.ServiceCore.UpdateCurrentStatistic(pollDataEquip.EquipDef.Id, statistic2, true);
                            }
                        }

                        // обновить источник данных
                        Program.ServiceCore.UpdateLastEquipPollDataSource(db, pollDataEquip.EquipDef.Id, PollDataSourceEnum.Code0x65);
                    }

                    // ReadParams reaches Complete with the overall result whether or not rows were
                    // written; any result other than Ok skips every database write.
                    break;
                }
            }

            //окончание задачи, выставить нужные свойства
            Complete(error);
        }

        /// <summary>
        /// When Items already holds the same parameter, the first RequestDef is kept and the new
        /// flags are ORed into its PollDataType. For example, a parameter added for EquipEvents and
        /// then for ColdWater ends as one Item tagged EquipEvents | ColdWater and is requested
        /// once. Set parameters are added first, so their channel codes win.
        /// </summary>
        private void AddItem(RequestDef request, PollDataTypeEnum pollDataType)
        {
            var item = Items.FirstOrDefault(it => RequestDef.EqualsParam(it.Request, request));
            if (item == null)
            {
                Items.Add(new DsEquipTaskPollCurrentItem
                {
                    Request = request,
                    PollDataType = pollDataType
                });
            }
            else
            {
                item.PollDataType |= pollDataType;
            }
        }
    }
}
