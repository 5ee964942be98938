/*
 * Runs one poll of a single archive table of a device as a staged exchange with a transport
 * service. The stages are connect, optionally switching device control off, reading the device
 * clock, reading settings, reading the archive interval by interval, switching device control back
 * on if it was switched off, and finally sending keep-alives while the written request file is
 * parsed. ProcessRequest builds the request for the current Stage, and ProcessResponse with
 * ProcessResponseInternal interprets the reply and moves Stage; an internal result of NoData means
 * "this stage is done, advance". GetNeedPollDataInfo computes the time ranges that still need
 * polling, PrepareParts turns each range into a child part, and OnCompleteChild moves CurrentPart
 * to the next unfinished part. UpdateCounts sums the parts' response counters into the task's
 * progress figures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Drivers;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Poll task for one archive table; the stage machine lives here, while each child part holds
    /// one time interval and its own counters and request file.
    /// </summary>
    internal class DsEquipTaskPollArchive : DsEquipTask
    {
        /// <summary>
        /// Retry count written both into the archive job sent to the transport service and into the
        /// job stored in the part's request file.
        /// </summary>
        private const int DefaultRetry = 3;

        #region Properties

        /// <summary>
        /// Archive table being polled; its ParamId is the archive parameter requested in the
        /// ReadArchive stage, and its identity decides whether the table is a day, hour or
        /// half-hour archive.
        /// </summary>
        internal TableInfo TableInfo { get; private set; }
        /// <summary>
        /// Requested depth, copied from the task. For user and rewrite tasks it is used as is;
        /// otherwise it only overrides the depth from the equipment poll properties, and only when
        /// this table is one of the archive types those properties allow.
        /// </summary>
        internal PollDataTimeBase ArchiveDepth { get; private set; }
        /// <summary>
        /// When set, a NoData result in ReadTime always leads to ReadSettings, even where the
        /// service would allow skipping the settings read.
        /// </summary>
        internal bool ForcePollEquipSettings { get; private set; }
        internal bool ArchiveAllowFillDataFar { get; private set; }
        /// <summary>
        /// Rewrite mode: GetNeedPollDataInfo replaces the computed need ranges with the whole
        /// looking range, so the full depth is polled again.
        /// </summary>
        internal bool ArchiveReWrite { get; private set; }
        internal bool ArchiveReWriteMissing { get; private set; }
        /// <summary>
        /// Chooses between the ASDV archive-job request and the plain ranged request, and between
        /// the two ways archive replies are saved. It is computed in the constructor and again
        /// after Connect, once the session's AssvSysInfo has been filled from the reply.
        /// </summary>
        internal bool IsAsdvFormat { get; private set; }
        /// <summary>
        /// Set only after Connect, when device control was switched off; once the archive read
        /// finishes it routes the flow through SetDisableEquipControlOff before file parsing.
        /// </summary>
        internal bool IsDisableEquipControlNeed { get; private set; }

        /// <summary>
        /// Device clock reading from the ReadTime stage; it stays null if the clock could not be
        /// read.
        /// </summary>
        internal DsEquipTime EquipTime { get; private set; }
        /// <summary>
        /// Settings requests and responses for this poll, built lazily on the first ReadSettings
        /// request and reused while requests remain. PrepareParts copies its responses into the
        /// parts' setting bags in ASDV format.
        /// </summary>
        internal EquipSettingProcessInfo EquipSettingProcessInfo { get; private set; }

        /// <summary>
        /// Part whose interval is currently being requested, or null before PrepareParts and after
        /// the last part has completed.
        /// </summary>
        internal DsEquipTaskPollArchivePart CurrentPart { get; private set; }

        private DsEquipTaskPollArchiveStageEnum stage;
        /// <summary>
        /// Assigning a different stage clears RequestId, so the next ProcessRequest call issues a
        /// fresh request instead of waiting on the old one. Every assignment, even of the same
        /// value, refreshes the last-transaction time; ProcessResponse relies on this with "Stage =
        /// Stage".
        /// </summary>
        internal DsEquipTaskPollArchiveStageEnum Stage
        {
            get => stage;
            set
            {
                if (stage != value)
                {
                    stage = value;
                    RequestId = null;
                }

                UpdateLastTransaction();
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Starts in BeforeConnect. The ASDV decision made here uses whatever AssvSysInfo the
        /// session already holds; the Connect reply refreshes that value and the decision is made
        /// again.
        /// </summary>
        internal DsEquipTaskPollArchive(DsEquip equip, PreTaskPollArchive task) : base(equip, task)
        {
            Stage = DsEquipTaskPollArchiveStageEnum.BeforeConnect;
            TableInfo = task.TableInfo;
            ArchiveDepth = task.ArchiveDepth;
            ForcePollEquipSettings = task.ForcePollEquipSettings;
            ArchiveAllowFillDataFar = task.AllowFillDataFar;
            ArchiveReWrite = task.ArchiveReWrite;
            ArchiveReWriteMissing = task.ArchiveReWriteMissing;
            // Preliminary value only; ProcessResponseInternal recomputes it after Connect.
            IsAsdvFormat = task.TableInfo.EquipTypeInfo.IsAsdvFormat(task.TableInfo, Equip.GroupConnectionDef, Equip.EquipDef, Equip.Session.AssvSysInfo);
            // Marks the task with the slowest completion strategy.
            CompleteStrategy = TaskCompleteStrategyEnum.VerySlow;
        }

        #endregion
        
        #region Override/virtual TaskNode

        /// <summary>
        /// A task cannot complete while its request file is being parsed, so the two file-parsing
        /// stages are excluded even when the base class would allow completion.
        /// </summary>
        internal override bool CanComplete()
        {
            return
                base.CanComplete() &&
                Stage != DsEquipTaskPollArchiveStageEnum.FileParsingStart &&
                Stage != DsEquipTaskPollArchiveStageEnum.FileParsingWaitComplete;
        }

        #endregion

        /// <summary>
        /// Sets the stage and runs the work tied to entering it. Inside the switch, "stage" is the
        /// parameter, not the field, so the guard compares the new value with the value held before
        /// the call.
        /// </summary>
        internal void SetStage(DsEquipTaskPollArchiveStageEnum stage)
        {
            DsEquipTaskPollArchiveStageEnum oldStage = Stage;
            Stage = stage;

            switch (stage)
            {
                // Entering ReadSettings from another stage checks the need ranges again. If
                // nothing is left to poll, the task completes with Ok before any settings are
                // requested.
                case DsEquipTaskPollArchiveStageEnum.ReadSettings when stage != oldStage:
                    if (!GetNeedPollDataInfo().IsNeed)
                    {
                        Complete(ErrorEnum.Ok);
                        return;
                    }

                    break;
                // Re-entering ReadSettings while already in it leaves the setter with the same
                // value, so RequestId is not cleared there; clearing it here lets the next round
                // of remaining settings requests go out. ProcessResponseInternal uses this path
                // when settings are still missing.
                case DsEquipTaskPollArchiveStageEnum.ReadSettings:
                    RequestId = null;
                    break;
                case DsEquipTaskPollArchiveStageEnum.ReadArchive:
                    // Creates the child parts the first time ReadArchive is entered; later entries
                    // find children present and do nothing.
                    PrepareParts();
                    break;
                case DsEquipTaskPollArchiveStageEnum.FileParsingStart:
                    // Closes the current part's request file so parsing can start; CurrentPart
                    // must be set at this point.
                    CurrentPart.CompleteFileWrite();
                    break;
            }
        }

        /// <summary>
        /// Completes at once with Ok when there is no table or nothing needs polling; otherwise it
        /// fills in the expected response count before any part exists.
        /// </summary>
        internal override void Prepare()
        {
            if (TableInfo == null)
            {
                Complete(ErrorEnum.Ok);
                return;
            }

            if (!GetNeedPollDataInfo().IsNeed)
            {
                Complete(ErrorEnum.Ok);
                return;
            }

            UpdateCounts(true);
        }

        /// <summary>
        /// Builds the parts only once, while the task has no children. The need ranges are
        /// recomputed here rather than reused from Prepare, so data stored in between is taken into
        /// account.
        /// </summary>
        internal override void PrepareParts()
        {
            if (Childs.Count == 0)
            {
                DsEquipTaskPollArchiveNeedInfo needInfo = GetNeedPollDataInfo();
                if (!needInfo.IsNeed)
                {
                    Complete(ErrorEnum.Ok);
                    return;
                }

                // The response-count estimate depends on the process reason: ASDV format uses
                // ArchiveBeginAsdv and everything else uses ArchiveBegin.
                EquipSettingProcessReasonEnum processReason = IsAsdvFormat
                    ? EquipSettingProcessReasonEnum.ArchiveBeginAsdv
                    : EquipSettingProcessReasonEnum.ArchiveBegin;

                foreach (var interval in needInfo.NeedPollRange.NeedRanges)
                {
                    // One part per needed interval, in the order GetNeedPollRange returned them;
                    // that order is the polling order, because CurrentPart advances to the first
                    // part still New.
                    DsEquipTaskPollArchivePart part = new(this, interval);

                    // The part's expected response count comes from the equipment type, the
                    // interval length and the process reason; UpdateCounts sums these estimates.
                    part.ResponseCountNeed = EquipTypeHelper.GetResponseCount(Equip.Driver.EquipTypeInfo.Code, interval, processReason);

                    // Если это формат АСДВ, и имеются настройки необходимые для опроса, то подставляем в настройки запросы
                    if (IsAsdvFormat)
                    {
                        // Only settings already read in ReadSettings are copied; if that stage was
                        // skipped or produced no responses, the parts keep their own bag values.
                        if ((EquipSettingProcessInfo?.Responses.Count ?? 0) > 0)
                        {
                            foreach (EquipSettingBag equipSettingBag in part.EquipSettingBags)
                            {
                                // Bags are matched to responses by ParamId, taking the first
                                // match; a bag with no response is left unchanged.
                                RequestDef responseRequestDef = EquipSettingProcessInfo.Responses.FirstOrDefault(c => c.ParamId == equipSettingBag.ParamInfo.ParamId);
                                if (responseRequestDef != null)
                                {
                                    if (equipSettingBag.ParamInfo.RowKey != null && responseRequestDef.Rows.Count > 0)
                                    {// Если запрос строковый и ответ строковый
                                        equipSettingBag.Value = responseRequestDef.Rows[0].Value;
                                        equipSettingBag.ResponseData = responseRequestDef.Rows[0].RawData;
                                    }
                                    else
                                    {// Непонятно какой тип запроса
                                        equipSettingBag.Value = responseRequestDef.Value;
                                        equipSettingBag.ResponseData = responseRequestDef.RawData;
                                    }
                                }
                            }
                        }
                    }

                    AddChild(part);
                }

                // Recounts with the real parts instead of the estimate made from the ranges.
                UpdateCounts(true);

                // IsNeed guarantees at least one range, so at least one part has been added and
                // the first one becomes current.
                CurrentPart = Childs.Cast<DsEquipTaskPollArchivePart>().First();
            }
        }

        /// <summary>
        /// Runs when a part completes. Only the completion of the current part moves the pointer
        /// on; completion of any other part just passes through the base handling.
        /// </summary>
        protected override void OnCompleteChild(TaskNode childTask)
        {
            base.OnCompleteChild(childTask);

            DsEquipTaskPollArchivePart part = (DsEquipTaskPollArchivePart)childTask;
            if (CurrentPart == part)
            {
                // The next part is the first one still New; when none remain, CurrentPart
                // becomes null and the ReadArchive request returns null.
                CurrentPart = Childs.Cast<DsEquipTaskPollArchivePart>().FirstOrDefault(c => c.State == TaskStateEnum.New);
                // Setting ReadArchive again after the current part changes clears RequestId, so
                // the next request targets the new part's interval, or returns null when none is
                // left.
                Stage = DsEquipTaskPollArchiveStageEnum.ReadArchive;
            }
        }
        #region GetTaskContent/ProcessResponse

        /// <summary>
        /// Computes the depth, table statistics and ranges still to poll. IsNeed is true only when
        /// a depth was found, the service returned a range and that range has at least one
        /// interval; every early return leaves IsNeed false.
        /// </summary>
        private DsEquipTaskPollArchiveNeedInfo GetNeedPollDataInfo()
        {
            var result = new DsEquipTaskPollArchiveNeedInfo();

            // User and rewrite tasks take the task's own depth, which may be null. When it is
            // null, the early return below reports no need.
            if (IsUserTask || ArchiveReWrite || ArchiveReWriteMissing)
            {
                result.Depth = ArchiveDepth;
            }
            else
            {
                // Scheduled polls use the equipment's poll properties. If there are none, or this
                // table is not among the allowed archive types, Depth stays null and nothing is
                // polled.
                PollDataProperties.DataProperties equipPollDataProperties = Program.ServiceCore.GetEquipPollDataProperties(Equip.EquipDef.Id);
                if (equipPollDataProperties != null)
                {
                    // Maps each allowed archive type to its archive table and checks whether this
                    // task's table is one of them.
                    if (PollDataCommonHelper.GetArchiveTypes(equipPollDataProperties.Data)
                        .Where(c => TableInfo.EquipTypeInfo.AllowPollDataArchive(c))
                        .Select(c => TableInfo.EquipTypeInfo.FindArchiveTable(c)).ToHashSet().Contains(TableInfo))
                    {
                        result.Depth = ArchiveDepth ?? equipPollDataProperties.ArchiveDepth;
                    }
                }
            }

            if (result.Depth == null)
                return result;

            // Statistics of the stored natural archive; they are passed on so the service can tell
            // which intervals already have data.
            result.TableStatistic = Program.ServiceCore.GetEquipTableStatistic(Equip.EquipDef.Id, TableInfo, ArchiveTableTypeEnum.Natural);
            result.NeedPollRange = Program.ServiceCore.GetNeedPollRange(
                Equip.EquipDef,
                TableInfo,
                result.Depth,
                IsUserTask,
                ArchiveAllowFillDataFar,
                ArchiveReWrite,
                ArchiveReWriteMissing,
                result.TableStatistic,
                TimeSpan.Zero);
            if (result.NeedPollRange == null)
                return result;

            // Rewrite discards the computed gaps and polls the whole looking range as one
            // interval. For example, gaps at two separate days inside a one-week looking range
            // become a single one-week interval.
            if (ArchiveReWrite)
            {
                result.NeedPollRange.NeedRanges.Clear();
                result.NeedPollRange.NeedRanges.Add(result.NeedPollRange.LookingRange);
            }

            if (result.NeedPollRange.NeedRanges.Count > 0)
            {
                result.IsNeed = true;
            }

            return result;
        }

        /// <summary>
        /// Recomputes progress counters for PollData tasks. A call that is not immediate is dropped
        /// when the last update was less than 500 ms ago, which keeps frequent response handling
        /// cheap.
        /// </summary>
        internal override void UpdateCounts(bool immediately)
        {
            if (!immediately)
            {
                if ((DateTime.Now - lastUpdateCountsTime).TotalMilliseconds < 500)
                    return;
            }

            // The timestamp is taken before the type check, so a throttled call on a task of
            // another type still restarts the 500 ms window.
            lastUpdateCountsTime = DateTime.Now;

            if (Type == DsEquipTaskTypeEnum.PollData)
            {
                ResponseCountNeed = 0;
                ResponseCountReceived = 0;

                // With parts present, completed parts count as fully received. The current part
                // also counts as fully received while its file is parsed, and any other part
                // contributes its received count capped at its expected count. For example, a
                // completed part expecting 10 and a part that received 8 of 6 give 10 + 6 = 16
                // received out of 16 needed.
                if (Childs.Count > 0)
                {
                    foreach (DsEquipTaskPollArchivePart child in Childs.Cast<DsEquipTaskPollArchivePart>())
                    {
                        ResponseCountNeed += child.ResponseCountNeed;

                        if (child.State == TaskStateEnum.Complete || child == CurrentPart && (Stage == DsEquipTaskPollArchiveStageEnum.FileParsingStart || Stage == DsEquipTaskPollArchiveStageEnum.FileParsingWaitComplete))
                        {
                            ResponseCountReceived += child.ResponseCountNeed;
                        }
                        else
                        {
                            ResponseCountReceived += Math.Min(child.ResponseCountReceived, child.ResponseCountNeed);
                        }
                    }
                }
                else
                {
                    // Before parts exist, only the expected total is estimated from the need
                    // ranges, and the received count stays 0.
                    DsEquipTaskPollArchiveNeedInfo needInfo = GetNeedPollDataInfo();
                    if (needInfo.IsNeed)
                    {
                        EquipSettingProcessReasonEnum processReason = IsAsdvFormat
                            ? EquipSettingProcessReasonEnum.ArchiveBeginAsdv
                            : EquipSettingProcessReasonEnum.ArchiveBegin;

                        foreach (var interval in needInfo.NeedPollRange.NeedRanges)
                        {
                            ResponseCountNeed += EquipTypeHelper.GetResponseCount(Equip.Driver.EquipTypeInfo.Code, interval, processReason);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds the request for the current stage, or returns null when the stage sends nothing,
        /// some required data is missing, or an exception occurs. Stages outside the listed set,
        /// such as BeforeConnect and AfterConnect, never produce a request here.
        /// </summary>
        internal override VspContentRequest ProcessRequest(in CancellationToken ct)
        {
            if (Stage != DsEquipTaskPollArchiveStageEnum.Connect &&
                Stage != DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOn &&
                Stage != DsEquipTaskPollArchiveStageEnum.ReadTime &&
                Stage != DsEquipTaskPollArchiveStageEnum.ReadSettings &&
                Stage != DsEquipTaskPollArchiveStageEnum.ReadArchive &&
                Stage != DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOff &&
                Stage != DsEquipTaskPollArchiveStageEnum.FileParsingStart &&
                Stage != DsEquipTaskPollArchiveStageEnum.FileParsingWaitComplete)
            {
                return null;
            }

            DsSession session = Equip.Session;
            DsEquip equip = Equip;
            
            try
            {
                switch (Stage)
                {
                    // Connect asks for system information; the reply fills the session's
                    // information fields and decides ASDV format and device control handling.
                    case DsEquipTaskPollArchiveStageEnum.Connect:
                        {
                            TsConnectRequestContent content = new();

                            AddGroupConnectionDef(content, session);

                            content.ParamEvents = ResponseEventTypeEnum.ReadWriteError;

                            RequestDef requestDef = new();
                            requestDef.RequestType = RequestTypeEnum.ReadSystemInfo2;
                            requestDef.GroupConnectionId = session.GroupConnection.Id;

                            content.Requests.Add(requestDef);

                            return content;
                        }
                    // While the request file is parsed, only keep-alives are sent so the
                    // connection stays open; ProcessResponse ignores their replies.
                    case DsEquipTaskPollArchiveStageEnum.FileParsingStart:
                    case DsEquipTaskPollArchiveStageEnum.FileParsingWaitComplete:
                        {//Пошлем KeepAlive запрос
                            TsKeepAliveRequestContent content = new();

                            AddGroupConnectionDef(content, session);

                            content.ParamEvents = ResponseEventTypeEnum.ReadWriteError;

                            RequestDef contentRequestDef = new();
                            contentRequestDef.RequestType = RequestTypeEnum.ReadKeepAlive;
                            contentRequestDef.GroupConnectionId = session.GroupConnection.Id;

                            content.Requests.Add(contentRequestDef);

                            return content;
                        }
                    // One request type serves both directions; the value "1" switches device
                    // control off for the poll and "0" restores it.
                    case DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOn:
                    case DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOff:
                        {
                            TsRequestContent content = new();

                            AddGroupConnectionDef(content, session);

                            content.CommandType = TransportServiceCommandEnum.ClassB;

                            content.ParamEvents = ResponseEventTypeEnum.ReadWriteError;

                            RequestDef contentRequestDef = new();
                            contentRequestDef.RequestType = RequestTypeEnum.SetDisableEquipControl;
                            contentRequestDef.GroupConnectionId = session.GroupConnection.Id;
                            contentRequestDef.Value = Stage == DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOn
                                ? "1"
                                : "0";

                            content.Requests.Add(contentRequestDef);

                            return content;
                        }
                    // The clock is read through the equipment type's current date/time parameter.
                    // Without such a parameter, or when its database row is missing, no request is
                    // built and the stage waits.
                    case DsEquipTaskPollArchiveStageEnum.ReadTime:
                        {
                            MeasureParam mpDateTime = (Equip.Driver.EquipTypeInfo != null)
                                ? Equip.Driver.EquipTypeInfo.FindMeasureParamOfCurrentDateTime()
                                : null;

                            if (mpDateTime == null)
                            {
                                return null;
                            }

                            TsRequestContent content = new();

                            AddGroupConnectionDef(content, session);

                            content.Equips.Add(equip.EquipDef);

                            {
                                using VspDatabase db = new(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.Client, CachedTableCollection.Default);
                                using Session dbSession = db.CreateSession(false);
                                DbEquipTypeParam etp = dbSession.Query<DbEquipTypeParam>().FirstOrDefault(c => c.Id == mpDateTime.EquipTypeParamId.Value);
                                if (etp == null)
                                    return null;

                                content.ParamEvents = ResponseEventTypeEnum.ReadWriteError;
                                content.Params.Add(ParamDef.FromDb(etp));

                                RequestDef trDef = new();
                                // Asks for the value converted to local date and time;
                                // ProcessResponseInternal parses it in the "dd.MM.yyyy HH:mm:ss"
                                // layout.
                                trDef.Properties = RequestPropertiesEnum.ConvertToLocaleDate | RequestPropertiesEnum.ConvertToLocaleTime;

                                trDef.EquipId = equip.EquipDef.Id;
                                trDef.ParamId = etp.Id;
                                content.Requests.Add(trDef);
                            }
                            return content;
                        }
                    case DsEquipTaskPollArchiveStageEnum.ReadSettings:
                        {
                            // Created only on the first request of this task. Later rounds reuse
                            // the same object, whose Requests list ProcessEquipSettingResponses is
                            // expected to shrink as answers arrive.
                            EquipSettingProcessInfo ??= Equip.Driver.EquipTypeInfo.GetEquipSettingProcessInfo(EquipSettingProcessReasonEnum.ArchiveBegin, equip.EquipDef.Id, equip.EquipDef.Settings);

                            // No settings requests means nothing is sent, and the stage does not
                            // advance by itself from here.
                            if (EquipSettingProcessInfo.Requests.Count == 0)
                            {
                                return null; //Не запросить настройки прибора
                            }

                            TsRequestContent content = new();

                            AddGroupConnectionDef(content, session);

                            content.Equips.Add(equip.EquipDef);

                            {
                                using VspDatabase db = new(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.Client, CachedTableCollection.Default);
                                using Session dbSession = db.CreateSession(false);
                                content.ParamEvents = ResponseEventTypeEnum.ReadWriteError;
                                // The shared RequestDef objects are sent as they are, so the ASDV
                                // flag is OR-ed into the objects held by EquipSettingProcessInfo.
                                // If any parameter row is missing, the whole request is dropped,
                                // not just that entry.
                                foreach (RequestDef requestDef in EquipSettingProcessInfo.Requests)
                                {
                                    if (IsAsdvFormat)
                                    {
                                        requestDef.Properties |= RequestPropertiesEnum.AddWithoutLatinToCyrLetters;
                                    }

                                    DbEquipTypeParam etp = dbSession.Query<DbEquipTypeParam>().FirstOrDefault(c => c.Id == requestDef.ParamId);
                                    if (etp == null)
                                    {
                                        return null;
                                    }

                                    content.Params.Add(ParamDef.FromDb(etp));
                                    content.Requests.Add(requestDef);
                                }
                            }

                            return content;
                        }
                    // The remaining stages here are the archive read; it needs a current part, so
                    // once all parts are finished nothing more is requested.
                    default:
                        {
                            if (CurrentPart == null)
                            {
                                return null;
                            }

                            TsRequestContent content = new();

                            AddGroupConnectionDef(content, session);

                            content.Equips.Add(equip.EquipDef);

                            int paramId = TableInfo.ParamId;
                            ParamDef paramDef;
                            using (VspDatabase db = new(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.Client, CachedTableCollection.Default))
                            using (Session dbSession = db.CreateSession(false))
                            {
                                paramDef = ParamDef.FromDb(dbSession, paramId);
                            }
                            
                            if (paramDef == null)
                            {
                                return null; //Не поллучить настройки прибора
                            }

                            content.Params.Add(paramDef);
                            // Archive requests subscribe to the changed-mask event set, unlike the
                            // read/write/error set the other stages use.
                            content.ParamEvents = ResponseEventTypeEnum.ChangedMask;

                            ArchiveTypeEnum archiveType;
                            // The archive type is found by matching this table against the
                            // equipment type's day, hour and half-hour archive tables; any other
                            // table cannot be polled this way.
                            if (TableInfo == Equip.Driver.EquipTypeInfo.FindArchiveTable(ArchiveTypeEnum.Day))
                            {
                                archiveType = ArchiveTypeEnum.Day;
                            }
                            else if (TableInfo == Equip.Driver.EquipTypeInfo.FindArchiveTable(ArchiveTypeEnum.Hour))
                            {
                                archiveType = ArchiveTypeEnum.Hour;
                            }
                            else if (TableInfo == Equip.Driver.EquipTypeInfo.FindArchiveTable(ArchiveTypeEnum.HalfHour))
                            {
                                archiveType = ArchiveTypeEnum.HalfHour;
                            }
                            else
                            {
                                return null; //Не произвести опрос
                            }

                            // The request covers exactly the current part's interval.
                            RangeDef range = new(CurrentPart.Interval.TimeStart.Time, CurrentPart.Interval.TimeEnd.Time);

                            // ASDV format sends an archive job that carries the interval as
                            // invariant-culture text together with the retry count; other formats
                            // send a plain ranged read of the archive parameter.
                            if (IsAsdvFormat)
                            {
                                RequestDef contentRequestDef = new();
                                contentRequestDef.ParamId = paramId;
                                contentRequestDef.EquipId = equip.EquipDef.Id;
                                contentRequestDef.Range = range;
                                contentRequestDef.ArchiveJob = new ArchJob
                                {
                                    Retry = DefaultRetry,
                                    PollDataType = PollDataCommonHelper.GetAsdvPollDataType(PollDataCommonHelper.GetPollDataType(archiveType)),
                                    DateStart = range.Start.GetTime().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                                    DateFinish = range.End.GetTime().ToString("dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture),
                                };
                                contentRequestDef.RequestType = RequestTypeEnum.ArchiveJob;

                                content.Requests.Add(contentRequestDef);
                            }
                            else
                            {
                                RequestDef contentRequestDef = new();
                                contentRequestDef.ParamId = paramDef.Id;
                                contentRequestDef.EquipId = equip.EquipDef.Id;
                                contentRequestDef.Range = range;

                                content.Requests.Add(contentRequestDef);
                            }
                            #region Создание файла

                            //Программная запись запроса в файл
                            DateTime dtStart = range.Start.GetTime();
                            DateTime dtEnd = range.End.GetTime();

                            dtStart = dtStart.AddHours(-25);//Поправка, что бы в архивном запросе не было концептуальных дефектов для приборов, на которых дата/время в приборе часовой и восстановленный из архива запрос будет превышать 24ч.

                            // Years are stored as an offset from 2000 in a byte, so 2024 is
                            // written as 24. Start and end hour, day and month are copied directly
                            // from the widened start and the unchanged end.
                            AsdvJob j = new()
                            {
                                PollDataType = PollDataCommonHelper.GetAsdvPollDataType(PollDataCommonHelper.GetPollDataType(archiveType)),
                                Retry = DefaultRetry,
                                TimeStart =
                                        {
                                            Hour = (byte)dtStart.Hour,
                                            Day = (byte)dtStart.Day,
                                            Month = (byte)dtStart.Month,
                                            Year = (byte)(dtStart.Year - 2000),
                                        },
                                TimeEnd =
                                        {
                                            Hour = (byte)dtEnd.Hour,
                                            Day = (byte)dtEnd.Day,
                                            Month = (byte)dtEnd.Month,
                                            Year = (byte)(dtEnd.Year - 2000)
                                        },
                            };
                            // The part writes the request file that is later parsed. If it cannot,
                            // nothing is sent for this round and the failure is logged at debug
                            // level.
                            if (!CurrentPart.CreateFile(range, j, paramDef))
                            {
                                string message = $"Ошибка при создании файла для узла Id={equip.EquipDef.Id}";
                                Program.Log.Write(VspLogMessageType.Debug, "Создание запроса", message);
                                return null; //Нельзя создать файл
                            }

                            #endregion

                            return content;
                        }
                }
            }
            catch
            {
                // Any exception while building a request is logged with the equipment Id and
                // turned into a null request.
                string message = $"Ошибка при формировании запроса для прибора Id={equip.EquipDef.Id}";
                Program.Log.Write(VspLogMessageType.Debug, "Создание запроса", message);
            }

            return null;
        }

        /// <summary>
        /// Interprets a reply to the current stage and advances the state machine. Replies in
        /// stages outside the listed set, and archive replies that arrive when no part is current,
        /// are dropped.
        /// </summary>
        internal override void ProcessResponse(in VspContentResponse responseContent, in CancellationToken cancellationToken)
        {
            if (Stage != DsEquipTaskPollArchiveStageEnum.Connect &&
                Stage != DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOn &&
                Stage != DsEquipTaskPollArchiveStageEnum.ReadTime &&
                Stage != DsEquipTaskPollArchiveStageEnum.ReadSettings &&
                Stage != DsEquipTaskPollArchiveStageEnum.ReadArchive &&
                Stage != DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOff &&
                Stage != DsEquipTaskPollArchiveStageEnum.FileParsingStart &&
                Stage != DsEquipTaskPollArchiveStageEnum.FileParsingWaitComplete)
                return;

            if (Stage == DsEquipTaskPollArchiveStageEnum.ReadArchive)
            {
                if (CurrentPart == null)
                    return;
            }

            // The session write lock is held from here until the method returns, covering all
            // state changes and database writes below.
            ErrorEnum error = responseContent.Error;
            using LockTicket _ = LockTicket.Create(Equip.Session.Locker, LockTypeEnum.Write, cancellationToken);

            //Случай с отсутствием часов
            if (Stage == DsEquipTaskPollArchiveStageEnum.ReadTime && error == ErrorEnum.TagNotReady)
            {
                // A device without a clock reports TagNotReady. Turning that into Ok sends the
                // reply through ProcessResponseInternal, which reports NoData, so the flow goes on
                // to settings or the archive instead of failing the equipment.
                error = ErrorEnum.Ok;
            }

            if (Stage == DsEquipTaskPollArchiveStageEnum.FileParsingStart ||
                Stage == DsEquipTaskPollArchiveStageEnum.FileParsingWaitComplete)
            {//Игнорируем ответ на KeepAlive запрос
                // Clearing RequestId allows the next keep-alive to be issued; Stage stays as it
                // is.
                RequestId = null;
                return;
            }


            // Only these three outcomes are processed further; any other transport error skips the
            // internal handler and goes straight to the error branch.
            if (error == ErrorEnum.Unknown || error == ErrorEnum.Ok || error == ErrorEnum.NoData)
            {
                error = ProcessResponseInternal(responseContent);
            }

            switch (error)
            {
                case ErrorEnum.Unknown or ErrorEnum.Ok:
                    // Assigning the same value refreshes the transaction time without clearing
                    // RequestId, so the stage keeps waiting for more replies; stage changes made
                    // inside the internal handler are left as they are.
                    Stage = Stage;
                    break;
                // Identity and login failures end the whole equipment session with that error.
                case ErrorEnum.IdentDontMatch or ErrorEnum.UnknownLogin:
                    Equip.Session.CompleteEquip(Equip, error);
                    break;
                // NoData means the current stage finished. ReadTime moves to ReadSettings, or
                // straight to ReadArchive when settings may be skipped; ReadSettings moves to
                // ReadArchive; the archive read moves to restoring device control when it was
                // switched off, or else to file parsing.
                case ErrorEnum.NoData:
                    if (Stage == DsEquipTaskPollArchiveStageEnum.ReadTime)
                    {
                        if (!ForcePollEquipSettings)
                        {
                            DsEquipTask task = this;
                            // The skip check is made only for tasks that do not force the settings
                            // poll.
                            if (PollDataServiceTask.AllowSkipPollEquipSettings(in task))
                            {
                                SetStage(DsEquipTaskPollArchiveStageEnum.ReadArchive);
                                return;
                            }
                        }
                        SetStage(DsEquipTaskPollArchiveStageEnum.ReadSettings);
                    }
                    else if (Stage == DsEquipTaskPollArchiveStageEnum.ReadSettings)
                    {
                        SetStage(DsEquipTaskPollArchiveStageEnum.ReadArchive);
                    }
                    else
                    {
                        if (IsDisableEquipControlNeed)
                        {
                            Stage = DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOff;
                        }
                        else
                        {
                            SetStage(DsEquipTaskPollArchiveStageEnum.FileParsingStart);
                        }
                    }
                    break;
                default:
                    // A generic transport error is replaced by the first per-request result
                    // greater than zero, so the equipment is completed with the more specific
                    // error when one exists.
                    if (error == ErrorEnum.TransportService && responseContent is TsResponseContentBase responseContentBase)
                    {
                        RequestDef rd = responseContentBase.Responses.FirstOrDefault(c => c.Result > 0);
                        if (rd != null)
                        {
                            error = rd.Result;
                        }
                    }

                    Equip.Session.CompleteEquip(Equip, error);
                    break;
            }
        }

        /// <summary>
        /// Stage-specific handling of a reply whose overall error is Unknown, Ok or NoData. It
        /// returns Ok to stay in the stage or after a transition it made itself, NoData to make the
        /// caller advance, or an error that ends the equipment session.
        /// </summary>
        private ErrorEnum ProcessResponseInternal(VspContentResponse responseContent)
        {
            DsEquip equip = Equip;
            DsSession session = Equip.Session;

            // The poll start time is recorded once per equipment, on the first reply processed,
            // and is also stored in the database.
            if (equip.LastPollDataStartTime == null)
            {
                using (VspDatabase dataBase = new(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.Client, CachedTableCollection.Default))
                {
                    equip.LastPollDataStartTime = Program.ServiceCore.SystemTimeOffset.LocalDateTime;
                    Program.ServiceCore.UpdateLastPollDataStartTime(equip.EquipDef.Id, equip.LastPollDataStartTime.Value, dataBase);
                }
            }

            switch (Stage)
            {
                case DsEquipTaskPollArchiveStageEnum.Connect:
                    // Any reply that is not the connect response is treated as an invalid
                    // operation.
                    if (responseContent.Ident.Id != "Response:Ts\\Connect")
                    {
                        return ErrorEnum.InvalidOperation;
                    }

                    TsConnectResponseContent res = (TsConnectResponseContent)responseContent;

                    // Exactly one response with exactly one row is required; anything else is
                    // reported as a request error.
                    if (res.Responses.Count != 1)
                    {
                        return ErrorEnum.RequestError;
                    }

                    if (res.Responses[0].Result != ErrorEnum.Ok)
                    {
                        return res.Responses[0].Result;
                    }

                    if (res.Responses[0].ListRows.Count != 1)
                    {
                        return ErrorEnum.RequestError;
                    }

                    // The session's communication id and device information come from the single
                    // row and are available to later stages and tasks.
                    session.CommSessionId = res.Responses[0].ListRows[0].CommSessionId;
                    session.AssvSysInfo = res.Responses[0].ListRows[0].AssvSysInfo;
                    session.SpdSysInfo = res.Responses[0].ListRows[0].SpdSysInfo;
                    session.TeleofisSysInfo = res.Responses[0].ListRows[0].TeleofisSysInfo;
                    session.EscoGPRSSysInfo = res.Responses[0].ListRows[0].EscoGPRSSysInfo;
                    session.EldisGPRSSysInfo = res.Responses[0].ListRows[0].EldisGPRSSysInfo;
                    session.GPRSSysInfo = res.Responses[0].ListRows[0].GPRSSysInfo;
                    session.Bars02MultiportGPRSSysInfo = res.Responses[0].ListRows[0].Bars02MultiportGPRSSysInfo;
                    session.UsrGprs730SysInfo = res.Responses[0].ListRows[0].UsrGprs730SysInfo;
                    session.iRZSysInfo = res.Responses[0].ListRows[0].iRZSysInfo;
                    session.BitCordSprutNetSysInfo = res.Responses[0].ListRows[0].BitCordSprutNetSysInfo;
                    session.PulsarGPRSSysInfo = res.Responses[0].ListRows[0].PulsarGPRSSysInfo;
                    session.RobustelGPRSSysInfo = res.Responses[0].ListRows[0].RobustelGPRSSysInfo;
                    session.EbyteGPRSSysInfo = res.Responses[0].ListRows[0].EbyteGPRSSysInfo;
                    session.LersLiteSysInfo = res.Responses[0].ListRows[0].LersLiteSysInfo;
                    session.LersPlusSysInfo = res.Responses[0].ListRows[0].LersPlusSysInfo;
                    session.Karat902SysInfo = res.Responses[0].ListRows[0].Karat902SysInfo;
                    session.Eldis1203GPRSSysInfo = res.Responses[0].ListRows[0].Eldis1203GPRSSysInfo;
                    // Recomputed now that AssvSysInfo comes from the connect reply, and counters
                    // are refreshed because the response estimates depend on the format.
                    IsAsdvFormat = TableInfo.EquipTypeInfo.IsAsdvFormat(TableInfo, Equip.GroupConnectionDef, Equip.EquipDef, Equip.Session.AssvSysInfo);
                    UpdateCounts(true);

                    // Device control is switched off only for non-ASDV polls through a transport
                    // that reports protocol version 1.1 or later and does not already have control
                    // disabled.
                    if (!IsAsdvFormat && session.AssvSysInfo != null && session.AssvSysInfo.ProtocolVersion >= Version.Parse("1.1") && !session.AssvSysInfo.DisableEquipControl)
                    {
                        IsDisableEquipControlNeed = true;
                        Stage = DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOn;
                    }
                    else
                    {
                        Stage = DsEquipTaskPollArchiveStageEnum.AfterConnect;
                    }

                    return ErrorEnum.Ok;
                case DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOn:
                case DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOff:
                    {
                        // The reply must hold exactly one response with result Ok. Switching
                        // control off leads to AfterConnect; switching it back on leads to file
                        // parsing through SetStage, which closes the current part's file.
                        TsResponseContentBase responseContentBase = (TsResponseContentBase)responseContent;
                        if (responseContentBase.Responses.Count != 1)
                        {
                            return ErrorEnum.RequestError;
                        }

                        if (responseContentBase.Responses[0].Result != ErrorEnum.Ok)
                        {
                            return responseContentBase.Responses[0].Result;
                        }

                        if (Stage == DsEquipTaskPollArchiveStageEnum.SetDisableEquipControlOn)
                        {
                            Stage = DsEquipTaskPollArchiveStageEnum.AfterConnect;
                        }
                        else
                        {
                            SetStage(DsEquipTaskPollArchiveStageEnum.FileParsingStart);
                        }

                        return ErrorEnum.Ok;
                    }
                case DsEquipTaskPollArchiveStageEnum.ReadTime:
                    {
                        DsEquipTime equipTime = null;
                        // Starts as RequestError, which remains when there is not exactly one
                        // response or when either timestamp is missing.
                        ErrorEnum resultError = ErrorEnum.RequestError;

                        TsResponseContentBase responseContentBase = (TsResponseContentBase)responseContent;
                        if (responseContentBase.Responses.Count == 1)
                        {
                            RequestDef requestDef = responseContentBase.Responses[0];
                            if (requestDef.Result != ErrorEnum.Ok)
                            {
                                if (requestDef.Result == ErrorEnum.TagNotReady)
                                {//Случай с отсутствием часов
                                    resultError = ErrorEnum.NoData;
                                }
                                else
                                    resultError = requestDef.Result;
                            }
                            else if (requestDef.RequestTime != null && requestDef.ResponseTime != null)
                                if (DateTime.TryParseExact(ResponseData.Parse(requestDef).Values[0], "dd.MM.yyyy HH:mm:ss", CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime dt))
                                {
                                    if (dt >= ArchiveTimeStamp.MinTimeValue && dt <= ArchiveTimeStamp.MaxTimeValue)
                                    {
                                        DateTime serverDt = DateTime.UtcNow;
                                        DateTime localDt = Program.ServiceCore.SystemTimeOffset.UtcDateTime;
                                        // The offset is the device time minus the UTC response
                                        // time, plus the gap between the server's UTC clock and
                                        // the system-offset clock. For example, a device time of
                                        // 12:00:05, a response at 09:00:00 UTC and no gap give 3 h
                                        // 0 min 5 s.
                                        TimeSpan utcDiff = dt - requestDef.ResponseTime.Value.ToUniversalTime().DateTime + (serverDt - localDt);
                                        equipTime = new DsEquipTime(
                                            dt,
                                            utcDiff,
                                            requestDef.RequestTime.Value.ToUniversalTime().ToLocalTime(),
                                            requestDef.ResponseTime.Value.ToUniversalTime().ToLocalTime());
                                    }
                                    else
                                    {//Дата в приборе выходит за допустимый диапазон
                                        resultError = ErrorEnum.DateOutOfArchiveRange;
                                    }
                                }
                                else
                                {
                                    resultError = ErrorEnum.InvalidDateFormat;
                                }
                        }

                        if (equipTime != null)
                        {
                            EquipTime = equipTime;
                            // A successful clock read returns NoData, the signal to advance, after
                            // the offset has been stored for the equipment.
                            resultError = ErrorEnum.NoData;
                            using VspDatabase db = new(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.Client, CachedTableCollection.Default);
                            Program.ServiceCore.UpdateLastEquipTimeUtcOffset(equip.EquipDef.Id, equipTime.EquipUtcTimeOffset, db);
                        }

                        return resultError;
                    }
                case DsEquipTaskPollArchiveStageEnum.ReadSettings:
                    {
                        TsResponseContentBase responseContentBase = (TsResponseContentBase)responseContent;
                        if (responseContentBase.Responses.Count == 0)
                        {
                            return ErrorEnum.RequestError;
                        }

                        // The equipment type consumes the responses; settings still missing stay
                        // in Requests.
                        equip.Driver.EquipTypeInfo.ProcessEquipSettingResponses(EquipSettingProcessInfo, responseContentBase.Responses);

                        if (EquipSettingProcessInfo.Requests.Count > 0)
                        {//Пришли не все настройки и нужно еще запрашивать
                            // Same-stage SetStage clears RequestId, so the remaining settings are
                            // requested in the next round while this result keeps the stage.
                            SetStage(DsEquipTaskPollArchiveStageEnum.ReadSettings);
                            return ErrorEnum.Ok;
                        }
                        else
                        {
                            using VspDatabase db = new(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(VspGlobal.ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.Client, CachedTableCollection.Default);
                            using UnitOfWork unitOfWork = db.CreateUnitOfWork();
                            // Once all settings have arrived, a type or serial-number mismatch
                            // ends the poll with that error before anything is saved.
                            ErrorEnum checkResult = EquipTypeInfo.CheckEqualTypeAndSerialNumber(equip.Driver.EquipTypeInfo, equip.EquipDef, equip.EquipDef.Settings);
                            if (checkResult != ErrorEnum.Ok)
                            {
                                return checkResult;
                            }

                            EquipSettingsInfo.SaveEquipSettings(
                                unitOfWork,
                                equip.EquipDef.Id,
                                equip.Driver.EquipTypeInfo,
                                equip.EquipDef.Settings);
                            // Settings are committed before they are checked, so changed settings
                            // stay stored even if the check then demands another request.
                            unitOfWork.CommitChanges();

                            // If the stored settings fail the pre-archive check, the poll ends
                            // with an error asking for another request after the settings change.
                            if (equip.Driver.EquipTypeInfo.CheckEquipSettings(equip.EquipDef.Settings,
                                EquipSettingsCheckReasonEnum.BeforeArchivePoll) != EquipSettingsCheckResultEnum.Ok)
                            {
                                return ErrorEnum.AfterChangingSettingsAnotherRequestRequired;
                            }

                            Program.ServiceCore.UpdateLastPollDataEquipSettings(equip.EquipDef.Id,
                                Program.ServiceCore.SystemTimeOffset, db);
                            
                            Program.ServiceCore.UpdateMessage(
                                unitOfWork,
                                SystemMessageObject.FromEquip(equip.EquipDef.Id),
                                SystemMessageCode.FromEnum(PollDataMessageEnum.EquipSettingsChanged),
                                ErrorEnum.Ok);
                        }

                        // NoData moves the caller on to ReadArchive.
                        return ErrorEnum.NoData;
                    }
                default:
                    {
                        TsResponseContentBase responseContentBase = (TsResponseContentBase)responseContent;
                        // The overall error is replaced by the first per-request result greater
                        // than zero, if any.
                        ErrorEnum errorEnum = responseContentBase.Error;
                        RequestDef requestDef = responseContentBase.Responses.FirstOrDefault(c => c.Result > 0);
                        if (requestDef != null)
                        {
                            errorEnum = requestDef.Result;
                        }

                        // Counts every archive reply for the current part, whether or not its data
                        // is saved.
                        if (CurrentPart != null)
                            CurrentPart.ResponseCount++;

                        if (!IsAsdvFormat)
                        {
                            if (Stage == DsEquipTaskPollArchiveStageEnum.ReadArchive)
                            {
                                // Non-ASDV: a saved reply raises the received count and keeps the
                                // stage waiting for more; a reply that cannot be saved returns
                                // NoData, which ends the archive read.
                                if (CurrentPart.SaveDataAsdt((TsResponseContent)responseContentBase))
                                {
                                    CurrentPart.ResponseCountReceived++;
                                    return ErrorEnum.Ok;
                                }
                                else
                                {
                                    return ErrorEnum.NoData;
                                }
                            }
                        }
                        else
                        {
                            //Сохраним данные из ответов, для дальнейшего их анализа
                            {
                                // ASDV: every row of every response, or the single value when
                                // there are no rows, is read as hex and handed to the current
                                // part. The first row that cannot be converted or saved ends the
                                // method with ParseResponseData.
                                foreach (RequestDef rd in responseContentBase.Responses)
                                {
                                    if (rd.Result == ErrorEnum.NoData)
                                    {
                                        errorEnum = ErrorEnum.NoData;
                                        if (rd.Rows.Count == 0)
                                        {
                                            // A NoData response without rows carries nothing to
                                            // parse; it still makes the method return NoData at
                                            // the end.
                                            continue;//Если запрос был без индексов, то что бы не сработала обработка ошибок закроем continue
                                        }
                                    }

                                    List<string> strings = new();
                                    if (rd.Rows.Count > 0)
                                    {
                                        foreach (Row row in rd.Rows)
                                        {
                                            strings.Add(row.Value);
                                        }
                                    }
                                    else
                                    {
                                        strings.Add(rd.Value);
                                    }

                                    int saveResult = 0;
                                    foreach (string s in strings)
                                    {
                                        string text = s;
                                        try
                                        {
                                            // A null result from the hex conversion is logged as a
                                            // broken reply and treated as a save failure, like an
                                            // exception.
                                            byte[] databody = HexString.ToBytes(ref text);
                                            if (databody != null)
                                            {
                                                saveResult = CurrentPart.SaveDataAsdv(rd, databody);
                                            }
                                            else
                                            {
                                                Program.Log.Write(VspLogMessageType.Debug, "Разбор ответа: Нарушена целостность ответного сообщения");
                                                saveResult = 1;
                                            }
                                        }
                                        catch
                                        {
                                            saveResult = 1;
                                        }

                                        if (saveResult != 0)
                                        {
                                            return ErrorEnum.ParseResponseData;
                                        }
                                    }
                                }
                            }

                            if (Stage == DsEquipTaskPollArchiveStageEnum.ReadSettings)
                            {//АСДВ часто возвращает что настройки изменились
                                return ErrorEnum.NoData;
                            }
                        }

                        // For ASDV this is the overall error or the first per-request error,
                        // turned into NoData when any response reported NoData. Ok keeps reading,
                        // and NoData ends the archive stage.
                        return errorEnum;
                    }
            }
        }

        #endregion
    }
}
