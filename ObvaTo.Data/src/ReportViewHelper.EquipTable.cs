/*
 * Builds the rows of a report DataTable for one device table and one measuring scheme, across a
 * continuous range of contract time stamps. The member-map helpers pair XPO members with column
 * indexes, and GetColumnBundle picks out the time, period, event and empty-flag columns.
 * FillEquipTable then walks every stamp from the lowest to the highest. For each stamp it merges
 * the device and scheme archive rows that match, hands them to FillDataRow, then adds event,
 * hourly, on/off, commercial-approval, invalid-data and season values. Both row lists must be
 * sorted by time stamp, because the merge only moves forward.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data {
    public static partial class ReportViewHelper {
        /// <summary>
        /// Maps each XPO member of a device archive class to the index of the table column it
        /// fills. The source-time key goes to the column named ReportHelper.TimeSourceFieldName,
        /// not to a column of its own name. Every other field is matched by its own name, and only
        /// when the field has a StorePresent and the table has that column. Dictionary.Add throws
        /// on a repeated member, so the time key must not also appear among the listed fields.
        /// </summary>
        public static Dictionary<XPMemberInfo, int> GetAllMembersEquip(XPClassInfo xpoClassPresent, DataTable table, TableInfo tableInfo)
        {
            var result = new Dictionary<XPMemberInfo, int>();
            var keyTime = xpoClassPresent.FindMember(SpData.DbBaseArchivePresent.StoreFields.SourceTime);
            if (keyTime != null)
            { // есть ключ по времени
                // IndexOf returns -1 when the column is absent, which leaves the key out of the
                // map; FillDataRow then derives the source-time column from contract time instead.
                var index = table.Columns.IndexOf(ReportHelper.TimeSourceFieldName);
                if (index >= 0)
                { // ключ по времени входит в поля таблицы
                    // значит заполним это поле из XPO объекта, потом переопределим из таблицы настроек
                    result.Add(keyTime, index); // положить ключ для заполнения
                }
            }
            // собираем поля 1-го прибора
            foreach(var f in tableInfo.Fields)
                if (f.StorePresent!=null)
                { // из всех полей присутствующих
                    // так же забираем все поля таблицы прибора
                    var index = table.Columns.IndexOf(f.Name);
                    // Here the table column and the XPO member are looked up by the same field
                    // name.
                    if (index != -1)
                        result.Add(xpoClassPresent.GetMember(f.Name), index);
                }
            return result;
        }

        /// <summary>
        /// Scheme counterpart of GetAllMembersEquip. Scheme field columns carry the literal
        /// "Scheme_" prefix while the member is looked up by the bare name, so field "P" fills
        /// column "Scheme_P". The Time key maps to a column with its own store-field name, and
        /// SourceTime maps to the ReportHelper.TimeSourceFieldName column. When device and scheme
        /// rows both exist, the scheme value is written later in FillDataRow and ends up in that
        /// column.
        /// </summary>
        public static Dictionary<XPMemberInfo, int> GetAllMembersScheme(XPClassInfo xpClassScheme, DataTable table, SchemeInfo schemeInfo, string fieldPrefix)
        {
            var result = new Dictionary<XPMemberInfo, int>();
            // ключ строки
            var keyTime = xpClassScheme.FindMember(SpData.DbArchiveMeasureScheme.StoreFields.Time);
            if (keyTime!=null)
            { // есть ключ по времени
                var index = table.Columns.IndexOf(SpData.DbArchiveMeasureScheme.StoreFields.Time);
                if (index>=0)
                { // ключ по времени входит в поля таблицы
                    // значит заполним это поле из XPO объекта, потом переопределим из таблицы настроек
                    result.Add(keyTime , index); // положить ключ для заполнения
                }
            }
            var keyTimeArhive = xpClassScheme.FindMember(SpData.DbArchiveMeasureScheme.StoreFields.SourceTime);
            if (keyTimeArhive != null)
            { // есть ключ по времени
                var index = table.Columns.IndexOf(ReportHelper.TimeSourceFieldName);
                if (index >= 0)
                { // ключ по времени входит в поля таблицы
                    // значит заполним это поле из XPO объекта, потом переопределим из таблицы настроек
                    result.Add(keyTimeArhive, index); // положить ключ для заполнения
                }
            }

            string resultName = null;
            // собираем поля 1-й схемы
            foreach (var f in schemeInfo.GetFields(null, null))
            {
                resultName = "Scheme_" + f.Name;
                var index = table.Columns.IndexOf(resultName);
                if (index != -1)
                    result.Add(xpClassScheme.GetMember(f.Name), index);
            }
            return result;
        }

        /// <summary>
        /// Resolves the special report columns by name once per table. The string indexer of
        /// DataColumnCollection gives null for a missing column, so any of these may be null.
        /// ColumnSourceForTime decides which value FillDataRow copies into the main time column:
        /// the contract end time for ReportTimeTypeEnum.ContractEnd, and the archive source time
        /// for every other type.
        /// </summary>
        public static PresentColumnBundle GetColumnBundle(DataTable table, ReportTimeTypeEnum reportTimeType)
        {
            var result = new PresentColumnBundle();
            result.ReportTimeType = reportTimeType;
            result.ColumnTime = table.Columns[ReportHelper.TimeFieldName];
            result.ColumnTimeArchive = table.Columns[ReportHelper.TimeSourceFieldName];
            result.ColumnTimeReportStart = table.Columns[ReportHelper.TimeReportStartFieldName];
            result.ColumnTimeContractStart = table.Columns[ReportHelper.TimeContractStartFieldName];
            result.ColumnTimeContractEnd = table.Columns[ReportHelper.TimeContractEndFieldName];

            if (reportTimeType != default && reportTimeType == ReportTimeTypeEnum.ContractEnd)
            {
                result.ColumnSourceForTime = result.ColumnTimeContractEnd;
            }
            else
            {
                result.ColumnSourceForTime = result.ColumnTimeArchive;
            }
            result.ColumnArchivePeriod = table.Columns[ReportHelper.ArchivePeriodFieldName];
            result.ColumnEvents = table.Columns[ReportHelper.EventsFieldName];
            result.ColumnIsEmpty = table.Columns[ReportHelper.IsEmptyFieldName];
            return result;
        }



        /// <summary>
        /// Перезаполение словаря мемберов для получения значений для текущей таблицы
        /// </summary>
        /// <param name="table">Текущая таблица</param>
        /// <param name="sourceMembers">Мемберы класса для старой таблицы</param>
        /// <param name="sourceTable">Старая таблица, в которой заполнен словарь мемберов</param>
        /// <returns></returns>
        public static Dictionary<XPMemberInfo, int> GetMembers(DataTable table, Dictionary<XPMemberInfo, int> sourceMembers, DataTable sourceTable) {
            // Remaps by column name: the column name at each member's old index in sourceTable is
            // looked up in table. For example, a member at index 3 of the old table whose column
            // "T1" sits at index 5 in the new one maps to 5. Members whose column is missing from
            // the new table are dropped.
            var result = new Dictionary<XPMemberInfo, int>();
            foreach (var m in sourceMembers) {
                int newIndex = table.Columns.IndexOf(sourceTable.Columns[m.Value].ColumnName);
                if (newIndex >= 0) {
                    result[m.Key] = newIndex;
                }
            }
            return result;
        }

        /// <summary>
        /// Appends one DataRow per archive stamp between the contract stamp bounds, both ends
        /// included. The bounds are widened to cover the first and last device and scheme rows. A
        /// stamp gets a row even when neither source has data for it. Member maps passed as null
        /// are built from the first row's class. The contract time info follows equipSettingsList,
        /// and columnBundle records the first and the last contract time info applied.
        /// </summary>
        public static void FillEquipTable(
            DataTable table, 
            // данные прибора
            List<SpData.DbBaseArchivePresent> rows, 
            Dictionary<XPMemberInfo, int> allMembersEquip, 
            TableInfoBag tableInfoBag, 
            // настройки прибора
            List<EquipSettingsInfo> equipSettingsList,
            PresentColumnBundle columnBundle, 
            Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnitsForView, 
            BitNumberGroupCollection reportEvents,
            // данные схемы
            List<SpData.DbArchiveMeasureScheme> rowsScheme,
            SchemeInfo schemeInfo,
            Dictionary<XPMemberInfo, int> allMembersScheme,
            TemperatureOutside temperatureOutside,
            ArchiveTimeStamp rowContractTimeStampMin, ArchiveTimeStamp rowContractTimeStampMax,
            ReportAggregateInfo aggregateInfos,
            Dictionary<int, SpData.DbArchiveMeasureScheme[]> dataSchemeHour,
            SpDef.DbMeasureSchemeOnOffRecord[] onOffRecords,
            SpDef.DbMeasureSchemeCommercialApprovalAbsenceRecord[] cAARecords,
            SpDef.DbMeasureScheme dbMeasureScheme,
            bool needFillInvalidData,
            SpDef.DbMeasureSchemeSeason[] dbMeasureSchemeSeasons) {
            // The null-conditional comparison is false for a null list, so null and empty inputs
            // are treated alike and skip every per-source step below.
            var needFillData = rows?.Count > 0;
            var needFillDataScheme = rowsScheme?.Count > 0;
            var needFillDataSchemeHour = dataSchemeHour?.Count > 0;
            // если используется режим вкл/откл и поле заполняется, то заранее получим член объекта схемы
            var columnOnOffRecords = table.Columns.Contains(ReportHelper.OnOffRecordsColumnName) ? table.Columns[ReportHelper.OnOffRecordsColumnName] : null;
            // These "_Object" members come from the scheme row class only when scheme rows exist.
            // Otherwise they stay null, and the on/off, CAA and invalid-data values come from the
            // record arrays or computed defaults.
            var memberOnOffFromObjectXpo = needFillDataScheme ? rowsScheme[0].ClassInfo.GetMember(SpData.DbArchiveMeasureScheme.StoreFields.OnOffRecords + "_Object") : null;
            // если используется режим справки о коммерческом состоянии и поле заполняется, то заранее получим член объекта схемы
            var columnCAARecords = table.Columns.Contains(ReportHelper.CAARecordsColumnName) ? table.Columns[ReportHelper.CAARecordsColumnName] : null;
            var memberCAAFromObjectXpo = needFillDataScheme ? rowsScheme[0].ClassInfo.GetMember(SpData.DbArchiveMeasureScheme.StoreFields.CAARecords + "_Object") : null;
            // если используется признак не достоверных данных и поле заполняется, то заранее получим член объекта схемы
            var columnInvalidData = table.Columns.Contains(ReportHelper.InvalidDataColumnName) ? table.Columns[ReportHelper.InvalidDataColumnName] : null;
            var memberInvalidDataFromObjectXpo = needFillDataScheme ? rowsScheme[0].ClassInfo.GetMember(SpData.DbArchiveMeasureScheme.StoreFields.InvalidData + "_Object") : null;

            var columnSeasonId = table.Columns.Contains(ReportHelper.SeasonIdFieldName) ? table.Columns[ReportHelper.SeasonIdFieldName] : null;
            var columnSeasonText = table.Columns.Contains(ReportHelper.SeasonTextFieldName) ? table.Columns[ReportHelper.SeasonTextFieldName] : null;

            TableContractTimeInfo tableContractTimeInfo;

            ArchiveTimeStamp timeStampStart;
            if (needFillData) {
                if (allMembersEquip == null) {
                    allMembersEquip = GetAllMembersEquip(rows[0].ClassInfo, table, tableInfoBag.TableInfo);
                }

                // отметить минимальное значение из того, что выходит за пределы договорников
                var rowTimeMin = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rows[0].Key.TimeStamp);
                // rows[0] and rows[^1] are taken as the earliest and latest rows, which holds only
                // when rows are sorted ascending by Key.TimeStamp.
                var rowTimeMax = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rows[^1].Key.TimeStamp);
                // An Empty bound is replaced outright; any other bound is only widened, never
                // narrowed. For example, a caller minimum at stamp 10 with the first row at 7
                // starts the loop at 7.
                if (rowContractTimeStampMin == ArchiveTimeStamp.Empty || rowTimeMin<rowContractTimeStampMin) {
                    rowContractTimeStampMin = rowTimeMin;
                }
                // отметить максимальное значение из того, что выходит за пределы договорников
                if (rowContractTimeStampMax == ArchiveTimeStamp.Empty || rowContractTimeStampMax<rowTimeMax) {
                    rowContractTimeStampMax = rowTimeMax;
                }
            }
            if (needFillDataScheme) {
                if (allMembersScheme == null) {
                    allMembersScheme = GetAllMembersScheme(rowsScheme[0].ClassInfo, table, schemeInfo, ReportHelper.SchemeFieldPrefix);
                }
     
                // отметить минимальное значение из того, что выходит за пределы договорников
                var rowTimeMin = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsScheme[0].Key.TimeStamp);
                var rowTimeMax = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rowsScheme[^1].Key.TimeStamp);
                // Same widening for scheme rows, so the loop covers the union of the caller
                // bounds, the device span and the scheme span.
                if (rowContractTimeStampMin == ArchiveTimeStamp.Empty || rowTimeMin < rowContractTimeStampMin) {
                    rowContractTimeStampMin = rowTimeMin;
                }
                // отметить максимальное значение из того, что выходит за пределы договорников
                if (rowContractTimeStampMax == ArchiveTimeStamp.Empty || rowContractTimeStampMax < rowTimeMax) {
                    rowContractTimeStampMax = rowTimeMax;
                }
            }
            
            // контрактное время по первым настройкам прибора
            tableContractTimeInfo = null;
            int? equipSettingsIndex = null;
            {
                // With settings, index 0 is only preselected; the switching loop below applies it
                // on the first stamp and fills columnBundle. Without settings, a default
                // EquipSettingsInfo gives one contract time info for the whole table. That info is
                // written to both bundle ends at once, because the switching loop never runs.
                if (equipSettingsList.Count>0) {
                    equipSettingsIndex = 0;
                    tableContractTimeInfo = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettingsList[equipSettingsIndex.Value], tableInfoBag);
                }
                else {
                    equipSettingsIndex = null;
                    tableContractTimeInfo = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(new EquipSettingsInfo(), tableInfoBag);
                    columnBundle.ContractTimeInfoStart = tableContractTimeInfo;
                    columnBundle.ContractTimeInfoEnd = tableContractTimeInfo;
                }
            }

            // Определим колонки событий для групп фильтра
            Dictionary<BitNumberGroup, DataColumn> reportEventColumns = null;
            XPMemberInfo reportEventTextMemberScheme = null;
            // Maps each filter group to the text column of the device table's event pair with the
            // same name. Groups without a pair are left out. A pair whose text field is not a
            // table column maps to null, which the per-row event step handles.
            if (reportEvents != null) {
                if (needFillData) {
                    reportEventColumns = new Dictionary<BitNumberGroup, DataColumn>();
                    foreach (var reportEventGroup in reportEvents.Groups) {
                        // Найдем пару для текущей группы
                        TableEventPair pair = tableInfoBag.TableInfo.EventPairs.FirstOrDefault(c => c.EventGroup.Name == reportEventGroup.Name);
                        if (pair != null) {
                            reportEventColumns[reportEventGroup] = table.Columns[pair.TextField.Name];
                        }
                    }
                }
                if (needFillDataScheme) {
                    // For scheme rows, events come from one member holding a
                    // BitNumberGroupCollection rather than from per-group columns.
                    reportEventTextMemberScheme = rowsScheme[0].ClassInfo.GetMember(SpData.DbArchiveMeasureScheme.StoreFields.SourceEvents + "_Object");
                }
            }

            // собираем единицы измерения
            MeasureUnitInfo measureUnitTimeSpan = null;
            if (measureUnitsForView != null) {
                // TryGetValue leaves null when no time-span unit is configured; the archive period
                // is then stored in plain seconds.
                measureUnitsForView.TryGetValue(MeasureUnitGroupTypeEnum.TimeSpan, out measureUnitTimeSpan);
            }

            // проверка заполнения температуры
            DataColumn temperatureColumn = table.Columns[ReportHelper.TemperatureOutsideFieldName];

            // индекс для прохода по параметрам мгновенного значения
            DataRow row = default;
            // Both cursors only move forward across the stamp loop, so the archive lists are
            // scanned once in total rather than searched again for every stamp.
            int rowIndex = 0, rowIndexScheme = 0;
            ArchiveTimeStamp rowContractTimeStamp = rowContractTimeStampMin;
            // BeginLoadData suspends notifications, index maintenance and constraints until
            // EndLoadData after the loop, so all rows are added as one bulk load.
            table.BeginLoadData();
            // ArchiveTimeStamp's ++ steps to the next stamp, and the bound is inclusive, so a
            // minimum equal to the maximum still yields one row.
            for (; rowContractTimeStamp <= rowContractTimeStampMax; ++rowContractTimeStamp) {
                // db is the integer form of the stamp, the same form as Key.TimeStamp, which the
                // cursors compare it with.
                int db = rowContractTimeStamp.ToInt();

                // timeStampStart is the contract start stamp for this row's contract end stamp.
                // datePointer is the contract end time of that period, and settings TimeStart
                // values are compared against it.
                timeStampStart = tableContractTimeInfo.ContractEndToContractStart(rowContractTimeStamp);
                var datePointer = tableContractTimeInfo.ContractStartToContractEndTime(timeStampStart);
                // переход по жесткой границе: первые подходящие настройки прибора указывают на момент смены контрактного времени
                if (equipSettingsIndex != null) {
                    // An entry is applied when it is entry 0, or when its TimeStart is earlier
                    // than the row's end time under both the current and its own contract info.
                    // The index then moves on, or becomes null after the last entry, and the check
                    // repeats for entries that have already started. Example with entries starting
                    // at A and B: the first stamp applies entry 0 and then tests B. The index
                    // stays at 1 until a row ends after B. Entry 1 then applies, and switching
                    // stops.
                    bool repeat;
                    do {
                        repeat = false;
                        if (equipSettingsList[equipSettingsIndex.Value].TimeStart< datePointer || equipSettingsIndex.Value == 0) {
                            var currentEquipSettings = equipSettingsList[equipSettingsIndex.Value];
                            var nextTableContractTimeInfo = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(currentEquipSettings, tableInfoBag);
                            var nextTimeStampStart = nextTableContractTimeInfo.ContractEndToContractStart(rowContractTimeStamp);
                            var nextDatePointer = nextTableContractTimeInfo.ContractStartToContractEndTime(nextTimeStampStart);
                            if (equipSettingsList[equipSettingsIndex.Value].TimeStart < nextDatePointer|| equipSettingsIndex.Value == 0) {

                                tableContractTimeInfo = nextTableContractTimeInfo;
                                timeStampStart = nextTimeStampStart;
                                datePointer = nextDatePointer;
                                if (equipSettingsIndex < equipSettingsList.Count - 1)
                                    equipSettingsIndex++;
                                else
                                    equipSettingsIndex = null;

                                // ContractTimeInfoStart keeps the first contract info applied, and
                                // ContractTimeInfoEnd keeps the latest one.
                                if (columnBundle.ContractTimeInfoStart==null) {
                                    columnBundle.ContractTimeInfoStart = tableContractTimeInfo;
                                }
                                columnBundle.ContractTimeInfoEnd = tableContractTimeInfo;

                                if (equipSettingsIndex != null)
                                    repeat = true;
                            }
                        }
                    } while (repeat);
                } 

                SpData.DbBaseArchivePresent currentRow = null;
                // Rows older than db are skipped. A row equal to db is taken and its cursor moved
                // past it. A newer row stops the scan so it can match a later stamp. A second row
                // with an already-used stamp is skipped on the next pass.
                if (needFillData) {
                    for (; rowIndex < rows.Count; ++rowIndex) {
                        if (rows[rowIndex].Key.TimeStamp == db) {
                            currentRow = rows[rowIndex];
                            ++rowIndex;
                            break;
                        }
                        if (rows[rowIndex].Key.TimeStamp > db) {
                            break;
                        }
                    }
                }
                SpData.DbArchiveMeasureScheme currentRowScheme = null;
                // Same forward merge for scheme rows, with its own cursor independent of the
                // device cursor.
                if (needFillDataScheme) {
                    for (; rowIndexScheme < rowsScheme.Count; ++rowIndexScheme) {
                        if (rowsScheme[rowIndexScheme].Key.TimeStamp == db) {
                            currentRowScheme = rowsScheme[rowIndexScheme];
                            ++rowIndexScheme;
                            break;
                        }
                        if (rowsScheme[rowIndexScheme].Key.TimeStamp > db) {
                            break;
                        }
                    }
                }

                row = table.NewRow();

                TimeSpan timeArchiveSpan;
                // Monthly and yearly periods vary with the calendar, so their length is the
                // difference of the contract start times of this period and the next; for a month
                // that is 28 to 31 days. Day spans use a fixed number of days. Shorter spans add
                // hours, minutes and seconds, so 0 h 30 min 0 s gives 1800 seconds.
                if (tableInfoBag.UsedSpan.Years > 0 || tableInfoBag.UsedSpan.Months > 0) {
                    var dbStart=tableContractTimeInfo.ContractStartToContractStartTime(timeStampStart);
                    var dbEnd=tableContractTimeInfo.ContractStartToContractStartTime(timeStampStart+1);
                    timeArchiveSpan=( dbEnd-dbStart);
                } else if (tableInfoBag.UsedSpan.Days > 0)
                    timeArchiveSpan = TimeSpan.FromDays(tableInfoBag.UsedSpan.Days);
                else
                    timeArchiveSpan = TimeSpan.FromHours(tableInfoBag.UsedSpan.Hours) + TimeSpan.FromMinutes(tableInfoBag.UsedSpan.Minutes) + TimeSpan.FromSeconds(tableInfoBag.UsedSpan.Seconds);
                // When a time unit was found, the seconds value is converted into it through the
                // second measure unit.
                row[columnBundle.ColumnArchivePeriod] = measureUnitTimeSpan != null 
                    ? MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Second].ConvertTo(timeArchiveSpan.TotalSeconds, measureUnitTimeSpan) 
                    : timeArchiveSpan.TotalSeconds;
                // Marks stamps for which neither the device nor the scheme archive had a row; such
                // rows still receive computed time columns.
                row[columnBundle.ColumnIsEmpty] = currentRow==default && currentRowScheme == default;

                // заполнение строки
                FillDataRow(row, 
                    currentRow, 
                    allMembersEquip, 
                    columnBundle, 
                    tableContractTimeInfo, 
                    rowContractTimeStamp, 

                    currentRowScheme, 
                    allMembersScheme);

                if (temperatureColumn!=null) {
                    // The temperature is looked up by the contract end time read back from the
                    // row, so this must follow FillDataRow. A missing source or reading gives
                    // DBNull.
                    row[temperatureColumn] = temperatureOutside?.GetValueByTime((DateTime)row[columnBundle.ColumnTimeContractEnd])?.Tnv ?? (object)DBNull.Value;
                }

                var bitNumberGroups = new BitNumberGroupCollection();
                // заполнение фильтра событий из прибора
                if (reportEventColumns != null && reportEventColumns.Count > 0) {
                    // FillDataRow has already converted EquipEventBitNumberGroup values, so the
                    // event text column holds a BitNumberGroup, and only bits also present in the
                    // filter group are kept. A missing column or value adds an empty group with
                    // the filter group's name and style.
                    foreach (var eventColumn in reportEventColumns) {
                        // получить из таблицы, если есть колонка и можно получить поле
                        if (eventColumn.Value != null) {
                            var valueInRow = row[eventColumn.Value] as BitNumberGroup;
                            if (valueInRow != null) {
                                bitNumberGroups.UpsertGroup(new BitNumberGroup(eventColumn.Key.Name, eventColumn.Key.Style, valueInRow.BitNumbers.FilterWith(eventColumn.Key.BitNumbers)));
                                continue;
                            }
                        }
                        bitNumberGroups.UpsertGroup(new BitNumberGroup(eventColumn.Key.Name, eventColumn.Key.Style));
                    }
                }
                // заполнение фильтра событий из архива схемы
                if (reportEventTextMemberScheme != null && currentRowScheme != null && reportEvents != null) {
                    // получить значение
                    var valueInScheme = reportEventTextMemberScheme.GetValue(currentRowScheme) as BitNumberGroupCollection;
                    // For each filter group, the scheme group with the same name is filtered the
                    // same way, or an empty group is used. These groups are upserted into the same
                    // collection after the device groups.
                    if (valueInScheme != null && valueInScheme.Groups.Count > 0) {
                        foreach (var filterGroup in reportEvents.Groups) {
                            var schemeGroup = valueInScheme.Groups.FirstOrDefault(c => c.Name == filterGroup.Name);
                            if (schemeGroup != null) {
                                bitNumberGroups.UpsertGroup(new BitNumberGroup(filterGroup.Name, filterGroup.Style, schemeGroup.BitNumbers.FilterWith(filterGroup.BitNumbers)));
                            } else {
                                bitNumberGroups.UpsertGroup(new BitNumberGroup(filterGroup.Name, filterGroup.Style));
                            }
                        }
                    }
                }

                // The events column is set only when some group still holds at least one bit after
                // filtering.
                if (bitNumberGroups.Groups.Any(i => i.BitNumbers.NumberCount > 0)) {
                    // проставить событие
                    row[columnBundle.ColumnEvents] = bitNumberGroups;
                }

                // Hour-level scheme rows are looked up by this period's contract start stamp. For
                // each AvgByHourAndMax field, rows are kept whose offset from the period start
                // lies within First and Last, where these are set. Their SourceMember values, read
                // as double?, are bucketed with FromTimes(1, 0, 0), averaged per bucket, and the
                // largest average is taken. Example: 10 and 20 in one bucket and 30 in another
                // give averages 15 and 30, so the result is 30.
                if(VspGlobal.AllowHourPower) {
                    // вычисление часовых значений
                    if (needFillDataSchemeHour && dataSchemeHour.TryGetValue(timeStampStart.ToInt(), out var rowsSchemeHour)) {
                        foreach (var fieldInfo in aggregateInfos.Fields) {
                            if (fieldInfo.AggregateType == ReportFieldAggregateTypeEnum.AvgByHourAndMax) {
                                var value = rowsSchemeHour
                                   .Select(it => new { Time = new ArchiveTimeStamp(aggregateInfos.UsedSpan, it.Key.TimeStamp).Time, Row = it })
                                   .Where(it => {
                                       if (fieldInfo.First.HasValue) {
                                           return (it.Time - timeStampStart.Time) >= fieldInfo.First;
                                       }
                                       return true;
                                   })
                                   .Where(it => {
                                       if (fieldInfo.Last.HasValue) {
                                           return (it.Time - timeStampStart.Time) <= fieldInfo.Last;
                                       }
                                       return true;
                                   })
                                   .Select(it => new { Time = it.Time, Value = it.Row.GetValue(fieldInfo.SourceMember) as double? })
                                   .GroupBy(it => new ArchiveTimeStamp(ArchiveTimeSpan.FromTimes(1, 0, 0), it.Time), it => it.Value)
                                   .Select(it => it.Average())
                                   .Max();
                                // Average and Max over nullable doubles skip nulls and return null
                                // when nothing remains, and that null is stored as DBNull.
                                row[fieldInfo.TargetIndex] = value != null ? value : DBNull.Value;
                            }
                        }
                    }
                }
                // Получим значение поля записей вкл/откл
                if (columnOnOffRecords != null) {
                    // The on/off records stored on the scheme row take precedence. Only without a
                    // scheme row or member are the given records filtered to those overlapping
                    // this row's contract start to end period. A scheme row whose member value is
                    // null leaves the column untouched.
                    if (currentRowScheme != null && memberOnOffFromObjectXpo != null) {
                        var value = memberOnOffFromObjectXpo.GetValue(currentRowScheme);
                        if (value != null) {
                            row[columnOnOffRecords] = value;
                        } 
                    } else if (onOffRecords != null) {
                        var array = onOffRecords.Where(r => r.OverlapsWith((DateTime)row[columnBundle.ColumnTimeContractStart], (DateTime)row[columnBundle.ColumnTimeContractEnd])).ToArray();
                        row[columnOnOffRecords] = new MeasureSchemeOnOffRecordCollection(array);
                    }
                }

                // заполним поле признака создания периода
                var isCommercialApprovalsAbsenceReason = false;
                // Same precedence for commercial approval absence records. The collection's Result
                // flag is kept for the invalid-data step, so that step must come after this one.
                if (columnCAARecords != null) {
                    if (currentRowScheme != null && memberCAAFromObjectXpo != null) {
                        var value = memberCAAFromObjectXpo.GetValue(currentRowScheme);
                        var bag = value as MeasureSchemeCommercialApprovalAbsenceRecordCollection;
                        if (bag != null) {
                            row[columnCAARecords] = bag;
                            isCommercialApprovalsAbsenceReason = bag.Result;
                        }
                    }
                    else if (cAARecords != null) {
                        var array = cAARecords.Where(r => r.OverlapsWith((DateTime)row[columnBundle.ColumnTimeContractStart], (DateTime)row[columnBundle.ColumnTimeContractEnd])).ToArray();
                        // Besides the overlapping records, the collection receives the scheme's
                        // TimeStart and TimeEnd and this row's contract start and end times.
                        var bag = new MeasureSchemeCommercialApprovalAbsenceRecordCollection(array, dbMeasureScheme.TimeStart, dbMeasureScheme.TimeEnd, (DateTime)row[columnBundle.ColumnTimeContractStart], (DateTime)row[columnBundle.ColumnTimeContractEnd]);
                        row[columnCAARecords] = bag;
                        isCommercialApprovalsAbsenceReason = bag.Result;
                    }
                }

                if(needFillInvalidData) {
                    // заполним поле признак не достоверных значений
                    if (columnInvalidData != null) {
                        BitNumberGroup invalidBit = null;
                        // With a scheme row and member, the stored invalid-data group is used as
                        // it is. Otherwise the row is marked NoData, plus Unserviceability when
                        // the commercial approval result above was true.
                        if (currentRowScheme != null && memberInvalidDataFromObjectXpo != null) {
                            invalidBit = (BitNumberGroup)memberInvalidDataFromObjectXpo.GetValue(currentRowScheme);
                        } else {
                            var invalidData = InvalidDataEnum.NoData;
                            if (isCommercialApprovalsAbsenceReason) {
                                invalidData |= InvalidDataEnum.Unserviceability;
                            }
                            invalidBit = invalidData.ToBitNumberGroup();
                        }
                        if (invalidBit != null) {
                            row[columnInvalidData] = invalidBit;
                        }
                    }
                }

                // заполним сезон для отчета
                if (columnSeasonId != null && columnSeasonText != null && dbMeasureSchemeSeasons != null) {
                    // The season is derived from the scheme seasons for this row's contract start
                    // to end range. It is written both as its integer value and as its
                    // description, and only when both columns and the season list exist.
                    var season = SeasonInfo.GetReportSeasons(dbMeasureSchemeSeasons, new TimeRange((DateTime)row[columnBundle.ColumnTimeContractStart], (DateTime)row[columnBundle.ColumnTimeContractEnd]));
                    row[columnSeasonId] = (int)season;
                    row[columnSeasonText] = season.GetDescription();
                }
                table.Rows.Add(row);
            }
            table.EndLoadData();
        }
        /// <summary>
        /// Copies the mapped XPO values into the row and derives the time columns. Device values
        /// are written first and scheme values second, so a column mapped by both gets the scheme
        /// value. Null values become DBNull.
        /// </summary>
        private static void FillDataRow(
            DataRow dataRow,

            // данные прибора
            PersistentBase persistentObject, 
            Dictionary<XPMemberInfo, int> members,
            PresentColumnBundle columnBundle,
            TableContractTimeInfo tableContractTimeInfo,
            ArchiveTimeStamp rowContractTimeStampEnd,
            
            // данные схемы
            PersistentBase persistentObjectScheme, 
            Dictionary<XPMemberInfo, int> membersScheme) {

            // заполняем словарь значений из Xpo
            if (persistentObject!=null && members!=null) {
                foreach (var m in members) {
                    var value = m.Key.GetValue(persistentObject);
                    if (value == null) {
                        value = DBNull.Value;
                    }
                    else { 
                        // Device event values are converted to BitNumberGroup here, which is the
                        // type the event filter step in FillEquipTable reads back with "as".
                        if (value is EquipEventBitNumberGroup serExportEvents) {
                            value = serExportEvents.ToBitNumberGroup();
                        }
                    }
                    dataRow[m.Value] = value;
                }
            }
            if (persistentObjectScheme != null && membersScheme != null) {
                foreach (var m in membersScheme) {

                    dataRow[m.Value] = m.Key.GetValue(persistentObjectScheme) ?? DBNull.Value;
                }
            }

            // Contract end takes the time read from the archive objects before the time column is
            // overwritten below. For a stamp with no archive row, neither was filled from the
            // objects, so the contract end is computed further down.
            dataRow[columnBundle.ColumnTimeContractEnd] = dataRow[columnBundle.ColumnTime];

            if (tableContractTimeInfo!=null) {
                // обновляем информацию из контрактного устройства
                var rowTimeStart=tableContractTimeInfo.ContractEndToContractStart(rowContractTimeStampEnd);
                // Only gaps are filled: archive and contract end times taken from the objects are
                // kept, and derived values are used just when these are null.
                if (dataRow.IsNull(columnBundle.ColumnTimeArchive)) {
                    dataRow[columnBundle.ColumnTimeArchive] = tableContractTimeInfo.ContractStartToArchiveTime(rowTimeStart);
                }

                if (dataRow.IsNull(columnBundle.ColumnTimeContractEnd)) {
                    dataRow[columnBundle.ColumnTimeContractEnd] = tableContractTimeInfo.ContractEndToContractEndTime(rowContractTimeStampEnd);
                }
                // после вычисления даты начала и даты конца контрактного архива, проставим серверное время начала расчета
                dataRow[columnBundle.ColumnTimeReportStart] = rowTimeStart.Time;
                dataRow[columnBundle.ColumnTimeContractStart] = tableContractTimeInfo.ContractStartToContractStartTime(rowTimeStart);

                // заполняем признак источника по умолчанию
                dataRow[columnBundle.ColumnTime] = dataRow[columnBundle.ColumnSourceForTime];
            }
        }
    }
}
