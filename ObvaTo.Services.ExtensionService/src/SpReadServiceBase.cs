/*
 * Pulls archive readings for metering points from a remote server and writes them into measure
 * scheme archive tables through XPO sessions. WorkAsync runs the abstract OnWork on a pool thread
 * to get work items, then runs OnWorkItem for each item, with no more than SpServer.CountThread
 * running at once. FillData resolves the scheme, device type and archive interval for one item,
 * and SaveData merges parallel delta and total rows into archive records through
 * TransformToMeasureScheme before one commit. SpServer must be set before WorkAsync, GetClient or
 * any logging, since all of them read it.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.ExtensionService
{
    /// <summary>
    /// T is the metering point type carried by each WorkItem and returned by the point list
    /// parsers; it needs a parameterless constructor.
    /// </summary>
    public abstract class SpReadServiceBase<T> where T : MeteringPointBase, new()
    {
        #region Constructors

        public SpReadServiceBase()
        {
        }

        #endregion Constructors

        #region Methods

        #region WorkAsync

        public async Task WorkAsync(CancellationToken cancellationToken)
        {
            // OnWork is synchronous, so it runs on a pool thread. An exception from it is logged
            // and turned into null, so that run does no item work and does not fail.
            List<WorkItem> workItems = await Task.Run(() =>
            {
                try
                {
                    return OnWork();
                }
                catch (Exception ex)
                {
                    WriteLog(VspLogMessageType.Error, null, ex.Message, ex, true);
                    return null;
                }
            });
            // A null or empty list skips all item work.
            if (workItems?.Count > 0)
            {
                var tasks = new List<Task>();
                foreach (var workItem in workItems)
                {
                    // Cancellation is checked only before each item is queued. A request throws
                    // OperationCanceledException out of WorkAsync, and items already started keep
                    // running.
                    cancellationToken.ThrowIfCancellationRequested();
                    // An exception in one item is logged against that item and does not stop the
                    // others.
                    tasks.Add(Task.Run(() =>
                    {
                        try
                        {
                            OnWorkItem(workItem);
                        }
                        catch (Exception ex)
                        {
                            WriteLog(VspLogMessageType.Error, workItem, "Общая ошибка.", ex, true);
                        }
                    }, cancellationToken));
                    // Throttle: once the list holds CountThread tasks, the loop waits for any one
                    // to finish and drops it. For example, with CountThread 3 and 5 items, items 4
                    // and 5 each wait for a free slot. With CountThread 0 or less, the check is
                    // true after every add, so items run one at a time.
                    if (tasks.Count >= SpServer.CountThread)
                    {
                        var task = await Task.WhenAny(tasks);
                        tasks.Remove(task);
                    }
                }
                // Waits for the tasks still in the list after the last item has been queued.
                await Task.WhenAll(tasks);
            }
        }

        /// <summary>
        /// Builds the list of items to process; null or an empty list means there is nothing to do.
        /// </summary>
        public abstract List<WorkItem> OnWork();

        /// <summary>
        /// Per-item hook; the base version does nothing.
        /// </summary>
        public virtual void OnWorkItem(WorkItem workItem)
        {
        }

        /// <summary>
        /// One unit of work: the target measure scheme id, the archive type to fill, and the
        /// metering point whose data is read.
        /// </summary>
        public class WorkItem
        {
            public int MeasureSchemeId;
            public ArchiveTypeEnum ArchiveType;
            public T MeteringPoint;
        }

        /// <summary>
        /// Holds the session and the objects resolved for one WorkItem; FillData must run before
        /// SaveData uses it.
        /// </summary>
        public class WorkItemData
        {
            public WorkItem WorkItem;
            public VspDataSession<UnitOfWork, UnitOfWork> SessionScheme;
            public DbMeasureScheme DbMeasureScheme;
            public MeasureSchemeTableStatistic Statistic;
            public EquipTypeInfo EquipTypeInfo;
            public ArchiveTimeSpan ArchiveTimeSpan;

            public WorkItemData(WorkItem workItem)
            {
                WorkItem = workItem;
            }

            /// <summary>
            /// Resolves objects in order: scheme by key, table statistics, device type from the
            /// scheme's node equipment, the archive table for the archive type, and the interval
            /// from the latest equipment settings. Each missing step throws UserException,
            /// including a scheme with no node equipment, because EquipTypeInfo then stays null.
            /// </summary>
            public void FillData(VspDataSession<UnitOfWork, UnitOfWork> sessionScheme)
            {
                SessionScheme = sessionScheme;
                DbMeasureScheme = sessionScheme.SessionSpDef.GetObjectByKey<DbMeasureScheme>(WorkItem.MeasureSchemeId);
                Statistic = MeasureSchemeTableStatistic.FromMeasureSchemeProperty(sessionScheme.SessionSpDef, DbMeasureScheme, WorkItem.ArchiveType);

                if (DbMeasureScheme.NodeEquipId != null)
                {
                    EquipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)DbMeasureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                }
                if (EquipTypeInfo == null)
                    throw new UserException("Не удалось определить модель прибора.");
                var tableInfo = EquipTypeInfo.FindArchiveTable(WorkItem.ArchiveType);
                if (tableInfo == null)
                    throw new UserException("Не удалось определить архивную таблицу прибора.");

                var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(sessionScheme.SessionSpDef, DbMeasureScheme.NodeEquipId.EquipId.Id);
                // The interval comes from the newest stored settings of the device together with
                // its archive table description.
                ArchiveTimeSpan = EquipTypeInfo.GetTableSpan(equipSettings, tableInfo);
                if (ArchiveTimeSpan == ArchiveTimeSpan.Empty)
                    throw new UserException("Не удалось определить интервал архивирования.");
            }
        }

        /// <summary>
        /// parametersDelta and parametersTotal are read pairwise by index, so they must have the
        /// same length. Delta rows must be in ascending time order for the merge below. When the
        /// archive table already exists, the first and last delta rows bound the query, so the list
        /// must then be non-empty.
        /// </summary>
        protected void SaveData(WorkItemData workItemData, SchemeSystemTypeEnum systemType, List<ParametersDataClass> parametersDelta, List<ParametersDataClass> parametersTotal)
        {
            /* загружаем схему */
            var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(workItemData.DbMeasureScheme.SchemeId));
            // XPO class info of the archive table for this archive type; the existence check, the
            // query and record creation all use it.
            var xpoClassScheme = schemeInfo.GetXPClassInfo(workItemData.SessionScheme, workItemData.WorkItem.ArchiveType);
            /* загружаем схему */

            List<MeasureSchemeParamInfo> msParams = SchemeHelper.LoadMeasureSchemeParams(workItemData.DbMeasureScheme, schemeInfo);

            // Builds the field list once; the same field objects are cleared and refilled for
            // every row.
            var msPresentFields = GetMsPresentFields(schemeInfo, xpoClassScheme, msParams);
            var msPresentHandlerProperies = MsPresentHandlerProperies.LoadFromDb(workItemData.DbMeasureScheme);
            var msPresentValueContext = new MsPresentValueObjectContext(xpoClassScheme, msPresentFields, schemeInfo, workItemData.ArchiveTimeSpan, msPresentHandlerProperies);
            var msPresentFieldHandlerContext = new MsPresentFieldHandlerContext(msPresentValueContext);

            // i is a cursor into the existing records and keeps its place across rows. Because
            // both sequences are ascending, each stored record is passed over at most once.
            int i = 0;
            List<DbArchiveMeasureScheme> dataArchiveScheme;
            // This returns true when the table was just created; then there are no stored rows to
            // load, so the query is skipped.
            var createArchiveTableIfNotExists = Database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", xpoClassScheme, SystemMessageObjectTypeEnum.MeasureScheme, PollDataCommonHelper.GetPollDataType(workItemData.WorkItem.ArchiveType));
            if (!createArchiveTableIfNotExists)
            {
                SortingCollection sortingCollection = new SortingCollection();
                sortingCollection.Add(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                // Bounds are the first and last delta times turned into interval stamps. The query
                // loads this scheme's records with stamps in [min, max], in ascending order.
                var min = new ArchiveTimeStamp(workItemData.ArchiveTimeSpan, parametersDelta[0].TimeStamp);
                var max = new ArchiveTimeStamp(workItemData.ArchiveTimeSpan, parametersDelta[parametersDelta.Count - 1].TimeStamp);
                CriteriaOperator criteria = new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(workItemData.DbMeasureScheme.Id), BinaryOperatorType.Equal);
                criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(min.ToInt()), BinaryOperatorType.GreaterOrEqual));
                criteria = DevExpress.Data.Filtering.CriteriaOperator.And(criteria, new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(max.ToInt()), BinaryOperatorType.LessOrEqual));
                dataArchiveScheme = workItemData.SessionScheme.SessionSpData.GetObjects(xpoClassScheme, criteria, sortingCollection, 0, false, true).Cast<DbArchiveMeasureScheme>().ToList();
            }
            else
                dataArchiveScheme = new List<DbArchiveMeasureScheme>();
            for (int j = 0; j < parametersDelta.Count; j++)
            {
                var parDelta = parametersDelta[j];
                var parTotal = parametersTotal[j];
                var currTimeStamp = new ArchiveTimeStamp(workItemData.ArchiveTimeSpan, parDelta.TimeStamp);
                /* выбираем архивную запись из схемы */
                DbArchiveMeasureScheme dataArchiveSchemeItem = null;
                if (dataArchiveScheme != null)
                {
                    // Merge walk. Example: stored stamps 10, 20, 40 and current stamp 20. The walk
                    // skips 10, matches 20 and leaves i at 40. If the next current stamp is 30,
                    // the walk stops at 40 with no match, and i stays there for later rows.
                    while (i < dataArchiveScheme.Count)
                    {
                        if (dataArchiveScheme[i].Key.TimeStamp == currTimeStamp.ToInt())
                        {
                            dataArchiveSchemeItem = dataArchiveScheme[i];
                            i++;
                            break;
                        }
                        else if (dataArchiveScheme[i].Key.TimeStamp > currTimeStamp.ToInt())
                        {
                            break;
                        }
                        i++;
                    }
                }
                /* выбираем архивную запись из схемы */

                /* создаем запись для схемы */
                foreach (var field in msPresentFields)
                {
                    // Clearing values keeps the previous row's readings from leaking into this
                    // record.
                    field.Value = null;
                }
                // With no stored match, a new record is created in the data session, keyed by
                // scheme id and interval stamp.
                if (dataArchiveSchemeItem == null)
                {
                    dataArchiveSchemeItem = (DbArchiveMeasureScheme)xpoClassScheme.CreateNewObject(workItemData.SessionScheme.SessionSpData);
                    dataArchiveSchemeItem.Key.MeasureSchemeId = workItemData.DbMeasureScheme.Id;
                    dataArchiveSchemeItem.Key.TimeStamp = currTimeStamp.ToInt();
                }
                else
                {
                    // A stored record with the same stamp is reused and its values are
                    // overwritten.
                    WriteLog(VspLogMessageType.Debug, workItemData.WorkItem, $"За {currTimeStamp} присланная архивная запись уже существует.");
                }
                // Field handlers read and write through the context, so it must point at the
                // current record before Calculate.
                msPresentValueContext.PresentObject = dataArchiveSchemeItem;

                dataArchiveSchemeItem.Time = parDelta.TimeStamp;
                dataArchiveSchemeItem.SetMemberValue(DbArchiveMeasureScheme.StoreFields.SourceTime, dataArchiveSchemeItem.Time);
                dataArchiveSchemeItem.SourceRowVersion = null;
                dataArchiveSchemeItem.Property = 1;

                /* создаем запись для схемы */

                /* передаем данные в запись схемы */
                TransformToMeasureScheme(workItemData, parDelta, msPresentFields, systemType, false);
                TransformToMeasureScheme(workItemData, parTotal, msPresentFields, systemType, true);

                // Handlers derive the remaining values before the fields are copied into the
                // record.
                msPresentFieldHandlerContext.Calculate(msPresentValueContext);
                foreach (var field in msPresentFields)
                {
                    field.PresentMember.SetValue(dataArchiveSchemeItem, SPReaderHelper.GetMeasureSchemeFieldValue(field));
                }
                /* передаем данные в запись схемы */
            }
            // Commits only when the session holds pending objects. A failed commit is logged and
            // not rethrown, so the caller carries on while this batch stays unsaved.
            if (workItemData.SessionScheme.SessionSpData.GetObjectsToSave().Count > 0)
            {
                try
                {
                    workItemData.SessionScheme.SessionSpData.CommitChanges();
                }
                catch (Exception ex)
                {
                    WriteLog(VspLogMessageType.Error, workItemData.WorkItem, ex.Message, ex, true);
                    WriteLog(VspLogMessageType.Debug, workItemData.WorkItem, "Не получилось сохранить все полученные записи.");
                }
            }
        }

        public SpServerProperties SpServer { get; set; }

        /// <summary>
        /// Picks the transport from SpServer.Protocol: TCP gives the WCF client, Http gives the
        /// HTTP client, and any other value throws NotImplementedException. The caller owns and
        /// disposes the client.
        /// </summary>
        public IExtentionClient GetClient()
        {
            switch (SpServer.Protocol)
            {
                case SpServerProtocolEnum.TCP:
                    return new ExtentionWcfClient(SpServer.url);
                case SpServerProtocolEnum.Http:
                    return new ExtentionHttpClient(SpServer.url);
                default:
                    throw new NotImplementedException();
            }
        }

        public VspDatabase Database { get; set; }

        /// <summary>
        /// Sends the configured login and password and parses the reply. Points with Id 0 are
        /// dropped, and for duplicate ids the first is kept. For example, ids 0, 5, 5, 7 give keys
        /// 5 and 7.
        /// </summary>
        public virtual Dictionary<int, T> RequestMeteringPoints()
        {
            using (var wcfClient = GetClient())
            {
                var requestData = new AllMeasurePointRequest
                {
                    Login = SpServer.login,
                    Password = SpServer.password
                };
                string requestString = requestData.ToString();
                string responseString;
                // Этот WCF возвращает список только проиндетифицированных точек учета, поэтому здесь идентификация уже не нужна.
                responseString = wcfClient.MeasurePointListGet(requestString);
                return ParseResponseMeteringPointList(responseString)
                    .Where(it => it.Id != 0)
                    .GroupBy(it => it.Id)
                    .ToDictionary(it => it.Key, it => it.First());
            }
        }

        /// <summary>
        /// Five fixed service fields come first: ArchivePeriod and the source and current events,
        /// each with its _Object member. Then each Data-type scheme parameter adds a delta field if
        /// ExistDelta is set and a total field if ExistTotal is set, delta before total.
        /// </summary>
        internal static List<MsPresentField> GetMsPresentFields(SchemeInfo schemeInfo, DevExpress.Xpo.Metadata.XPClassInfo xpoClassScheme, List<MeasureSchemeParamInfo> msParams)
        {
            var msPresentFields = new List<MsPresentField>();
            var msPresentField = new MsPresentField(xpoClassScheme.GetMember("ArchivePeriod"), null, false);
            msPresentFields.Add(msPresentField);
            msPresentField = new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.SourceEvents), null, false);
            msPresentFields.Add(msPresentField);
            msPresentField = new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.SourceEvents + "_Object"), null, false);
            msPresentFields.Add(msPresentField);
            msPresentField = new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.Events), null, false);
            msPresentFields.Add(msPresentField);
            msPresentField = new MsPresentField(xpoClassScheme.GetMember(DbArchiveMeasureScheme.StoreFields.Events + "_Object"), null, false);
            msPresentFields.Add(msPresentField);
            foreach (var schemeParam in schemeInfo.AllSchemeParams)
            {
                if (schemeParam.MeasureType.HasFlag(MeasureTypeEnum.Data))
                {
                    if (msParams != null)
                    {
                        var msParam = msParams.FirstOrDefault(c => c.SchemeParam == schemeParam);
                    }
                    foreach (var isTotal in new bool[] { false, true })
                    {
                        if (isTotal && !schemeParam.CommonParam.ExistTotal)
                            continue;
                        if (!isTotal && !schemeParam.CommonParam.ExistDelta)
                            continue;

                        {
                            var memberName = schemeParam.GetFieldName(null, isTotal);
                            var member = xpoClassScheme.GetMember(memberName);
                            var measureSchemePresentField = new MsPresentField(member, schemeParam, isTotal);
                            msPresentFields.Add(measureSchemePresentField);
                        }
                    }
                }
            }
            return msPresentFields;
        }

        /// <summary>
        /// Default request parameter string for the system type; derived types may override it.
        /// </summary>
        protected virtual string GetParamsForRequest(SchemeSystemTypeEnum systemType)
        {
            return ExtensionHelper.GetDefaultParamsForRequest(systemType);
        }

        /// <summary>
        /// A non-blank PipeLinePurpose is parsed into a channel key; null means no channel filter.
        /// </summary>
        protected virtual SchemeChannelKey GetChannel(Parameter parameter)
        {
            if (!StringHelper.IsNullOrWhiteSpace(parameter.PipeLinePurpose))
                return SchemeChannelKey.ParseByName(parameter.PipeLinePurpose);
            return null;
        }

        /// <summary>
        /// Maps the parameter name to a common parameter for this system type and scheme kind,
        /// returning null for Empty. Candidates are fields with the same total flag and matching
        /// scheme parameter type, narrowed to the parameter's channel when it has one. The first
        /// match is returned, or null.
        /// </summary>
        protected virtual MsPresentField FindMsPresentField(List<MsPresentField> fields, Parameter parameter, SchemeSystemTypeEnum systemType, bool isOpen, bool isDependent, bool isTotal)
        {
            var commonParam = ExtensionHelper.GetCommonParam(parameter.Name, systemType, isOpen, isDependent);
            if (commonParam == CommonParamEnum.Empty)
                return null;
            var items = fields.Where(it => it.IsTotal == isTotal).Where(it =>
            {
                var schemeParam = it.SchemeParam;
                if (schemeParam == null)
                    return false;
                return schemeParam.CommonParam.Type == commonParam;
            });
            var channel = GetChannel(parameter);
            if (channel != null)
                items = items.Where(it => it.SchemeParam?.ChannelKey == channel);
            return items.FirstOrDefault();
        }

        /// <summary>
        /// Static in a generic class, so each closed type T has its own copy.
        /// </summary>
        public static int MaxRequestRows = 1000;

        /// <summary>
        /// Blank values and the text "None" are skipped. Other values are matched to fields and
        /// stored as numbers; text that does not parse as a number is ignored.
        /// </summary>
        public void TransformToMeasureScheme(WorkItemData workItemData, ParametersDataClass parData, List<MsPresentField> fields, SchemeSystemTypeEnum systemType, bool isTotal)
        {
            foreach (var parameter in parData)
            {
                if (StringHelper.IsNullOrWhiteSpace(parameter.Value))
                    continue;
                if (parameter.Value == "None")
                    continue;
                // Events are read only on the delta pass. They are parsed into bit groups, stored
                // as compact XML in SourceEvents and as the parsed object in its _Object field.
                if (parameter.Name == "Events")
                {
                    if (isTotal)
                        continue;
                    var eventsArchive = fields.FirstOrDefault(it => it.PresentMember.Name == DbArchiveMeasureScheme.StoreFields.SourceEvents);
                    var eventsScheme = fields.FirstOrDefault(it => it.PresentMember.Name == DbArchiveMeasureScheme.StoreFields.SourceEvents + "_Object");
                    // Without both event fields or a known device type, events cannot be parsed,
                    // so the parameter is skipped.
                    if (eventsArchive == null || eventsScheme == null || workItemData.EquipTypeInfo == null)
                        continue;
                    try
                    {
                        var bitNumbers = BitNumberGroupCollection.Parse(parameter.Value, workItemData.EquipTypeInfo);
                        var eventsArchiveValue = bitNumbers.ToXml(false).ToString(SaveOptions.DisableFormatting);
                        SPReaderHelper.SetMeasureSchemeFieldValue(eventsArchive, eventsArchiveValue);
                        SPReaderHelper.SetMeasureSchemeFieldValue(eventsScheme, bitNumbers);
                    }
                    catch (Exception ex)
                    {
                        // A parse failure is logged and only this parameter is lost; the other
                        // values in the row are still stored.
                        WriteLog(VspLogMessageType.Error, workItemData.WorkItem, $"Не удалось разобрать события {parameter.Value}.", ex);
                    }
                }
                else
                {
                    var field = FindMsPresentField(fields, parameter, systemType, workItemData.DbMeasureScheme.SchemeId.IsOpen, workItemData.DbMeasureScheme.SchemeId.IsDependent, isTotal);
                    if (field != null)
                    {
                        if (StringHelper.TryStringToDouble(parameter.Value, out double value))
                        {
                            /* если постоянная времени - переводим в секунды */
                            if (field.SchemeParam?.CommonParam.UnitGroup?.Type == MeasureUnitGroupTypeEnum.Time) value = value * 3600;
                            /* если постоянная времени - переводим в секунды */

                            SPReaderHelper.SetMeasureSchemeFieldValue(field, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Every message starts with the server name. With a work item, the point id and archive
        /// description are added before the text.
        /// </summary>
        private string GetMessageText(WorkItem workItem, string message)
        {
            if (workItem != null)
                return $"SPPROTOCOLREADER {SpServer.name}. Точка учета: {workItem.MeteringPoint.Id}, Archive: {workItem.ArchiveType.GetDescription()}. {message}";
            else
                return "SPPROTOCOLREADER " + SpServer.name + ". " + message;
        }

        /// <summary>
        /// Writes a message without an exception to the program log.
        /// </summary>
        public void WriteLog(VspLogMessageType messageType, WorkItem workItem, string message)
        {
            Program.Log.Write(messageType, GetMessageText(workItem, message));
        }

        /// <summary>
        /// Passes the exception and the debug flag through to the program log.
        /// </summary>
        public void WriteLog(VspLogMessageType messageType, WorkItem workItem, string message, Exception error, bool isDebugInformation = false)
        {
            Program.Log.Write(messageType, GetMessageText(workItem, message), error, isDebugInformation);
        }

        /// <summary>
        /// Преобразование текста ответа на запрос с текущими параметрами в список объектов.
        /// </summary>
        /// <param name="str">Текст ответа.</param>
        /// <returns>Список данных из ответа.</returns>
        public virtual List<T> ParseResponseMeteringPointList(string str)
        {
            // Default parsing of the point list reply; derived types may override it for other
            // formats.
            return MeteringPointListResponse<T>.Parse(str).MeteringPoints;
        }
        #endregion WorkAsync
        #endregion Methods
    }
}
