/*
 * Serves system-message requests for the web UI. It lists per-user messages and logged messages
 * with filtering and paging, lists the current event states of one object or of every allowed
 * piece of equipment, confirms or deletes user messages, and resets states by sending update tasks
 * through DsHelper. Each public method opens its own UnitOfWork from VspClient and finds the
 * object to inspect with GetObject, or through StatusInfo for the "EquipmentCollection" type. The
 * two HasAnalyze overloads decide whether a measure-scheme event has an analysis setting. Their
 * results feed the hasAnalyze flags in lists and the payload GetMessage builds for opening that
 * analysis.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using ObvaTo.Services.Clients;
using ObvaTo.Api.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.SystemMessage;
using ObvaTo.Services.WebService.Models.UI;

namespace ObvaTo.Services.WebService.Infrastructure.SystemMessage
{
    partial class SystemMessageService : BaseService
    {
        /// <summary>
        /// Maps the sort direction text from LogFilter.Sort to an XPO SortingDirection. Logs
        /// indexes this dictionary directly, so a Sort value other than "asc" or "desc" throws
        /// KeyNotFoundException.
        /// </summary>
        Dictionary<string, SortingDirection> SortAccordance = new Dictionary<string, SortingDirection>
        {
            {"asc", SortingDirection.Ascending},
            {"desc", SortingDirection.Descending}
        };

        /// <summary>
        /// Maps the grid column index in LogFilter.SortIndex to the DbSystemMessage property the
        /// log query sorts on. Only indexes 0 and 5 are present, and Logs indexes the dictionary
        /// directly, so any other index throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<int, string> ColumnAccordance = new Dictionary<int, string>
        {
            {0, nameof(DbSystemMessage.TimeReceivedUtc)},
            {5, nameof(DbSystemMessage.TimeEvent)}
        };

        public SystemMessageService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
        {

        }

        /// <summary>
        /// Loads one system message by id, turns it into a row with its object data and returns the
        /// analysis payload built by GetMessage. The result is an empty JObject unless the message
        /// belongs to a measure scheme and its code resolves to a scheme event.
        /// </summary>
        public JObject Message(int id)
        {
            JObject result = new JObject();
            try {
                using (UnitOfWork session = VspClient.CreateUnitOfWork()) {
                JsonSerializer js = new JsonSerializer();
                js.Converters.Add(new ScopeConverter());

                var message = session.Query<DbSystemMessage>().FirstOrDefault(r => r.Id == id);
                // The row overload of HasAnalyze reads object type, object id, message type and
                // code from this row, so the row must be built with its object data first.
                SystemMessageRow row = SystemMessageRow.FromDb(message, SystemMessageObjectData.FromDb(message, session));
                (bool hasAnalyze, DbMeasureScheme scheme, SchemeEventMeaning schemaEvent, IEnumerable<MeasureUnitGroupTypeEnum> measures) = HasAnalyze(session, row);
                return GetMessage(scheme, schemaEvent, row.Source, measures); }
            } catch { throw; }
        }

        /// <summary>
        /// Finds the status among those StatusInfo reports for the measure scheme objectId by
        /// matching its Id, then builds the same payload as Message from the status key. An id that
        /// is not among them leaves statusDef null, so reading Key throws NullReferenceException.
        /// </summary>
        public JObject Status(int id, int objectId)
        {
            JObject result = new JObject();
            try {
                using (UnitOfWork session = VspClient.CreateUnitOfWork()) {
                    var statusDef = StatusInfo.GetMeasureSchemeMessageStatus(objectId).FirstOrDefault(r => r.Id == id);
                    (bool hasAnalyze, DbMeasureScheme scheme, SchemeEventMeaning schemaEvent, IEnumerable<MeasureUnitGroupTypeEnum> measures) = HasAnalyze(session, statusDef.Key);
                    return GetMessage(scheme, schemaEvent, statusDef.SourceType, measures); }
            } catch { throw; }
        }

        /// <summary>
        /// Runs on the thread pool. It loads every user-message row for filter.Id in batches,
        /// filters them in memory, writes the filtered count into filter.PageInfo.Items and
        /// converts one page to JSON. The anonymous result carries Values and the updated PageInfo.
        /// </summary>
        public async Task<object> MessagesAsync(SystemMessageFilter filter, CancellationTokenSource cancellationTokenSource)
        {
            JArray values = new JArray();
            try {
                await Task.Run(async () => {
                    using (UnitOfWork session = VspClient.CreateUnitOfWork()) {
                    SystemMessageObjectSource messageObjectSource = null;
                    // Picks the message scope. Both ObjectId and ObjectType select one object, and
                    // ObjectType "EquipmentCollection" alone selects every equipment StatusInfo
                    // allows. Otherwise messageObjectSource stays null and is passed to the helper
                    // as null.
                    if (filter.ObjectId.HasValue && !StringHelper.IsNullOrEmpty(filter.ObjectType))
                    {
                        var showObjectMessage = SystemMessageShowObject.FormDb(GetObject(filter.ObjectId.Value, filter.ObjectType, session));
                        messageObjectSource = StatusInfo.GetObjectStatusSource(showObjectMessage);
                    }
                    else if( !StringHelper.IsNullOrEmpty(filter.ObjectType) && filter.ObjectType == "EquipmentCollection")
                    {
                        var equips = StatusInfo.GetDbEquips(session).Where(e => StatusInfo.IsAllowedEquip(e.Id));
                        var showObjectMessages = equips.Select(it => SystemMessageShowObject.FormDb(it)).ToArray();
                        messageObjectSource = StatusInfo.GetObjectStatusSource(showObjectMessages);
                    }

                    SystemMessageUserRequestHelper requestHelper = new SystemMessageUserRequestHelper(filter.Id, false, messageObjectSource);
                    List<SystemMessageUserRow> rows = new List<SystemMessageUserRow>();
                    // Each pass appends the next batch and pauses 150 ms. Cancellation stops
                    // loading only, so rows already loaded are still filtered and returned as a
                    // partial result.
                    while (!cancellationTokenSource.IsCancellationRequested && requestHelper.MoreRows) {
                        rows.AddRange(requestHelper.GetNextRows(session));
                        await Task.Delay(150); }

                    // IsConfirm in the filter means "show only unconfirmed", so it removes rows
                    // the user has already confirmed.
                    if (filter.IsConfirm)
                        rows = rows.Where(r => !r.IsConfirm).ToList();

                    // Start bounds are cut to midnight of their day, and end bounds are raised to
                    // 23:59:59 of theirs, so both days of a range are included. A row with no
                    // event time drops out as soon as an event bound is set, because a lifted
                    // comparison with null is false.
                    if (filter.TimeRecieveStart.HasValue)
                        rows = rows.Where(r => r.SystemMessage.TimeRecive >= filter.TimeRecieveStart.Value.Date).ToList();
                    if (filter.TimeRecieveEnd.HasValue)
                        rows = rows.Where(r => r.SystemMessage.TimeRecive <= new DateTime(filter.TimeRecieveEnd.Value.Year, filter.TimeRecieveEnd.Value.Month, filter.TimeRecieveEnd.Value.Day, 23, 59, 59)).ToList();
                    if (filter.TimeEventStart.HasValue)
                        rows = rows.Where(r => r.SystemMessage.TimeEvent >= filter.TimeEventStart.Value.Date).ToList();
                    if (filter.TimeEventEnd.HasValue)
                        rows = rows.Where(r => r.SystemMessage.TimeEvent <= new DateTime(filter.TimeEventEnd.Value.Year, filter.TimeEventEnd.Value.Month, filter.TimeEventEnd.Value.Day, 23, 59, 59)).ToList();
                    // Text filters match case-insensitive substrings and are skipped when the
                    // filter value is null or default. Rows whose SourceText or Status is null are
                    // dropped when that filter is set.
                    if (!VspCommonHelper.IsNullOrDefaultValue(filter.ObjectTypeText))
                        rows = rows.Where(r => r.SystemMessage.ObjectTypeText.ToLower().Contains(filter.ObjectTypeText.ToLower())).ToList();
                    if (!VspCommonHelper.IsNullOrDefaultValue(filter.ObjectText))
                        rows = rows.Where(r => r.SystemMessage.ObjectText.ToLower().Contains(filter.ObjectText.ToLower())).ToList();
                    if (!VspCommonHelper.IsNullOrDefaultValue(filter.Message))
                        rows = rows.Where(r => r.SystemMessage.Message.ToLower().Contains(filter.Message.ToLower())).ToList();
                    if (!VspCommonHelper.IsNullOrDefaultValue(filter.SourceText))
                        rows = rows.Where(r => r.SystemMessage.SourceText != null && r.SystemMessage.SourceText.ToLower().Contains(filter.SourceText.ToLower())).ToList();
                    if (!VspCommonHelper.IsNullOrDefaultValue(filter.Status))
                        rows = rows.Where(r => r.SystemMessage.Status != null && r.SystemMessage.Status.ToLower().Contains(filter.Status.ToLower())).ToList();

                    // Items holds the count after filtering and before paging. Page is 1-based:
                    // Page 3 with Size 20 skips 40 rows and takes the next 20.
                    filter.PageInfo.Items = rows.Count;
                    rows = rows.Skip((filter.PageInfo.Page - 1) * filter.PageInfo.Size).Take(filter.PageInfo.Size).ToList();

                    // GetMessage runs HasAnalyze for every row on the page, which can load a
                    // scheme and its file per row.
                    values = JArray.FromObject(rows.Select(r => GetMessage(session, r)));
                } });

                return new { Values = values, PageInfo = filter.PageInfo };
            } catch { throw; }
        }

        /// <summary>
        /// Returns one page of logged system messages for an object, or for all allowed equipment
        /// when Type is "EquipmentCollection". Unlike MessagesAsync, counting, sorting and paging
        /// are done by SystemMessageRequestHelper over the PeriodStart to PeriodEnd range.
        /// </summary>
        public object Logs(LogFilter filter)
        {
            JArray values = new JArray();

            using(UnitOfWork session = VspClient.CreateUnitOfWork(true))
            {
                SystemMessageObjectSource messageObjectSource;

                if (filter.Type == "EquipmentCollection")
                {
                    var equips = StatusInfo.GetDbEquips(session).Where(e => StatusInfo.IsAllowedEquip(e.Id));
                    SystemMessageShowObject[] showObjectMessages = equips.Select(it => SystemMessageShowObject.FormDb(it)).ToArray();
                    messageObjectSource = StatusInfo.GetObjectStatusSource(showObjectMessages);
                }
                else
                {
                    // Any Type other than "EquipmentCollection" is resolved by GetObject from
                    // filter.Id and the class name in Type.
                    messageObjectSource = StatusInfo.GetObjectStatusSource(SystemMessageShowObject.FormDb(GetObject(filter.Id, filter.Type, session)));
                }

                var requestHelper = new SystemMessageRequestHelper(filter.PeriodStart, filter.PeriodEnd, messageObjectSource) { SortProp = ColumnAccordance[filter.SortIndex], Sort = SortAccordance[filter.Sort] };
                // The total is taken before the page is read, so PageInfo.Items reports every
                // matching row, not just the returned page.
                filter.PageInfo.Items = requestHelper.GetCount(session);
                var rows = requestHelper.GetRows(session, (filter.PageInfo.Page - 1) * filter.PageInfo.Size, filter.PageInfo.Size);
                foreach (SystemMessageRow row in rows)
                {
                    // Times are sent as preformatted "dd.MM.yyyy HH:mm:ss" strings, and a missing
                    // event time becomes an empty string. MessagesAsync sends raw DateTime values
                    // instead.
                    var value = new JObject
                    {
                        ["objectType"] = row.ObjectTypeText,
                        ["objectText"] = row.ObjectText,
                        ["message"] = row.Message,
                        ["status"] = row.Status,
                        ["timeRecieve"] = row.TimeRecive.ToString("dd.MM.yyyy HH:mm:ss"),
                        ["timeEvent"] = row.TimeEvent?.ToString("dd.MM.yyyy HH:mm:ss") ?? ""
                    };
                    values.Add(value);
                }
            }
            return new { Values = values, PageInfo = filter.PageInfo };
        }

        /// <summary>
        /// Builds a State for every status, newest received first, then narrows the list. Where
        /// keeps order, so the result stays newest first. Date bounds work as in MessagesAsync:
        /// start at midnight, end at 23:59:59 of its day. A state with a null Event or LastEvent is
        /// dropped once the matching bound is set.
        /// </summary>
        private List<State> ApplyStatesFilter(UnitOfWork session, StateFilter filter, SystemMessageStatusDef[] statuses, SystemMessageObjectData data)
        {
            List<State> states = new List<State>();
            foreach (SystemMessageStatusDef status in statuses.OrderByDescending(r => r.TimeReceivedUtc))
            {
                // GetState runs HasAnalyze for each status, so every measure-scheme status may
                // load its scheme.
                states.Add(GetState(session, status, data));
            }
            if (filter.RecieveFrom.HasValue)
                states = states.Where(r => r.Recieve >= filter.RecieveFrom.Value.Date).ToList();
            if (filter.RecieveTo.HasValue)
                states = states.Where(r => r.Recieve <= new DateTime(filter.RecieveTo.Value.Year, filter.RecieveTo.Value.Month, filter.RecieveTo.Value.Day, 23, 59, 59)).ToList();
            if (filter.EventFrom.HasValue)
                states = states.Where(r => r.Event >= filter.EventFrom.Value.Date).ToList();
            if (filter.EventTo.HasValue)
                states = states.Where(r => r.Event <= new DateTime(filter.EventTo.Value.Year, filter.EventTo.Value.Month, filter.EventTo.Value.Day, 23, 59, 59)).ToList();
            if (filter.LastEventFrom.HasValue)
                states = states.Where(r => r.LastEvent >= filter.LastEventFrom.Value.Date).ToList();
            if (filter.LastEventTo.HasValue)
                states = states.Where(r => r.LastEvent <= new DateTime(filter.LastEventTo.Value.Year, filter.LastEventTo.Value.Month, filter.LastEventTo.Value.Day, 23, 59, 59)).ToList();
            // Obj is matched against Text and ObjType against Type, both as case-insensitive
            // substrings. Only Source guards against a null value.
            if (!VspCommonHelper.IsNullOrDefaultValue(filter.Obj))
                states = states.Where(r => r.Text.ToLower().Contains(filter.Obj.ToLower())).ToList();
            if (!VspCommonHelper.IsNullOrDefaultValue(filter.ObjType))
                states = states.Where(r => r.Type.ToLower().Contains(filter.ObjType.ToLower())).ToList();
            if (!VspCommonHelper.IsNullOrDefaultValue(filter.Message))
                states = states.Where(r => r.Message.ToLower().Contains(filter.Message.ToLower())).ToList();
            if (!VspCommonHelper.IsNullOrDefaultValue(filter.Source))
                states = states.Where(r => r.SourceText != null && r.SourceText.ToLower().Contains(filter.Source.ToLower())).ToList();
            return states;
        }

        /// <summary>
        /// Returns an empty list for a null object. Otherwise it loads the object data once for all
        /// of the object's statuses and shares it with each GetState call.
        /// </summary>
        private List<State> GetStateList(StateFilter filter, SystemMessageShowObject smo, UnitOfWork session)
        {
            List<State> states = new List<State>();
            if (smo != null)
            {
                var statuses = StatusInfo.GetMessageStatus(smo);
                var data = SystemMessageObjectData.FromDb(statuses, session);
                states = ApplyStatesFilter(session, filter, statuses, data);
            }

            return states;
        }

        /// <summary>
        /// Collects filtered states for one object, or for every allowed equipment when Type is
        /// "EquipmentCollection", then pages them in memory. PageInfo is serialized to a JObject.
        /// </summary>
        public object States(StateFilter filter)
        {
            var states = new List<State>();
            using (UnitOfWork session = VspClient.CreateUnitOfWork(true))
            {
                if (filter != null && filter.Type == "EquipmentCollection")
                {
                    var equips = StatusInfo.GetDbEquips(session).Where(e => StatusInfo.IsAllowedEquip(e.Id));
                    SystemMessageShowObject[] showObjectMessages = equips.Select(it => SystemMessageShowObject.FormDb(it)).ToArray();

                    // States are appended one equipment at a time, so each equipment's block is
                    // newest first but the combined list is not sorted across equipment.
                    showObjectMessages.ForEach(showMessageObject =>
                    {
                        var smo = GetStateList(filter, showMessageObject, session);
                        if (smo.Any())
                            states.AddRange(smo);
                    });
                }
                else
                {
                    object obj = GetObject(filter.Id, filter.Type, session);
                    // GetObject returns null for an unknown type name or a missing id, which
                    // leaves the list empty.
                    if (obj != null)
                    {
                        states = GetStateList(filter, SystemMessageShowObject.FormDb(obj), session);
                    }
                }

                int items = states.Count();
                filter.PageInfo.Items = items;
                // Same 1-based paging as MessagesAsync, after Items is set to the full filtered
                // count.
                states = states.Skip((filter.PageInfo.Page - 1) * filter.PageInfo.Size).Take(filter.PageInfo.Size).ToList();
            }
            return new { Values = JArray.FromObject(states), PageInfo = JObject.FromObject(filter.PageInfo) };
        }

        /// <summary>
        /// Checks whether a status key has an analysis. Only keys for a MeasureScheme object with
        /// code type Unknown qualify. The scheme must exist, pass SchemeHelper.AllowAnalysis and
        /// have SchemeInfo loadable from its stored file. The scheme, event and measure groups are
        /// returned even when no setting exists, and GetMessage builds its payload from them
        /// without checking the flag.
        /// </summary>
        private (bool hasAnalyze, DbMeasureScheme scheme, SchemeEventMeaning, IEnumerable<MeasureUnitGroupTypeEnum>) HasAnalyze(UnitOfWork session, SystemMessageKey key)
        {
            bool hasAnalyze = false;
            DbMeasureScheme scheme = null;
            SchemeEventMeaning schemaEvent = null;
            IEnumerable<MeasureUnitGroupTypeEnum> measures = null;
            if (key.MessageObject.ObjectType == SystemMessageObjectTypeEnum.MeasureScheme &&
                key.Code.Type == SystemMessageTypeEnum.Unknown)
            {
                scheme = session.GetObjectByKey<DbMeasureScheme>(key.MessageObject.ObjectId);
                if (scheme != null && SchemeHelper.AllowAnalysis(scheme))
                {
                    SchemeInfo info = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                    if (info != null)
                    {
                        // Measures are assigned before the event lookup, so they are non-null
                        // whenever schemaEvent is non-null. GetMessage relies on this when it
                        // enumerates them.
                        measures = info.GetUsedMeasureUnitGroups(MeasureTypeEnum.Main).Select(r => r.Type);
                        schemaEvent = SchemeEventMeaning.FromCode(key.Code);
                        if (schemaEvent != null)
                        {
                            // A child event is replaced by its parent with the same scope, so the
                            // analysis setting and later the client component come from the parent
                            // event.
                            if (schemaEvent.CommonEvent.Parent != null)
                                schemaEvent = new SchemeEventMeaning(schemaEvent.CommonEvent.Parent, schemaEvent.Scope);
                            var settings = AnalysisSettings.FromDb(info, null);
                            var setting = settings.GetSetting(schemaEvent);
                            // The flag is true only when the analysis settings hold an entry for
                            // the (possibly parent) event.
                            hasAnalyze = setting != null;
                        }
                    }
                }
            }

            return (hasAnalyze, scheme, schemaEvent, measures);
        }

        /// <summary>
        /// Converts a status into a State grid row. Only the flag from HasAnalyze is used. The
        /// received time is converted from UTC to local, while the event times are passed on as
        /// stored. Reset comes from whether the code type allows a user reset.
        /// </summary>
        private State GetState(UnitOfWork session, SystemMessageStatusDef status, SystemMessageObjectData data)
        {
            (bool hasAnalyze, _, _, _) = HasAnalyze(session, status.Key);
            State state = new State
                {
                    Id = status.Id,
                    ObjectId = status.MessageObject.ObjectId,
                    HasAnalyze = hasAnalyze,
                    Recieve = status.TimeReceivedUtc.GetDateTimeToLocal(),
                    Event = status.TimeEvent,
                    Type = SystemMessageHelper.GetObjectTypeText(status, data),
                    Text = SystemMessageHelper.GetObjectText(status, data),
                    Message = SystemMessageHelper.GetMessageText(status, data, status.Code),
                    SourceText = SystemMessageHelper.GetSourceText(status.SourceType),
                    LastEvent = status.TimeEventLast,
                    Reset = SystemMessageHelper.AllowUserReset(status.Code.Type)
                };
            return state;
        }

        /// <summary>
        /// What the client needs to open the analysis of a measure scheme event: the scheme, the
        /// component that shows the event group, the event's scope, its source and the scheme's
        /// measure groups. Empty when the event has no analysis.
        /// </summary>
        private JObject GetMessage(DbMeasureScheme scheme, SchemeEventMeaning schemeEvent, SystemMessageSourceTypeEnum source, IEnumerable<MeasureUnitGroupTypeEnum> measures)
        {
            JObject result = new JObject();
            // Returns an empty object when HasAnalyze found no scheme or no event.
            if (scheme == null || schemeEvent == null)
                return result;
            JsonSerializer js = new JsonSerializer();
            // The converter is needed because the scope is written in the custom shape
            // ScopeConverter defines.
            js.Converters.Add(new ScopeConverter());
            result["id"] = scheme.Id;
            // "component" becomes null for any event group GetComponent does not list.
            result["component"] = GetComponent(schemeEvent);
            result["scope"] = JToken.FromObject(schemeEvent.Scope, js);
            result["source"] = (int)source;
            // Measure groups are sent as the enum's integer values.
            result["measures"] = new JArray(measures.Select(r => (int)r));
            return result;
        }

        /// <summary>
        /// Picks the client component that shows an event group. Thirteen groups map to "analyze"
        /// and T maps to "temperature". Every other group returns null.
        /// </summary>
        private string GetComponent(SchemeEventMeaning schemeEvent)
        {
            switch (schemeEvent.CommonEvent.EventGroupType)
            {
                case CommonEventGroupTypeEnum.AD:
                case CommonEventGroupTypeEnum.DD:
                case CommonEventGroupTypeEnum.AK:
                case CommonEventGroupTypeEnum.Cpl:
                case CommonEventGroupTypeEnum.Imp:
                case CommonEventGroupTypeEnum.I:
                case CommonEventGroupTypeEnum.U:
                case CommonEventGroupTypeEnum.F:
                case CommonEventGroupTypeEnum.Puask:
                case CommonEventGroupTypeEnum.Pmin:
                case CommonEventGroupTypeEnum.Pmax:
                case CommonEventGroupTypeEnum.P:
                case CommonEventGroupTypeEnum.Pdiff:
                    return "analyze";
                case CommonEventGroupTypeEnum.T:
                    return "temperature";
                default:
                    break;
            }
            return null;
        }

        /// <summary>
        /// Row counterpart of the key overload. It applies the same checks and parent substitution,
        /// but reads object type, object id and message type from a SystemMessageRow and resolves
        /// the event with FromCode(message). Keep both overloads in step when changing the rules.
        /// </summary>
        private (bool hasAnalyze, DbMeasureScheme schemeInQuestion, SchemeEventMeaning schemeEvent, IEnumerable < MeasureUnitGroupTypeEnum > measures) HasAnalyze(UnitOfWork session, SystemMessageRow message)
        {
            bool hasAnalyze = false;
            DbMeasureScheme scheme = null;
            SchemeEventMeaning schemaEvent = null;
            IEnumerable<MeasureUnitGroupTypeEnum> measures = null;
            if (message.ObjectType == SystemMessageObjectTypeEnum.MeasureScheme &&
                message.Type == SystemMessageTypeEnum.Unknown)
            {
                scheme = session.GetObjectByKey<DbMeasureScheme>(message.ObjectId);
                if (scheme != null && SchemeHelper.AllowAnalysis(scheme))
                {
                    SchemeInfo info = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                    if (info != null)
                    {
                        measures = info.GetUsedMeasureUnitGroups(MeasureTypeEnum.Main).Select(r => r.Type);
                        schemaEvent = SchemeEventMeaning.FromCode(message);
                        if (schemaEvent != null)
                        {
                            if (schemaEvent.CommonEvent.Parent != null)
                                schemaEvent = new SchemeEventMeaning(schemaEvent.CommonEvent.Parent, schemaEvent.Scope);
                            var settings = AnalysisSettings.FromDb(info, null);
                            var setting = settings.GetSetting(schemaEvent);
                            hasAnalyze = setting != null;
                        }
                    }
                }
            }

            return (hasAnalyze, scheme, schemaEvent, measures);
        }

        /// <summary>
        /// Write-only converter for SchemeEventScope. ReadJson throws NotSupportedException, so
        /// serializers that include it can only write.
        /// </summary>
        class ScopeConverter : JsonConverter<SchemeEventScope>
        {
            public override void WriteJson(JsonWriter writer, SchemeEventScope scope, JsonSerializer serializer)
            {
                var jo = new JObject();
                // systemType is written as the camel-cased enum name and left out for None.
                // channel is left out when null, so an empty scope serializes as {}.
                if (scope.SystemType != SchemeSystemTypeEnum.None)
                    jo["systemType"] = StringHelper.ToCamelCase(scope.SystemType.ToString());
                if (scope.Channel != null)
                    jo["channel"] = JObject.FromObject(scope.Channel);
                jo.WriteTo(writer);
            }

            public override SchemeEventScope ReadJson(JsonReader reader, Type objectType, SchemeEventScope existingValue, bool hasExistingValue,
                JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Row of the States grid. JsonObject applies camel-case names, so JArray.FromObject in
        /// States yields keys such as "hasAnalyze" and "lastEvent".
        /// </summary>
        [Obfuscation]
        [JsonObject(NamingStrategyType = typeof(CamelCaseNamingStrategy))]
        class State
        {
            public int? Id { get; set; }
            public int ObjectId { get; set; }
            public bool HasAnalyze { get; set; }
            /// <summary>
            /// Local time converted from the status's UTC receive time.
            /// </summary>
            public DateTime? Recieve { get; set; }
            public DateTime? Event { get; set; }
            public DateTime? LastEvent { get; set; }
            public string Type { get; set; }
            public string Text { get; set; }
            public string Message { get; set; }
            public string SourceText { get; set; }
            /// <summary>
            /// True when the status's code type allows a user to reset it.
            /// </summary>
            public bool Reset { get; set; }
        }

        /// <summary>
        /// Builds one MessagesAsync item. Its id is the user-message row id, which DeleteMessages
        /// and Confirm take, and messageId is the underlying system-message id, which Message
        /// takes.
        /// </summary>
        private JObject GetMessage(UnitOfWork session, SystemMessageUserRow row)
        {
            var ret = HasAnalyze(session, row.SystemMessage);
            JObject jo = new JObject
            {
                ["id"] = row.Id,
                ["messageId"] = row.SystemMessage.Id,
                ["isConfirm"] = row.IsConfirm,
                ["hasAnalyze"] = ret.hasAnalyze,
                ["timeRecive"] = row.SystemMessage.TimeRecive,
                ["objectTypeText"] = row.SystemMessage.ObjectTypeText,
                ["objectText"] = row.SystemMessage.ObjectText,
                ["message"] = row.SystemMessage.Message,
                ["status"] = row.SystemMessage.Status,
                ["timeEvent"] = row.SystemMessage.TimeEvent,
                ["sourceText"] = row.SystemMessage.SourceText,
            };
            return jo;
        }

        /// <summary>
        /// Resolves an object by comparing type, case-sensitively, with the class names of ten data
        /// classes. An unmatched name or a missing id returns null.
        /// </summary>
        private object GetObject(int id, string type, UnitOfWork session)
        {
            object obj = null;
            if (type == typeof(DbEquip).Name)
            {
                obj = session.Query<DbEquip>().FirstOrDefault(r => r.Id == id);
            }
            else if (type == typeof(DbGroupConnection).Name)
            {
                obj = session.Query<DbGroupConnection>().FirstOrDefault(r => r.Id == id);
            }
            else if (type == typeof(DbSystemNode).Name)
            {
                obj = session.Query<DbSystemNode>().FirstOrDefault(r => r.Id == id);
            }
            else if (type == typeof(DbEquipList).Name)
            {
                obj = session.Query<DbEquipList>().FirstOrDefault(r => r.Id == id);
            }
            else if (type == typeof(DbMeasureScheme).Name)
            {
                obj = session.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == id);
            }
            else if (type == typeof(DbNode).Name)
            {
                obj = session.Query<DbNode>().FirstOrDefault(r => r.Id == id);
            }
            else if (type == typeof(DbAddress).Name)
            {
                obj = session.Query<DbAddress>().FirstOrDefault(r => r.Id == id);
            }
            else if (type == typeof(DbMeasureSchemeList).Name)
            {
                obj = session.Query<DbMeasureSchemeList>().FirstOrDefault(r => r.Id == id);
            }
            else if (type == typeof(DbMeasureSchemeGroup).Name)
            {
                obj = session.Query<DbMeasureSchemeGroup>().FirstOrDefault(r => r.Id == id);
            }
            else if (type == typeof(DbBalanceGroup).Name)
            {
                obj = session.Query<DbBalanceGroup>().FirstOrDefault(r => r.Id == id);
            }

            return obj;
        }

        /// <summary>
        /// Deletes the per-user message rows with the given ids in one commit. Ids with no row are
        /// ignored, and the underlying system messages are not touched.
        /// </summary>
        public void DeleteMessages(int[] ids)
        {
            try {
                using (UnitOfWork session = VspClient.CreateUnitOfWork(true)) {
                    var query = session.Query<DbSystemMessageUser>().Where(r => ids.Contains(r.Id));
                    query.ForEach(r => r.Delete());
                    session.CommitChanges();
                }
            } catch { throw; }
        }

        /// <summary>
        /// Marks the per-user message rows with the given ids as confirmed in one commit, on the
        /// thread pool. MessagesAsync then hides them when its filter asks for unconfirmed messages
        /// only.
        /// </summary>
        public async Task Confirm(IEnumerable<int> ids)
        {
            await Task.Run(() =>
            {
                using (UnitOfWork session = VspClient.CreateUnitOfWork(true))
                {
                    var query = session.Query<DbSystemMessageUser>().Where(r => ids.Contains(r.Id));
                    query.ForEach(r => r.IsConfirm = true);
                    session.CommitChanges();
                }
            });
        }

        /// <summary>
        /// Resets event states through DsHelper and returns a Result describing the outcome.
        /// Statuses are grouped by system node, each node gets one update task that sets every one
        /// of its status keys to None, and the method waits until DsHelper reports it has stopped.
        /// When the client is not open or no status maps to a node, only Title and Data are set.
        /// </summary>
        public async Task<Result> DeleteStates(int[] ids)
        {
            bool isRunning = false;
            Result result = new Result
            {
                Title = "Сброс событий",
                Data = new JObject { }
            };

            DsHelper dsHelper = new DsHelper { Client = VspClient };
            // Acts only once DsHelper is no longer running. An explicit message wins, and
            // otherwise a positive task result code is turned into error text; either one marks
            // the Result as an error. With neither, the success text is set.
            dsHelper.Stopped += (object sender, DsHelperStoppedEventArgs args) => {
                if (!dsHelper.IsRunning)
                {
                    string message = null;
                    if (!StringHelper.IsNullOrWhiteSpace(args.Message))
                    {
                        message = args.Message;
                    }
                    else if ((int)args.Task.Result > 0)
                    {
                        message = ServiceHelper.GetErrorText(args.Task.Result);
                    }

                    if (message != null)
                    {
                        result.Type = ResultType.Error;
                        result.Text = message;
                    }
                    else
                    {
                        result.Text = "События успешно сброшены";
                    }

                    // Clearing the flag releases the polling loop below, so the handler must
                    // always reach this line for DeleteStates to return.
                    isRunning = false;
                }
            };

            var resetResult = await Task.Run(async () => {
                if (VspClient != null && VspClient.IsOpened) {
                    using (UnitOfWork session = VspClient.CreateUnitOfWork(true)) {
                        var statuses = session.GetObjectsByKeys<DbSystemMessageStatus>(ids);
                        // Object data is loaded once for all statuses so the node lookup does not
                        // query per status.
                        SystemMessageObjectData data = SystemMessageObjectData.FromDb(statuses, session);
                        Dictionary<int, List<DsHelperTask>> dic = new Dictionary<int, List<DsHelperTask>>();
                        foreach (var status in statuses)
                        {
                            // Statuses with no system node are skipped and never reset.
                            int? systemNodeId = SystemMessageHelper.GetSystemNodeId(status, data);
                            if (systemNodeId != null)
                            {
                                List<DsHelperTask> tasks = null;
                                if (!dic.TryGetValue(systemNodeId.Value, out tasks))
                                {
                                    tasks = new List<DsHelperTask>();
                                    dic[systemNodeId.Value] = tasks;
                                }

                                DsHelperTaskUpdateMessage task;
                                // Each node's list holds exactly one task. The first status
                                // creates it and later ones add to it: two statuses on node A and
                                // one on node B give two tasks, with two entries in A's.
                                if (tasks.Count == 0)
                                {
                                    task = new DsHelperTaskUpdateMessage { SystemNodeId = systemNodeId.Value };
                                    task.UpdateMessageDatas = new List<UpdateMessageData>();
                                    tasks.Add(task);
                                }
                                else
                                {
                                    task = (DsHelperTaskUpdateMessage)tasks[0];
                                }

                                task.UpdateMessageDatas.Add(new UpdateMessageData(
                                    new SystemMessageKey(SystemMessageObject.FromOther(status), SystemMessageCode.FromOther(status)), SystemMessageStatusEnum.None));
                            }
                        }

                        if (dic.Count > 0)
                        {
                            // The flag is set before Start so that a Stopped event raised during
                            // Start can still clear it. Setting it afterwards could overwrite the
                            // cleared flag and loop forever.
                            isRunning = true;
                            dsHelper.Start(dic);
                            while (isRunning)
                            {
                                // Polls every 150 ms. There is no timeout, so the wait lasts until
                                // the Stopped handler runs with DsHelper idle.
                                await Task.Delay(150);
                            }
                        }
                    }
                }

                return result;
            });

            // This is the same Result instance the Stopped handler filled in.
            return resetResult;
        }
    }
}
