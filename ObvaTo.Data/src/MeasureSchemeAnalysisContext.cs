/*
 * Builds and runs data analysis for one metering scheme over a chosen time range. The static
 * factory checks the device, archive table and settings. It then loads the archive rows, plus
 * optional earlier rows kept as history, splits them into report rows and preceding rows, and
 * assigns each row its season. Each Analyse* method walks the report rows, compares values with
 * fixed thresholds, balances or running averages, marks scheme events on each RowContext and can
 * fill a MeasureSchemeAnalysisData table for display. Save then writes the collected equipment and
 * scheme events back into the rows and gathers message records for events the rows did not hold
 * before. AnalyseSeasons can insert season switch points into ActiveSeasons, and the summer/main
 * choice made by most analyses comes from the Season that FillSeasons stored on each row.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Контекст анализа точки учёта
    /// </summary>
    public class MeasureSchemeAnalysisContext
    {
        /// <summary>
        /// Scheme being analysed. Save uses it as the owner object of generated system messages,
        /// and AnalyseTemperatureGraph reads its temperature graph analysis type from it.
        /// </summary>
        public SpDef.DbMeasureScheme MeasureScheme { get; set; }

        /// <summary>
        /// Сессия источника данных
        /// </summary>
        public VspDataSessionBase DataSession { get; set; }

        /// <summary>
        /// Информация о схеме учёта
        /// </summary>
        public SchemeInfo SchemeInfo { get; set; }                                          

        /// <summary>
        /// Тип источника данных
        /// </summary>
        public PollDataTypeEnum PollDataType { get; set; }

        /// <summary>
        /// Источник сообщений системы
        /// </summary>
        public SystemMessageSourceTypeEnum MessageSource => SystemMessageHelper.GetMessageSource(PollDataType, false);

        /// <summary>
        /// Источник сообщений системы анализа данных
        /// </summary>
        public SystemMessageSourceTypeEnum AnalyseMessageSource => SystemMessageHelper.GetMessageSource(PollDataType, true);

        /// <summary>
        /// Информация о классе таблицы источника данных для анализа
        /// </summary>
        public XPClassInfo XPClassInfo { get; set; }

        /// <summary>
        /// Словарь единиц измерения для отображения данных
        /// </summary>
        public Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> MeasureUnitsForView { get; set; }

        /// <summary>
        /// Информация о таблице
        /// </summary>
        public TableInfo TableInfo { get; set; }

        /// <summary>
        /// Период архивирования
        /// </summary>
        public ArchiveTimeSpan TableSpan { get; set; }

        /// <summary>
        /// Список параметров схемы учёта для отображения
        /// </summary>
        public List<MeasureSchemeParamInfo> MSParams { get; set; }

        /// <summary>
        /// Информация о типе таблицы источника данных для анализа
        /// </summary>
        public XPClassInfo XpoClassSource { get; set; }

        /// <summary>
        /// Строки источника данных для анализа
        /// </summary>
        public List<DbBaseArchivePresent> RowsSource { get; set; }

        /// <summary>
        /// Список контекстов для анализа в отчёте
        /// </summary>
        public List<RowContext> ListRowContext { get; private set; } = new List<RowContext>();

        /// <summary>
        /// Дополнительный список контекстов для анализа, не выводимых в отчёте, для предыдущих дат
        /// </summary>
        public List<RowContext> ListRowContextPrevious { get; private set; } = new List<RowContext>();

        /// <summary>
        /// Список данных добавляемых и удаляемых из таблицы сообщений
        /// </summary>
        public List<UpdateMessageData> UpdateMessageDatas { get; set; }

        /// <summary>
        /// Список сезонов в рамках данных точки учёта
        /// </summary>
        public SortedList<DateTime, SeasonInfo> ActiveSeasons { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        public MeasureSchemeAnalysisContext(SpDef.DbMeasureScheme dbMeasureScheme)
        {
            MeasureScheme = dbMeasureScheme;
        }

        /// <summary>
        /// Получить Контекст
        /// </summary>
        public static MeasureSchemeAnalysisContext GetMeasureSchemeAnalysisContext(VspDataSessionBase dataSession,
            SpDef.DbMeasureScheme measureScheme, SchemeInfo schemeInfo, DateTime timeStart, DateTime timeEnd,
            ArchiveTypeEnum archiveType, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnitsForView,
            int countPreviosRows)
        {
            //
            // Проверка данных пользователя.
            //
            if (timeStart > timeEnd)
                throw new UserException("Время начала периода позже окончания периода.");

            // The null-conditional makes a missing node and a node without equipment end in the
            // same user error.
            var dbEquipSp = measureScheme.NodeEquipId?.EquipId;
            if (dbEquipSp == null)
                throw new UserException("Не удалось определить прибор точки учета.");

            // The equipment record's type code is cast to the enum to find the device model
            // description; an unknown code yields null and stops the build.
            EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquipSp.EquipTypeId.Code);
            if (equipType == null)
                throw new UserException("Не удалось определить модель прибора.");

            // Picks the table description matching the requested archive type (hourly, daily and
            // so on); a model without such an archive stops the build.
            TableInfo tableInfo = equipType.FindArchiveTable(archiveType);
            if (tableInfo == null)
                throw new UserException("Не удалось определить тип таблицы.");

            // Only the most recent device settings are checked here, for the Present reason; any
            // result other than Ok aborts, because the archive span and contract time below are
            // derived from them.
            var equipSettingInfo = EquipSettingsInfo.LoadEquipSettingsLast(dbEquipSp);
            if (equipType.CheckEquipSettings(equipSettingInfo, EquipSettingsCheckReasonEnum.Present, true) != EquipSettingsCheckResultEnum.Ok)
                throw new UserException("Не заданы настройки прибора.");

            // The archiving span is derived from the settings and the table; Empty means it could
            // not be determined, and every timestamp calculation further down depends on it.
            var tableSpan = equipType.GetTableSpan(equipSettingInfo, tableInfo);
            if (tableSpan == ArchiveTimeSpan.Empty)
                throw new UserException("Неизвестный период архивирования.");

            // Resolves the XPO class of the scheme archive for this archive type and checks that
            // its storage table exists in the data database before any query is made against it.
            XPClassInfo xpoClassSource = schemeInfo.GetXPClassInfo(dataSession, tableInfo.GetArchiveType());
            if (!VspDataHelper.StorageTableExists(dataSession.SessionSpData, xpoClassSource))
                throw new UserException("В базе данных отсутствует таблица архива.");

            // Scheme parameters for display; the present-field lists built later in
            // AnalyseSeasons, AnalyseBadData and GetDirectReverseFields are derived from them.
            List<MeasureSchemeParamInfo> msParams = SchemeHelper.LoadMeasureSchemeParams(measureScheme, schemeInfo);

            // Reads the stored analysis settings of this scheme through the scheme object's own
            // session, not through dataSession.
            SpDef.DbMeasureSchemeAnalysisSetting[] dbMsAS = measureScheme.Session.Query<SpDef.DbMeasureSchemeAnalysisSetting>()
                .Where(it => it.MeasureSchemeId == measureScheme).ToArray();

            AnalysisSettingsTuple.FromDb(schemeInfo, dbMsAS);

            // Pairs the table with its span, the form in which contract time helpers take them.
            TableInfoBag tableInfoBag = new TableInfoBag(tableInfo, tableSpan);

            // Contract time comes from the latest settings and turns the user's DateTime range
            // into an interval of archive timestamps; a null interval means the range could not be
            // mapped and is reported as invalid.
            TableContractTimeInfo tableContractTimeInfo = equipType.GetTableContractTime(equipSettingInfo, tableInfoBag);
            ReportPeriodData reportPeriodData = ReportPeriodData.FromParameters(null, archiveType, ReportPeriodTypeEnum.Specified, timeStart, timeEnd);
            ArchiveTimeStampInterval archiveTimeStampInterval = ReportViewHelper.GetArchiveTimeStampInterval(
                tableContractTimeInfo, reportPeriodData.TimeStart, reportPeriodData.TimeEnd);
            if (archiveTimeStampInterval == null)
                throw new UserException("Неверный интервал.");

            // History interval stays null when no earlier rows are wanted or the report already
            // starts at the minimum timestamp, so there is nothing before it.
            ArchiveTimeStampInterval archiveTimeStampIntervalPrevious = null;
            if (countPreviosRows > 0 && archiveTimeStampInterval.TimeStart.Time > ArchiveTimeStamp.MinTimeValue)
            {
                // Добавить в интервал строки для предыдущих дат
                ArchiveTimeStamp timeStampStart;
                // Subtracting a row count from a timestamp can throw when it would go below the
                // minimum; the catch clamps the start to the minimum timestamp instead of failing
                // the build.
                try
                {
                    // Example: report start stamp S and countPreviosRows = 3 give a history
                    // interval from S-3 to S-1, the three stamps directly before the report.
                    timeStampStart = archiveTimeStampInterval.TimeStart - countPreviosRows;
                }
                catch
                {
                    timeStampStart = new ArchiveTimeStamp(tableSpan, ArchiveTimeStamp.MinTimeValue);
                }
                // History ends one stamp before the report start, so no row belongs to both
                // intervals.
                ArchiveTimeStamp timeStampEnd = archiveTimeStampInterval.TimeStart - 1;

                archiveTimeStampIntervalPrevious = new ArchiveTimeStampInterval(timeStampStart, timeStampEnd);
            }

            // One load covers history and report together; without history it is just the report
            // interval.
            var loadTimeInterval = archiveTimeStampIntervalPrevious == null ? archiveTimeStampInterval :
                new ArchiveTimeStampInterval(archiveTimeStampIntervalPrevious.TimeStart, archiveTimeStampInterval.TimeEnd);
            LoadMeasureSchemeDataResult loadDataResult = PresentHelper.LoadMsPresent(
                dataSession.SessionSpData, measureScheme, schemeInfo, tableInfo.GetArchiveType(), loadTimeInterval);
            // The count includes history rows, so a range whose only data lies in the history part
            // still passes this check.
            if (loadDataResult.Rows.Count == 0)
                throw new UserException("Нет данных за указанный период.");

            // The full settings history, not only the latest record, is loaded so that contract
            // times can change within the loaded period.
            List<EquipSettingsInfo> equipSettings = EquipSettingsInfo.LoadEquipSettings(dataSession.SessionSpDef, measureScheme.NodeEquipId.EquipId.Id);

            // Poll data type follows from the archive type and later selects message sources and
            // the row counts used by season rules.
            PollDataTypeEnum dataType = PollDataCommonHelper.GetPollDataType(archiveType);

            //
            // Обработать сезоны.
            //
            SortedList<DateTime, SeasonInfo> mActiveSeasons = null;
            // Seasons are loaded only for system types that have them; otherwise ActiveSeasons
            // stays null and FillSeasons is skipped, leaving every row with its initial Season.
            if (SchemeHelper.IsHaveSeasons(schemeInfo.SystemType))
            {
                // Seasons are keyed by their start time in a sorted list, which AnalyseSeasons
                // binary-searches and extends.
                mActiveSeasons = dataSession.SessionSpDef.Query<SpDef.DbMeasureSchemeSeason>()
                    .Where(c => c.MeasureSchemeId == measureScheme)
                    .ToArray()
                    .ToSortedList(it => it.TimeStart, it => SeasonInfo.FromDb(it));
            }

            //
            // Обработать данные для отображения в таблице.
            //
            MeasureSchemeAnalysisContext context = new MeasureSchemeAnalysisContext(measureScheme)
            {
                DataSession = dataSession,
                SchemeInfo = schemeInfo,
                XPClassInfo = xpoClassSource,
                TableInfo = tableInfo,
                TableSpan = tableSpan,
                PollDataType = dataType,
                MSParams = msParams,
                MeasureUnitsForView = measureUnitsForView,
                ActiveSeasons = mActiveSeasons,
            };

            // One contract time entry per settings record; when there are none, a default computed
            // from empty settings is used so the view build still has one.
            List<TableContractTimeInfo> tableContractTimes = equipType.GetTableContractTimes(equipSettings, tableInfoBag);
            if (tableContractTimes.Count == 0)
                tableContractTimes.Add(equipType.GetTableContractTime(new EquipSettingsInfo(), tableInfoBag));

            // The view is built over the whole load interval, so history rows get the same
            // computed fields as report rows.
            MsMakeViewResult data = PresentHelper.MakeViewScheme(dataSession, measureScheme, schemeInfo, archiveType,
                loadTimeInterval, loadDataResult.Rows.ToList(), null, tableContractTimes, equipType);

            foreach (DbArchiveMeasureScheme dbRow in data.Rows)
            {
                // Each view row's stored key timestamp is wrapped with the table span so it can be
                // compared with the interval bounds.
                ArchiveTimeStamp timeStamp = new ArchiveTimeStamp(tableSpan, dbRow.Key.TimeStamp);
                // Row start is one archive span before the row time plus one second; for example a
                // row at 10:00 in an hourly table starts at 09:00:01, so adjacent rows do not
                // share an instant.
                DateTime timeRowStart = ArchiveTimeStamp.Move(tableSpan, dbRow.Time, -1).AddSeconds(1);
                // Rows at or after the report start go to ListRowContext, which is analysed and
                // saved; earlier ones go to ListRowContextPrevious and are only read as history.
                if (timeStamp >= archiveTimeStampInterval.TimeStart)
                    context.ListRowContext.Add(new RowContext(timeStamp, timeRowStart, dbRow));
                else
                    context.ListRowContextPrevious.Add(new RowContext(timeStamp, timeRowStart, dbRow));
            }

            //
            // Обработать сезоны.
            //
            if (mActiveSeasons != null)
                context.FillSeasons();

            // The context is returned with rows and seasons filled but with no analysis run yet.
            return context;
        }

        /// <summary>
        /// Получить данные для анализа данных
        /// </summary>
        public static MeasureSchemeAnalysisData GetMeasureSchemeAnalysisData(VspDataSessionBase dataSession,
            SpDef.DbMeasureScheme measureScheme, SchemeInfo schemeInfo, DateTime timeStart, DateTime timeEnd,
            ArchiveTypeEnum archiveType, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnitsForView,
            AnalysisSettingTuple settingTuple)
        {
            // The history depth is taken from this single setting, so only the rows it needs as
            // history are loaded.
            int countPreviosRows = AnalysisSettingsTuple.GetCountPreviousRows(new[] { settingTuple });
            MeasureSchemeAnalysisContext context = GetMeasureSchemeAnalysisContext(dataSession, measureScheme,
                schemeInfo, timeStart, timeEnd, archiveType, measureUnitsForView, countPreviosRows);
            MeasureSchemeAnalysisData analysisData = new MeasureSchemeAnalysisData();
            // Analyse both marks events on the rows and fills analysisData; the events are not
            // saved here.
            context.Analyse(settingTuple, analysisData);
            // An analysis that returned early, for example because a column is missing, leaves no
            // fields, and that is reported to the user as a failure.
            if ((analysisData.Fields.Count == 0) || (analysisData.Table.Rows.Count == 0))
                throw new UserException("Не удалось выполнить анализ данных");
            return analysisData;
        }

        /// <summary>
        /// Сохранить данные анализа данных.
        /// </summary>
        public void Save(bool allowSchemeEvents)
        {
            // Message list is rebuilt on every call, so it holds only what this Save found.
            UpdateMessageDatas = new List<UpdateMessageData>();

            // Each event column is written twice: the object value through the member with the
            // _Object suffix and the XML text through the plain property. FindMember returns null
            // when the class has no such member.
            XPMemberInfo memberInfoSourceEvents = XPClassInfo.FindMember(DbArchiveMeasureScheme.StoreFields.SourceEvents + "_Object");
            XPMemberInfo memberInfoEvents = XPClassInfo.FindMember(DbArchiveMeasureScheme.StoreFields.Events + "_Object");

            // Only report rows are written; history rows are never changed.
            foreach (var context in ListRowContext)
            {
                // События оборудования
                if ((context.EquipEvents != null) && context.EquipEvents.Groups.Any(c => c.BitNumbers.NumberCount > 0))
                {
                    VspDataHelper.SetValue(context.RowScheme, memberInfoSourceEvents, context.EquipEvents);
                    // Stored as unformatted XML, the same form later read back with
                    // XElement.Parse.
                    context.RowScheme.SourceEvents = context.EquipEvents.ToBitNumberGroupCollection().ToXml(false)
                        .ToString(SaveOptions.DisableFormatting);
                }
                else
                {
                    VspDataHelper.SetValue(context.RowScheme, memberInfoSourceEvents, null);
                    context.RowScheme.SourceEvents = null;
                }

                // With allowSchemeEvents false the stored Events of every row are left unchanged
                // and no messages are produced.
                if (allowSchemeEvents)
                {
                    MeasureSchemeEventCollection oldSchemeEvents = null;

                    // Существующие события
                    if (!StringHelper.IsNullOrWhiteSpace(context.RowScheme.Events))
                        oldSchemeEvents = MeasureSchemeEventCollection.FromXml(XElement.Parse(context.RowScheme.Events));

                    // Example: stored {A} and raised {A, B} give one new event, B; with nothing
                    // stored every raised event counts as new.
                    List<KeyValuePair<SchemeEventMeaning, SystemMessageSourceTypeEnum>> newEvents = context.SchemeEvents
                        .Where(it => (oldSchemeEvents == null) || (!oldSchemeEvents.Events.Contains(it.Key))).ToList();

                    // Добавить новые события сообщениям системы
                    if (newEvents.Count > 0)
                    {
                        // Each new event becomes a Create message for the scheme, stamped with the
                        // row time and carrying the combined source flags gathered by AddEvent.
                        newEvents.ForEach(schemeEvent => UpdateMessageDatas.Add(new UpdateMessageData(SystemMessageObject.FromDb(MeasureScheme),
                            SystemMessageCode.FromSchemeEvent(schemeEvent.Key), SystemMessageStatusEnum.Create)
                            { TimeEvent = context.RowScheme.Time, SourceType = schemeEvent.Value }));
                    }

                    // Сохранить события схемы
                    if (context.SchemeEvents.Count > 0)
                    {
                        var schemeEvents = new MeasureSchemeEventCollection(context.SchemeEvents.Keys);
                        VspDataHelper.SetValue(context.RowScheme, memberInfoEvents, schemeEvents);
                        context.RowScheme.Events = schemeEvents.ToXml().ToString(SaveOptions.DisableFormatting);
                    }
                    else
                    {
                        VspDataHelper.SetValue(context.RowScheme, memberInfoEvents, null);
                        context.RowScheme.Events = null;
                    }
                }
            }
        }

        /// <summary>
        /// Заполнить сезоны
        /// </summary>
        public void FillSeasons()
        {
            // Начало архива
            foreach (var context in ListRowContextPrevious)
                context.Season = SeasonInfo.GetReportSeasons(ActiveSeasons.Values, new TimeRange(context.RowTimeStart, context.RowTimeEnd));

            // Данные в отчёте
            foreach (var context in ListRowContext)
                context.Season = SeasonInfo.GetReportSeasons(ActiveSeasons.Values, new TimeRange(context.RowTimeStart, context.RowTimeEnd));
        }

        /// <summary>
        /// Выполнить анализ сезонов
        /// </summary>
        public void AnalyseSeasons(SeasonAutoSet seasonAutoSet, MeasureSchemeAnalysisData analysisData)
        {
            // Present fields for the scheme, without totals; they convert stored values to view
            // units through GetValueForView.
            List<MsPresentField> presentFields = PresentHelper.GetMsPresentFields(SchemeInfo, XPClassInfo, MSParams, TableInfo.GetXPClassInfo(DataSession.SessionSpData, ArchiveTableTypeEnum.Present), TableInfo)
                .Where(it => !it.IsTotal).ToList();

            // Channel keys for supply and return of the heating system, used to find the
            // temperature and mass fields.
            SchemeChannelKey channelSoIn = new SchemeChannelKey(SchemeChannelTypeEnum.SO_in); 
            SchemeChannelKey channelSoOut = new SchemeChannelKey(SchemeChannelTypeEnum.SO_out); 

            // First throws if no ArchivePeriod field exists; the mass rates below divide by it.
            var presentArchivePeriod = presentFields.First(c => c.PresentMember.Name == "ArchivePeriod");
            // Period is shown in hours, and masses below in tons, so Gm1 and Gm2 come out in tons
            // per hour.
            presentArchivePeriod.MeasureUnitForView = MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Hour);

            // Temperature and mass fields may be missing; a missing one leaves its value null, and
            // any rule that needs it then fails for that side.
            var presentTemperatureSoIn = presentFields.FirstOrDefault(c => (c.SchemeParam != null) && (c.SchemeParam.ChannelKey == channelSoIn)
                && c.SchemeParam.CommonParam.Type == CommonParamEnum.Temperature);
            var presentTemperatureSoOut = presentFields.FirstOrDefault(c => (c.SchemeParam != null) && (c.SchemeParam.ChannelKey == channelSoOut)
                && c.SchemeParam.CommonParam.Type == CommonParamEnum.Temperature);
            var presentWeightSoIn = presentFields.FirstOrDefault(c => (c.SchemeParam != null) && (c.SchemeParam.ChannelKey == channelSoIn)
                && c.SchemeParam.CommonParam.Type == CommonParamEnum.Weight);
            if (presentWeightSoIn != null)
                presentWeightSoIn.MeasureUnitForView = MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Ton);
            var presentWeightSoOut = presentFields.FirstOrDefault(c => (c.SchemeParam != null) && (c.SchemeParam.ChannelKey == channelSoOut)
                && c.SchemeParam.CommonParam.Type == CommonParamEnum.Weight);
            if (presentWeightSoOut != null)
                presentWeightSoOut.MeasureUnitForView = MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Ton);

            // One row per archive row, history included, holding values, current season and the
            // season the rules ask for.
            List<AnalysisRowSeason> analysisRows = new List<AnalysisRowSeason>();
            AnalysisRowSeason analysysRow = null;

            // Number of rows needed to confirm a switch; the loop starts that many rows back so a
            // switch near the report start can be confirmed with history rows.
            int readRowCount = seasonAutoSet.GetCountNextRows(PollDataType);

            // Negative indexes reach into ListRowContextPrevious through GetRow; for example with
            // readRowCount 3 the loop starts at i = -3, the third-last history row.
            for (int i = -readRowCount; i < ListRowContext.Count; i++)
            {
                // Indexes with no row, for example history shorter than readRowCount, are skipped.
                RowContext row = GetRow(i);
                if (row == null)
                    continue;

                analysysRow = new AnalysisRowSeason()
                {
                    Time = row.RowScheme.Time,
                    TimeRowStart = row.RowTimeStart,
                    CurSeason = row.Season,
                };

                analysisRows.Add(analysysRow);

                // Mass per period gives a mean rate: 12 t over a 24 h period gives Gm1 = 0.5 t/h;
                // a null mass or period gives a null rate.
                double? valueArchivePeriod = presentArchivePeriod.GetValueForView(row.RowScheme);
                double? valueGm1 = presentWeightSoIn?.GetValueForView(row.RowScheme);
                double? valueGm2 = presentWeightSoOut?.GetValueForView(row.RowScheme);

                analysysRow.T1 = presentTemperatureSoIn?.GetValueForView(row.RowScheme);
                analysysRow.T2 = presentTemperatureSoOut?.GetValueForView(row.RowScheme);
                analysysRow.Gm1 = valueGm1 / valueArchivePeriod;
                analysysRow.Gm2 = valueGm2 / valueArchivePeriod;

                // Stays None unless the summer or winter rule matches.
                SeasonTypeEnum mustSeason = SeasonTypeEnum.None;

                // Условия летнего сезона
                if (seasonAutoSet.SummerCondition.Enable)
                {
                    // A side is null when none of its criteria are switched on; otherwise it is
                    // true only when every switched-on criterion holds and its value is present.
                    bool? isSummerIn = null;
                    if (seasonAutoSet.SummerCondition.ByT1 || seasonAutoSet.SummerCondition.ByM1)
                    {
                        // Summer on the supply side means t1 below the T1 threshold and/or Gm1
                        // below the M1 threshold, as enabled.
                        isSummerIn = (!seasonAutoSet.SummerCondition.ByT1 || ((analysysRow.T1.HasValue) && (analysysRow.T1 < (double)seasonAutoSet.SummerCondition.T1)))
                            && (!seasonAutoSet.SummerCondition.ByM1 || ((analysysRow.Gm1.HasValue) && (analysysRow.Gm1 < (double)seasonAutoSet.SummerCondition.M1)));
                    }
                    bool? isSummerOut = null;
                    if (seasonAutoSet.SummerCondition.ByT2 || seasonAutoSet.SummerCondition.ByM2)
                    {
                        isSummerOut = (!seasonAutoSet.SummerCondition.ByT2 || ((analysysRow.T2.HasValue) && (analysysRow.T2 < (double)seasonAutoSet.SummerCondition.T2)))
                            && (!seasonAutoSet.SummerCondition.ByM2 || ((analysysRow.Gm2.HasValue) && (analysysRow.Gm2 < (double)seasonAutoSet.SummerCondition.M2)));
                    }

                    // With And, a side without criteria does not block the result; example: supply
                    // true and return null give Summer. When neither side has criteria, an enabled
                    // summer rule always gives Summer.
                    if (seasonAutoSet.SummerCondition.ConditionType == SetConditionTypeEnum.And)
                    {
                        if ((isSummerIn != false) && (isSummerOut != false))
                            mustSeason = SeasonTypeEnum.Summer;
                    }
                    else if (seasonAutoSet.SummerCondition.ConditionType == SetConditionTypeEnum.Or)
                    {
                        // With Or, at least one side must actually be true; sides without criteria
                        // never count.
                        if ((isSummerIn == true) || (isSummerOut == true))
                            mustSeason = SeasonTypeEnum.Summer;
                    }
                }

                // Условия зимнего сезона
                if ((mustSeason == SeasonTypeEnum.None) && seasonAutoSet.WinterCondition.Enable)
                {
                    // Winter is tried only when summer did not match, so summer wins when both
                    // would apply.
                    bool? isWinterIn = null;
                    if (seasonAutoSet.WinterCondition.ByT1 || seasonAutoSet.WinterCondition.ByM1)
                    {
                        // Winter uses greater-or-equal comparisons with its own thresholds,
                        // mirroring the summer rule.
                        isWinterIn = (!seasonAutoSet.WinterCondition.ByT1 || ((analysysRow.T1.HasValue) && (analysysRow.T1 >= (double)seasonAutoSet.WinterCondition.T1)))
                            && (!seasonAutoSet.WinterCondition.ByM1 || ((analysysRow.Gm1.HasValue) && (analysysRow.Gm1 >= (double)seasonAutoSet.WinterCondition.M1)));
                    }
                    bool? isWinterOut = null;
                    if (seasonAutoSet.WinterCondition.ByT2 || seasonAutoSet.WinterCondition.ByM2)
                    {
                        isWinterOut = (!seasonAutoSet.WinterCondition.ByT2 || ((analysysRow.T2.HasValue) && (analysysRow.T2 >= (double)seasonAutoSet.WinterCondition.T2)))
                            && (!seasonAutoSet.WinterCondition.ByM2 || ((analysysRow.Gm2.HasValue) && (analysysRow.Gm2 >= (double)seasonAutoSet.WinterCondition.M2)));
                    }

                    // And/Or combine the two sides exactly as for summer.
                    if (seasonAutoSet.WinterCondition.ConditionType == SetConditionTypeEnum.And)
                    {
                        if ((isWinterIn != false) && (isWinterOut != false))
                            mustSeason = SeasonTypeEnum.Winter;
                    }
                    else if (seasonAutoSet.WinterCondition.ConditionType == SetConditionTypeEnum.Or)
                    {
                        if ((isWinterIn == true) || (isWinterOut == true))
                            mustSeason = SeasonTypeEnum.Winter;
                    }
                }

                // Stored for the confirmation pass below.
                analysysRow.MustSeason = mustSeason;
            }

            // Second pass turns matching rows into season switch points; it runs over the analysis
            // rows, whose indexes include the leading history rows.
            for (int i = 0; i < analysisRows.Count; ++i)
            {
                AnalysisRowSeason analysisRow = analysisRows[i];

                int readNextRowCount = 0;
                PeriodDayInterval period = null;
                // Each season has its own confirmation count and optional calendar window; rows
                // with no required season are skipped.
                switch (analysisRow.MustSeason)
                {
                    case SeasonTypeEnum.Winter:
                        readNextRowCount = seasonAutoSet.WinterCondition.GetCountNextRows(PollDataType);
                        if (seasonAutoSet.WinterCondition.UsePeriod)
                            period = seasonAutoSet.WinterCondition.Period;
                        break;
                    case SeasonTypeEnum.Summer:
                        readNextRowCount = seasonAutoSet.SummerCondition.GetCountNextRows(PollDataType);
                        if (seasonAutoSet.SummerCondition.UsePeriod)
                            period = seasonAutoSet.SummerCondition.Period;
                        break;
                    default:
                        continue;
                }

                // A calendar window limits switches to certain days of the year, checked on the
                // day and month of the row start.
                if (period != null)
                {
                    if (!period.IsInclude(analysisRow.TimeRowStart.Day, analysisRow.TimeRowStart.Month))
                        continue;
                }

                // Example: readNextRowCount 3 at i = 10 needs rows 11 to 13 with the same required
                // season; with only 12 rows, 10 + 3 >= 12, so the row is skipped.
                if (readNextRowCount > 0) // Существует настройка
                {
                    if ((i + readNextRowCount >= analysisRows.Count) || analysisRows.Skip(i + 1).Take(readNextRowCount)
                        .Any(it => analysisRow.MustSeason != it.MustSeason))
                    {
                        continue;
                    }
                }

                // A negative result is the complement of the insertion index, as the ~ below
                // shows; an exact hit means a season already starts at this instant and nothing is
                // added.
                int curIndex = ActiveSeasons.Keys.BinarySearchIndexOf(analysisRow.TimeRowStart);
                if (curIndex < 0)
                {
                    curIndex = ~curIndex;
                    // Before the first stored season the default heating season is assumed to be
                    // in force.
                    SeasonTypeEnum lastSeason = SeasonInfo.DefaultTypeForHeat;
                    if (curIndex > 0)
                    {
                        lastSeason = ActiveSeasons.Values[curIndex - 1].Type;
                        // A later stored season starting before this row ends means the row
                        // already overlaps a following season, so no switch is inserted.
                        if ((curIndex < ActiveSeasons.Count) && (analysisRow.Time > ActiveSeasons.Values[curIndex].TimeStart))
                            continue;
                    }

                    // A switch is inserted only when it changes the season in force. Because it
                    // goes straight into ActiveSeasons, following rows find it as the preceding
                    // season and do not add duplicates.
                    if (lastSeason != analysisRow.MustSeason)
                        ActiveSeasons[analysisRow.TimeRowStart] = new SeasonInfo(analysisRow.TimeRowStart, analysisRow.MustSeason,
                            seasonAutoSet.UseSuggest ? SeasonConfirmEnum.Suggest : SeasonConfirmEnum.Manual) { Source = PollDataType };
                }
            }

            // Table columns match the AnalysisRowSeason properties filled above.
            if (analysisData != null)
            {
                analysisData.AddField(new AnalysisFieldInfo("t1", "tсопод", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Celsius)));
                analysisData.AddField(new AnalysisFieldInfo("t2", "tсообр", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Celsius)));
                analysisData.AddField(new AnalysisFieldInfo("Gm1", "Gmсопод", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.TonPerHour)));
                analysisData.AddField(new AnalysisFieldInfo("Gm2", "Gmсообр", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.TonPerHour)));
                analysisData.AddField(new AnalysisFieldInfo("CurSeason", "Текущий", typeof(string), null));
                analysisData.AddField(new AnalysisFieldInfo("MustSeason", "Должен быть", typeof(string), null));

                analysisData.FillTable(analysisRows);
            }
        }

        /// <summary>
        /// Выполнить анализ событий оборудования
        /// </summary>
        public void AnalyseEquipEvents(
            EquipTypeInfo equipTypeInfo,
            HashSet<EquipEventGroup> usedEquipEventGroups,          // Группы событий, для которых, нужно выполнить анализ
            Dictionary<EquipEvent, SchemeEventDef> eventDefs, 
            bool enableEquipToSchemeEvents)                         // Режим анализировать События оборудования и выставлять в Событиях схемы
        {
            // Only groups that the table pairs with a text column and whose column exists in the
            // source class are read.
            List<MsPresentEventGroup> eventGroups = new List<MsPresentEventGroup>();

            // Создать список передаваемых событий, для которых определены дополнительные поля
            foreach (var equipEventGroup in usedEquipEventGroups)
            {
                // XpoClassSource must be assigned before this runs, because
                // GetMeasureSchemeAnalysisContext does not set it.
                var tableEventPair = TableInfo.EventPairs.FirstOrDefault(c => equipEventGroup == c.EventGroup);

                if (tableEventPair != null)
                {
                    var xpoMember = XpoClassSource.FindMember(tableEventPair.TextField.Name);

                    if (xpoMember != null)
                        eventGroups.Add(new MsPresentEventGroup(equipEventGroup, xpoMember, null));
                }
            }

            // With no readable groups, rows keep their existing EquipEvents.
            if (eventGroups.Count == 0)
                return;

            // Source index is kept across report rows, a merge walk that takes both lists as
            // ascending by timestamp and reads each source row at most once.
            int rowsSourceIndex = 0;

            // Перебрать все строки
            DbBaseArchivePresent rowSource;
            // Rows without a matching source row, or all rows when RowsSource is null, are left
            // unchanged.
            foreach (RowContext it in ListRowContext)
            {
                rowSource = null;

                if (RowsSource != null)
                {
                    // Перебрать строки источника данных
                    for (; rowsSourceIndex < RowsSource.Count; ++rowsSourceIndex)
                    {
                        // Найден?
                        if (RowsSource[rowsSourceIndex].Key.TimeStamp == it.RowScheme.Key.TimeStamp)
                        {
                            // The index moves past the match so the next report row starts
                            // searching after it.
                            rowSource = RowsSource[rowsSourceIndex];
                            rowsSourceIndex++;
                            break;
                        }
                        else if (RowsSource[rowsSourceIndex].Key.TimeStamp > it.RowScheme.Key.TimeStamp)
                            break;
                    }
                }

                if (rowSource != null) // Есть данные?
                {
                    var equipEvents = new EquipEventBitNumberGroupCollection();

                    EquipEventBitNumberGroup equipEventGroup;
                    foreach (MsPresentEventGroup msPresentEventGroup in eventGroups)
                    {
                        // Values that are not bit-number groups are ignored by the as-cast.
                        if ((equipEventGroup = msPresentEventGroup.SourceMember.GetValue(rowSource) as
                                EquipEventBitNumberGroup) != null)
                        {
                            equipEvents.Groups.Add(equipEventGroup);
                        }
                    }

                    // Groups are filtered by the event definitions for the row's season before
                    // being stored.
                    equipEvents = SchemeHelper.Filter(equipEvents, eventDefs, it.Season);
                    it.EquipEvents = equipEvents;

                    // Optionally the active equipment events are copied into the row's scheme
                    // events with the plain message source, not the analysis one.
                    if (enableEquipToSchemeEvents)
                        it.AddEvents(SchemeHelper.GetActiveEvents(equipEvents, eventDefs, it.Season).Events, MessageSource);
                }
            }
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        public void Analyse(AnalysisSettingTuple setting, MeasureSchemeAnalysisData analysisData = null)
        {
            // The event group type selects the analysis; settings are cast to the type that
            // analysis expects, and a group type not listed runs nothing.
            switch (setting.SchemeEvent.CommonEvent.EventGroupType)
            {
                case CommonEventGroupTypeEnum.OutOfSetPoint:
                case CommonEventGroupTypeEnum.OutOfSetPointDay:
                    // Main and Summer settings are passed separately; each row later picks one by
                    // its IsSummer flag.
                    AnalyseOutOfSetPoint((AnalysisSettingOutOfSetPoint)setting.Main, (AnalysisSettingOutOfSetPoint)setting.Summer, 
                        analysisData);
                    break;
                case CommonEventGroupTypeEnum.InSetPoint:
                case CommonEventGroupTypeEnum.InSetPointDay:
                    AnalyseInSetPoint((AnalysisSettingOutOfSetPoint)setting.Main, (AnalysisSettingOutOfSetPoint)setting.Summer,
                        analysisData);
                    break;
                case CommonEventGroupTypeEnum.ReverseMoreDirect:
                    AnalyseReverseMoreDirect((AnalysisSettingNotBalance)setting.Main, (AnalysisSettingNotBalance)setting.Summer,
                        analysisData);
                    break;
                case CommonEventGroupTypeEnum.NotBalance:
                    AnalyseNotBalance((AnalysisSettingNotBalance)setting.Main, (AnalysisSettingNotBalance)setting.Summer,
                        analysisData);
                    break;
                case CommonEventGroupTypeEnum.MinusAnyChannel:
                    AnalyseMinusAnyChannel(setting.SchemeEvent, setting, analysisData);
                    break;
                case CommonEventGroupTypeEnum.Minus:
                    AnalyseMinus(setting.SchemeEvent, setting, analysisData);
                    break;
                case CommonEventGroupTypeEnum.BadData:
                    AnalyseBadData(setting.SchemeEvent, setting, analysisData);
                    break;
                case CommonEventGroupTypeEnum.OutOfAvgDay:
                    AnalyseOutOfAvg(setting.SchemeEvent, setting, analysisData);
                    break;
                case CommonEventGroupTypeEnum.Leak:
                    AnalyseLeak(setting.SchemeEvent, setting, analysisData);
                    break;
                case CommonEventGroupTypeEnum.Discharge:
                    AnalyseDischarge(setting.SchemeEvent, setting, analysisData);
                    break;
                case CommonEventGroupTypeEnum.NullMass:
                    AnalyseNullMass((AnalysisSettingNullMass)setting.Main, (AnalysisSettingNullMass)setting.Summer, analysisData);
                    break;
            }

            //
            // Добавить отрезки событий в таблицу.
            //
            if (analysisData != null)
                analysisData.FillEventRanges(TableSpan);
        }

        /// <summary>
        /// Получить xpo описатель поля параметра схемы
        /// </summary>
        /// <param name="schemeParam">Параметр схемы</param>
        private XPMemberInfo GetXPClassMember(SchemeParamInfo schemeParam)
        {
            // Returns null when the archive class has no column for the parameter; callers treat
            // that as a reason to stop.
            return XPClassInfo.FindMember(schemeParam.GetFieldName());
        }

        /// <summary>
        /// Получить единицы измерения для параметра
        /// </summary>
        /// <param name="schemeParam">Параметр схемы</param>
        private Tuple<MeasureUnitInfo, MeasureUnitInfo> GetMeasureUnits(SchemeParamInfo schemeParam)
        {
            // Base unit of the parameter's unit group; a parameter without a group gives null for
            // both units.
            MeasureUnitInfo measureUnit = schemeParam.CommonParam.UnitGroup?.BaseMeasureUnit;
            MeasureUnitInfo muAnalyse = null;

            // A view unit configured for the same group overrides the base unit; otherwise the
            // base unit is used for both.
            if ((measureUnit != null) && (MeasureUnitsForView != null))
                MeasureUnitsForView.TryGetValue(measureUnit.Group.Type, out muAnalyse);

            if (muAnalyse == null)
                muAnalyse = measureUnit;

            return new Tuple<MeasureUnitInfo, MeasureUnitInfo>(measureUnit, muAnalyse);
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        /// <param name="mainSetting">Основная настройка</param>
        /// <param name="summerSetting">Летняя настройка</param>
        /// <param name="analysisData">Данные</param>
        private void AnalyseNullMass(AnalysisSettingNullMass mainSetting, AnalysisSettingNullMass summerSetting,
            MeasureSchemeAnalysisData analysisData)
        {
            // These locals take the values of the last processed row, so the table header uses the
            // parameters of that row's setting.
            SchemeEventMeaning schemeEvent = null;
            SchemeParamInfo temperatureParam = null,
                weightParam = null;
            MeasureUnitInfo temperatureMU = null,
                temperatureMU4View = null,
                weightMU = null,
                weightMU4View = null;
            List<AnalysisRowNullMass> analyseRows = new List<AnalysisRowNullMass>();

            //
            // Обработать данные.
            //
            foreach (RowContext it in ListRowContext)
            {
                // Summer rows use the summer setting and all other rows the main one; the
                // parameters can differ between the two.
                AnalysisSettingNullMass analysisSetting = it.IsSummer ? summerSetting : mainSetting;

                schemeEvent = analysisSetting.SchemeEvent;
                temperatureParam = analysisSetting.TemperatureParam;
                weightParam = analysisSetting.WeightParam;

                XPMemberInfo xpTemperatureMember = GetXPClassMember(temperatureParam);
                XPMemberInfo xpWeightMember = GetXPClassMember(weightParam);
                // A missing column stops the whole analysis at this row; rows already processed
                // keep their events, and no table is filled.
                if ((xpTemperatureMember == null) || (xpWeightMember == null))
                    return;

                (temperatureMU, temperatureMU4View) = GetMeasureUnits(temperatureParam);
                (weightMU, weightMU4View) = GetMeasureUnits(weightParam);
                var operandTemperatureProperty = new OperandProperty(xpTemperatureMember.Name);
                var operandWeightProperty = new OperandProperty(xpWeightMember.Name);

                // Values and thresholds are converted into the view units, so they are compared in
                // the same unit.
                analyseRows.Add(new AnalysisRowNullMass(it.RowScheme.Time)
                {
                    Temperature = MeasureUnitHelper.Convert(
                        it.RowScheme.Evaluate(operandTemperatureProperty) as double?, temperatureMU, temperatureMU4View),
                    Weight = MeasureUnitHelper.Convert(it.RowScheme.Evaluate(operandWeightProperty) as double?,
                        weightMU, weightMU4View),
                    TemperatureThreshold = MeasureUnitHelper.Convert(analysisSetting.Value.Temperature,
                        analysisSetting.Value.TemperatureMeasureUnit, temperatureMU4View),
                    WeightThreshold = MeasureUnitHelper.Convert(analysisSetting.Value.Weight,
                        analysisSetting.Value.WeightMeasureUnit, weightMU4View),
                });

                var analyseRow = analyseRows.Last();
                // Event when all four values exist, temperature is at or above its threshold and
                // mass at or below its threshold; example: limits 40 °C and 0.1 t with a row of 55
                // °C and 0.05 t raise it.
                if ((analyseRow.TemperatureThreshold != null) && (analyseRow.Temperature != null) && (analyseRow.WeightThreshold != null)
                    && (analyseRow.Weight != null) && (analyseRow.TemperatureThreshold <= analyseRow.Temperature)
                    && (analyseRow.WeightThreshold >= analyseRow.Weight))
                {
                    it.AddEvent(schemeEvent, AnalyseMessageSource);
                    analyseRow.HasEvent = true;
                }
            }

            // Columns are added only when a row supplied parameters and view units; with no report
            // rows no table is filled.
            if ((analysisData != null) && (temperatureParam != null) && (weightParam != null) && (temperatureMU4View != null) && (weightMU4View != null))
            {
                analysisData.AddField(new AnalysisFieldInfo("Temperature", temperatureParam.GetShortName(),
                    typeof(double?), temperatureMU4View));
                analysisData.AddField(new AnalysisFieldInfo("TemperatureThereshold", "t >=", typeof(double?),
                    temperatureMU4View, true));
                analysisData.AddField(new AnalysisFieldInfo("Weight", weightParam.GetShortName(), typeof(double?),
                    weightMU4View));
                analysisData.AddField(new AnalysisFieldInfo("WeightThereshold", "M <=", typeof(double?), weightMU4View, true));

                analysisData.FillTable(analyseRows);
            }
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        /// <param name="mainSetting">Основная настройка</param>
        /// <param name="summerSetting">Летняя настройка</param>
        /// <param name="analysisData">Данные</param>
        private void AnalyseInSetPoint(AnalysisSettingOutOfSetPoint mainSetting, AnalysisSettingOutOfSetPoint summerSetting,
            MeasureSchemeAnalysisData analysisData)
        {
            // The event and parameter always come from the main setting; the summer setting only
            // supplies limits.
            SchemeEventMeaning schemeEvent = mainSetting.SchemeEvent;
            SchemeParamInfo schemeParam = mainSetting.SchemeParam;

            // Для схем с закрытой ГВС, выполнять сравнение разницы температур СО.
            CriteriaOperator value;
            // Temperature difference is not a stored column; it is computed per row as supply
            // minus return temperature, and the method stops if either column is missing.
            if (schemeParam.CommonParam.Type == CommonParamEnum.DifferenceOfTemperaturesSO)
            {
                string inName = SchemeInfo.FindParam(CommonParamEnum.Temperature, new SchemeChannelKey(SchemeChannelTypeEnum.SO_in)
                    )?.GetFieldName();

                string outName = SchemeInfo.FindParam(CommonParamEnum.Temperature, new SchemeChannelKey(SchemeChannelTypeEnum.SO_out))
                    ?.GetFieldName();

                if ((inName == null) || (XPClassInfo.FindMember(inName) == null) ||
                    (outName == null) || (XPClassInfo.FindMember(outName) == null))
                {
                    return;
                }

                // The criteria text names both columns, so the stored row evaluates the difference
                // itself.
                value = CriteriaOperator.Parse("[" + inName + "]-[" + outName + "]");
            }
            else
            {
                XPMemberInfo xpValueMember = XPClassInfo.FindMember(schemeParam.GetFieldName());
                if (xpValueMember == null)
                    return;

                value = new OperandProperty(xpValueMember.Name);
            }

            // View unit lookup is the same as GetMeasureUnits: configured view unit for the group,
            // else the base unit.
            var measureUnit = schemeParam.CommonParam.UnitGroup?.BaseMeasureUnit;
            MeasureUnitInfo measureUnitForView = null;
            if ((measureUnit != null) && (MeasureUnitsForView != null))
                MeasureUnitsForView.TryGetValue(measureUnit.Group.Type, out measureUnitForView);
            if (measureUnitForView == null)
                measureUnitForView = measureUnit;

            List<AnalysisRowOutOfSetPoint> analyseRows = new List<AnalysisRowOutOfSetPoint>();
            AnalysisRowOutOfSetPoint analyseRow = null;

            foreach (RowContext it in ListRowContext)
            {
                analyseRows.Add(analyseRow = new AnalysisRowOutOfSetPoint(it.RowScheme.Time));

                // A null value makes every comparison below false, so such a row never raises the
                // event.
                analyseRow.Value = MeasureUnitHelper.Convert(it.RowScheme.Evaluate(value) as double?, measureUnit, measureUnitForView);

                AnalysisSettingOutOfSetPoint analysisSetting = it.IsSummer ? summerSetting : mainSetting;

                bool hasEvent = false;
                // Unlike AnalyseOutOfSetPoint this raises the event when the value lies inside the
                // limits; with both limits the range is inclusive; example Lo 60, Hi 70 and value
                // 65 raise it.
                if (analysisSetting?.EnableLo == true && analysisSetting?.EnableHi == true) // Есть Верхний и Нижний пределы
                {
                    analyseRow.Hi = MeasureUnitHelper.Convert(analysisSetting.Value.Hi, analysisSetting.Value.MeasureUnit, measureUnitForView);
                    analyseRow.Lo = MeasureUnitHelper.Convert(analysisSetting.Value.Lo, analysisSetting.Value.MeasureUnit, measureUnitForView);
                    if (analyseRow.Value >= analyseRow.Lo && analyseRow.Value <= analyseRow.Hi)
                        hasEvent = true;
                }
                else if (analysisSetting?.EnableHi == true) // Только Верхний предел
                {
                    analyseRow.Hi = MeasureUnitHelper.Convert(analysisSetting.Value.Hi, analysisSetting.Value.MeasureUnit, measureUnitForView);
                    if (analyseRow.Value <= analyseRow.Hi)
                        hasEvent = true;
                }
                else if (analysisSetting?.EnableLo == true) // Только Нижний предел
                {
                    analyseRow.Lo = MeasureUnitHelper.Convert(analysisSetting.Value.Lo, analysisSetting.Value.MeasureUnit, measureUnitForView);
                    if (analyseRow.Value >= analyseRow.Lo)
                        hasEvent = true;
                }

                if (hasEvent)
                {
                    it.AddEvent(schemeEvent, AnalyseMessageSource);
                    analyseRow.HasEvent = true;
                }
            }

            if (analysisData != null)
            {
                analysisData.AddField(new AnalysisFieldInfo("Value", schemeParam.GetShortName(), typeof(double?), measureUnitForView));
                // Limit columns appear when either setting enables them, so rows from the other
                // season can show empty limits.
                if (mainSetting?.EnableLo == true || summerSetting?.EnableLo == true)
                    analysisData.AddField(new AnalysisFieldInfo("Lo", "От", typeof(double?), measureUnitForView, true));
                if (mainSetting?.EnableHi == true || summerSetting?.EnableHi == true)
                    analysisData.AddField(new AnalysisFieldInfo("Hi", "До", typeof(double?), measureUnitForView, true));

                analysisData.FillTable(analyseRows);
            }
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        /// <param name="mainSetting">Основная настройка</param>
        /// <param name="summerSetting">Летняя настройка</param>
        /// <param name="analysisData">Данные</param>
        private void AnalyseOutOfSetPoint(AnalysisSettingOutOfSetPoint mainSetting, AnalysisSettingOutOfSetPoint summerSetting,
            MeasureSchemeAnalysisData analysisData)
        {
            // Lo and Hi events are chosen by the event's range type; an event left null is ignored
            // by AddEvent, so that side is never raised.
            SchemeEventMeaning schemeEventLo = null, schemeEventHi = null;
            CommonEventOutOfRangeTypeEnum evetRangeType = mainSetting.SchemeEvent.CommonEvent.OutOfRangeType;

            SchemeEventMeaning schemeEvent = mainSetting.SchemeEvent;
            SchemeParamInfo schemeParam = mainSetting.SchemeParam;

            switch (evetRangeType)
            {
                // For a general event both directional events are derived from the common event
                // with the same scope.
                case CommonEventOutOfRangeTypeEnum.Unknown:
                    if (schemeEvent.CommonEvent.Hi != null)
                        schemeEventHi = new SchemeEventMeaning(schemeEvent.CommonEvent.Hi, schemeEvent.Scope);

                    if (schemeEvent.CommonEvent.Lo != null)
                        schemeEventLo = new SchemeEventMeaning(schemeEvent.CommonEvent.Lo, schemeEvent.Scope);
                    break;
                case CommonEventOutOfRangeTypeEnum.Hi:
                    schemeEventHi = schemeEvent;
                    break;
                case CommonEventOutOfRangeTypeEnum.Lo:
                    schemeEventLo = schemeEvent;
                    break;
            }

            CriteriaOperator value;

            // Для схем с закрытой ГВС, выполнять сравнение разницы температур СО.
            if (schemeParam.CommonParam.Type == CommonParamEnum.DifferenceOfTemperaturesSO)
            {
                string inName = SchemeInfo.FindParam(CommonParamEnum.Temperature, new SchemeChannelKey(SchemeChannelTypeEnum.SO_in)
                    )?.GetFieldName();

                string outName = SchemeInfo.FindParam(CommonParamEnum.Temperature, new SchemeChannelKey(SchemeChannelTypeEnum.SO_out)
                    )?.GetFieldName();

                if ((inName == null) || (XPClassInfo.FindMember(inName) == null) ||
                    (outName == null) || (XPClassInfo.FindMember(outName) == null))
                {
                    return;
                }

                value = CriteriaOperator.Parse("[" + inName + "]-[" + outName + "]");
            }
            else
            {
                XPMemberInfo xpValueMember = XPClassInfo.FindMember(schemeParam.GetFieldName());
                if (xpValueMember == null)
                    return;

                value = new OperandProperty(xpValueMember.Name);
            }

            var measureUnit = schemeParam.CommonParam.UnitGroup?.BaseMeasureUnit;
            MeasureUnitInfo measureUnitForView = null;
            if ((measureUnit != null) && (MeasureUnitsForView != null))
                MeasureUnitsForView.TryGetValue(measureUnit.Group.Type, out measureUnitForView);
            if (measureUnitForView == null)
                measureUnitForView = measureUnit;

            List<AnalysisRowOutOfSetPoint> analyseRows = new List<AnalysisRowOutOfSetPoint>();
            AnalysisRowOutOfSetPoint analyseRow = null;

            foreach (RowContext it in ListRowContext)
            {
                analyseRows.Add(analyseRow = new AnalysisRowOutOfSetPoint(it.RowScheme.Time));

                analyseRow.Value = MeasureUnitHelper.Convert(it.RowScheme.Evaluate(value) as double?, measureUnit, measureUnitForView);

                AnalysisSettingOutOfSetPoint analysisSetting = it.IsSummer ? summerSetting : mainSetting;

                // Lo and Hi are checked separately, so a row can raise at most one of them unless
                // Lo is above Hi.
                if (analysisSetting?.EnableLo == true)
                {
                    analyseRow.Lo = MeasureUnitHelper.Convert(analysisSetting.Value.Lo, analysisSetting.Value.MeasureUnit, measureUnitForView);
                    // Example: Lo 60 and value 55 raise the Lo event; a null value or limit
                    // compares false and raises nothing.
                    if (analyseRow.Value < analyseRow.Lo)
                    {
                        it.AddEvent(schemeEventLo, AnalyseMessageSource);
                        analyseRow.HasEvent = true;
                    }
                }
                if (analysisSetting?.EnableHi == true)
                {
                    analyseRow.Hi = MeasureUnitHelper.Convert(analysisSetting.Value.Hi, analysisSetting.Value.MeasureUnit, measureUnitForView);
                    if (analyseRow.Value > analyseRow.Hi)
                    {
                        it.AddEvent(schemeEventHi, AnalyseMessageSource);
                        analyseRow.HasEvent = true;
                    }
                }
            }

            if (analysisData != null)
            {
                analysisData.AddField(new AnalysisFieldInfo("Value", schemeParam.GetShortName(), typeof(double?), measureUnitForView));
                if (mainSetting?.EnableLo == true || summerSetting?.EnableLo == true)
                    analysisData.AddField(new AnalysisFieldInfo("Lo", "От", typeof(double?), measureUnitForView, true) );               
                if (mainSetting?.EnableHi == true || summerSetting?.EnableHi == true)
                    analysisData.AddField(new AnalysisFieldInfo("Hi", "До", typeof(double?), measureUnitForView, true));

                analysisData.FillTable(analyseRows);
            }
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        /// <param name="mainSetting">Основная настройка</param>
        /// <param name="summerSetting">Летняя настройка</param>
        /// <param name="analysisData">Данные</param>
        private void AnalyseReverseMoreDirect(AnalysisSettingNotBalance mainSetting, AnalysisSettingNotBalance summerSetting,
            MeasureSchemeAnalysisData analysisData)
        {
            List<XPMemberInfo> directSoSchemeParams = new List<XPMemberInfo>();
            List<XPMemberInfo> reverseSoSchemeParams = new List<XPMemberInfo>();

            foreach (SchemeChannelInfo schemeChannel in SchemeInfo.Channels)
            {
                List<XPMemberInfo> xpSchemeParams = null;

                // For heating, SO_in and SO_out_rev count as supply and SO_out as return; for hot
                // water, GVS_in and GVS_out. Other channels and system types are ignored.
                if (mainSetting.SchemeEvent.Scope.SystemType == SchemeSystemTypeEnum.SO)
                {
                    switch (schemeChannel.Key.ChannelType)
                    {
                        case SchemeChannelTypeEnum.SO_in:
                        case SchemeChannelTypeEnum.SO_out_rev:
                            xpSchemeParams = directSoSchemeParams;
                            break;
                        case SchemeChannelTypeEnum.SO_out:
                            xpSchemeParams = reverseSoSchemeParams;
                            break;
                        default:
                            continue;
                    }
                }
                else if (mainSetting.SchemeEvent.Scope.SystemType == SchemeSystemTypeEnum.GVS)
                {
                    switch (schemeChannel.Key.ChannelType)
                    {
                        case SchemeChannelTypeEnum.GVS_in:
                            xpSchemeParams = directSoSchemeParams;
                            break;
                        case SchemeChannelTypeEnum.GVS_out:
                            xpSchemeParams = reverseSoSchemeParams;
                            break;
                        default:
                            continue;
                    }
                }
                else
                    continue;

                // Each counted channel must have the parameter's column, or the whole analysis
                // stops without a table.
                string schemeParamName = schemeChannel.FindParam(mainSetting.CommonParam.Type).GetFieldName();
                var xpSchemeParam = XPClassInfo.FindMember(schemeParamName);

                if (xpSchemeParam == null)
                    return;

                xpSchemeParams.Add(xpSchemeParam);
            }

            // Both supply and return columns are needed to form a balance.
            if ((directSoSchemeParams.Count == 0) || (reverseSoSchemeParams.Count == 0))
                return;

            var measureUnit = mainSetting.CommonParam.UnitGroup?.BaseMeasureUnit;
            MeasureUnitInfo measureUnitForView = null;
            if ((measureUnit != null) && (MeasureUnitsForView != null))
                MeasureUnitsForView.TryGetValue(measureUnit.Group.Type, out measureUnitForView);
            if (measureUnitForView == null)
                measureUnitForView = measureUnit;

            List<AnalysisRowNotBalance> analyseRows = new List<AnalysisRowNotBalance>();
            AnalysisRowNotBalance analyseRow = null;

            foreach (RowContext it in ListRowContext)
            {
                analyseRows.Add(analyseRow = new AnalysisRowNotBalance(it.RowScheme.Time));
                AnalysisSettingNotBalance analysisSetting = it.IsSummer ? summerSetting : mainSetting;

                // Values of several channels on the same side are added together, then converted
                // to the view unit.
                analyseRow.SoIn = MeasureUnitHelper.Convert(VspCommonHelper.Sum(directSoSchemeParams.Select(member => VspDataHelper
                    .GetValue(it.RowScheme, member) as double?), true), measureUnit, measureUnitForView);

                analyseRow.SoOut = MeasureUnitHelper.Convert(VspCommonHelper.Sum(reverseSoSchemeParams.Select(member => VspDataHelper
                    .GetValue(it.RowScheme, member) as double?), true), measureUnit, measureUnitForView);
                
                // The set point is stored negated because this analysis looks for return exceeding
                // supply; a disabled setting leaves it null, and a null set point never triggers.
                if (analysisSetting.Enable)
                    analyseRow.SetPoint = -analysisSetting.Value;

                // A null supply also passes this check but makes Value null, and no event follows.
                if (analyseRow.SoIn != 0)
                {
                    // Example: supply 100 and return 105 give -5 %; with a setting of 3 the set
                    // point is -3, and -5 < -3 raises the event.
                    analyseRow.Value = 100 * (analyseRow.SoIn - analyseRow.SoOut) / analyseRow.SoIn;

                    if (analyseRow.Value < analyseRow.SetPoint)
                    {
                        analyseRow.HasEvent = true;
                        // The event always comes from the main setting, whichever setting supplied
                        // the limit.
                        it.AddEvent(mainSetting.SchemeEvent, AnalyseMessageSource);
                    }
                }
            }

            if (analysisData != null)
            {
                analysisData.AddField(new AnalysisFieldInfo("SoIn", "Мпод", typeof(double?), measureUnitForView));
                analysisData.AddField(new AnalysisFieldInfo("SoOut", "Мобр", typeof(double?), measureUnitForView));
                analysisData.AddField(new AnalysisFieldInfo("Value", "Небаланс", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Percent)));
                analysisData.AddField(new AnalysisFieldInfo("SetPoint", "Уставка", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Percent), true));

                analysisData.FillTable(analyseRows);
            }
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        /// <param name="mainSetting">Основная настройка</param>
        /// <param name="summerSetting">Летняя настройка</param>
        /// <param name="analysisData">Данные</param>
        private void AnalyseNotBalance(AnalysisSettingNotBalance mainSetting, AnalysisSettingNotBalance summerSetting,
            MeasureSchemeAnalysisData analysisData)
        {
            List<XPMemberInfo> directSoSchemeParams = new List<XPMemberInfo>();
            List<XPMemberInfo> reverseSoSchemeParams = new List<XPMemberInfo>();
            List<XPMemberInfo> directGvsSchemeParams = new List<XPMemberInfo>();
            List<XPMemberInfo> reverseGvsSchemeParams = new List<XPMemberInfo>();

            foreach (SchemeChannelInfo schemeChannel in SchemeInfo.Channels)
            {
                List<XPMemberInfo> xpSchemeParams = null;

                // Supply and return sides are grouped as in AnalyseReverseMoreDirect; hot-water
                // channels count only for an open scheme.
                switch (schemeChannel.Key.ChannelType)
                {
                    case SchemeChannelTypeEnum.SO_in:
                    case SchemeChannelTypeEnum.SO_out_rev:
                        xpSchemeParams = directSoSchemeParams;
                        break;
                    case SchemeChannelTypeEnum.SO_out:
                        xpSchemeParams = reverseSoSchemeParams;
                        break;
                    case SchemeChannelTypeEnum.GVS_in:
                        if (!SchemeInfo.IsOpen)
                            continue;
                        xpSchemeParams = directGvsSchemeParams;
                        break;
                    case SchemeChannelTypeEnum.GVS_out:
                        if (!SchemeInfo.IsOpen)
                            continue;
                        xpSchemeParams = reverseGvsSchemeParams;
                        break;
                    default:
                        continue;
                }

                string schemeParamName = schemeChannel.FindParam(mainSetting.CommonParam.Type).GetFieldName();
                var xpSchemeParam = XPClassInfo.FindMember(schemeParamName);

                // A channel without the parameter's column stops the analysis before any row is
                // processed.
                if (xpSchemeParam == null)
                    return;

                xpSchemeParams.Add(xpSchemeParam);
            }

            // An open scheme also needs a hot-water supply column; a hot-water return is optional.
            if ((directSoSchemeParams.Count == 0) || (reverseSoSchemeParams.Count == 0) || (SchemeInfo.IsOpen 
                && (directGvsSchemeParams.Count == 0)))
            {
                return;
            }

            var measureUnit = mainSetting.CommonParam.UnitGroup?.BaseMeasureUnit;
            MeasureUnitInfo measureUnitForView = null;
            if ((measureUnit != null) && (MeasureUnitsForView != null))
                MeasureUnitsForView.TryGetValue(measureUnit.Group.Type, out measureUnitForView);
            if (measureUnitForView == null)
                measureUnitForView = measureUnit;

            List<AnalysisRowNotBalance> analyseRows = new List<AnalysisRowNotBalance>();
            AnalysisRowNotBalance analyseRow = null;

            foreach (RowContext it in ListRowContext)
            {
                analyseRows.Add(analyseRow = new AnalysisRowNotBalance(it.RowScheme.Time));
                AnalysisSettingNotBalance analysisSetting = it.IsSummer ? summerSetting : mainSetting;

                analyseRow.SoIn = MeasureUnitHelper.Convert(VspCommonHelper.Sum(directSoSchemeParams.Select(member => VspDataHelper
                    .GetValue(it.RowScheme, member) as double?), true), measureUnit, measureUnitForView);

                analyseRow.SoOut = MeasureUnitHelper.Convert(VspCommonHelper.Sum(reverseSoSchemeParams.Select(member => VspDataHelper
                    .GetValue(it.RowScheme, member) as double?), true), measureUnit, measureUnitForView);

                analyseRow.GvsIn = MeasureUnitHelper.Convert(VspCommonHelper.Sum(directGvsSchemeParams.Select(member => VspDataHelper
                    .GetValue(it.RowScheme, member) as double?), true), measureUnit, measureUnitForView);

                analyseRow.GvsOut = MeasureUnitHelper.Convert(VspCommonHelper.Sum(reverseGvsSchemeParams.Select(member => VspDataHelper
                    .GetValue(it.RowScheme, member) as double?), true), measureUnit, measureUnitForView);

                if (analysisSetting.Enable)
                    analyseRow.SetPoint = analysisSetting.Value;
     
                if (analyseRow.SoIn != 0)
                {
                    // Unbalance is mass not returned in heating, reduced by hot-water draw in an
                    // open scheme.
                    double? difference = analyseRow.SoIn - analyseRow.SoOut;
                    if (SchemeInfo.IsOpen)
                    {
                        // Example: supply 100, return 90, hot-water supply 6 and return 2 give 100
                        // - 90 - 6 + 2 = 6, i.e. 6 %.
                        difference = difference - analyseRow.GvsIn;
                        // Hot-water return is added only when such columns exist, so a scheme
                        // without them subtracts the full draw.
                        if (reverseGvsSchemeParams.Count > 0)
                            difference = difference + analyseRow.GvsOut;
                    }

                    analyseRow.Value = 100 * difference / analyseRow.SoIn;

                    // Event when the percentage is above the set point; a disabled setting leaves
                    // SetPoint null, so nothing is raised.
                    if (analyseRow.Value > analyseRow.SetPoint)
                    {
                        analyseRow.HasEvent = true;
                        it.AddEvent(mainSetting.SchemeEvent, AnalyseMessageSource);
                    }
                }
            }

            if (analysisData != null)
            {
                analysisData.AddField(new AnalysisFieldInfo("SoIn", "Мпод", typeof(double?), measureUnitForView));
                analysisData.AddField(new AnalysisFieldInfo("SoOut", "Мобр", typeof(double?), measureUnitForView));
                // Hot-water columns are shown only when the scheme has them.
                if (directGvsSchemeParams.Count > 0)
                    analysisData.AddField(new AnalysisFieldInfo("GvsIn", "Мгвспод", typeof(double?), measureUnitForView));
                if (reverseGvsSchemeParams.Count > 0)
                    analysisData.AddField(new AnalysisFieldInfo("GvsOut", "Мгвсобр", typeof(double?), measureUnitForView));
                analysisData.AddField(new AnalysisFieldInfo("Value", "Небаланс", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Percent)));
                analysisData.AddField(new AnalysisFieldInfo("SetPoint", "Уставка", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Percent), true));

                analysisData.FillTable(analyseRows);
            }
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        /// <param name="schemeEvent">Событие Схемы</param>
        /// <param name="settingTuple">Настройки</param>
        /// <param name="analysisData">Данные</param>
        private void AnalyseMinusAnyChannel(SchemeEventMeaning schemeEvent, AnalysisSettingTuple settingTuple, MeasureSchemeAnalysisData analysisData)
        {
            // Collects, for every channel, its parameter for the event's measured parameter type,
            // keeping only those stored in the archive class.
            List<Tuple<SchemeParamInfo, XPMemberInfo>> filedInfos = new List<Tuple<SchemeParamInfo, XPMemberInfo>>();
            foreach (var schemeChannel in SchemeInfo.Channels)
            {
                var schemeParam = CommonEventHelper.FindChannelSchemeParam(schemeChannel, schemeEvent.CommonEvent.MeasureParamType);
                if (schemeParam != null)
                {
                    var xpMember = XPClassInfo.FindMember(schemeParam.GetFieldName());
                    if (xpMember != null)
                        filedInfos.Add(new Tuple<SchemeParamInfo, XPMemberInfo>(schemeParam, xpMember));
                }
            }

            if (filedInfos.Count == 0)
                return;

            // The unit of the first parameter is used for all channels, both to convert values and
            // for the column.
            MeasureUnitInfo measureUnit = filedInfos[0].Item1.CommonParam.UnitGroup?.BaseMeasureUnit;
            MeasureUnitInfo measureUnitForView = null;
            if ((measureUnit != null) && (MeasureUnitsForView != null))
                MeasureUnitsForView.TryGetValue(measureUnit.Group.Type, out measureUnitForView);
            if (measureUnitForView == null)
                measureUnitForView = measureUnit;

            AnalysisRowMinusAnyChannel analyseRow = null;

            List<AnalysisRowMinusAnyChannel> analyseRows = new List<AnalysisRowMinusAnyChannel>();
            foreach (RowContext it in ListRowContext)
            {
                analyseRows.Add(analyseRow = new AnalysisRowMinusAnyChannel());

                analyseRow.Time = it.RowScheme.Time;

                // One converted value per found channel, in channel order.
                analyseRow.Values = filedInfos.Select(field => MeasureUnitHelper.Convert(VspDataHelper.GetValue(it.RowScheme, field.Item2) as double?, measureUnit, measureUnitForView)).ToList();
                AnalysisSetting analysisSetting = settingTuple.GetSetting<AnalysisSetting>(it.IsSummer);
                if (analysisSetting?.Enable == true)
                {
                    // The threshold is fixed at zero: any negative channel value raises a single
                    // event for the row.
                    analyseRow.SetPoint = 0;

                    foreach (double? value in analyseRow.Values)
                    {
                        if (value < analyseRow.SetPoint)
                            analyseRow.HasEvent = true;
                    }

                    if (analyseRow.HasEvent)
                        it.AddEvent(schemeEvent, AnalyseMessageSource);
                }
            }

            if (analysisData != null)
            {
                for (int fieldIndex = 0; fieldIndex < filedInfos.Count; fieldIndex++)
                {
                    analysisData.AddField(new AnalysisFieldInfo(
                        string.Format("Value{0}", (fieldIndex + 1)), filedInfos[fieldIndex].Item1.GetShortName(), 
                        typeof(double?), measureUnitForView));
                }

                analysisData.AddField(new AnalysisFieldInfo("SetPoint", "Уставка", typeof(double?), measureUnitForView, true));

                // The field count tells FillTable how many Value columns each row carries.
                analysisData.FillTable(analyseRows, filedInfos.Count);
            }
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        /// <param name="schemeEvent">Событие Схемы</param>
        /// <param name="settingTuple">Настройки</param>
        /// <param name="analysisData">Данные</param>
        private void AnalyseMinus(SchemeEventMeaning schemeEvent, AnalysisSettingTuple settingTuple, MeasureSchemeAnalysisData analysisData)
        {
            // Picks the single parameter the event refers to within its scope; without one, or
            // without its column, nothing is analysed.
            SchemeParamInfo schemeParam = AnalysisSettings.GetSchemeParam(SchemeInfo, schemeEvent.CommonEvent, schemeEvent.Scope);
            if (schemeParam == null)
                return;

            var xpMember = XPClassInfo.FindMember(schemeParam.GetFieldName());

            if (xpMember == null)
                return;

            var measureUnit = schemeParam.CommonParam.UnitGroup?.BaseMeasureUnit;
            MeasureUnitInfo measureUnitForView = null;
            if ((measureUnit != null) && (MeasureUnitsForView != null))
                MeasureUnitsForView.TryGetValue(measureUnit.Group.Type, out measureUnitForView);
            if (measureUnitForView == null)
                measureUnitForView = measureUnit;

            List<AnalysisRowMinus> analyseRows = new List<AnalysisRowMinus>();
            AnalysisRowMinus analyseRow = null;
            foreach (RowContext it in ListRowContext)
            {
                analyseRows.Add(analyseRow = new AnalysisRowMinus());

                analyseRow.Time = it.RowScheme.Time;
                analyseRow.Value = MeasureUnitHelper.Convert(VspDataHelper.GetValue(it.RowScheme, xpMember) as double?, measureUnit, measureUnitForView);

                AnalysisSetting analysisSetting = settingTuple.GetSetting<AnalysisSetting>(it.IsSummer);
                if (analysisSetting?.Enable == true)
                {
                    // Threshold fixed at zero: a negative value raises the event, a null value
                    // does not.
                    analyseRow.SetPoint = 0;

                    if (analyseRow.Value < analyseRow.SetPoint)
                    {
                        it.AddEvent(schemeEvent, AnalyseMessageSource);
                        analyseRow.HasEvent = true;
                    }
                }
            }

            if (analysisData != null)
            {
                analysisData.AddField(new AnalysisFieldInfo("Value", schemeParam.GetShortName(), typeof(double?), measureUnitForView));
                analysisData.AddField(new AnalysisFieldInfo("SetPoint", "Уставка", typeof(double?), measureUnitForView, true));

                analysisData.FillTable(analyseRows);
            }
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        /// <param name="schemeEvent">Событие Схемы</param>
        /// <param name="settingTuple">Настройки</param>
        /// <param name="analysisData">Данные</param>
        private void AnalyseBadData(SchemeEventMeaning schemeEvent, AnalysisSettingTuple settingTuple, MeasureSchemeAnalysisData analysisData)
        {
            // Plausibility limits per unit group come from system-wide properties in the
            // definition database.
            BadDataProperties properties = SystemPropertiesAnalysisBadData.FromDb(DataSession.SessionSpDef).Value;

            List<MsPresentField> msPresentFields = PresentHelper.GetMsPresentFields(SchemeInfo, XPClassInfo, MSParams, TableInfo.GetXPClassInfo(DataSession.SessionSpData, ArchiveTableTypeEnum.Present), TableInfo)
                .Where(it => !it.IsTotal).ToList();

            // Время наработки
            var presentTimeWork = msPresentFields.First(c => c.PresentMember.Name == "ArchivePeriod");

            // View units are applied to the fields so that values and limits are compared and
            // shown in them.
            if ((MeasureUnitsForView != null) && (MeasureUnitsForView.Count > 0))
            {
                foreach (var field in msPresentFields)
                {
                    MeasureUnitInfo muForView;
                    if ((field.MeasureUnit?.Group != null) && MeasureUnitsForView.TryGetValue(field.MeasureUnit.Group.Type, out muForView))
                        field.MeasureUnitForView = muForView;
                }
            }

            AnalysisRowBadData analyseRow = null;

            List<AnalysisRowBadData> analyseRows = new List<AnalysisRowBadData>();
            foreach (RowContext it in ListRowContext)
            {
                analyseRows.Add(analyseRow = new AnalysisRowBadData());

                analyseRow.Time = it.RowScheme.Time;

                AnalysisSetting analysisSetting = settingTuple.GetSetting<AnalysisSetting>(it.IsSummer);
                if (analysisSetting?.Enable == true)
                {
                    List<string> errors = new List<string>();
                    // Row property flags describe missing data; only missing device data raises
                    // the event, the other two flags just add text.
                    DbBaseArchivePropertyEnum property = (DbBaseArchivePropertyEnum)it.RowScheme.Property;
                    if (property.HasFlag(DbBaseArchivePropertyEnum.NoEquipData))
                    {
                        it.AddEvent(schemeEvent, AnalyseMessageSource);
                        analyseRow.HasEvent = true;

                        errors.Add("Данные отсутствовали в приборе во время сбора");
                    }
                    if (property.HasFlag(DbBaseArchivePropertyEnum.NoNaturalData))
                        errors.Add("Cбор данных не выполнялся");
                    if (property.HasFlag(DbBaseArchivePropertyEnum.NoPresentData))
                        errors.Add("Информация за период отсутствует");
                    // Проверка только, если не сформировались флаги ошибок
                    if (errors.Count == 0)
                    {
                        // Operating time of the period, the upper bound for every time-span value
                        // below.
                        double? valueWorkTime = presentTimeWork.GetValueForView(it.RowScheme); 
                        foreach (var msPresentField in msPresentFields)
                        {
                            // Fields without a scheme parameter are not checked.
                            if (msPresentField.SchemeParam == null)
                                continue;

                            double? value = msPresentField.GetValueForView(it.RowScheme);

                            if (value == null)
                            {
                                // A missing value counts as bad only when the field has a source
                                // column; computed fields without a source are skipped.
                                if (msPresentField.SourceMember != null)
                                {
                                    analyseRow.HasEvent = true;
                                    it.AddEvent(schemeEvent, AnalyseMessageSource);

                                    errors.Add(msPresentField.SchemeParam.GetShortName() + " = null");
                                }
                                continue;
                            }

                            // Проверка значений у обязательных параметров
                            if (msPresentField.SchemeParam.CommonParam.UnitGroup == null)
                                continue;

                            // Time-span values must lie between 0 and the operating time, except
                            // the idle/failure group; example: 1.2 h against 1 h of operating time
                            // raises the event.
                            if (msPresentField.SchemeParam.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.TimeSpan)
                            {
                                if ((msPresentField.SchemeParam.CommonParam.CommonParamGroup?.Type != CommonParamGroupEnum.TimeIdleFailure)
                                    && ((value < 0) || (value > valueWorkTime)))
                                {
                                    analyseRow.HasEvent = true;
                                    it.AddEvent(schemeEvent, AnalyseMessageSource);

                                    errors.Add(
                                    String.Format("{0} = {1:0.###} {2}", msPresentField.SchemeParam.GetShortName(), value,
                                        msPresentField.MeasureUnitForView));                                    
                                }
                            }
                            else if (properties.SetPoints.TryGetValue(msPresentField.SchemeParam.CommonParam.UnitGroup.Type, out SetPoint setPoint))
                            {
                                // Limits are converted to the field's view unit, or its base unit
                                // when no view unit is set.
                                setPoint = setPoint.ConverToMeasureUnit(msPresentField.MeasureUnitForView ?? msPresentField.MeasureUnit);

                                if ((value < setPoint.Lo) || (value > setPoint.Hi))
                                {
                                    analyseRow.HasEvent = true;
                                    it.AddEvent(schemeEvent, AnalyseMessageSource);

                                    errors.Add(
                                    String.Format("{0} = {1:0.###} {2}", msPresentField.SchemeParam.GetShortName(), value,
                                        msPresentField.MeasureUnitForView));
                                }
                            }
                        }
                    }

                    // All problems of the row are joined with "; " into one status text.
                    if (errors.Count > 0)
                        analyseRow.Error = String.Join("; ", errors);
                }
            }

            if (analysisData != null)
            {
                analysisData.AddField(new AnalysisFieldInfo("Error", "Состояние", typeof(string), null));

                analysisData.FillTable(analyseRows);
            }
        }

        /// <summary>
        /// Выполнить анализ Утечек и Протечек
        /// </summary>
        public void AnalyseLeak(SchemeEventMeaning schemeEvent, AnalysisSettingTuple settingTuple,
            MeasureSchemeAnalysisData analysisData)
        {
            if (!GetDirectReverseFields(schemeEvent, out List<MsPresentField> directFields, out List<MsPresentField> reverseFields))
                return;

            double minDelta = 0;
            // Display unit of the first supply field; all averages and the small-delta floor are
            // expressed in it.
            MeasureUnitInfo mu = directFields[0].MeasureUnitForView ?? directFields[0].MeasureUnit!;
            // Deltas below 10 kg, or 10 l for volume, are treated as zero in the night average.
            switch (directFields[0].MeasureUnit?.Group.Type)
            {
                case MeasureUnitGroupTypeEnum.Weight:
                    minDelta = MeasureUnitHelper.Convert(10, MeasureUnitTypeEnum.KiloGram, mu);
                    break;
                case MeasureUnitGroupTypeEnum.Volume:
                    minDelta = MeasureUnitHelper.Convert(10, MeasureUnitTypeEnum.Liter, mu);
                    break;
            }

            List<AnalysisRowLeak> analyseRows = new List<AnalysisRowLeak>();
            AnalysisRowLeak analyseRow = null;
            int rowContextIndex = -1;
            foreach (RowContext it in ListRowContext)
            {
                rowContextIndex++;
                // Default evaluation hour is 23; a shift of -12..-1 gives 23 + shift (for example
                // -3 gives 20) and 1..12 gives shift - 1 (for example 5 gives 4); other shifts
                // keep 23.
                int dataTimeOffset = 23;

                AnalysisSettingLeak setting = settingTuple.GetSetting<AnalysisSettingLeak>(it.IsSummer);
                if (setting?.Enable == true)
                {
                    if ((setting.TimeShift < 0) && (setting.TimeShift >= -12))
                        dataTimeOffset = 23 + setting.TimeShift;
                    else if ((setting.TimeShift > 0) && (setting.TimeShift <= 12))
                        dataTimeOffset = setting.TimeShift - 1;
                }

                // Only rows whose timestamp falls on the evaluation hour produce an analysis row,
                // giving one check per day.
                if (it.TimeStamp.Time.Hour == dataTimeOffset) // Каждый день в одно и тоже время
                {
                    analyseRows.Add(analyseRow = new AnalysisRowLeak(it.RowScheme.Time));

                    if (setting?.Enable == true)
                        analyseRow.SetPoint = setting.SetPoint;

                    // Up to 23 earlier rows of the same season plus the current one form the daily
                    // window, oldest first.
                    var rows = GetPreviousRows(rowContextIndex, 23);
                    rows.Add(it);

                    IEnumerable<Consumption> consumptions =
                        rows.Select(it => Consumption.FromDb(it.RowScheme, directFields, reverseFields)).Where(it => it.Delta != null);
                    // With one row per stamp the window holds at most 24 rows, so this passes only
                    // when all 24 have a delta.
                    if (consumptions.Count() >= 24)
                    {
                        double avgAll = consumptions.Average(it => it.Delta.Value);
                        // 24 - 3 - 18 = 3, so the night part is the third, fourth and fifth rows
                        // of the window.
                        var consumptionsNight = consumptions.Skip(2).Take(24 - 3 - 18);
                        double avgNight = consumptionsNight.Average(it => it.Delta.Value);
                        double? avgNightError = consumptionsNight.Average(it => it.DeltaError);
                        if (avgAll.IsGood() && avgNight.IsGood())
                        {
                            analyseRow.AvgAll = avgAll;
                            // The night average counts only when at least its 2 % error estimate
                            // and the small-delta floor; otherwise it is zero.
                            analyseRow.AvgNight = avgNight >= avgNightError && avgNight >= minDelta ? avgNight : 0;
                            if (analyseRow.AvgAll != 0)
                            {
                                // Example: a daily average of 2.0 and a night average of 0.5 give
                                // 25 %, compared with the set point.
                                analyseRow.Value = 100 * analyseRow.AvgNight / analyseRow.AvgAll;
                                if (analyseRow.Value > analyseRow.SetPoint)
                                    analyseRow.HasEvent = true;
                            }
                            else if (analyseRow.Value > 0)
                                analyseRow.HasEvent = true;
                            else
                                analyseRow.Value = 0;

                            if (analyseRow.HasEvent)
                                it.AddEvent(schemeEvent, AnalyseMessageSource);
                        }
                    }
                }
            }

            if (analysisData != null)
            {
                // Columns are captioned M for mass and V for volume according to the first supply
                // field.
                string capName = directFields[0].SchemeParam!.CommonParam.Type == CommonParamEnum.Weight ? "M" : "V";

                analysisData.AddField(new AnalysisFieldInfo("AvgNight", capName + "_ср (ночь)", typeof(double?), mu));
                analysisData.AddField(new AnalysisFieldInfo("AvgAll", capName + "_ср (сутки)", typeof(double?), mu));
                analysisData.AddField(new AnalysisFieldInfo("Value", "Значение", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Percent)));
                analysisData.AddField(new AnalysisFieldInfo("SetPoint", "Порог", typeof(double?), 
                    MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Percent)));

                analysisData.FillTable(analyseRows);
            }
        }

        /// <summary>
        /// Получить парные поля для настроек анализа данных
        /// </summary>
        /// <param name="schemeEvent">Событие Схемы</param>
        /// <param name="directFields">Прямые поля</param>
        /// <param name="reverseFields">Обратные поля</param>
        private bool GetDirectReverseFields(SchemeEventMeaning schemeEvent,
            out List<MsPresentField> directFields, out List<MsPresentField> reverseFields)
        {
            directFields = null;
            reverseFields = null;

            List<SchemeChannelInfo> resultChannels = new List<SchemeChannelInfo>();
            foreach (var schemeChannel in SchemeInfo.Channels)
            {
                // Channels are selected either by system type or by a single channel key,
                // depending on the event scope.
                if (schemeEvent.Scope.Type == SchemeEventScopeTypeEnum.SystemType)
                {
                    if (schemeChannel.SystemType == schemeEvent.Scope.SystemType)
                        resultChannels.Add(schemeChannel);
                }
                else if (schemeEvent.Scope.Type == SchemeEventScopeTypeEnum.Channel)
                {
                    if (schemeChannel.Key.Equals(schemeEvent.Scope.Channel))
                        resultChannels.Add(schemeChannel);
                }
            }
            // Without a supply channel in scope there is nothing to measure against, so the caller
            // stops.
            if (!resultChannels.Any(it => it.Direction == SchemeChannelDirectionEnum.Direct))
                return false;

            // Present fields are built fresh here, so the view units set below affect only this
            // result.
            var schemeParams = PresentHelper.GetMsPresentFields(SchemeInfo, XPClassInfo, MSParams, TableInfo.GetXPClassInfo(DataSession.SessionSpData, ArchiveTableTypeEnum.Present), TableInfo)
                .Where(it => !it.IsTotal).ToList();

            List<MsPresentField> massFields = new List<MsPresentField>(), volumeFields = new List<MsPresentField>();
            foreach (var schemeChannel in resultChannels)
            {
                var schemeParam = schemeChannel.FindParam(CommonParamEnum.Weight);
                if (schemeParam != null)
                {
                    if (schemeParams.FindFirst(it => it.SchemeParam == schemeParam, out MsPresentField massField))
                    {
                        if (massField.SourceMember != null)
                            massFields.Add(massField);
                    }
                }

                schemeParam = schemeChannel.FindParam(CommonParamEnum.Volume);
                if (schemeParam != null)
                {
                    if (schemeParams.FindFirst(it => it.SchemeParam == schemeParam, out MsPresentField volumeField))
                    {
                        if (volumeField.SourceMember != null)
                            volumeFields.Add(volumeField);
                    }
                }
            }

            List<MsPresentField> fields = null;
            // Mass is preferred; volume is used only when every selected channel has a stored
            // volume field, and mixed sets are rejected.
            if (massFields.Count == resultChannels.Count)
                fields = massFields;
            else if (volumeFields.Count == resultChannels.Count)
                fields = volumeFields;
            else
                return false;

            if (MeasureUnitsForView != null && MeasureUnitsForView.Count > 0)
            {
                foreach (var field in fields)
                {
                    MeasureUnitInfo measureUnitForView;
                    if ((field.MeasureUnit?.Group != null) && MeasureUnitsForView.TryGetValue(field.MeasureUnit.Group.Type, out measureUnitForView))
                        field.MeasureUnitForView = measureUnitForView;
                }
            }
            // Fields are split by the direction of their channel; channels with neither direction
            // fall into neither list.
            directFields = fields.Where(it => it.SchemeParam.ChannelKey?.Direction == SchemeChannelDirectionEnum.Direct).ToList();
            reverseFields = fields.Where(it => it.SchemeParam.ChannelKey?.Direction == SchemeChannelDirectionEnum.Reverse).ToList();
            return true;
        }

        /// <summary>
        /// Выполнить анализ утечек/протечек ГВС
        /// </summary>
        private void AnalyseDischarge(SchemeEventMeaning schemeEvent, AnalysisSettingTuple settingTuple,
            MeasureSchemeAnalysisData analysisData)
        {
            if (!GetDirectReverseFields(schemeEvent, out List<MsPresentField> directFields, out List<MsPresentField> reverseFields))
                return;

            // Deltas below 0.5 t, or 0.5 m³ for volume, count as zero.
            double minDelta = 0;
            MeasureUnitInfo mu = directFields[0].MeasureUnitForView ?? directFields[0].MeasureUnit!;
            switch (directFields[0].MeasureUnit?.Group.Type)
            {
                case MeasureUnitGroupTypeEnum.Weight:
                    minDelta = MeasureUnitHelper.Convert(0.5, MeasureUnitTypeEnum.Ton, mu);
                    break;
                case MeasureUnitGroupTypeEnum.Volume:
                    minDelta = MeasureUnitHelper.Convert(0.5, MeasureUnitTypeEnum.MeterCubic, mu);
                    break;
            }

            List<AnalysisRowDischarge> analyseRows = new List<AnalysisRowDischarge>();
            AnalysisRowDischarge analyseRow = null;
            int rowContextIndex = -1;
            foreach (RowContext it in ListRowContext)
            {
                rowContextIndex++;

                // Each row's delta is shown, zeroed when below its 2 % error estimate or the
                // floor; a null delta stays null.
                Consumption consumption = Consumption.FromDb(it.RowScheme, directFields, reverseFields);

                analyseRows.Add(analyseRow = new AnalysisRowDischarge(it.RowScheme.Time)
                {
                    Direct = consumption.Direct,
                    Reverse = consumption.Reverse,
                    Delta = consumption.Delta == null ? null
                        : consumption.Delta >= consumption.DeltaError && consumption.Delta >= minDelta ? consumption.Delta : 0
                });

                AnalysisSettingDischarge setting = settingTuple.GetSetting<AnalysisSettingDischarge>(it.IsSummer);
                if (setting?.Enable == true) // Если параметр установлен
                    analyseRow.SetPoint = setting.SetPoint;

                // Baseline is the average delta of up to 7 earlier stamps of the same season, read
                // raw without the floor.
                IEnumerable<Consumption> consumptions =
                    GetPreviousRows(rowContextIndex, 7).Select(it => Consumption.FromDb(it.RowScheme, directFields, reverseFields))
                        .Where(it => it.Delta != null);
                // At least 4 earlier deltas are needed, so the first rows of a season get no
                // verdict.
                if (consumptions.Count() >= 4)
                {
                    double avg = consumptions.Average(it => it.Delta.Value);
                    if (avg.IsGood())
                    {
                        analyseRow.Avg = avg;
                        if (avg != 0)
                        {
                            // Value is a ratio, not a percentage: a delta of 3 against an average
                            // of 1.5 gives 2, compared with the set point.
                            analyseRow.Value = analyseRow.Delta / avg;
                            if (analyseRow.Value > analyseRow.SetPoint)
                                analyseRow.HasEvent = true;
                        }
                        else if (analyseRow.Delta > 0)
                            analyseRow.HasEvent = true;
                        else
                            analyseRow.Value = 0;

                        if (analyseRow.HasEvent)
                            it.AddEvent(schemeEvent, AnalyseMessageSource);
                    }
                }
            }

            if (analysisData != null)
            {
                string capName = directFields[0].SchemeParam!.CommonParam.Type == CommonParamEnum.Weight ? "M" : "V";

                // Supply and return columns are shown only when the scheme has return fields.
                if (reverseFields.Count > 0)
                {
                    analysisData.AddField(new AnalysisFieldInfo("Direct", capName + "под", typeof(double?), mu));
                    analysisData.AddField(new AnalysisFieldInfo("Reverse", capName + "обр", typeof(double?), mu));
                }

                analysisData.AddField(new AnalysisFieldInfo("Delta", capName, typeof(double?), mu));
                analysisData.AddField(new AnalysisFieldInfo("Avg", capName + "_ср", typeof(double?), mu));
                analysisData.AddField(new AnalysisFieldInfo("Value", "Значение", typeof(double?), null));
                analysisData.AddField(new AnalysisFieldInfo("SetPoint", "Порог", typeof(double?), null, true));

                analysisData.FillTable(analyseRows);
            }
        }

        /// <summary>
        /// Описание контекста строки
        /// </summary>
        public class RowContext
        {
            /// <summary>
            /// Время в архиве схемы
            /// </summary>
            public ArchiveTimeStamp TimeStamp { get; private set; }

            /// <summary>
            /// Время начала
            /// </summary>
            public DateTime RowTimeStart { get; set; }

            /// <summary>
            /// Время конца
            /// </summary>
            public DateTime RowTimeEnd
            {
                // Row end is the archive row time itself, so a row covers RowTimeStart to
                // RowTimeEnd.
                get
                {
                    // RowScheme is set in the constructor and has no public setter.
                    return RowScheme.Time;
                }
            }

            /// <summary>
            /// Запись в БД
            /// </summary>
            public DbArchiveMeasureScheme RowScheme { get; private set; }

            /// <summary>
            /// События оборудования
            /// </summary>
            public EquipEventBitNumberGroupCollection EquipEvents { get; set; }

            /// <summary>
            /// Сезон
            /// </summary>
            public SeasonTypeEnum Season { get; set; }

            /// <summary>
            /// Летний сезон?
            /// </summary>
            public bool IsSummer => Season == SeasonTypeEnum.Summer;

            /// <summary>
            /// События схемы для сохранения
            /// </summary>
            public Dictionary<SchemeEventMeaning, SystemMessageSourceTypeEnum> SchemeEvents { get; set; } 
                = new Dictionary<SchemeEventMeaning, SystemMessageSourceTypeEnum>();

            /// <summary>
            /// Конструктор
            /// </summary>
            public RowContext(ArchiveTimeStamp timeStamp, DateTime rowTimeStart, DbArchiveMeasureScheme rowScheme)
            {
                TimeStamp = timeStamp;
                RowTimeStart = rowTimeStart;
                RowScheme = rowScheme;
            }

            /// <summary>
            /// Добавить текущее событие для сохранения
            /// </summary>
            public void AddEvent(SchemeEventMeaning schemeEvent, SystemMessageSourceTypeEnum source)
            {
                // Null events are ignored, which lets callers pass an event that a range type left
                // unset.
                if (schemeEvent == null)
                    return;

                SystemMessageSourceTypeEnum messageSource;
                // A missing entry yields the enum default, so the first call stores just the given
                // source.
                SchemeEvents.TryGetValue(schemeEvent, out messageSource);
                // Sources accumulate as flags; adding the same event again only merges another
                // source bit.
                SchemeEvents[schemeEvent] = messageSource | source;
            }

            /// <summary>
            /// Добавить текущие события для сохранения
            /// </summary>
            public void AddEvents(IEnumerable<SchemeEventMeaning> schemeEvents, SystemMessageSourceTypeEnum source)
            {
                // A null sequence adds nothing.
                schemeEvents?.ForEach(schemeEvent => AddEvent(schemeEvent, source));
            }
        }

        /// <summary>
        /// Per-row flow of one side pair: the sum of supply fields, the sum of return fields, their
        /// difference and an error estimate.
        /// </summary>
        private class Consumption
        {
            /// <summary>
            /// Прямой канал
            /// </summary>
            public double? Direct { get; set; }

            /// <summary>
            /// Обратный канал
            /// </summary>
            public double? Reverse { get; set; }

            /// <summary>
            /// Дельта
            /// </summary>
            public double? Delta { get; set; }            

            /// <summary>
            /// Погрешность дельты
            /// </summary>
            public double? DeltaError { get; private set; }            

            public static Consumption FromDb(DbArchiveMeasureScheme row, List<MsPresentField> directFields, List<MsPresentField> reverseFields)
            {
                Consumption consumption = new Consumption();
                // Values come in view units through the fields' GetValueForView.
                consumption.Direct = VspCommonHelper.Sum(directFields.Select(it => it.GetValueForView(row)), true);
                                                          
                consumption.Delta = consumption.Direct;
                // Error is 2 % of each measured side; example: supply 10 and return 8 give delta 2
                // and error 0.2 + 0.16 = 0.36.
                consumption.DeltaError = consumption.Direct * 0.02;
                if (reverseFields.Count > 0)
                {
                    consumption.Reverse = VspCommonHelper.Sum(reverseFields.Select(it => it.GetValueForView(row)), true);
                    // Nullable arithmetic makes the delta null when either side is null.
                    consumption.Delta -= consumption.Reverse;
                    consumption.DeltaError = consumption.Reverse * 0.02 + consumption.DeltaError;
                }

                return consumption;
            }
        }

        /// <summary>
        /// Compares supply and return temperatures of the first heating channel pair with a
        /// temperature graph, appends one row per report row to DataSource and raises the four
        /// graph events when the setting allows it.
        /// </summary>
        public void AnalyseTemperatureGraph(AnalysisSettingTuple settingTuple, TemperatureGraph graph, TemperatureOutside outside,
            TemperatureGraphAnalysisProperties AnalysisProperty, List<TemperatureGraphAnalysisRowByDate> DataSource)
        {
            SchemeEventMeaning directLoSchemeEvent = new SchemeEventMeaning(CommonEventTypeEnum.OutOfTemperatureGraph_Direct_Lo);
            SchemeEventMeaning directHiSchemeEvent = new SchemeEventMeaning(CommonEventTypeEnum.OutOfTemperatureGraph_Direct_Hi);
            SchemeEventMeaning reverseLoSchemeEvent = new SchemeEventMeaning(CommonEventTypeEnum.OutOfTemperatureGraph_Reverse_Lo);
            SchemeEventMeaning reverseHiSchemeEvent = new SchemeEventMeaning(CommonEventTypeEnum.OutOfTemperatureGraph_Reverse_Hi);
            // Only the first SO_in and SO_out channels are used; without either, or without their
            // temperature columns, nothing is produced.
            SchemeChannelInfo masterChannel = SchemeInfo.Channels.FirstOrDefault(it => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.SO_in, 1, false)));
            if (masterChannel == null)
                return;
            SchemeChannelInfo slaveChannel = SchemeInfo.Channels.FirstOrDefault(it => it.Key.Equals(new SchemeChannelKey(SchemeChannelTypeEnum.SO_out, 1, false)));
            if (slaveChannel == null)
                return;
            SchemeParamInfo inputMasterSchemeParam = masterChannel.SchemeParams[CommonParamEnum.Temperature];
            SchemeParamInfo inputSlaveSchemeParam = slaveChannel.SchemeParams[CommonParamEnum.Temperature];
            DevExpress.Xpo.Metadata.XPMemberInfo memberInfoMaster = XPClassInfo.FindMember(inputMasterSchemeParam.GetFieldName());
            if (memberInfoMaster == null)
                return;
            DevExpress.Xpo.Metadata.XPMemberInfo memberInfoSlave = XPClassInfo.FindMember(inputSlaveSchemeParam.GetFieldName());
            if (memberInfoSlave == null)
                return;

            TemperatureGraphAnalysisRowByDate analysisRow;
            foreach (RowContext rowContext in ListRowContext)
            {
                DateTime date = rowContext.RowScheme.Time;
                // Temperatures are rounded to two decimals before the graph comparison.
                double? T1 = VspCommonHelper.Round(VspDataHelper.GetValue(rowContext.RowScheme, memberInfoMaster) as double?, 2);
                double? T2 = VspCommonHelper.Round(VspDataHelper.GetValue(rowContext.RowScheme, memberInfoSlave) as double?, 2);
                double? Tnv = null;
                if (outside != null)
                {
                    // Outside temperature is optional; without an outside source or a value for
                    // this time, Tnv stays null.
                    TemperatureOutsideValue temperatureOutsideValue = outside.GetValueByTime(date);
                    Tnv = temperatureOutsideValue == null ? null : VspCommonHelper.Round(temperatureOutsideValue.Tnv, 2);
                }
                analysisRow = new TemperatureGraphAnalysisRowByDate(date, Tnv, T1, T2);
                analysisRow.Аnalyze(AnalysisProperty, (TemperatureGraphAnalysisTypeEnum)MeasureScheme.TemperatureGraphAnalysisType, graph);

                DataSource?.Add(analysisRow);

                // A null settingTuple or a disabled setting still fills DataSource but raises no
                // events.
                AnalysisSetting setting = settingTuple?.GetSetting<AnalysisSetting>(rowContext.IsSummer);
                if (setting?.Enable == true)
                {
                    if (analysisRow.T1LessEvent.GetValueOrDefault())
                        rowContext.AddEvent(directLoSchemeEvent, AnalyseMessageSource);
                    if (analysisRow.T1MoreEvent.GetValueOrDefault())
                        rowContext.AddEvent(directHiSchemeEvent, AnalyseMessageSource);

                    if (analysisRow.T2LessEvent.GetValueOrDefault())
                        rowContext.AddEvent(reverseLoSchemeEvent, AnalyseMessageSource);
                    if (analysisRow.T2MoreEvent.GetValueOrDefault())
                        rowContext.AddEvent(reverseHiSchemeEvent, AnalyseMessageSource);
                }
            }
        }

        /// <summary>
        /// Non-negative indexes address report rows; negative ones count back from the end of the
        /// history rows, so -1 is the last history row and 0 the first report row.
        /// </summary>
        private RowContext GetRow(int index)
        {
            if (index >= 0)
            {
                if (index < ListRowContext.Count)
                    return ListRowContext[index];
            }
            else
            {
                // Example: with 5 history rows, index -2 becomes 3.
                index = ListRowContextPrevious.Count + index;
                if ((index >= 0) && (index < ListRowContextPrevious.Count))
                    return ListRowContextPrevious[index];
            }
            // Out of range on either side yields null, which callers use to stop.
            return null;
        }

        /// <summary>
        /// Получить предыдущие
        /// </summary>
        /// <param name="index">Текущий</param>
        /// <param name="count">Количество</param>
        private List<RowContext> GetPreviousRows(int index, int count)
        {
            // Result excludes the row at index itself and is returned oldest first.
            List<RowContext> result = new List<RowContext>();

            RowContext row = GetRow(index--);
            if (row != null)
            {
                // Earlier rows are collected only while they are in the same season as the current
                // row, so averages never mix summer and winter data.
                var isSummer = row.IsSummer;

                ArchiveTimeStamp minTimeStamp;
                try
                {
                    // Lower stamp bound is count stamps back; if that would go below the minimum,
                    // the catch uses the minimum timestamp.
                    minTimeStamp = row.TimeStamp - count;
                }
                catch
                {
                    minTimeStamp = new ArchiveTimeStamp(row.TimeStamp.Span, ArchiveTimeStamp.MinTimeValue);
                }

                // Walks back until a row is missing, changes season or falls before the bound;
                // gaps in the archive therefore yield fewer than count rows.
                while (((row = GetRow(index--)) != null) && (row.IsSummer == isSummer) && (row.TimeStamp >= minTimeStamp))
                    result.Add(row);
            }

            // Collected newest first, then reversed into time order.
            result.Reverse();
            return result;
        }

        /// <summary>
        /// Выполнить анализ
        /// </summary>
        public void AnalyseOutOfAvg(SchemeEventMeaning schemeEvent, AnalysisSettingTuple settingTuple, MeasureSchemeAnalysisData analysisData)
        {
            // Checks one parameter against the average of its own recent values; without the
            // parameter or its column nothing runs.
            SchemeParamInfo schemeParamInfo = AnalysisSettings.GetSchemeParam(SchemeInfo, schemeEvent.CommonEvent, schemeEvent.Scope);
            if (schemeParamInfo == null)
                return;

            XPMemberInfo xPMemberInfo = XPClassInfo.FindMember(schemeParamInfo.GetFieldName());
            if (xPMemberInfo == null)
                return;

            var measureUnit = schemeParamInfo.CommonParam.UnitGroup?.BaseMeasureUnit;
            MeasureUnitInfo measureUnitForView = null;
            if ((measureUnit != null) && (MeasureUnitsForView != null))
                MeasureUnitsForView.TryGetValue(measureUnit.Group.Type, out measureUnitForView);
            if (measureUnitForView == null)
                measureUnitForView = measureUnit;

            List<AnalysisRowOutOfAvg> analyseRows = new List<AnalysisRowOutOfAvg>();
            AnalysisRowOutOfAvg analyseRow = null;
            int rowContextIndex = -1;

            foreach (RowContext rowContext in ListRowContext)
            {
                rowContextIndex++;

                analyseRows.Add(analyseRow = new AnalysisRowOutOfAvg(rowContext.RowScheme.Time));

                analyseRow.Value = MeasureUnitHelper.Convert(VspDataHelper.GetValue(rowContext.RowScheme, xPMemberInfo) as double?,
                    measureUnit, measureUnitForView);

                AnalysisSettingOutOfAvg analysisSetting = settingTuple.GetSetting<AnalysisSettingOutOfAvg>(rowContext.IsSummer);
                if (analysisSetting?.Enable == true)
                {
                    // Symmetric band of ±SetPoint percent around the average.
                    analyseRow.Hi = analysisSetting.SetPoint;
                    analyseRow.Lo = -analysisSetting.SetPoint;

                    // History depth comes from the setting and is limited to the same season by
                    // GetPreviousRows.
                    var rowList = GetPreviousRows(rowContextIndex, analysisSetting.Count);
                    // Raw stored values are averaged, skipping nulls, and only the average is
                    // converted to the view unit.
                    IEnumerable<double> values = rowList.Select(it => VspDataHelper.GetValue(it.RowScheme, xPMemberInfo))
                        .OfType<double>();
                    int valuesCount = values.Count();
                    // Fewer than 4 earlier values give no verdict for the row.
                    if (valuesCount >= 4) // Для расчёта должно быть больше 3 значений
                    {
                        double avgValue = MeasureUnitHelper.Convert(values.Average(), measureUnit, measureUnitForView);
                        if (avgValue.IsGood())
                        {
                            analyseRow.Avg = avgValue;

                            if (analyseRow.Value != null)
                            {
                                if (analyseRow.Avg != 0)
                                {
                                    // Example: average 50 and value 60 give +20 %, outside a ±15 %
                                    // band.
                                    analyseRow.Deviation = 100 * (analyseRow.Value - analyseRow.Avg) / analyseRow.Avg;
                                }
                                else if (analyseRow.Value != 0) // Деление на 0. Выводить Событие
                                    analyseRow.HasEvent = true;
                            }

                            if ((analyseRow.Deviation < analyseRow.Lo) || (analyseRow.Deviation > analyseRow.Hi))
                                analyseRow.HasEvent = true;

                            if (analyseRow.HasEvent)
                                rowContext.AddEvent(schemeEvent, AnalyseMessageSource);
                        }
                    }
                }
            }

            if (analysisData != null)
            {
                analysisData.AddField(new AnalysisFieldInfo("Value", schemeParamInfo.GetShortName(), typeof(double?), measureUnitForView));
                analysisData.AddField(new AnalysisFieldInfo("Avg", schemeParamInfo.GetShortName() + "_ср", typeof(double?), measureUnitForView));
                analysisData.AddField(new AnalysisFieldInfo("Deviation", "Отклонение", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Percent)));
                analysisData.AddField(new AnalysisFieldInfo("Lo", "От", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Percent), true));
                analysisData.AddField(new AnalysisFieldInfo("Hi", "До", typeof(double?), MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Percent), true));

                analysisData.FillTable(analyseRows);
            }
        }
    }
}
