/*
 * Fills a report data set for one piece of equipment, one measure scheme, or both, over a time
 * range. It loads the equipment present archive and the scheme archive, turns each into view rows
 * through PresentHelper, and gathers daily Pmax hour data, outside temperature and on/off,
 * approval-absence and season records. All of this goes to FillEquipTable, which writes the
 * Archive table. The method then derives the ActiveEvents list and the Sum, Avg, Start, End and
 * Diff tables from the filled Archive table and from the first and last view rows. Archive loading
 * and view building run inside a nested session that the using block disposes, while the
 * definition records are queried through the outer session.
 */
using DevExpress.Data.Filtering;
using DevExpress.Data.Linq.Helpers;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.CompilerServices;
using ObvaTo.Data.Common;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static partial class ReportViewHelper
    {
        /// <summary>
        /// Writes into dataSet in place and returns nothing. A side is loaded only if its entity is
        /// non-null and its storage table exists. requiredFields null means every column is wanted;
        /// otherwise it limits what is selected from storage.
        /// </summary>
        static public void MakeReportData(bool allowReportObjectData, ReportDataSet dataSet, VspDataSessionBase session, DbEquip dbEquip, TableInfoBag tableInfoBag, DateTime dateTimeStart, DateTime dateTimeEnd, ReportTimeTypeEnum reportTimeType, Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo> measureUnitsForView, List<string> requiredFields, BitNumberGroupCollection reportEvents, DbMeasureScheme dbMeasureScheme, SchemeInfo schemeInfo, ArchiveTypeEnum archiveType)
        {
            // When report object data is not allowed, the data set is left exactly as passed in.
            if (!allowReportObjectData)
                return;

            // At least one of equipment or measure scheme is needed; the rest of the method builds
            // its view from one of them.
            if (dbEquip == null && dbMeasureScheme == null)
                return;

            // The cast throws InvalidCastException if the data set is not a ReportDataSetEquip, so
            // callers must pass that type.
            var vd = (ReportDataSetEquip)dataSet;

            ArchiveTimeStampInterval timeStampInterval = null;
            // Any exception while turning the two DateTimes into archive stamps on UsedSpan ends
            // the method silently, leaving the data set unfilled.
            try
            {
                timeStampInterval = new ArchiveTimeStampInterval(new ArchiveTimeStamp(tableInfoBag.UsedSpan, dateTimeStart), new ArchiveTimeStamp(tableInfoBag.UsedSpan, dateTimeEnd));
            }
            catch
            {
                return;
            }

            // Integer form of the interval start. The queries below reach one step earlier than
            // this, so it is used later to tell whether any loaded row really lies inside the
            // interval.
            var timestampStart = timeStampInterval.TimeStart.ToInt();

            XPClassInfo equipXpoClassInfo = null;
            // These flags first mean "storage table exists". They are reassigned after loading to
            // mean "at least one row at or after the start".
            bool equipXpoTableExists = false;
            XPClassInfo schemeXpoClassInfo = null;
            bool schemeXpoTableExists = false;

            if (dbEquip != null)
            {
                // The equipment side always reads the Present archive table of the equipment type,
                // whatever archiveType is.
                equipXpoClassInfo = tableInfoBag.TableInfo.GetXPClassInfo(session, ArchiveTableTypeEnum.Present);
                equipXpoTableExists = VspDataHelper.StorageTableExists(session.SessionSpData, equipXpoClassInfo);
            }

            if (dbMeasureScheme != null)
            {
                // The scheme side reads the table for the requested archiveType.
                schemeXpoClassInfo = schemeInfo.GetXPClassInfo(session, archiveType);
                schemeXpoTableExists = VspDataHelper.StorageTableExists(session.SessionSpData, schemeXpoClassInfo);
            }

            // Maps from a persistent member to a column index in vd.Archive. They are filled by
            // the loading branches and reused for the Start, End and Diff tables, so they stay
            // empty for a side that was not loaded.
            var reportEquipMembersMap = new Dictionary<XPMemberInfo, int>();
            var reportSchemeMembersMap = new Dictionary<XPMemberInfo, int>();

            using (var tempNestedSession = session.BeginNestedSession())
            {
                // With no equipment given, settings come from the equipment of the scheme's node,
                // so dbMeasureScheme.NodeEquipId must then be set.
                DbEquip viewDbEquip = dbEquip != null ? dbEquip : (dbMeasureScheme.NodeEquipId.EquipId);

                List<EquipSettingsInfo> equipSettings = EquipSettingsInfo.LoadEquipSettings(tempNestedSession.SessionSpDef, viewDbEquip.Id);

                EqMakeViewResult eqMakeViewResult = null;
                if (equipXpoTableExists)
                {
                    HashSet<string> fieldsSet = null;
                    List<DbBaseArchivePresent> equipArchiveRows = null;
                    // With a field list, only the needed columns are read. fieldsSet collects the
                    // stored field names to keep, and it is also passed to MakeView.
                    if (requiredFields != null)
                    {
                        fieldsSet = new HashSet<string>();
                        // The two time fields are always kept, whatever the caller asked for.
                        fieldsSet.Add(ReportHelper.TimeFieldName);
                        fieldsSet.Add(ReportHelper.SourceTimeFieldName);

                        foreach (var field in requiredFields)
                        {
                            TableIntegrator integrator;
                            TableEventPair eventPair;

                            // A requested delta or total field pulls in both fields of its
                            // integrator. For example, asking only for the total still loads the
                            // delta field.
                            if ((integrator = tableInfoBag.TableInfo.Integrators.FirstOrDefault(c => c.DeltaField.Name == field || c.TotalField.Name == field)) != null)
                            {
                                fieldsSet.Add(integrator.DeltaField.Name);
                                fieldsSet.Add(integrator.TotalField.Name);

                                // For MakeTotal integrators the matching total integrator is also
                                // kept, but only when it lives in this same table.
                                if (integrator.Type == TableIntegratorTypeEnum.MakeTotal)
                                {
                                    var totalIntegrator = tableInfoBag.TableInfo.EquipTypeInfo.FindTotalIntegrator(tableInfoBag.TableInfo, integrator);
                                    if (totalIntegrator != null && totalIntegrator.Table == tableInfoBag.TableInfo)
                                    {
                                        fieldsSet.Add(totalIntegrator.TableIntegrator.DeltaField.Name);
                                        fieldsSet.Add(totalIntegrator.TableIntegrator.TotalField.Name);
                                    }
                                }
                            }
                            else if ((eventPair = tableInfoBag.TableInfo.EventPairs.FirstOrDefault(c => c.DataField.Name == field || c.TextField.Name == field)) != null)
                            {
                                fieldsSet.Add(eventPair.DataField.Name);
                                fieldsSet.Add(eventPair.TextField.Name);
                            }
                            else if ((field == "Events") && reportEvents != null)
                            {
                                foreach (var reportEventGroup in reportEvents.Groups)
                                {
                                    if ((eventPair = tableInfoBag.TableInfo.EventPairs.FirstOrDefault(c => c.EventGroup.Name == reportEventGroup.Name)) != null)
                                    {
                                        fieldsSet.Add(eventPair.DataField.Name);
                                        fieldsSet.Add(eventPair.TextField.Name);
                                    }
                                }
                            }
                            else
                            {
                                // Any other name is kept as given. The name only matters if a
                                // table field of that name exists.
                                fieldsSet.Add(field);
                            }
                        }

                        // Select list layout: positions 0, 1 and 2 are always TimeStamp, Property
                        // and RowVersion. These are read by index further down, so their order
                        // must not change.
                        var equipSelectMembersMap = new Dictionary<XPMemberInfo, int>();
                        var equipSelectProperties = new CriteriaOperatorCollection();
                        equipSelectProperties.Add(ObvaTo.Data.SpData.DbBaseArchivePresent.Fields.TimeStamp);
                        equipSelectProperties.Add(ObvaTo.Data.SpData.DbBaseArchivePresent.Fields.Property);
                        equipSelectProperties.Add(ObvaTo.Data.SpData.DbBaseArchivePresent.Fields.RowVersion);
                        // The map entry is stored before the Add, so Count gives the position the
                        // next property will take. Here Count is 3, so SourceTime is read from
                        // row[3].
                        equipSelectMembersMap[equipXpoClassInfo.GetMember(DbBaseArchivePresent.StoreFields.SourceTime)] = equipSelectProperties.Count;
                        equipSelectProperties.Add(ObvaTo.Data.SpData.DbBaseArchivePresent.Fields.SourceTime);
                        // SourceTime feeds the report column "TimeArchive". IndexOf yields -1 when
                        // the table has no such column.
                        reportEquipMembersMap[equipXpoClassInfo.GetMember(DbBaseArchivePresent.StoreFields.SourceTime)] = vd.Archive.Columns.IndexOf("TimeArchive");

                        foreach (var field in tableInfoBag.TableInfo.Fields)
                        {
                            // Fields with no present-store description are not part of this
                            // table's storage and are skipped.
                            if (field.StorePresent == null)
                                continue;

                            if (fieldsSet.Contains(field.Name))
                            {
                                // A kept field is mapped only if the report Archive table actually
                                // has a column of the same name.
                                var index = vd.Archive.Columns.IndexOf(field.Name);
                                if (index != -1)
                                {
                                    reportEquipMembersMap.Add(equipXpoClassInfo.GetMember(field.Name), index);
                                    // Non-stored fields get a report mapping but no select entry,
                                    // so the database is never asked for them. Their values come
                                    // from whatever the object or view supplies.
                                    if (field.StorePresent.IsStored)
                                    {
                                        equipSelectMembersMap.Add(equipXpoClassInfo.GetMember(field.Name), equipSelectProperties.Count);
                                        equipSelectProperties.Add(new OperandProperty(field.Name));
                                    }
                                }
                            }
                        }

                        // dbEquip is non-null here, because the equipment table flag can only be
                        // true when equipment was given. The lower bound is one step before the
                        // interval start, unless the start is already at the minimum time, so the
                        // row just before the interval is also fetched. Both bounds are inclusive.
                        var equipCriteria = CriteriaOperator.And(
                            new BinaryOperator(ObvaTo.Data.SpData.DbBaseArchive.Fields.EquipId, new ConstantValue(dbEquip.Id), BinaryOperatorType.Equal),
                            new BinaryOperator(ObvaTo.Data.SpData.DbBaseArchive.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeStart.Time > ArchiveTimeStamp.MinTimeValue ? (timeStampInterval.TimeStart - 1).ToInt() : timeStampInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                            new BinaryOperator(ObvaTo.Data.SpData.DbBaseArchive.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual));
                        var sortEquip = new SortingCollection(new SortProperty(ObvaTo.Data.SpData.DbBaseArchive.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                        // SelectData returns raw value arrays in the order of
                        // equipSelectProperties, sorted by ascending TimeStamp, and no objects are
                        // loaded.
                        var equipData = tempNestedSession.SessionSpData.SelectData(equipXpoClassInfo, equipSelectProperties, equipCriteria, null, null, false, 0, 0, sortEquip);

                        equipArchiveRows = new List<DbBaseArchivePresent>();
                        foreach (var row in equipData)
                        {
                            // Objects are created in the nested session and filled by hand from
                            // the selected columns. The first two cells must hold non-null ints
                            // for the casts to succeed.
                            DbBaseArchivePresent obj = (DbBaseArchivePresent)equipXpoClassInfo.CreateNewObject(tempNestedSession.SessionSpData);
                            obj.Key.EquipId = dbEquip.Id;
                            obj.Key.TimeStamp = (int)row[0];
                            obj.Property = (int)row[1];
                            obj.SetMemberValue("RowVersion", row[2]);

                            foreach (var pair in equipSelectMembersMap)
                            {
                                // A null cell leaves the member at its default value instead of
                                // overwriting it.
                                if (row[pair.Value] != null)
                                    pair.Key.SetValue(obj, row[pair.Value]);
                            }

                            // The list keeps the ascending timestamp order of the query.
                            equipArchiveRows.Add(obj);
                        }
                    }
                    else
                    {
                        // Without a field list, every member that GetAllMembersEquip can match to
                        // an Archive column is mapped. Whole objects are loaded, and fieldsSet
                        // stays null for MakeView.
                        reportEquipMembersMap = GetAllMembersEquip(equipXpoClassInfo, vd.Archive, tableInfoBag.TableInfo);

                        var equipCriteria = CriteriaOperator.And(
                            new BinaryOperator(ObvaTo.Data.SpData.DbBaseArchive.Fields.EquipId, new ConstantValue(dbEquip.Id), BinaryOperatorType.Equal),
                            new BinaryOperator(ObvaTo.Data.SpData.DbBaseArchive.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeStart.Time > ArchiveTimeStamp.MinTimeValue ? (timeStampInterval.TimeStart - 1).ToInt() : timeStampInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                            new BinaryOperator(ObvaTo.Data.SpData.DbBaseArchive.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual));
                        var sortEquip = new SortingCollection(new SortProperty(ObvaTo.Data.SpData.DbBaseArchive.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                        // Full objects are loaded in ascending TimeStamp order with the same
                        // one-step-back range as above.
                        equipArchiveRows = tempNestedSession.SessionSpData.GetObjects(equipXpoClassInfo, equipCriteria, sortEquip, 0, false, true).Cast<DbBaseArchivePresent>().ToList();
                    }

                    // The assignment turns the flag into "some row lies at or after the interval
                    // start". If the only row found is the one before the interval, no view is
                    // built and eqMakeViewResult stays null.
                    if (equipXpoTableExists = equipArchiveRows.Any(c => c.Key.TimeStamp >= timestampStart))
                    {
                        eqMakeViewResult = PresentHelper.MakeView(tempNestedSession, dbEquip, tableInfoBag, timeStampInterval, equipArchiveRows, equipSettings, measureUnitsForView, true, fieldsSet);
                    }
                }

                MsMakeViewResult msMakeViewResult = null;
                if (schemeXpoTableExists)
                {
                    // Scheme loading mirrors the equipment branch, with a different key
                    // (MeasureSchemeId) and its own column naming.
                    List<DbArchiveMeasureScheme> schemeArchiveRows = null;
                    if (requiredFields != null)
                    {
                        var schemeSelectMembersMap = new Dictionary<XPMemberInfo, int>();
                        var schemeSelectProperties = new CriteriaOperatorCollection();
                        // The same fixed positions 0, 1 and 2 apply, and the Time and SourceTime
                        // entries follow at 3 and 4.
                        schemeSelectProperties.Add(DbArchiveMeasureScheme.Fields.TimeStamp);
                        schemeSelectProperties.Add(DbArchiveMeasureScheme.Fields.Property);
                        schemeSelectProperties.Add(DbArchiveMeasureScheme.Fields.RowVersion);
                        schemeSelectMembersMap[schemeXpoClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.Time)] = schemeSelectProperties.Count;
                        schemeSelectProperties.Add(DbArchiveMeasureScheme.Fields.Time);
                        // Scheme Time fills the report column "Time", and scheme SourceTime fills
                        // "TimeArchive", the same column the equipment side uses.
                        reportSchemeMembersMap[schemeXpoClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.Time)] = vd.Archive.Columns.IndexOf("Time");
                        schemeSelectMembersMap[schemeXpoClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.SourceTime)] = schemeSelectProperties.Count;
                        schemeSelectProperties.Add(DbArchiveMeasureScheme.Fields.SourceTime);
                        reportSchemeMembersMap[schemeXpoClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.SourceTime)] = vd.Archive.Columns.IndexOf("TimeArchive");
                        // SourceEvents is selected only when events are both requested and given.
                        // It gets no report mapping here, so it reaches the report only through
                        // the view.
                        if (requiredFields.Contains("Events") && reportEvents != null)
                        {
                            schemeSelectMembersMap[schemeXpoClassInfo.GetMember(DbArchiveMeasureScheme.StoreFields.SourceEvents)] = schemeSelectProperties.Count;
                            schemeSelectProperties.Add(DbArchiveMeasureScheme.Fields.SourceEvents);
                        }

                        foreach (var schemeField in schemeInfo.GetFields(default, default))
                        {
                            // Scheme columns carry a "Scheme_" prefix in the report. For example,
                            // a scheme field "P" is matched against the required name and column
                            // "Scheme_P".
                            var columnName = "Scheme_" + schemeField.Name;
                            if (requiredFields.Contains(columnName))
                            {
                                var dataColumnIndex = vd.Archive.Columns.IndexOf(columnName);
                                if (dataColumnIndex != -1)
                                {
                                    // Unlike the equipment branch, each matched scheme field is
                                    // both selected and mapped, with no stored or non-stored
                                    // check.
                                    schemeSelectMembersMap.Add(schemeXpoClassInfo.GetMember(schemeField.Name), schemeSelectProperties.Count);
                                    schemeSelectProperties.Add(new OperandProperty(schemeField.Name));
                                    reportSchemeMembersMap.Add(schemeXpoClassInfo.GetMember(schemeField.Name), dataColumnIndex);
                                }
                            }
                        }

                        // dbMeasureScheme is non-null whenever the scheme table flag is set. The
                        // range widening matches the equipment query.
                        var schemeCriteria = CriteriaOperator.And(
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(dbMeasureScheme.Id), BinaryOperatorType.Equal),
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeStart.Time > ArchiveTimeStamp.MinTimeValue ? (timeStampInterval.TimeStart - 1).ToInt() : timeStampInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual));
                        var sortEquip = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                        var schemeData = tempNestedSession.SessionSpData.SelectData(schemeXpoClassInfo, schemeSelectProperties, schemeCriteria, null, null, false, 0, 0, sortEquip);

                        schemeArchiveRows = new List<DbArchiveMeasureScheme>();
                        foreach (var row in schemeData)
                        {
                            DbArchiveMeasureScheme obj = (DbArchiveMeasureScheme)schemeXpoClassInfo.CreateNewObject(tempNestedSession.SessionSpData);
                            obj.Key.MeasureSchemeId = dbMeasureScheme.Id;
                            obj.Key.TimeStamp = (int)row[0];
                            obj.Property = (int)row[1];
                            obj.SetMemberValue("RowVersion", row[2]);

                            foreach (var pair in schemeSelectMembersMap)
                            {
                                if (row[pair.Value] != null)
                                    pair.Key.SetValue(obj, row[pair.Value]);
                            }

                            schemeArchiveRows.Add(obj);
                        }
                    }
                    else
                    {
                        // The same prefix is used here when matching all scheme members to Archive
                        // columns.
                        reportSchemeMembersMap = GetAllMembersScheme(schemeXpoClassInfo, vd.Archive, schemeInfo, "Scheme");

                        var schemeCriteria = CriteriaOperator.And(
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(dbMeasureScheme.Id), BinaryOperatorType.Equal),
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeStart.Time > ArchiveTimeStamp.MinTimeValue ? (timeStampInterval.TimeStart - 1).ToInt() : timeStampInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeStampInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual));
                        var sortEquip = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                        schemeArchiveRows = tempNestedSession.SessionSpData.GetObjects(schemeXpoClassInfo, schemeCriteria, sortEquip, 0, false, true).Cast<DbArchiveMeasureScheme>().ToList();
                    }

                    // As on the equipment side, a scheme view is built only if a row at or after
                    // the interval start exists.
                    if (schemeXpoTableExists = schemeArchiveRows.Any(c => c.Key.TimeStamp >= timestampStart))
                    {
                        msMakeViewResult = PresentHelper.MakeViewScheme(tempNestedSession, dbMeasureScheme, schemeInfo, archiveType, timeStampInterval, schemeArchiveRows, measureUnitsForView, null, tableInfoBag.TableInfo.EquipTypeInfo);
                    }
                }

                #region Итоги дня по Pmax

                ReportAggregateInfo reportPmax = null;
                Dictionary<int, DbArchiveMeasureScheme[]> reportPmaxHourArchiveRows = null;
                // Daily Pmax is computed only when hourly power is globally enabled, the scheme is
                // of ES type and the report uses the Day archive.
                if (VspGlobal.AllowHourPower && dbMeasureScheme != null && archiveType == ArchiveTypeEnum.Day && schemeInfo.SystemType.HasFlag(SchemeSystemTypeEnum.ES))
                {
                    // Pmax reads the Hour archive table of the same scheme, which must exist.
                    XPClassInfo classInfo = schemeInfo.GetXPClassInfo(session, ArchiveTypeEnum.Hour);
                    if (classInfo != null && VspDataHelper.StorageTableExists(session.SessionSpData, classInfo))
                    {
                        string powerFieldName = schemeInfo.FindParam(CommonParamEnum.ElectricPowerActiveSum).GetFieldName(null, false);

                        // Only timestamp, time and the active-power sum field are loaded from the
                        // hour table.
                        var selectProperties = new List<string>();
                        selectProperties.Add(DbArchiveMeasureScheme.Fields.TimeStamp.PropertyName);
                        selectProperties.Add(DbArchiveMeasureScheme.Fields.Time.PropertyName);
                        selectProperties.Add(powerFieldName);

                        // A 30-minute span is used for hour-archive stamps, so rows are addressed
                        // in half-hour steps.
                        var archiveTimeSpan = ArchiveTimeSpan.FromTimes(0, 30, 0);

                        // The end is set to 23:30 on the end date, so the last half-hour slot of
                        // that day falls inside the range.
                        var hourTimeStampInterval = new ArchiveTimeStampInterval(new ArchiveTimeStamp(archiveTimeSpan, dateTimeStart), new ArchiveTimeStamp(archiveTimeSpan, new DateTime(dateTimeEnd.Year, dateTimeEnd.Month, dateTimeEnd.Day, 23, 30, 0)));

                        var criteria = CriteriaOperator.And(
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(dbMeasureScheme.Id), BinaryOperatorType.Equal),
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(hourTimeStampInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
                            new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(hourTimeStampInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual)
                        );
                        var sort = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                        List<DbArchiveMeasureScheme> hourArchiveRows = tempNestedSession.SessionSpData.GetObjects(classInfo, criteria, sort, 0, false, true, selectProperties).Cast<DbArchiveMeasureScheme>().ToList();

                        // Hour view rows are grouped by the stamp they get on the report's
                        // UsedSpan. When that span is a day, the 48 half-hour rows of one day,
                        // from 00:00 to 23:30, share one key, giving one array per report row.
                        reportPmaxHourArchiveRows = PresentHelper.MakeViewScheme(tempNestedSession, dbMeasureScheme, schemeInfo, ArchiveTypeEnum.Hour, hourTimeStampInterval, hourArchiveRows, measureUnitsForView, null, tableInfoBag.TableInfo.EquipTypeInfo).Rows.
                            GroupBy(it => new ArchiveTimeStamp(tableInfoBag.UsedSpan, it.Key.TimeStamp).ToInt()).
                            ToDictionary(it => it.Key, it => it.ToArray());

                        // Three aggregates share the 30-minute span. A TargetIndex of -1 means the
                        // report has no such column.
                        reportPmax = new ReportAggregateInfo()
                        {
                            UsedSpan = archiveTimeSpan,
                        };
                        // Whole-day value: hourly averages of power, then their maximum.
                        reportPmax.Fields.Add(new ReportAggregateFieldInfo()
                        {
                            TargetIndex = vd.Archive.Columns.IndexOf("PmaxDay"),
                            SourceMember = classInfo.FindMember(powerFieldName),
                            AggregateType = ReportFieldAggregateTypeEnum.AvgByHourAndMax,
                        });
                        // Morning window from 00:00 to 08:30.
                        reportPmax.Fields.Add(new ReportAggregateFieldInfo
                        {
                            TargetIndex = vd.Archive.Columns.IndexOf("PmaxMorning"),
                            First = new TimeSpan(0, 0, 0),
                            Last = new TimeSpan(8, 30, 0),
                            SourceMember = classInfo.FindMember(powerFieldName),
                            AggregateType = ReportFieldAggregateTypeEnum.AvgByHourAndMax,
                        });
                        // Evening window from 18:00 to 20:30.
                        reportPmax.Fields.Add(new ReportAggregateFieldInfo
                        {
                            TargetIndex = vd.Archive.Columns.IndexOf("PmaxEvening"),
                            First = new TimeSpan(18, 0, 0),
                            Last = new TimeSpan(20, 30, 0),
                            SourceMember = classInfo.FindMember(powerFieldName),
                            AggregateType = ReportFieldAggregateTypeEnum.AvgByHourAndMax,
                        });
                    }
                }

                #endregion

                #region Температура

                // Outside temperature is used only for Day reports of a scheme that has a
                // temperature source, and only when all fields or the temperature field are
                // required.
                TemperatureOutside temperatureOutside = null;
                if (archiveType == ArchiveTypeEnum.Day)
                {
                    if (dbMeasureScheme?.TemperatureOutsideId != null)
                    {
                        if (requiredFields == null || requiredFields.Contains(ReportHelper.TemperatureOutsideFieldName))
                        {
                            var dbTemperatureOutside = dbMeasureScheme.TemperatureOutsideId;
                            // Range runs from midnight of the start date to 23:59:59 of the end
                            // date, so whole days are covered whatever the time of day of the
                            // bounds.
                            temperatureOutside = TemperatureOutside.FromDb(dbTemperatureOutside, timeStampInterval.TimeStart.Time.Date, timeStampInterval.TimeEnd.Time.Date.AddDays(1).AddSeconds(-1));
                        }
                    }
                }

                #endregion

                #region On/Off

                DbMeasureSchemeOnOffRecord[] onOffRecords = null;
                DbMeasureSchemeCommercialApprovalAbsenceRecord[] caaRecords = null;
                DbMeasureSchemeSeason[] seasons = null;
                // These definition records are read through the outer session, not the nested one,
                // and only for a scheme. They stay null for equipment-only reports.
                if (dbMeasureScheme != null)
                {
                    onOffRecords = session.SessionSpDef.Query<DbMeasureSchemeOnOffRecord>().Where(r => r.MeasureSchemeId == dbMeasureScheme).ToArray();
                    caaRecords = session.SessionSpDef.Query<DbMeasureSchemeCommercialApprovalAbsenceRecord>().Where(r => r.MeasureSchemeId == dbMeasureScheme).ToArray();
                    // Seasons are loaded only for scheme system types that have seasons, and
                    // otherwise stay null.
                    if (SchemeHelper.IsHaveSeasons(schemeInfo.SystemType))
                        seasons = session.SessionSpDef.Query<DbMeasureSchemeSeason>().Where(c => c.MeasureSchemeId == dbMeasureScheme).ToArray();
                }

                #endregion

                // The Archive column bundle is built once. It is used for the fill and later
                // supplies the contract start and end time info for the Start and End rows.
                PresentColumnBundle vcbArchive = GetColumnBundle(vd.Archive, reportTimeType);

                // A side with no view passes null rows. The final flag tells FillEquipTable
                // whether this is a Day report.
                FillEquipTable(vd.Archive, eqMakeViewResult?.Rows, reportEquipMembersMap, tableInfoBag, equipSettings, vcbArchive,
                        measureUnitsForView, reportEvents, msMakeViewResult?.Rows, schemeInfo, reportSchemeMembersMap, temperatureOutside,
                        timeStampInterval.TimeStart, timeStampInterval.TimeEnd, reportPmax, reportPmaxHourArchiveRows, onOffRecords, caaRecords, dbMeasureScheme, archiveType == ArchiveTypeEnum.Day, seasons);

                // ActiveEvents lists every event number that occurs anywhere in the filled Archive
                // table, one row per number.
                if (reportEvents != null)
                {
                    DataColumn eventsColumn = vd.Archive.Columns["Events"];
                    DataColumn numberColumn = vd.ActiveEvents.Columns["Number"];
                    DataColumn nameColumn = vd.ActiveEvents.Columns["Name"];

                    EquipEventGroup equipEventGroup = null;
                    EquipEvent equipEvent = null;

                    foreach (var eventGroup in reportEvents.Groups)
                    {
                        // Report groups the equipment type does not define are skipped entirely.
                        if (tableInfoBag.TableInfo.EquipTypeInfo.EquipEventGroups.TryGetValue(eventGroup.Name, out equipEventGroup))
                        {
                            var groupBitNumbers = new HashSet<int>();
                            BitNumberGroup bitNumberGroup = null;

                            // Numbers are gathered over all rows into a set, so a number raised in
                            // many rows is listed once.
                            foreach (DataRow row in vd.Archive.Rows)
                            {
                                if (!row.IsNull(eventsColumn))
                                {
                                    if ((bitNumberGroup = row.Field<BitNumberGroupCollection>(eventsColumn).Groups.FirstOrDefault(c => c.Name == eventGroup.Name)) != null)
                                    {
                                        groupBitNumbers.AddRange(bitNumberGroup.BitNumbers.GetNumbers());
                                    }
                                }
                            }

                            // Output is sorted by number within each group. Groups follow the
                            // order of reportEvents.Groups.
                            foreach (var it in groupBitNumbers.OrderBy(it => it))
                            {
                                DataRow newRow = vd.ActiveEvents.NewRow();

                                // The group name is prefixed only when several groups are
                                // reported. For example, with two groups, bit 5 of group "A"
                                // becomes "A:" followed by the styled number.
                                if (reportEvents.Groups.Count == 1)
                                    newRow[numberColumn] = string.Format("{0}", BitNumberArray.NumToString(it, equipEventGroup.NumberStyle));
                                else
                                    newRow[numberColumn] = string.Format("{0}:{1}", equipEventGroup.Name, BitNumberArray.NumToString(it, equipEventGroup.NumberStyle));

                                // Numbers with no event definition get a fixed placeholder text
                                // instead of a name.
                                if (equipEventGroup.EquipEvents.TryGetValue(it, out equipEvent))
                                {
                                    newRow[nameColumn] = equipEvent.Name;
                                }
                                else
                                {
                                    newRow[nameColumn] = "<Нет описания>";
                                }

                                vd.ActiveEvents.Rows.Add(newRow);
                            }
                        }
                    }
                }

                // The Sum table gets one row. Each of its columns except Id is filled from the
                // Archive column of the same name, and columns with no match stay DBNull.
                DataRow row1 = vd.Sum.NewRow();
                foreach (DataColumn sumColumn in vd.Sum.Columns)
                {
                    if (sumColumn.ColumnName == "Id")
                        continue;
                    DataColumn sourceColumn;
                    object sumResult = DBNull.Value;
                    // This unbraced if guards the whole if/else chain below, so no branch runs
                    // when the Archive column is missing.
                    if ((sourceColumn = vd.Archive.Columns[sumColumn.ColumnName]) != null)
                        if (sumColumn.ColumnName == "Events")
                        {
                            // Events are merged by group name: the bit arrays of equal-named
                            // groups are OR-ed together, and the style is taken from the first one
                            // seen.
                            IEnumerable<BitNumberGroupCollection> events = vd.Archive.Rows.Cast<DataRow>().Select(it => it[sourceColumn]).OfType<BitNumberGroupCollection>();
                            if (events.Any())
                            {
                                var bitNumberGroupCollection = new BitNumberGroupCollection();
                                foreach (var g in events.SelectMany(it => it.Groups).GroupBy(it => it.Name))
                                {
                                    bitNumberGroupCollection.Groups.Add(new BitNumberGroup(g.Key, g.First().Style, g.Select(it => it.BitNumbers).Aggregate(new BitNumberArray(), (it1, it2) => it1.Or(it2))));
                                }

                                sumResult = bitNumberGroupCollection;
                            }
                        }
                        else if (sumColumn.ColumnName == "OnOffRecords")
                        {
                            IEnumerable<MeasureSchemeOnOffRecordCollection> events = vd.Archive.Rows.Cast<DataRow>().Select(it => it[sourceColumn]).OfType<MeasureSchemeOnOffRecordCollection>();
                            // On/off records of all rows are turned into strings, reduced to
                            // distinct values and joined with "; ".
                            sumResult = string.Join("; ", events.SelectMany(c => c.Items).SelectDistinctArray(i => i.ToString()));
                        }
                        else if (sumColumn.ColumnName == "CAARecords")
                        {
                            IEnumerable<MeasureSchemeCommercialApprovalAbsenceRecordCollection> events = vd.Archive.Rows.Cast<DataRow>().Select(it => it[sourceColumn]).OfType<MeasureSchemeCommercialApprovalAbsenceRecordCollection>();
                            // Gets a fixed marker text when any row has an approval-absence record
                            // or a collection marked not on duty, and an empty string otherwise.
                            sumResult = events.Any(c => c.Any() || !c.IsOnDuty) ? "Да" : string.Empty;
                        }
                        else if (sumColumn.ColumnName == "InvalidData")
                        {
                            // All invalid-data groups are OR-ed into one. The name and style come
                            // from the first row that has a group.
                            IEnumerable<BitNumberGroup> events = vd.Archive.Rows.Cast<DataRow>().Select(it => it[sourceColumn]).OfType<BitNumberGroup>();
                            if (events.Any())
                            {
                                sumResult =
                                    new BitNumberGroup(events.First().Name, events.First().Style, events.Select(it => it.BitNumbers).Aggregate(new BitNumberArray(), (it1, it2) => it1.Or(it2)));
                            }
                        }
                        else
                        {
                            // Only cells holding double are summed, so DBNull and other types are
                            // ignored. For example, 1.5, DBNull and 2.5 give 4.0, while a column
                            // with no doubles stays DBNull.
                            IEnumerable<double> values = vd.Archive.Rows.Cast<DataRow>().Select(it => it[sourceColumn]).OfType<double>();
                            if (values.Any())
                                sumResult = values.Sum();
                        }

                    row1[sumColumn] = sumResult;
                }
                vd.Sum.Rows.Add(row1);

                // The Avg row uses the same column matching, but every column gets a plain mean of
                // its double cells. For example, 1.5, DBNull and 2.5 give 2.0.
                row1 = vd.Avg.NewRow();
                foreach (DataColumn avgColumn in vd.Avg.Columns)
                {
                    if (avgColumn.ColumnName == "Id")
                        continue;
                    DataColumn sourceColumn;
                    object avgResult = DBNull.Value;
                    if ((sourceColumn = vd.Archive.Columns[avgColumn.ColumnName]) != null)
                    {
                        IEnumerable<double> values = vd.Archive.Rows.Cast<DataRow>().Select(it => it[sourceColumn]).OfType<double>();
                        if (values.Any())
                            avgResult = values.Average();
                    }

                    row1[avgColumn] = avgResult;
                }
                // The row is already in the table. The weighted values below still reach it,
                // because row1 refers to the same DataRow.
                vd.Avg.Rows.Add(row1);

                //Взвешенная средняя температура
                if (schemeInfo != null)
                {
                    // For each channel that has weight, temperature and average-temperature
                    // parameters, the plain averages of the two temperature columns are replaced
                    // by weight-weighted means.
                    foreach (var channel in schemeInfo.Channels)
                    {
                        DataColumn weightColumn;
                        var weightParam = channel.FindParam(CommonParamEnum.Weight);
                        var temperatureParam = channel.FindParam(CommonParamEnum.Temperature);
                        var avgTemperatureParam = channel.FindParam(CommonParamEnum.TemperatureAverage);

                        if (weightParam != null && temperatureParam != null && avgTemperatureParam != null)
                        {
                            if ((weightColumn = vd.Archive.Columns[weightParam.GetFieldName("Scheme", false)]) != null)
                            {
                                foreach (var calcParam in new SchemeParamInfo[] { temperatureParam, avgTemperatureParam })
                                {
                                    var wtAvgFieldName = calcParam.GetFieldName("Scheme", false);
                                    DataColumn wtAvgColumn;
                                    DataColumn sourceCalcColumn;
                                    if ((wtAvgColumn = vd.Avg.Columns[wtAvgFieldName]) != null && (sourceCalcColumn = vd.Archive.Columns[wtAvgFieldName]) != null)
                                    {
                                        // Only rows where both the temperature and the weight are
                                        // present take part.
                                        var values = vd.Archive.Rows.Cast<DataRow>().Select(it => new { t = it.Field<double?>(sourceCalcColumn), m = it.Field<double?>(weightColumn) }).Where(row => row.t.HasValue && row.m.HasValue);
                                        if (values.Any())
                                        {
                                            // Weighted mean is sum(t*m)/sum(m). For example, t=10
                                            // with m=2 and t=20 with m=1 give (20+20)/3, about
                                            // 13.33.
                                            var sum = values.Sum(row => row.t.Value * row.m.Value);
                                            var sum2 = values.Sum(row => row.m.Value);
                                            // With zero total weight, the plain average written
                                            // earlier is kept.
                                            if (sum2 != 0)
                                                row1[wtAvgColumn] = sum / sum2;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                //Начало и конец периода
                if (((eqMakeViewResult?.RowStart != null) && (eqMakeViewResult?.RowEnd != null)) ||
                    ((msMakeViewResult?.RowStart != null) && (msMakeViewResult?.RowEnd != null)))
                {
                    // Start, End and Diff are built only when at least one side has both a first
                    // and a last view row.
                    Dictionary<XPMemberInfo, int> startReportEquipMembersMap = null;
                    Dictionary<XPMemberInfo, int> startReportSchemeMembersMap = null;
                    var beginStart = ArchiveTimeStamp.Empty;
                    var beginEnd = ArchiveTimeStamp.Empty;

                    if (eqMakeViewResult?.RowStart != null && eqMakeViewResult?.RowEnd != null)
                    {
                        // Both sides' stamps are converted on the equipment table's UsedSpan so
                        // they can be compared with each other.
                        var tsRowStart = new ArchiveTimeStamp(tableInfoBag.UsedSpan, eqMakeViewResult.RowStart.Key.TimeStamp);
                        var tsRowEnd = new ArchiveTimeStamp(tableInfoBag.UsedSpan, eqMakeViewResult.RowEnd.Key.TimeStamp);

                        // beginStart becomes the earlier of the two sides' first rows. For
                        // example, stamps 100 and 99 give 99.
                        if (beginStart == ArchiveTimeStamp.Empty || tsRowStart < beginStart)
                            beginStart = tsRowStart;

                        // beginEnd becomes the later of the two sides' last rows.
                        if (beginEnd == ArchiveTimeStamp.Empty || beginEnd < tsRowEnd)
                            beginEnd = tsRowEnd;
                    }

                    if (msMakeViewResult?.RowStart != null && msMakeViewResult?.RowEnd != null)
                    {
                        var tsRowStart = new ArchiveTimeStamp(tableInfoBag.UsedSpan, msMakeViewResult.RowStart.Key.TimeStamp);
                        var tsRowEnd = new ArchiveTimeStamp(tableInfoBag.UsedSpan, msMakeViewResult.RowEnd.Key.TimeStamp);

                        if (beginStart == ArchiveTimeStamp.Empty || tsRowStart < beginStart)
                            beginStart = tsRowStart;

                        if (beginEnd == ArchiveTimeStamp.Empty || beginEnd < tsRowEnd)
                            beginEnd = tsRowEnd;
                    }

                    // The report maps are reworked against the Start table's columns by
                    // GetMembers, with vd.Archive passed alongside.
                    startReportEquipMembersMap = GetMembers(vd.Start, reportEquipMembersMap, vd.Archive);
                    startReportSchemeMembersMap = GetMembers(vd.Start, reportSchemeMembersMap, vd.Archive);

                    var vcbStart = GetColumnBundle(vd.Start, reportTimeType);
                    var workBeginStart = beginStart;
                    var workRowStart = vd.Start.NewRow();
                    // A side's first row is passed only if its stamp equals the combined start. A
                    // side whose data begins later contributes nothing to the Start row.
                    FillDataRow(workRowStart, eqMakeViewResult?.RowStart != null && eqMakeViewResult.RowStart.Key.TimeStamp == workBeginStart.ToInt() ? eqMakeViewResult.RowStart : null, startReportEquipMembersMap, vcbStart, vcbArchive.ContractTimeInfoStart,
                        workBeginStart, msMakeViewResult?.RowStart != null && msMakeViewResult.RowStart.Key.TimeStamp == workBeginStart.ToInt() ? msMakeViewResult.RowStart : null,
                        startReportSchemeMembersMap);
                    vd.Start.Rows.Add(workRowStart);

                    // The variable named vcbStart is reused here to hold the End table's bundle.
                    vcbStart = GetColumnBundle(vd.End, reportTimeType);
                    var workBeginEnd = beginEnd;
                    var workRowEnd = vd.End.NewRow();
                    // The End row reuses the member maps built for vd.Start, and a side's last row
                    // is used only if it matches the combined end stamp.
                    FillDataRow(workRowEnd, eqMakeViewResult?.RowEnd != null && eqMakeViewResult.RowEnd.Key.TimeStamp == workBeginEnd.ToInt() ? eqMakeViewResult.RowEnd : null, startReportEquipMembersMap, vcbStart, vcbArchive.ContractTimeInfoEnd,
                        workBeginEnd, msMakeViewResult?.RowEnd != null && msMakeViewResult.RowEnd.Key.TimeStamp == workBeginEnd.ToInt() ? msMakeViewResult.RowEnd : null,
                        startReportSchemeMembersMap);
                    vd.End.Rows.Add(workRowEnd);

                    // Maps are rebuilt once more, this time for the Diff table's column indexes.
                    startReportEquipMembersMap = GetMembers(vd.Diff, reportEquipMembersMap, vd.Archive);
                    startReportSchemeMembersMap = GetMembers(vd.Diff, reportSchemeMembersMap, vd.Archive);

                    //вычисляем напрямую для избежания потери целых долей значений
                    row1 = vd.Diff.NewRow();
                    // The equipment map is handled first, then the scheme map. Each side uses its
                    // own first and last rows, even if their stamps differ from the combined start
                    // and end.
                    foreach (var pairs in new Dictionary<XPMemberInfo, int>[] { startReportEquipMembersMap, startReportSchemeMembersMap })
                    {
                        if (pairs.Count > 0)
                        {
                            PersistentBase rowStart, rowEnd;
                            // A side whose boundary rows are not both set is skipped, since its
                            // maps can be filled even when that side has no view.
                            if (pairs == startReportSchemeMembersMap)
                            {
                                if (msMakeViewResult?.RowStart == null || msMakeViewResult.RowEnd == null)
                                    continue;
                                rowStart = msMakeViewResult.RowStart;
                                rowEnd = msMakeViewResult.RowEnd;
                            }
                            else
                            {
                                if (eqMakeViewResult?.RowStart == null || eqMakeViewResult.RowEnd == null)
                                    continue;
                                rowStart = eqMakeViewResult.RowStart;
                                rowEnd = eqMakeViewResult.RowEnd;
                            }

                            // Every mapped Diff column is written, and non-total members receive
                            // DBNull.
                            foreach (var pair in pairs)
                            {
                                object result = DBNull.Value;
                                // For members ending in "_Total", the value is end minus start,
                                // taken from the persistent objects. For example, 1200.5 and
                                // 1250.75 give 50.25. A null at either end leaves DBNull.
                                if (pair.Key.Name.EndsWith("_Total"))
                                {
                                    var startTotal = pair.Key.GetValue(rowStart);
                                    var endTotal = pair.Key.GetValue(rowEnd);
                                    if (startTotal != null && endTotal != null)
                                        result = Convert.ToDouble(endTotal) - Convert.ToDouble(startTotal);
                                }
                                row1[pair.Value] = result;
                            }
                        }
                    }
                    // The Diff row is added even when both sides were skipped, in which case its
                    // cells hold whatever a new row starts with.
                    vd.Diff.Rows.Add(row1);
                }
            }
        }
    }
}
