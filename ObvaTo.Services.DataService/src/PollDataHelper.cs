/*
 * Stores polled device data in per-device archive tables and derives secondary tables from them.
 * SaveArchiveMs and SaveArchive upsert incoming rows, keyed by time stamp, into a measure-scheme
 * archive table and a device's Natural table. SaveCurrent merges current-value rows keyed by poll
 * time, parameter and channel, then passes newly inserted rows to ParseCurrentEquipEvents and
 * ParseCurrentEquipCustomizing to build system messages. MakePresent fills the Present table from
 * Natural, and MakeMeasureSchemeData fills a scheme archive from Present, both in pages of 750
 * rows. Both first compare a fingerprint of their current inputs with the one stored by the
 * previous run to decide whether to recompute, and from which time stamp, then store the new
 * fingerprint. Each method opens its own session bag, with a definitions unit of work
 * (SessionSpDef) and a data unit of work (SessionSpData) that it commits explicitly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Holds no state between calls; every method works only through the database, session bag and
    /// arguments it receives, so calls for different devices or schemes share nothing here.
    /// </summary>
    internal static class PollDataHelper
    {
        #region SaveArchiveMs

        /// <summary>
        /// Сохранение архивных данных схемы измерения
        /// </summary>
        internal static ErrorEnum SaveArchiveMs(VspDatabase database, MeasureSchemeDef measureSchemeDef, DataTable table, ArchiveTypeEnum archiveType)
        {
            // Definitions are read through SessionSpDef and archive rows are written through
            // SessionSpData. Nothing is committed before the final CommitChanges, so the early
            // error returns below leave the database unchanged.
            using (VspDataSession<UnitOfWork, UnitOfWork> session = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
            {
                // The scheme is reloaded by id in this session rather than used from the passed
                // definition. If no row has that id, the method returns NoMeasureSchemeInTable
                // before touching any archive table.
                DbMeasureScheme workMeasureScheme = session.SessionSpDef.GetObjectByKey<DbMeasureScheme>(measureSchemeDef.Id);
                if (workMeasureScheme == null)
                    return ErrorEnum.NoMeasureSchemeInTable;

                // The scheme's stored file is loaded by SchemeId and parsed into SchemeInfo. A
                // null result ends the call with NotFileXml, and nothing is written.
                SchemeInfo workSchemeInfo = SchemeInfo.Load(FileStore.FromDatabase(workMeasureScheme.SchemeId));
                if (workSchemeInfo == null)
                    return ErrorEnum.NotFileXml;

                // The span ties integer time stamps to times for this archive type. It is used
                // only to build the min and max ArchiveTimeStamp bounds for the query.
                ArchiveTimeSpan timeSpan = ArchiveTimeSpan.FromArchiveType(archiveType);

                // The archive table's persistent class comes from the scheme, per archive type.
                // New records are created through it rather than through a fixed type, so the
                // table layout follows the scheme's fields.
                XPClassInfo archiveClassInfo = workSchemeInfo.GetXPClassInfo(session.SessionSpData, archiveType);
                // Pairs each scheme field that has a persistent member with the DataTable column
                // of the same name. Fields whose column is absent (IndexOf gives -1) are dropped,
                // and extra columns are ignored. Example: fields A, B, C against columns
                // TimeStamp, Time, B, C give pairs for B and C only, so A keeps whatever value an
                // existing record already had.
                var archiveFields = (from it in workSchemeInfo.GetFields(null, archiveClassInfo) where it.Member != null select new { Member = it.Member, Index = table.Columns.IndexOf(it.Name) }).Where(it => it.Index != -1).ToArray();

                // Incoming rows are sorted by TimeStamp because the merge loop below walks the
                // stored rows forward only. With an empty table, First on the next line throws
                // InvalidOperationException and nothing is saved.
                List<DataRow> rows = table.Rows.Cast<DataRow>().OrderBy(it => it.Field<int>("TimeStamp")).ToList();
                // The smallest and largest incoming time stamps bound the query for stored rows,
                // so only rows that can match an incoming one are loaded.
                ArchiveTimeStamp minTimeStamp = new ArchiveTimeStamp(timeSpan, rows.First().Field<int>("TimeStamp"));
                ArchiveTimeStamp maxTimeStamp = new ArchiveTimeStamp(timeSpan, rows.Last().Field<int>("TimeStamp"));

                // rowsScheme holds the stored rows in ascending TimeStamp order.
                // currentRowsSchemeIndex is a cursor into it that survives across incoming rows,
                // so the whole merge is one forward pass over both lists.
                List<DbArchiveMeasureScheme> rowsScheme = null;
                int currentRowsSchemeIndex = 0;
                DbArchiveMeasureScheme tempRecord = null;
                // A true result is treated as a table that has just been created and has no rows,
                // so the query is skipped and an empty list is used. On false, existing rows in
                // the time range are loaded.
                if (!database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", archiveClassInfo, SystemMessageObjectTypeEnum.ArchiveMeasureSchemeTable, PollDataCommonHelper.GetPollDataType(archiveType)))
                {
                    // Ascending TimeStamp sorting matches the order of the incoming rows, which
                    // the cursor merge depends on.
                    SortingCollection sortCollection = new SortingCollection { new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, SortingDirection.Ascending) };
                    // Filter: this scheme's rows whose TimeStamp lies in [min, max], both ends
                    // inclusive.
                    CriteriaOperator filter = new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(workMeasureScheme.Id), BinaryOperatorType.Equal);
                    filter = CriteriaOperator.And(filter, new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(minTimeStamp.ToInt()), BinaryOperatorType.GreaterOrEqual));
                    filter = CriteriaOperator.And(filter, new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(maxTimeStamp.ToInt()), BinaryOperatorType.LessOrEqual));
                    // In XPO, a top count of 0 means no row limit, selectDeleted false excludes
                    // deleted objects, and force true reloads the values from storage rather than
                    // reusing cached objects.
                    rowsScheme = session.SessionSpData.GetObjects(archiveClassInfo, filter, sortCollection, 0, false, true).Cast<DbArchiveMeasureScheme>().ToList();
                }
                else
                {
                    rowsScheme = new List<DbArchiveMeasureScheme>();
                }

                // Merge example: stored time stamps 10, 12, 15 and incoming 10, 11, 15. Row 10
                // matches index 0, and the cursor moves to 1. Row 11 meets stored 12, which is
                // greater, so the loop stops and a new record is created. Row 15 passes 12 and
                // matches 15. Stored row 12 is left untouched.
                foreach (DataRow currentRow in rows)
                {
                    // tempRecord is reset for each incoming row; if it stays null after the scan,
                    // no stored row has this time stamp.
                    tempRecord = null;
                    int rowTimeStamp = currentRow.Field<int>("TimeStamp");

                    // Starting from the saved cursor instead of 0 keeps the merge linear and means
                    // each stored row can be matched at most once.
                    for (; currentRowsSchemeIndex < rowsScheme.Count; currentRowsSchemeIndex++)
                    {
                        if (rowsScheme[currentRowsSchemeIndex].Key.TimeStamp == rowTimeStamp)
                        {
                            tempRecord = rowsScheme[currentRowsSchemeIndex];
                            // The index is advanced by hand because break skips the for
                            // statement's increment; otherwise the next incoming row would compare
                            // against the row just used.
                            currentRowsSchemeIndex++;
                            break;
                        }

                        // A stored row later than the incoming one ends the scan without advancing
                        // the cursor, so that stored row stays available for the next, later
                        // incoming rows.
                        if (rowsScheme[currentRowsSchemeIndex].Key.TimeStamp > rowTimeStamp)
                            break;
                    }

                    if (tempRecord == null)
                    {
                        // New records are created in SessionSpData through the scheme's class
                        // info, so the commit at the end inserts them into this scheme's archive
                        // table.
                        tempRecord = (DbArchiveMeasureScheme)archiveClassInfo.CreateNewObject(session.SessionSpData);
                        // The key is the scheme id plus the integer time stamp, the same pair the
                        // query above filters on.
                        tempRecord.Key.MeasureSchemeId = workMeasureScheme.Id;
                        tempRecord.Key.TimeStamp = rowTimeStamp;
                    }

                    // Time and SourceTime both take the row's Time column; SourceRowVersion is
                    // cleared to null. These are the fields MakeMeasureSchemeData compares when it
                    // checks whether scheme rows match their source.
                    tempRecord.Time = currentRow.Field<DateTime>("Time");
                    tempRecord.SourceTime = currentRow.Field<DateTime>("Time");
                    tempRecord.SourceRowVersion = null;
                    // Property is overwritten with Main on every save, replacing any value a
                    // matched stored row had before.
                    tempRecord.Property = (int)DbBaseArchivePropertyEnum.Main;

                    // Only the paired fields are written; VspDataHelper.SetValue receives the raw
                    // cell object from the column found above.
                    foreach (var field in archiveFields)
                    {
                        VspDataHelper.SetValue(tempRecord, field.Member, currentRow[field.Index]);
                    }
                }

                // A single commit covers both updated and inserted records. An exception before
                // this point leaves the database unchanged.
                session.SessionSpData.CommitChanges();
                return ErrorEnum.Ok;
            }
        }

        #endregion

        #region SaveArchive

        /// <summary>
        /// Сохранение архивной таблицы прибора в его таблицу исходных (Natural) данных: строка с той же меткой
        /// времени перезаписывается, значения берутся по заголовкам архива (имена полей таблицы).
        /// </summary>
        internal static ErrorEnum SaveArchive(VspDatabase database, EquipDef equipDef, ArchiveTable archiveTable)
        {
            // An empty archive returns Ok before any session is opened; this also keeps the Min
            // and Max calls further down from running on an empty sequence.
            if (archiveTable.Rows.Count == 0)
                return ErrorEnum.Ok;
            var tableInfo = archiveTable.TableInfoBag.TableInfo;
            // Archive rows go through SessionSpData, and the scope-version property at the end
            // goes through SessionSpDef. Each has its own CommitChanges.
            using (VspDataSession<UnitOfWork, UnitOfWork> session = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
            {
                // The Natural class for this table type; null means the equipment type has no such
                // table, and EquipTypeTableEmpty is returned with nothing written.
                XPClassInfo classInfo = tableInfo.GetXPClassInfo(session, ArchiveTableTypeEnum.Natural);
                if (classInfo == null)
                    return ErrorEnum.EquipTypeTableEmpty;
                // members[i] lines up with Values[i] of every row, by header position. FindMember
                // returns null for a header with no member, and such positions are skipped in the
                // value loop.
                var members = archiveTable.ArchiveHeaders.Select(c => classInfo.FindMember(c)).ToArray();
                // Keyed by integer time stamp. It holds both loaded and newly created records, so
                // two incoming rows with the same time stamp update one record, and the later
                // row's values win.
                var rows = new Dictionary<int, DbBaseArchive>();
                // A true result means the table is taken as freshly created, so no stored rows are
                // loaded and every incoming row becomes a new record.
                if (!database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", classInfo, SystemMessageObjectTypeEnum.Equip, PollDataCommonHelper.GetPollDataType(tableInfo.GetArchiveType())))
                {
                    // Loads this equipment's stored rows between the smallest and largest incoming
                    // time stamps, inclusive; order does not matter because lookup is by key.
                    CriteriaOperator filter = CriteriaOperator.And(
                        new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equipDef.Id), BinaryOperatorType.Equal),
                        new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(archiveTable.Rows.Min(c => c.TimeStamp).ToInt()), BinaryOperatorType.GreaterOrEqual),
                        new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(archiveTable.Rows.Max(c => c.TimeStamp).ToInt()), BinaryOperatorType.LessOrEqual));
                    foreach (DbBaseArchive row in session.SessionSpData.GetObjects(classInfo, filter, null, 0, false, true))
                        rows[row.Key.TimeStamp] = row;
                }
                foreach (var tableRow in archiveTable.Rows)
                {
                    // The key is the integer form of the row's time stamp, the same form stored in
                    // Key.TimeStamp.
                    if (!rows.TryGetValue(tableRow.TimeStamp.ToInt(), out var record))
                    {
                        record = (DbBaseArchive)classInfo.CreateNewObject(session.SessionSpData);
                        record.Key.EquipId = equipDef.Id;
                        record.Key.TimeStamp = tableRow.TimeStamp.ToInt();
                        // New records are added to the dictionary too, so a repeated time stamp
                        // later in the input finds this record instead of creating a second one.
                        rows[record.Key.TimeStamp] = record;
                    }
                    // Time is set through the class member looked up by its stored field name, to
                    // the time of the row's time stamp.
                    classInfo.GetMember(DbBaseArchive.StoreFields.Time).SetValue(record, tableRow.TimeStamp.Time);
                    // The loop stops at the shorter of headers and values: a short row leaves the
                    // remaining members unchanged, and values beyond the headers are ignored.
                    for (int i = 0; i < members.Length && i < tableRow.Values.Length; i++)
                    {
                        // Key members are set above, and non-persistent members have no column, so
                        // both are skipped along with unknown headers.
                        if (members[i] == null || members[i].IsKey || !members[i].IsPersistent)
                            continue;
                        string value = tableRow.Values[i];
                        // For nullable members the underlying type decides the conversion, so an
                        // int? member is parsed as int.
                        Type type = Nullable.GetUnderlyingType(members[i].MemberType) ?? members[i].MemberType;
                        // Conversion rules: a blank value writes null; DateTime must match
                        // dd.MM.yyyy HH:mm:ss exactly; strings are kept as given; other types get
                        // commas replaced by dots and are converted with the invariant culture.
                        // Example: "12,5" for a double becomes "12.5" and then 12.5. A value that
                        // fails to parse throws, nothing here catches it, and the commit below is
                        // never reached.
                        VspDataHelper.SetValue(record, members[i], StringHelper.IsNullOrWhiteSpace(value) ? null
                            : type == typeof(DateTime) ? DateTime.ParseExact(value, "dd.MM.yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)
                            : type == typeof(string) ? value
                            : Convert.ChangeType(value.Replace(',', '.'), type, System.Globalization.CultureInfo.InvariantCulture));
                    }
                }
                // The data is committed before the scope version is touched. If the later
                // SessionSpDef commit fails, these archive rows stay saved.
                session.SessionSpData.CommitChanges();
                // The month of the earliest saved row gets a new version (the database's UTC time), so the table's
                // statistic (PollDataTableStatistic.CollectFromDbTable) counts the rows again from that month on.
                var firstTime = archiveTable.Rows.Min(c => c.TimeStamp).Time;
                // Builds one property name per table and month, as Y followed by the year and M
                // followed by the month number without padding; month 3 gives M3.
                var scopeName = string.Format("State.{0}.ScopeVersion.Y{1}M{2}", classInfo.TableName, firstTime.Year, firstTime.Month);
                // Reuses the equipment's property with this name, or creates one linked to the
                // DbEquip loaded by the same id.
                var scopeProperty = session.SessionSpDef.Query<DbEquipProperty>().FirstOrDefault(c => c.EquipId.Id == equipDef.Id && c.Name == scopeName)
                    ?? new DbEquipProperty(session.SessionSpDef) { EquipId = session.SessionSpDef.GetObjectByKey<DbEquip>(equipDef.Id), Name = scopeName };
                // The value is the database server's UTC time, formatted with VspSqlDateTimeFormat
                // in the invariant culture, so each save gives this month a new version string.
                scopeProperty.Value = session.SessionSpDef.GetSystemTimeUtc().ToString(VspGlobal.VspSqlDateTimeFormat, System.Globalization.CultureInfo.InvariantCulture);
                session.SessionSpDef.CommitChanges();
                return ErrorEnum.Ok;
            }
        }

        #endregion

        #region SaveCurrent

        /// <summary>
        /// Обработка и сохранение текущих данных опроса
        /// </summary>
        internal static ErrorEnum SaveCurrent(VspDatabase database, EquipDef equipDef, DataTable dataTable, out PollDataTypeEnum resultPollDataType)
        {
            // The out value is set first so that every return, including the catch, yields a
            // defined value; None means no row was processed.
            resultPollDataType = PollDataTypeEnum.None;

            // The whole body sits in one try block, so any exception becomes the error code in the
            // catch instead of propagating.
            try
            {
                // With no rows, Ok is returned and resultPollDataType stays None.
                if (dataTable.Rows.Count == 0)
                    return ErrorEnum.Ok;

                // Looked up before any database work; AllowPollDataEquipEvents on this info
                // decides below whether newly inserted rows are scanned for equipment events.
                EquipTypeInfo equipTypeInfo = EquipTypeHelper.EquipTypeMakers[equipDef.EquipTypeCode].EquipTypeInfo;

                // Columns are found by the stored field names of the current-values table.
                // DataColumnCollection returns null for a missing name; only the PollDataType
                // column is checked for that further down.
                DataColumn colEquipId = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.EquipId];
                DataColumn colPollTimeUtc = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.PollTimeUtc];
                DataColumn colEquipTypeParamId = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.EquipTypeParamId];
                DataColumn colChannelNumber = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.ChannelNumber];
                DataColumn colTime = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.TimeUtc];
                DataColumn colError = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.Error];
                DataColumn colValue = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.Value];
                DataColumn colMeasureUnit = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.MeasureUnit];
                DataColumn colPollDataType = dataTable.Columns[DbTable_CurVal_ParamsBase.StoreFields.PollDataType];

                // Every row must carry the EquipId of the first row; a mixed table returns
                // EquipDataEquipIdDifferent before any session is opened. Records are keyed by
                // equipDef.Id, not by this column value.
                int dataEquipId = dataTable.Rows.Cast<DataRow>().First().Field<int>(colEquipId);
                if (dataTable.Rows.Cast<DataRow>().Any(c => c.Field<int>(colEquipId) != dataEquipId))
                {
                    return ErrorEnum.EquipDataEquipIdDifferent;
                }

                // Sorting by poll time, then parameter id, then channel gives the same key order
                // that the stored list is sorted into, which the one-pass merge below needs.
                List<DataRow> rows = dataTable.Rows.Cast<DataRow>().OrderBy(c => c.Field<DateTime>(colPollTimeUtc)).ThenBy(c => c.Field<int>(colEquipTypeParamId)).ThenBy(c => c.Field<int>(colChannelNumber)).ToList();
                // After LimitAsCurrentTS, the first and last poll times become the inclusive
                // bounds of the query for stored rows.
                DateTime minPollTime = rows[0].Field<DateTime>(colPollTimeUtc).LimitAsCurrentTS();
                DateTime maxPollTime = rows[rows.Count - 1].Field<DateTime>(colPollTimeUtc).LimitAsCurrentTS();

                using (VspDataSession<UnitOfWork, UnitOfWork> session = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
                {
                    // The current-values class is taken from the data session's dictionary rather
                    // than from an equipment table description.
                    XPClassInfo dbTable_CurVal_ParamsBaseClassInfo = session.SessionSpData.Dictionary.CreateSpDataCurrentClass();

                    List<DbTable_CurVal_ParamsBase> rows_DbTable_CurVal_ParamsBase;

                    // A true result means the table is taken as freshly created, so no stored rows
                    // are read and every incoming row is inserted.
                    if (!database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", dbTable_CurVal_ParamsBaseClassInfo, SystemMessageObjectTypeEnum.CurValParams, PollDataTypeEnum.All_Currents))
                    {
                        CriteriaOperator filter = CriteriaOperator.And(
                            new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.EquipId, new ConstantValue(equipDef.Id), BinaryOperatorType.Equal),
                            new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, new ConstantValue(minPollTime), BinaryOperatorType.GreaterOrEqual),
                            new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, new ConstantValue(maxPollTime), BinaryOperatorType.LessOrEqual));

                        // Stored rows are sorted by poll time in the query, then ordered in memory
                        // by trimmed poll time, parameter id and channel, the same key order the
                        // merge below uses.
                        SortingCollection sortCollection = new SortingCollection(new SortProperty(DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, DevExpress.Xpo.DB.SortingDirection.Ascending));

                        // force true reloads values from storage; the in-memory sort uses the same
                        // LimitAsCurrentTS form of poll time that is stored in keys of new rows.
                        rows_DbTable_CurVal_ParamsBase = session.SessionSpData.GetObjects(dbTable_CurVal_ParamsBaseClassInfo, filter, sortCollection, 0, false, true).Cast<DbTable_CurVal_ParamsBase>()
                            .OrderBy(c => c.Key.PollTimeUtc.LimitAsCurrentTS()).ThenBy(c => c.Key.EquipTypeParamId).ThenBy(c => c.Key.ChannelNumber).ToList();
                    }
                    else
                    {
                        rows_DbTable_CurVal_ParamsBase = new List<DbTable_CurVal_ParamsBase>();
                    }

                    // The cursor into the stored rows persists across incoming rows and never
                    // moves back, so each stored row is matched at most once.
                    var currentRow_DbTable_CurVal_ParamsBase = 0;
                    for (int i = 0; i < rows.Count; i++)
                    {
                        DbTable_CurVal_ParamsBase foundRow = null;
                        DataRow currentRow = rows[i];

                        // Each pass compares one stored row with the current incoming row and
                        // advances past stored rows that sort before it.
                        for (; currentRow_DbTable_CurVal_ParamsBase < rows_DbTable_CurVal_ParamsBase.Count; currentRow_DbTable_CurVal_ParamsBase++)
                        {
                            int compareResult; // 1: current > addRow; 0: current = addRow; -1: current < addRow
                            // Comparison is by trimmed poll time first; parameter id and then
                            // channel break ties. Example: stored (t, 5, 2) against incoming (t,
                            // 5, 3) gives equal times, equal parameters, then 2 vs 3 = -1, so the
                            // stored row is passed over.
                            if ((compareResult = rows_DbTable_CurVal_ParamsBase[currentRow_DbTable_CurVal_ParamsBase].Key.PollTimeUtc.LimitAsCurrentTS().CompareTo(currentRow.Field<DateTime>(colPollTimeUtc).LimitAsCurrentTS())) == 0)
                            {
                                if ((compareResult = rows_DbTable_CurVal_ParamsBase[currentRow_DbTable_CurVal_ParamsBase].Key.EquipTypeParamId.CompareTo(currentRow.Field<int>(colEquipTypeParamId))) == 0)
                                {
                                    compareResult = rows_DbTable_CurVal_ParamsBase[currentRow_DbTable_CurVal_ParamsBase].Key.ChannelNumber.CompareTo(currentRow.Field<int>(colChannelNumber));
                                }
                            }

                            // On a full key match the cursor is advanced by hand before break,
                            // because break skips the for increment.
                            if (compareResult == 0)
                            {
                                foundRow = rows_DbTable_CurVal_ParamsBase[currentRow_DbTable_CurVal_ParamsBase];
                                currentRow_DbTable_CurVal_ParamsBase++;
                                break;
                            }

                            // A stored row that sorts after the incoming one stops the scan; the
                            // incoming row has no stored counterpart and gets a new record.
                            if (compareResult > 0)
                                break;
                        }

                        // Предоставить совместимость со старым драйвером у которого нет установленного читателя для чтения признака PollDataType
                        int pollDataType = (colPollDataType != null && !currentRow.IsNull(colPollDataType)) ? currentRow.Field<int>(colPollDataType) : (int)PollDataTypeEnum.Current;
                        // Flags from all rows are OR-ed into the out value. Example: one row with
                        // Current and another with EquipCustomizing return both flags. The value
                        // keeps whatever was collected even if a later step throws.
                        resultPollDataType = resultPollDataType | (PollDataTypeEnum)pollDataType;

                        if (foundRow == null)
                        {
                            // New objects are created in SessionSpData, which lets IsNewObject
                            // pick them out before the commit below.
                            foundRow = (DbTable_CurVal_ParamsBase)dbTable_CurVal_ParamsBaseClassInfo.CreateNewObject(session.SessionSpData);

                            foundRow.Key.EquipId = equipDef.Id;
                            // The stored key keeps the LimitAsCurrentTS form of the poll time, the
                            // same form used for comparison in the merge.
                            foundRow.Key.PollTimeUtc = currentRow.Field<DateTime>(colPollTimeUtc).LimitAsCurrentTS();
                            foundRow.Key.EquipTypeParamId = currentRow.Field<int>(colEquipTypeParamId);
                            foundRow.Key.ChannelNumber = currentRow.Field<int>(colChannelNumber);
                            foundRow.PollDataType = pollDataType;
                        }
                        else
                        {
                            // An existing row keeps its earlier flags and gains the new ones, so a
                            // key polled as two data types carries both.
                            foundRow.PollDataType = foundRow.PollDataType | pollDataType;
                        }

                        // Time, error code, text value and unit are overwritten from the incoming
                        // row whether the record is new or stored; MeasureUnit may be null.
                        foundRow.TimeUtc = currentRow.Field<DateTime>(colTime);
                        foundRow.Error = currentRow.Field<int>(colError);
                        foundRow.Value = currentRow.Field<string>(colValue);
                        foundRow.MeasureUnit = currentRow.Field<int?>(colMeasureUnit);
                    }

                    List<UpdateMessageData> additionalData = null;
                    // Pending objects are collected before the commit because IsNewObject can only
                    // tell inserts from updates while changes are still uncommitted.
                    ICollection objectsToSave = session.SessionSpData.GetObjectsToSave();

                    if (objectsToSave != null && objectsToSave.Count != 0)
                    {
                        // Вынести в отдельную переменную изменения для определённых условий
                        DbTable_CurVal_ParamsBase[] rowsEquipEvents = equipTypeInfo.AllowPollDataEquipEvents() ? objectsToSave.OfType<DbTable_CurVal_ParamsBase>().Where(c => session.SessionSpData.IsNewObject(c)).ToArray() : null;
                        // Customizing analysis needs an active subscription and at least one
                        // incoming row flagged EquipCustomizing; then only inserted rows that
                        // carry that flag are kept.
                        DbTable_CurVal_ParamsBase[] rowsEquipCustomizing = ((Program.ServiceCore.HasActiveSubscription) && resultPollDataType.HasFlag(PollDataTypeEnum.EquipCustomizing)) ? objectsToSave.OfType<DbTable_CurVal_ParamsBase>().Where(c => session.SessionSpData.IsNewObject(c) && c.PollDataType != null && ((PollDataTypeEnum)c.PollDataType).HasFlag(PollDataTypeEnum.EquipCustomizing)).ToArray() : null;

                        // The commit happens before message parsing, so a failure while building
                        // messages does not undo the saved values, although the catch still
                        // returns an error code.
                        session.SessionSpData.CommitChanges();

                        if (rowsEquipEvents != null && rowsEquipEvents.Length != 0)
                        {
                            // Event messages are appended to the shared list; a null or empty
                            // result adds nothing.
                            List<UpdateMessageData> localAdditionalData = ParseCurrentEquipEvents(session, rowsEquipEvents, equipTypeInfo, equipDef.Id);
                            if (localAdditionalData != null && localAdditionalData.Count > 0)
                            {
                                if (additionalData == null)
                                    additionalData = localAdditionalData;
                                else additionalData.AddRange(localAdditionalData);
                            }
                        }
                        if (rowsEquipCustomizing != null && rowsEquipCustomizing.Length != 0)
                        {
                            // Customizing messages join the same list, so a single UpdateMessages
                            // call below sends both kinds.
                            List<UpdateMessageData> localAdditionalData = ParseCurrentEquipCustomizing(session, rowsEquipCustomizing, equipTypeInfo, equipDef);
                            if (localAdditionalData != null && localAdditionalData.Count > 0)
                            {
                                if (additionalData == null)
                                    additionalData = localAdditionalData;
                                else additionalData.AddRange(localAdditionalData);
                            }
                        }
                    }

                    // Messages are written through SessionSpDef only when at least one was
                    // produced; the null-conditional count makes a null list count as none.
                    if (additionalData?.Count > 0)
                    {
                        Program.ServiceCore.UpdateMessages(session.SessionSpDef, additionalData);
                    }
                }
                return ErrorEnum.Ok;
            }
            catch
            {
                // Any exception, including one from the commit or from message building, returns
                // EquipDataEquipIdDifferent; resultPollDataType keeps the flags collected so far.
                return ErrorEnum.EquipDataEquipIdDifferent;
            }
        }

        /// <summary>
        /// Turns status-word values in newly saved current rows into Active event messages for the
        /// equipment; returns null when no bit was set.
        /// </summary>
        internal static List<UpdateMessageData> ParseCurrentEquipEvents(VspDataSessionBase session, DbTable_CurVal_ParamsBase[] rowsNew, EquipTypeInfo equipTypeInfo, int equipId)
        {
            List<UpdateMessageData> additionalData = null;

            // Ids of the parameters that carry a current status word; rows of other parameters are
            // skipped below.
            List<int> statusWordCurrentParamsId = equipTypeInfo.GetStatusWordCurrentParams();
            // Definitions of those parameters, keyed by id; their DataType decides how a row's
            // text value is converted.
            Dictionary<int, DbEquipTypeParam> equipParams = session.SessionSpDef.Query<DbEquipTypeParam>().Where(c => statusWordCurrentParamsId.Contains(c.Id)).ToDictionary(c => c.Id, c => c);
            // Maps event group name to bit number to the latest local poll time at which that bit
            // was seen set.
            Dictionary<string, Dictionary<int, DateTime>> activeAndTimes = new Dictionary<string, Dictionary<int, DateTime>>();

            foreach (var newRow in rowsNew)
            {
                // A row counts only if it has no error, a non-blank value and a parameter that is
                // a status word.
                if (newRow.Error == (int)ErrorEnum.Ok && !newRow.Value.IsNullOrWhiteSpace() && equipParams.TryGetValue(newRow.Key.EquipTypeParamId, out var dbEquipTypeParam))
                {
                    MeasureParam equipTypeInfoParam = equipTypeInfo.FindMeasureParam(newRow.Key.EquipTypeParamId);
                    // The parameter must name an event group and have a current status-word format
                    // other than Absent.
                    if (equipTypeInfoParam != null && equipTypeInfoParam.EventGroup != null && equipTypeInfoParam.StatusWordFormatCurrent != StatusWordFormatEnum.Absent)
                    {
                        try
                        {
                            EquipEventBitNumberGroup group;

                            // When the parameter has a data type whose info can be found and the
                            // text converts to it, the typed value is decoded; otherwise the raw
                            // text is passed to GetEquipGroupValues.
                            if (dbEquipTypeParam.DataType != null)
                            {
                                DataTypeInfo dainfo = DataTypeInfo.FindDataType(dbEquipTypeParam.DataType.Value, false);

                                if (dainfo != null && MeasureValue.TryConvertDataType(newRow.Value, dainfo, out var obj))
                                {
                                    group = equipTypeInfo.GetEquipGroupValues(equipTypeInfoParam.EventGroup, obj, true, equipTypeInfoParam.StatusWordFormatCurrent);
                                }
                                else group = equipTypeInfo.GetEquipGroupValues(equipTypeInfoParam.EventGroup, newRow.Value, true, equipTypeInfoParam.StatusWordFormatCurrent);

                            }
                            else group = equipTypeInfo.GetEquipGroupValues(equipTypeInfoParam.EventGroup, newRow.Value, true, equipTypeInfoParam.StatusWordFormatCurrent);

                            // group may be null, and a group with no set bits yields no entries.
                            if (group?.BitNumbers.NumberCount > 0)
                            {
                                foreach (int number in group.BitNumbers.GetNumbers())
                                {
                                    if (!activeAndTimes.TryGetValue(group.Name, out var activeAndTimes2))
                                    {
                                        activeAndTimes[group.Name] = activeAndTimes2 = new Dictionary<int, DateTime>();
                                    }

                                    // Only the latest time per group and bit is kept. Example: bit
                                    // 3 of group G set in polls at 10:00 and 10:05 UTC ends as one
                                    // entry with 10:05 converted to local time.
                                    if (!activeAndTimes2.TryGetValue(number, out var time) || time < newRow.Key.PollTimeUtc.ToLocalTime())
                                    {
                                        activeAndTimes2[number] = newRow.Key.PollTimeUtc.ToLocalTime();
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Ошибку не выдаём, обработка текущих значений является второстепенной задачей, чтоб не прерывать основной процесс сохранения текущих значений.
                        }
                    }
                }
            }

            // One Active message per group and bit, stamped with the kept local time and marked as
            // coming from current values.
            if (activeAndTimes.Count > 0)
            {
                SystemMessageObject systemMessageObject = SystemMessageObject.FromEquip(equipId);

                List<UpdateMessageData> localData = new List<UpdateMessageData>();

                foreach (var kvp in activeAndTimes)
                {
                    foreach (var kvp2 in kvp.Value)
                    {
                        localData.Add(new UpdateMessageData(systemMessageObject, SystemMessageCode.FromEquipEvent(kvp.Key, kvp2.Key), SystemMessageStatusEnum.Active) { TimeEvent = kvp2.Value, SourceType = SystemMessageSourceTypeEnum.CurValParams });
                    }
                }

                // The raw messages are passed, with the DbEquip loaded by id and the type info, to
                // FileMessageParserTask.MakeMeasureSchemeData, and its result is what this method
                // returns.
                additionalData = FileMessageParserTask.MakeMeasureSchemeData(localData, session.SessionSpDef.GetObjectByKey<DbEquip>(equipId), equipTypeInfo);
            }

            return additionalData;
        }

        /// <summary>
        /// Builds one message per customizing set (standard, then project) whose analysis was run,
        /// Active when the analysis failed and InActive when it passed.
        /// </summary>
        internal static List<UpdateMessageData> ParseCurrentEquipCustomizing(VspDataSessionBase session, DbTable_CurVal_ParamsBase[] rowsEquipCustomizing, EquipTypeInfo equipTypeInfo, EquipDef equipDef)
        {
            // An empty input yields null, the same as no applicable set.
            if (rowsEquipCustomizing.Length == 0)
                return null;

            // Only the latest poll is analysed: rows whose trimmed poll time equals the trimmed
            // maximum poll time are kept.
            DateTime maxPollTime = rowsEquipCustomizing.Max(c => c.Key.PollTimeUtc);
            DbTable_CurVal_ParamsBase[] foundCustomizingRows = rowsEquipCustomizing.Where(c => c.Key.PollTimeUtc.LimitAsCurrentTS() == maxPollTime.LimitAsCurrentTS()).ToArray();

            // ПИ станции
            EquipPropertiesAnalysisCustomizing props = Program.ServiceCore.GetEquipCustomizingProperties(equipDef.Id);
            // Without customizing properties, or without either set id, no analysis is done and
            // null is returned.
            if (props == null || (!props.SetIdStandart.HasValue && !props.SetIdProject.HasValue))
                return null;

            // Станция
            DbEquip equip = session.SessionSpDef.GetObjectByKey<DbEquip>(equipDef.Id, true, false);
            // The equipment is fetched by key with the extra flags set; a missing row ends with
            // null.
            if (equip == null)
                return null;

            // Уставки станции
            List<WrapEquipSet> allEquipSets = SetHelper.GetEquipSets(equip);
            // With no sets attached to the equipment, nothing can be matched and null is returned.
            if (allEquipSets.Count == 0)
                return null;

            List<UpdateMessageData> additionalData = null;

            // Standart is processed before Project, so messages come in that order.
            foreach (EquipCustomizingSetEnum code in new EquipCustomizingSetEnum[] { EquipCustomizingSetEnum.Standart, EquipCustomizingSetEnum.Project })
            {
                // Each kind uses its own set id from the properties; a null id skips that kind.
                int? setId = code == EquipCustomizingSetEnum.Standart ? props.SetIdStandart : props.SetIdProject;
                if (setId != null)
                {
                    DsSet equipSet = Program.ServiceCore.GetEquipSet(setId.Value);
                    // The set must exist, be a customizing set and belong to this equipment.
                    if (equipSet != null && equipSet.IsCustomizing && Program.ServiceCore.IsSetOfEquip(equipSet, equipDef))
                    {
                        WrapEquipSet wrapEquipSet;
                        // The set must also appear in the equipment's own set list as a
                        // customizing set; that wrapper supplies the parameters.
                        if ((wrapEquipSet = allEquipSets.FirstOrDefault(c => c.Set.Id == setId.Value && c.Set.IsCustomizing)) != null)
                        {
                            List<WrapEquipSetParam> equipSetParams = SetHelper.GetEquipSetParams(wrapEquipSet);
                            // A set with no parameters produces no message.
                            if (equipSetParams.Count != 0)
                            {
                                bool completeSuccess = true;
                                foreach (var equipSetParam in equipSetParams)
                                {
                                    // completeSuccess ends false as soon as Analysis returns false
                                    // for the latest rows, and the loop then stops.
                                    if (!(completeSuccess = EquipCustomizingHelper.Analysis(props, foundCustomizingRows, equipSetParams)))
                                        break;
                                }

                                if (additionalData == null)
                                    additionalData = new List<UpdateMessageData>();

                                // The message code depends on the set kind; success clears the
                                // message (InActive) and failure raises it (Active). The time is
                                // the local current time.
                                additionalData.Add(new UpdateMessageData(SystemMessageObject.FromEquip(equipDef.Id), SystemMessageCode.FromEnum(code == EquipCustomizingSetEnum.Standart ? EquipCustomizingMessageEnum.StanderdSetUsed : EquipCustomizingMessageEnum.ProjectSetUsed), completeSuccess ? SystemMessageStatusEnum.InActive : SystemMessageStatusEnum.Active) { TimeEvent = DateTime.Now, SourceType = SystemMessageSourceTypeEnum.LogicEquip });
                            }
                        }
                    }
                }
            }

            // Null when no set qualified; otherwise one entry per analysed set.
            return additionalData;
        }

        #endregion

        #region MakePresent

        /// <summary>
        /// Формирование таблиц актуальных данных
        /// </summary>
        internal static ErrorEnum MakePresent(VspDatabase database, EquipTypeInfo equipTypeInfo, int equipId, TableInfoBag tableInfoBag, DateTime? lookTimeStart, PollDataTableStatistic tableStatisticNatural, PollDataTableStatistic tableStatisticPresent, bool force, out bool hasSaved)
        {
            // hasSaved turns true only after a page of Present rows has been committed; every
            // early return leaves it false.
            hasSaved = false;
            try
            {
                // A table type with no fields cannot be rebuilt and returns EquipTypeTableEmpty.
                if (tableInfoBag.TableInfo.Fields.Count == 0)
                    return ErrorEnum.EquipTypeTableEmpty;

                using (VspDataSession<UnitOfWork, UnitOfWork> session = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
                {
                    // Set to false so that changes to non-persistent properties do not mark
                    // objects modified; GetObjectsToSave below then reflects only changes that
                    // need writing.
                    session.SessionSpData.IsObjectModifiedOnNonPersistentPropertyChange = false;

                    // Both the Natural source class and the Present target class are required;
                    // either missing returns EquipTypeTableEmpty.
                    XPClassInfo natClassinfo = tableInfoBag.TableInfo.GetXPClassInfo(session, ArchiveTableTypeEnum.Natural);
                    XPClassInfo prsClassInfo = tableInfoBag.TableInfo.GetXPClassInfo(session, ArchiveTableTypeEnum.Present);
                    if (natClassinfo == null || prsClassInfo == null)
                        return ErrorEnum.EquipTypeTableEmpty;

                    // With a Total integrator the rebuild also loads the last row before the start
                    // point, handed to PresentHelper as context.
                    bool haveTableTotalIntegrator = tableInfoBag.TableInfo.Integrators.Any(c => c.Type == TableIntegratorTypeEnum.Total);

                    // The first argument tells UpdateSchema not to create tables when the first
                    // one is missing; a missing Natural table returns DBTableOrFieldUnavailable.
                    if (session.DataLayerSpData.ConnectionProvider.UpdateSchema(true, new[] { natClassinfo.Table }.ToArray()) == UpdateSchemaResult.FirstTableNotExists)
                        return ErrorEnum.DBTableOrFieldUnavailable;

                    // Fingerprint of the current inputs; it is compared with the stored one below
                    // and written back at the end.
                    PollDataPresentInfo oldProcessingData = new PollDataPresentInfo(Program.ServiceCore.SystemTimeOffset);
                    if (tableStatisticNatural != null)
                    {
                        // The Natural statistic is hashed through its XML text, so any change in
                        // its intervals changes the hash.
                        oldProcessingData.NaturalTableStatisticHash = System.Text.Encoding.UTF8.GetBytes(tableStatisticNatural.ToXml(true).ToString()).GetHashFromBytes();
                    }

                    // Equipment settings are recorded by id, TimeStart cut to whole seconds by the
                    // format, and RowVersion, in TimeStart order.
                    foreach (var v in session.SessionSpDef.Query<DbEquipSetting>().Where(c => c.EquipId.Id == equipId).OrderBy(c => c.TimeStart).ToList())
                    {
                        PollDataPresentEs row = new PollDataPresentEs();
                        row.Id = v.Id;
                        row.TimeStart = v.TimeStart.Limit("dd.MM.yyyy HH:mm:ss");
                        row.RowVersion = (int)v.GetMemberValue("RowVersion");

                        oldProcessingData.EquipSettings.Add(row);
                    }

                    // Equipment assignments are recorded the same way, so they are part of the
                    // stored fingerprint.
                    foreach (var v in session.SessionSpDef.Query<DbEquipAssign>().Where(c => c.EquipId.Id == equipId).OrderBy(c => c.TimeStart).ToList())
                    {
                        PollDataPresentEa row = new PollDataPresentEa();
                        row.Id = v.Id;
                        row.TimeStart = v.TimeStart.Limit("dd.MM.yyyy HH:mm:ss");
                        row.RowVersion = (int)v.GetMemberValue("RowVersion");

                        oldProcessingData.EquipAssigns.Add(row);
                    }

                    // rebuildPresent discards the incremental start derived from statistics;
                    // forceArchiveCreating disables the skip-unchanged-pages check in the loop.
                    bool rebuildPresent = false;
                    bool forceArchiveCreating = false;

                    // Fingerprint stored by the previous run for this equipment and table.
                    PollDataPresentInfo newProcessingData = PollDataPresentInfo.FromDb(session.SessionSpDef, equipId, tableInfoBag.TableInfo, Program.ServiceCore.SystemTimeOffset);
                    // No stored statistic hash means no earlier run: everything is rebuilt.
                    if (newProcessingData.NaturalTableStatisticHash == null)
                    {
                        force = true;
                        rebuildPresent = true;
                    }
                    else if (newProcessingData.NaturalTableStatisticHash != oldProcessingData.NaturalTableStatisticHash)
                    {
                        // A changed statistic forces a rebuild but keeps the incremental start,
                        // since only the Natural data changed.
                        force = true;
                    }

                    if (!force)
                    {
                        // A different number of settings rebuilds everything and disables page
                        // skipping.
                        if (newProcessingData.EquipSettings.Count != oldProcessingData.EquipSettings.Count)
                        {
                            force = true;
                            rebuildPresent = true;
                            forceArchiveCreating = true;
                        }
                        else
                        {
                            var oldData = newProcessingData.EquipSettings.OrderBy(c => c.TimeStart).ToList();
                            for (int i = 0; i < oldData.Count; i++)
                            {
                                // Settings are compared position by position on id, trimmed start
                                // time and row version; the first difference forces a full
                                // rebuild.
                                if (oldData[i].Id != oldProcessingData.EquipSettings[i].Id || oldData[i].TimeStart != oldProcessingData.EquipSettings[i].TimeStart || oldData[i].RowVersion != oldProcessingData.EquipSettings[i].RowVersion)
                                {
                                    force = true;
                                    rebuildPresent = true;
                                    forceArchiveCreating = true;
                                    break;
                                }
                            }
                        }
                    }

                    // Unchanged inputs and no forced call return Ok without writing anything,
                    // hasSaved false.
                    if (!force)
                        return ErrorEnum.Ok;

                    List<EquipSettingsInfo> equipSettingsList = EquipSettingsInfo.LoadEquipSettings((Session)session.SessionSpDef, equipId);

                    // The check runs only when the Natural table has data. The last settings are
                    // used, or an empty EquipSettingsInfo when there are none.
                    if (tableStatisticNatural != null && tableStatisticNatural.ExistIntervals.Count > 0)
                    {
                        EquipSettingsInfo item = equipSettingsList.Count > 0 ? equipSettingsList[equipSettingsList.Count - 1] : new EquipSettingsInfo();
                        if (equipTypeInfo.CheckEquipSettings(item, EquipSettingsCheckReasonEnum.TableType, false) != EquipSettingsCheckResultEnum.Ok)
                        {
                            // A failed check raises the equipment message, as ActiveDispatcher
                            // when the settings say SkipCheck and Active otherwise.
                            Program.ServiceCore.UpdateMessage(session.SessionSpDef, SystemMessageObject.FromEquip(equipId), SystemMessageCode.FromEnum(ErrorMessageEnum.NoErrors), item.SkipCheck ? SystemMessageStatusEnum.ActiveDispatcher : SystemMessageStatusEnum.Active);

                            // Настройки оборудования не прошли проверку, формирование смонтированных данных невозможно
                            oldProcessingData.ToDb(session.SessionSpDef, equipId, tableInfoBag.TableInfo);
                            // The current fingerprint is stored even though no rows were built, so
                            // a later call with the same inputs and force false returns at the
                            // early exit.
                            session.SessionSpDef.CommitChanges();

                            return ErrorEnum.EquipSettingsMissing;
                        }
                    }

                    // A passing check clears the same message.
                    Program.ServiceCore.UpdateMessage(session.SessionSpDef, SystemMessageObject.FromEquip(equipId), SystemMessageCode.FromEnum(ErrorMessageEnum.NoErrors), SystemMessageStatusEnum.InActive);

                    // Null means rebuild from the first Natural row; otherwise rows from this time
                    // stamp on are rebuilt.
                    ArchiveTimeStamp? minTimeStampForDelete = null;

                    // Если не нужно удалять анализированные данные 
                    if (!rebuildPresent)
                    {
                        // Contract time maps Present time stamps to Natural ones; it is based on
                        // the first settings entry.
                        TableContractTimeInfo contractTime = tableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettingsList.FirstOrDefault(), tableInfoBag);

                        if (tableStatisticNatural != null && tableStatisticPresent != null && tableStatisticNatural.ExistIntervals.Count > 0 && tableStatisticPresent.ExistIntervals.Count > 0)
                        {
                            ArchiveTimeStampInterval[] natToSinc = tableStatisticNatural.ExistIntervals.OrderBy(c => c.TimeStart).ToArray();
                            ArchiveTimeStampInterval[] prsToSinc = tableStatisticPresent.ExistIntervals.OrderBy(c => c.TimeStart).ToArray();

                            // Incremental start is used only when both tables begin at the same
                            // mapped point; otherwise the start stays null and all rows are
                            // rebuilt.
                            if (natToSinc[0].TimeStart == contractTime.ContractEndToArchive(prsToSinc[0].TimeStart))
                            {
                                if (tableStatisticNatural.ExistIntervals.Count == tableStatisticPresent.ExistIntervals.Count)
                                {
                                    // TimeStamp равен последнему элементу - 1
                                    minTimeStampForDelete = tableStatisticPresent.ExistIntervals.Max(c => c.TimeEnd) - 1;
                                }
                                else
                                {
                                    // Предыдущий монтаж данных был неполным по независящим от монтажной службы причинам - нужно доразмещать данные
                                    if (natToSinc[natToSinc.Length - 1].TimeEnd <= contractTime.ContractEndToArchive(prsToSinc[prsToSinc.Length - 1].TimeEnd))
                                    {
                                        // Когда основные данные имеют меньшую последовательность за смонтированными
                                        minTimeStampForDelete = natToSinc[natToSinc.Length - 1].TimeEnd;
                                    }
                                    else
                                    {
                                        // Когда основные данные имеют большую последовательность за смонтированными, в таком случае при сравнении им 
                                        // необходимо переходить к последнему числу данных обеих, ибо в противном случае это приведёт к некорректному удалению данных на полпути
                                        minTimeStampForDelete = prsToSinc[prsToSinc.Length - 1].TimeEnd - 1;
                                    }
                                }
                            }

                            // Ну а если данные смонтированных данных имеют выходящие за рамки основной таблицы данные - то надо удалить всё и заново всё смонтировать
                        }
                    }

                    // lookTimeStart is used only inside the valid ArchiveTimeStamp range, and it
                    // can only move the start earlier. Example: a computed start at 199 and a
                    // lookTimeStart that maps before it give the earlier value.
                    if (lookTimeStart.HasValue && lookTimeStart >= ArchiveTimeStamp.MinTimeValue && lookTimeStart <= ArchiveTimeStamp.MaxTimeValue)
                    {
                        if (minTimeStampForDelete != null)
                        {
                            if (lookTimeStart.Value < minTimeStampForDelete.Value.Time)
                                minTimeStampForDelete = new ArchiveTimeStamp(tableInfoBag.UsedSpan, lookTimeStart.Value);
                        }
                        else minTimeStampForDelete = new ArchiveTimeStamp(tableInfoBag.UsedSpan, lookTimeStart.Value);
                    }

                    // The equipment object passed to PresentHelper is loaded once and reused for
                    // every page.
                    DbEquip dbEqip = session.SessionSpDef.GetObjectByKey<DbEquip>(equipId);
                    // Page size for every query in the loop; a page that comes back full means
                    // more rows may follow.
                    const int rowsPerStep = 750;

                    // Last time stamp handled in the previous pass; from the second pass on, each
                    // page starts one step after it.
                    ArchiveTimeStamp? lookTimeStampStart = null;

                    bool hasSaveRequest = false;
                    // Skipping unchanged pages is allowed only when the settings did not change
                    // and both tables already exist.
                    if (!forceArchiveCreating && database.ExistTable("{VSpDb:spbase}", natClassinfo) && database.ExistTable("{VSpDb:spbase}", prsClassInfo))
                        hasSaveRequest = true;

                    bool localFound;
                    do
                    {
                        localFound = false;

                        // From the second pass on, this replaces the computed start, so pages
                        // follow each other without overlap.
                        if (lookTimeStampStart != null)
                            minTimeStampForDelete = lookTimeStampStart.Value + 1;

                        // The skip check runs only until the first commit; after something has
                        // been saved, every further page is rebuilt.
                        if (hasSaveRequest && !hasSaved)
                        {
                            CriteriaOperatorCollection properties = new CriteriaOperatorCollection { DbBaseArchive.Fields.Time, DbBaseArchive.Fields.RowVersion };
                            CriteriaOperator filter = new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal);
                            if (minTimeStampForDelete != null)
                                filter = CriteriaOperator.And(filter, new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(minTimeStampForDelete.Value.ToInt()), BinaryOperatorType.GreaterOrEqual));

                            SortingCollection sortCollection = new SortingCollection(new SortProperty(DbBaseArchive.Fields.TimeStamp, SortingDirection.Ascending));

                            // Reads only Time and RowVersion of up to one page of Natural rows
                            // from the start point, in time-stamp order.
                            List<object[]> timestamps50 = session.SessionSpData.SelectData(natClassinfo, properties, filter, null, null, false, 0, rowsPerStep, sortCollection);

                            if (timestamps50?.Count > 0)
                            {
                                if (timestamps50[0]?.Length == 2)
                                {
                                    properties = new CriteriaOperatorCollection() { DbBaseArchivePresent.Fields.SourceTime, DbBaseArchivePresent.Fields.SourceRowVersion };
                                    filter = new BinaryOperator(DbBaseArchivePresent.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal);
                                    // Present rows are matched on SourceTime from the first
                                    // Natural row's Time onward, in the same order.
                                    if (minTimeStampForDelete != null)
                                        filter = CriteriaOperator.And(filter, new BinaryOperator(DbBaseArchivePresent.Fields.SourceTime, new ConstantValue((DateTime)timestamps50[0][0]), BinaryOperatorType.GreaterOrEqual));

                                    sortCollection = new SortingCollection(new SortProperty(DbBaseArchivePresent.Fields.SourceTime, SortingDirection.Ascending));

                                    List<object[]> timestamps50_Other = session.SessionSpData.SelectData(prsClassInfo, properties, filter, null, null, false, 0, rowsPerStep, sortCollection);

                                    if (timestamps50_Other?.Count > 0)
                                    {
                                        // A page counts as unchanged only when both sides have the
                                        // same number of rows and every Time and RowVersion pair
                                        // is equal.
                                        if (timestamps50_Other[0]?.Length == 2 && timestamps50.Count == timestamps50_Other.Count)
                                        {
                                            bool sameEquipStates = true;

                                            for (int i = 0; i < timestamps50.Count; i++)
                                            {
                                                if ((DateTime)timestamps50[i][0] != (DateTime)timestamps50_Other[i][0] || (int?)timestamps50[i][1] != (int?)timestamps50_Other[i][1])
                                                {
                                                    sameEquipStates = false;
                                                    break;
                                                }
                                            }

                                            if (sameEquipStates)
                                            {
                                                // In a do-while, continue jumps to the loop
                                                // condition; a short unchanged page leaves
                                                // localFound false and ends the loop with nothing
                                                // rebuilt.
                                                if (timestamps50.Count != rowsPerStep)
                                                    continue;

                                                // A full unchanged page moves the start past its
                                                // last row and tries the next page.
                                                lookTimeStampStart = new ArchiveTimeStamp(tableInfoBag.UsedSpan, (DateTime)timestamps50[timestamps50.Count - 1][0]);
                                                localFound = true;

                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // rowsCapacity is the size of a full page; it grows by one when a
                        // preceding row is prepended, so the full-page test at the end still
                        // works.
                        int rowsCapacity = rowsPerStep;
                        List<DbBaseArchive> rows_DbBaseArchive = new List<DbBaseArchive>();

                        if (minTimeStampForDelete != null && haveTableTotalIntegrator)
                        {
                            // The preceding row is the latest Natural row before the start whose
                            // Property lacks the Main bit; top count 1 with descending order
                            // returns just that row.
                            CriteriaOperator firstRowFilter = CriteriaOperator.And(
                                new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal),
                                new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(minTimeStampForDelete.Value.ToInt()), BinaryOperatorType.Less),
                                new BinaryOperator(new BinaryOperator(DbBaseArchive.Fields.Property, new ConstantValue((int)DbBaseArchivePropertyEnum.Main), BinaryOperatorType.BitwiseAnd), new ConstantValue(0), BinaryOperatorType.Equal));

                            SortingCollection firstRowSorting = new SortingCollection(new SortProperty(DbBaseArchive.Fields.TimeStamp, SortingDirection.Descending));

                            DbBaseArchive dbb = session.SessionSpData.GetObjects(natClassinfo, firstRowFilter, firstRowSorting, 1, false, true).Cast<DbBaseArchive>().FirstOrDefault();
                            if (dbb != null)
                            {
                                rows_DbBaseArchive.Add(dbb);
                                rowsCapacity++;
                            }
                        }

                        SortingCollection sortCollection_DbBaseArchive = new SortingCollection(new SortProperty(DbBaseArchive.Fields.TimeStamp, SortingDirection.Ascending));

                        CriteriaOperator filter_DbBaseArchive = new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal);
                        if (minTimeStampForDelete != null)
                            filter_DbBaseArchive = CriteriaOperator.And(filter_DbBaseArchive, new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(minTimeStampForDelete.Value.ToInt()), BinaryOperatorType.GreaterOrEqual));

                        // Up to one page of Natural rows from the start point, appended after the
                        // optional preceding row.
                        rows_DbBaseArchive.AddRange(session.SessionSpData.GetObjects(natClassinfo, filter_DbBaseArchive, sortCollection_DbBaseArchive, rowsPerStep, false, true).Cast<DbBaseArchive>());

                        if (rows_DbBaseArchive.Count > 0)
                        {
                            // If the page does not get past the last handled time stamp, there is
                            // no progress; continue then ends the loop because localFound is
                            // false.
                            if (lookTimeStampStart != null && rows_DbBaseArchive[rows_DbBaseArchive.Count - 1].Key.TimeStamp <= lookTimeStampStart.Value.ToInt())
                                continue;

                            CriteriaOperator filter_DbBaseArchivePresent = new BinaryOperator(DbBaseArchivePresent.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal);
                            // Present rows are loaded from one step before the start (or from the
                            // start itself at the minimum time value), so the row preceding the
                            // rebuilt range is included.
                            if (minTimeStampForDelete != null)
                                filter_DbBaseArchivePresent = CriteriaOperator.And(filter_DbBaseArchivePresent, new BinaryOperator(DbBaseArchivePresent.Fields.TimeStamp, new ConstantValue((minTimeStampForDelete.Value.Time > ArchiveTimeStamp.MinTimeValue ? minTimeStampForDelete.Value - 1 : minTimeStampForDelete.Value).ToInt()), BinaryOperatorType.GreaterOrEqual));

                            List<DbBaseArchivePresent> rows_DbBaseArchivePresent;
                            // A newly created Present table is taken as empty, so every built row
                            // is inserted.
                            if (!database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", prsClassInfo, SystemMessageObjectTypeEnum.CurValParams, PollDataCommonHelper.GetPollDataType(tableInfoBag.TableInfo.GetArchiveType())))
                            {
                                rows_DbBaseArchivePresent = session.SessionSpData.GetObjects(prsClassInfo, filter_DbBaseArchivePresent, sortCollection_DbBaseArchive, 0, false, true).Cast<DbBaseArchivePresent>().ToList();
                            }
                            else
                            {
                                rows_DbBaseArchivePresent = new List<DbBaseArchivePresent>();
                            }

                            // PresentHelper builds or updates Present rows from the page; the last
                            // two arguments tell it whether a preceding row was requested and
                            // where rebuilding starts.
                            if (PresentHelper.MakePresent(session, dbEqip, tableInfoBag, rows_DbBaseArchive, rows_DbBaseArchivePresent, equipSettingsList, haveTableTotalIntegrator && minTimeStampForDelete != null, minTimeStampForDelete).Count > 0)
                            {
                                if (session.SessionSpData.GetObjectsToSave().Count > 0)
                                {
                                    // Each page is committed on its own; an exception in a later
                                    // page leaves earlier pages saved.
                                    session.SessionSpData.CommitChanges();
                                    hasSaved = true;
                                }

                                // A full page means more Natural rows may follow, so the loop
                                // repeats after the last time stamp of this page.
                                if (rows_DbBaseArchive.Count == rowsCapacity)
                                {
                                    lookTimeStampStart = new ArchiveTimeStamp(tableInfoBag.UsedSpan, rows_DbBaseArchive[rows_DbBaseArchive.Count - 1].Key.TimeStamp);
                                    localFound = true;
                                }
                            }
                        }

                    } while (localFound);

                    // The fingerprint is stored after all pages, so the next call can skip work
                    // when nothing changed.
                    oldProcessingData.ToDb(session.SessionSpDef, equipId, tableInfoBag.TableInfo);

                    if (session.SessionSpDef.GetObjectsToSave().Count > 0)
                    {
                        session.SessionSpDef.CommitChanges();
                    }
                }

                return ErrorEnum.Ok;
            }
            catch
            {
                // Any exception returns DBTableOrFieldUnavailable; pages committed before it stay
                // saved, and hasSaved reflects them.
                return ErrorEnum.DBTableOrFieldUnavailable;
            }
        }

        #endregion

        #region MakeMeasureSchemeData

        /// <summary>
        /// Rebuilds a measure scheme's archive rows of one archive type from its node equipment's
        /// Present table, page by page, using a stored fingerprint to skip or narrow the work.
        /// </summary>
        internal static ErrorEnum MakeMeasureSchemeData(VspDatabase database, DbMeasureScheme dbMeasureScheme, SchemeInfo schemeInfo, ArchiveTypeEnum archiveType, PollDataTableStatistic statisticSource, MeasureSchemeTableStatistic statisticScheme, DateTime? lookTimeStart, bool force, out bool hasSaved)
        {
            hasSaved = false;

            try
            {
                // A scheme with no fields or without node equipment cannot be built; both cases
                // return EquipTypeTableEmpty.
                if (schemeInfo.GetFields(null, null).Count == 0)
                    return ErrorEnum.EquipTypeTableEmpty;
                if (dbMeasureScheme.NodeEquipId == null)
                    return ErrorEnum.EquipTypeTableEmpty;

                int equipId = dbMeasureScheme.NodeEquipId.EquipId.Id;
                EquipTypeInfo equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbMeasureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                if (equipTypeInfo == null)
                    return ErrorEnum.EquipTypeTableEmpty;

                // The equipment type must have an archive table of the requested type; that
                // table's Present class is the data source.
                TableInfo useTableInfo = equipTypeInfo.FindArchiveTable(archiveType);
                if (useTableInfo == null)
                    return ErrorEnum.EquipTypeTableEmpty;

                if (dbMeasureScheme.NodeEquipId.EquipId.EquipTypeId == null)
                    return ErrorEnum.EquipTypeTableEmpty;

                // session reads the source Present rows; workSession, whose data unit of work is a
                // VspUnitOfWork, reads definitions and writes the scheme rows.
                using (VspDataSession<UnitOfWork, UnitOfWork> session = database.CreateSessionBag<UnitOfWork, UnitOfWork>())
                using (VspDataSession<UnitOfWork, VspUnitOfWork> workSession = database.CreateSessionBag<UnitOfWork, VspUnitOfWork>())
                {
                    workSession.SessionSpData.IsObjectModifiedOnNonPersistentPropertyChange = false;

                    // The scheme is loaded again by key inside workSession, with the extra flag
                    // set, and it is this object that queries and new rows refer to.
                    DbMeasureScheme workMeasureScheme = workSession.SessionSpDef.GetObjectByKey<DbMeasureScheme>(dbMeasureScheme.Id, true);

                    TableInfoBag useTableInfoBag;
                    // A table without a fixed span gets one from the latest equipment settings of
                    // the scheme's node equipment.
                    if (useTableInfo.Span == ArchiveTimeSpan.Empty)
                    {
                        useTableInfoBag = new TableInfoBag(useTableInfo, useTableInfo.EquipTypeInfo.GetTableSpan(EquipSettingsInfo.LoadEquipSettingsLast(workMeasureScheme.NodeEquipId.EquipId), useTableInfo));
                    }
                    else useTableInfoBag = new TableInfoBag(useTableInfo);

                    XPClassInfo sourceClassInfo = useTableInfoBag.TableInfo.GetXPClassInfo(session, ArchiveTableTypeEnum.Present);
                    XPClassInfo targetClassInfo = schemeInfo.GetXPClassInfo(workSession, archiveType);
                    if (sourceClassInfo == null || targetClassInfo == null)
                        return ErrorEnum.EquipTypeTableEmpty;

                    // With a Total integrator, the last source row before the start is loaded as
                    // context and marked to be skipped.
                    bool haveTableTotalIntegrator = useTableInfoBag.TableInfo.Integrators.Any(c => c.Type == TableIntegratorTypeEnum.Total);

                    // A missing source Present table returns DBTableOrFieldUnavailable instead of
                    // being created.
                    if (session.DataLayerSpData.ConnectionProvider.UpdateSchema(true, new[] { sourceClassInfo.Table }.ToArray()) == UpdateSchemaResult.FirstTableNotExists)
                        return ErrorEnum.DBTableOrFieldUnavailable;

                    // Scheme parameters, the fields to build, the event groups in use and the
                    // source fields to load are derived once and reused on every page.
                    List<MeasureSchemeParamInfo> workParams = SchemeHelper.LoadMeasureSchemeParams(dbMeasureScheme, schemeInfo);
                    List<MsPresentField> measureSchemeFields = PresentHelper.GetMsPresentFields(schemeInfo, targetClassInfo, workParams, sourceClassInfo, useTableInfoBag.TableInfo);
                    HashSet<EquipEventGroup> usedEquipEventGroups = SchemeHelper.GetUsedEquipEventGroups(equipTypeInfo, useTableInfoBag.TableInfo, dbMeasureScheme.EquipSystemNumber, workParams, SchemeSystemTypeEnum.Measure);
                    HashSet<string> requiredFields = PresentHelper.GetRequiredFields(useTableInfoBag.TableInfo, measureSchemeFields, usedEquipEventGroups);

                    Dictionary<EquipEvent, SchemeEventDef> schemeEventDef = SchemeEventDef.LoadFromDb(dbMeasureScheme, usedEquipEventGroups, workParams);

                    AnalysisCommonProperties analysisProperties = Program.ServiceCore.SystemAnalysisCommonProperties;

                    TemperatureGraph temperatureGraph = null;
                    TemperatureOutside temperatureOutside = null;
                    TemperatureGraphAnalysisProperties temperatureGraphAnalysisProperties = null;

                    // Analysis settings are reduced to those for this archive type's poll data
                    // type.
                    List<AnalysisSettingTuple> settingTuples = AnalysisSettingsTuple.FromDb(dbMeasureScheme, schemeInfo).GetSettings(PollDataCommonHelper.GetPollDataType(archiveType));

                    MsPresentHandlerProperies handlerProperies = MsPresentHandlerProperies.LoadFromDb(dbMeasureScheme).Filter(schemeInfo);

                    SeasonAutoSet seasonAutoSet = null;
                    SortedList<DateTime, DbMeasureSchemeSeason> dbSeasons = null;
                    SortedList<DateTime, SeasonInfo> localSeasons = null;

                    // Temperature graph analysis applies only to Natural archives of systems that
                    // allow it, and only when the scheme has a graph and analysis is not switched
                    // off.
                    if (archiveType == ArchiveTypeEnum.Natural && SchemeHelper.AllowTemperatureGraph((SchemeSystemTypeEnum)dbMeasureScheme.SchemeId.SystemType))
                    {
                        if (dbMeasureScheme.TemperatureGraphAnalysisType != (int)TemperatureGraphAnalysisTypeEnum.DoNot && dbMeasureScheme.TemperatureGraphId != null)
                        {
                            temperatureGraph = TemperatureGraph.FromDb(dbMeasureScheme.TemperatureGraphId);
                            temperatureGraphAnalysisProperties = TemperatureGraphAnalysisProperties.FromDb(workSession.SessionSpDef, null);

                            // Outside temperature is loaded only for the analysis type that uses
                            // outside temperature and consumption.
                            if (dbMeasureScheme.TemperatureOutsideId != null && dbMeasureScheme.TemperatureGraphAnalysisType == (int)TemperatureGraphAnalysisTypeEnum.UseTemperatureOutsideAndConsumption)
                            {
                                temperatureOutside = TemperatureOutside.FromDb(dbMeasureScheme.TemperatureOutsideId);
                            }
                        }
                    }

                    // Fingerprint of the current inputs; it is compared with the stored one below
                    // and written back at the end.
                    MeasureSchemeProcessingData processingDataNew = new MeasureSchemeProcessingData(Program.ServiceCore.SystemTimeOffset);
                    processingDataNew.IsActiveSubscription = Program.ServiceCore.HasActiveSubscription;
                    processingDataNew.MsPresentTracking = MsPresentTracking.FromDB(dbMeasureScheme);

                    if (statisticSource != null)
                    {
                        // The source statistic is hashed through its XML text, so any change in
                        // source intervals changes the hash.
                        processingDataNew.SourceTableStatisticHash = System.Text.Encoding.UTF8.GetBytes(statisticSource.ToXml(true).ToString()).GetHashFromBytes();
                    }

                    // Settings and assignments of the node equipment go into the fingerprint with
                    // id, TimeStart cut to whole seconds and RowVersion.
                    foreach (var v in workSession.SessionSpDef.Query<DbEquipSetting>().Where(c => c.EquipId.Id == equipId).OrderBy(c => c.TimeStart).ToList())
                    {
                        PollDataPresentEs row = new PollDataPresentEs();
                        row.Id = v.Id;
                        row.TimeStart = v.TimeStart.Limit("dd.MM.yyyy HH:mm:ss");
                        row.RowVersion = (int)v.GetMemberValue("RowVersion");

                        processingDataNew.EquipSettings.Add(row);
                    }

                    foreach (var v in workSession.SessionSpDef.Query<DbEquipAssign>().Where(c => c.EquipId.Id == equipId).OrderBy(c => c.TimeStart).ToList())
                    {
                        PollDataPresentEa row = new PollDataPresentEa();
                        row.Id = v.Id;
                        row.TimeStart = v.TimeStart.Limit("dd.MM.yyyy HH:mm:ss");
                        row.RowVersion = (int)v.GetMemberValue("RowVersion");

                        processingDataNew.EquipAssigns.Add(row);
                    }

                    // Scheme parameters are recorded in id order with their row versions.
                    foreach (var v in workSession.SessionSpDef.Query<DbMeasureSchemeParam>().Where(it => it.MeasureSchemeId == workMeasureScheme).OrderBy(c => c.Id).ToArray())
                    {
                        PollDataPresentMsP row = new PollDataPresentMsP();
                        row.Id = v.Id;
                        row.RowVersion = (int)v.GetMemberValue("RowVersion");

                        processingDataNew.MeasureSchemeParams.Add(row);
                    }

                    if (SchemeHelper.IsHaveSeasons(schemeInfo.SystemType))
                    {
                        // The scheme's own season auto-set comes first; when it is null, the
                        // system-wide one is used.
                        seasonAutoSet = MeasureSchemePropertiesSeasonAutoSet.FromDb(workSession.SessionSpDef, workMeasureScheme).Value; // 1 источник
                        if (seasonAutoSet == null) // 2 источник
                        {
                            seasonAutoSet = SystemPropertiesSeasonAutoSet.FromDb(workSession.SessionSpDef).Value;
                        }

                        // Seasons sorted by start time; localSeasons is a working copy that the
                        // build may change and that is synced back after the loop.
                        dbSeasons = workSession.SessionSpDef.Query<DbMeasureSchemeSeason>().Where(c => c.MeasureSchemeId == workMeasureScheme).ToSortedList(it => it.TimeStart);
                        localSeasons = dbSeasons.ToSortedList(it => it.Key, it => SeasonInfo.FromDb(it.Value));

                        foreach (var v in dbSeasons.Values)
                        {
                            PollDataPresentMsS row = new PollDataPresentMsS();
                            row.Id = v.Id;
                            row.TimeStart = v.TimeStart.Limit("dd.MM.yyyy HH:mm:ss");
                            row.RowVersion = (int)v.GetMemberValue("RowVersion");

                            processingDataNew.MeasureSchemeSeasons.Add(row);
                        }

                        // The auto-set hash is stored only when either condition is enabled, so
                        // disabled settings give an unset hash.
                        if (seasonAutoSet.WinterCondition.Enable || seasonAutoSet.SummerCondition.Enable)
                        {
                            processingDataNew.SeasonAutoSetHash = System.Text.Encoding.UTF8.GetBytes(seasonAutoSet.ToJson()).GetHashFromBytes();
                        }
                    }

                    // Hashes the event definitions; any change in event filtering forces a full
                    // rebuild.
                    processingDataNew.EquipEventFilterHash = System.Text.Encoding.UTF8.GetBytes(SchemeEventDef.ToXml(schemeEventDef.Values, false).ToString()).GetHashFromBytes();

                    // When copying equipment events to scheme events is disabled, an empty list is
                    // hashed, so turning the option on or off changes the hash.
                    IEnumerable<SchemeEventDef> temp1_schemeEventDef = analysisProperties.EnableEquipToSchemeEvents ? schemeEventDef.Values.Where(it => it.Events.Count > 0) : new List<SchemeEventDef>();

                    processingDataNew.EquipToSchemeEventHash = System.Text.Encoding.UTF8.GetBytes(SchemeEventDef.ToXml(temp1_schemeEventDef, true).ToString()).GetHashFromBytes();

                    if (analysisProperties.EnableSchemeAnalysis) // Расчётные параметры
                    {
                        // Only enabled analysis settings are recorded, as object versions.
                        dbMeasureScheme.Session.Query<DbMeasureSchemeAnalysisSetting>().Where(c => c.MeasureSchemeId == dbMeasureScheme).ToArray().Where(it => it.Enable).ForEach(it =>
                        {
                            processingDataNew.MeasureSchemeAnalysisSettings.Add(ObjectVersion.FromOther(it));
                        });
                    }

                    if (temperatureGraph != null)
                    {
                        processingDataNew.TemperatureGraphAnalysisType = dbMeasureScheme.TemperatureGraphAnalysisType;
                        processingDataNew.TemperatureGraphHash = System.Text.Encoding.UTF8.GetBytes(temperatureGraph.ToXml().ToString()).GetHashFromBytes();
                    }

                    if (temperatureGraphAnalysisProperties != null)
                    {
                        processingDataNew.TemperatureGraphAnalysisProperties = temperatureGraphAnalysisProperties.ToString();
                    }

                    if (temperatureOutside != null)
                    {
                        processingDataNew.TemperatureOutsideLastTime = temperatureOutside.LastTime;
                        processingDataNew.TemperatureOutsideHash = System.Text.Encoding.UTF8.GetBytes(temperatureOutside.ToXml(null).ToString()).GetHashFromBytes();
                    }

                    // Adds a scope hash of the Present data of every other table of this type that
                    // has a Total integrator; changes there narrow or force the rebuild below.
                    foreach (var item in useTableInfoBag.TableInfo.EquipTypeInfo.FindAnotherTablesWithTotalIntegrator(useTableInfoBag.TableInfo))
                    {
                        processingDataNew.TableScopeHashes.Add(PollDataTableScopeHash.CollectFromDbTable(workSession, item, ArchiveTableTypeEnum.Present, equipId, archiveType));
                    }

                    processingDataNew.MsPresentHandlerProperies = handlerProperies;

                    // Null means rebuild from the first source row.
                    ArchiveTimeStamp? minTimeStampForDelete = null;

                    if (statisticSource != null && statisticScheme != null && statisticSource.ExistIntervals.Count > 0 && statisticScheme.ExistIntervals.Count > 0)
                    {
                        ArchiveTimeStampInterval[] natToSinc = statisticSource.ExistIntervals.OrderBy(c => c.TimeStart).ToArray();
                        ArchiveTimeStampInterval[] schToSinc = statisticScheme.ExistIntervals.OrderBy(c => c.TimeStart).ToArray();

                        // Incremental start is used only when source and scheme intervals begin at
                        // the same time stamp.
                        if (natToSinc[0].TimeStart == schToSinc[0].TimeStart)
                        {
                            if (statisticSource.ExistIntervals.Count == statisticScheme.ExistIntervals.Count)
                            {
                                // TimeStamp равен последнему элементу + 1
                                minTimeStampForDelete = statisticScheme.ExistIntervals.Max(c => c.TimeEnd) + 1;
                            }
                            else
                            {
                                // Предыдущий монтаж данных был неполным по независящим от монтажной службы причинам - нужно доразмещать данные
                                if (natToSinc[natToSinc.Length - 1].TimeEnd <= schToSinc[schToSinc.Length - 1].TimeEnd)
                                {
                                    // Когда основные данные имеют меньшую последовательность за смонтированными
                                    minTimeStampForDelete = natToSinc[natToSinc.Length - 1].TimeEnd;
                                }
                                else
                                {
                                    // Когда основные данные имеют большую последовательность за смонтированными, в таком случае при сравнении им 
                                    // необходимо переходить к последнему числу данных обеих, ибо в противном случае это приведёт к некорректному удалению данных на полпути
                                    minTimeStampForDelete = schToSinc[schToSinc.Length - 1].TimeEnd;
                                }
                            }
                        }
                    }

                    // A given lookTimeStart can only move the start earlier, never later.
                    if (lookTimeStart.HasValue)
                    {
                        if (minTimeStampForDelete != null)
                        {
                            if (lookTimeStart.Value < minTimeStampForDelete.Value.Time)
                                minTimeStampForDelete = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, lookTimeStart.Value);
                        }
                        else minTimeStampForDelete = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, lookTimeStart.Value);
                    }

                    bool forceArchiveCreating = false;
                    // Fingerprint stored by the previous run for this scheme and archive type.
                    MeasureSchemeProcessingData processingDataOld = MeasureSchemeProcessingData.FromDb(workSession.SessionSpDef, dbMeasureScheme.Id, archiveType, Program.ServiceCore.SystemTimeOffset);

                    int? firstNotActiveSubscription = null;
                    // While the subscription stays inactive, the first time stamp built without it
                    // is carried forward; the loop may lower it later.
                    if (!processingDataOld.IsActiveSubscription && !processingDataNew.IsActiveSubscription)
                        firstNotActiveSubscription = processingDataOld.FirstNotActiveSubscription;

                    // Сравнение сохранённых данных обработки с текущими
                    if (processingDataOld.MsPresentTracking == null || processingDataNew.MsPresentTracking == null)
                    {
                        force = true;
                        minTimeStampForDelete = null;
                        forceArchiveCreating = true;
                    }
                    else if (processingDataOld.MsPresentTracking.NodeId != processingDataNew.MsPresentTracking.NodeId
                        || processingDataOld.MsPresentTracking.SchemeId != processingDataNew.MsPresentTracking.SchemeId
                        || processingDataOld.MsPresentTracking.NodeEquipId != processingDataNew.MsPresentTracking.NodeEquipId
                        || processingDataOld.MsPresentTracking.IsExclude != processingDataNew.MsPresentTracking.IsExclude
                        || processingDataOld.MsPresentTracking.IsWorkInSummer != processingDataNew.MsPresentTracking.IsWorkInSummer
                        || processingDataOld.MsPresentTracking.IsWorkInWinter != processingDataNew.MsPresentTracking.IsWorkInWinter
                        || processingDataOld.MsPresentTracking.EquipSystemNumber != processingDataNew.MsPresentTracking.EquipSystemNumber
                        || processingDataOld.MsPresentTracking.Events != processingDataNew.MsPresentTracking.Events)
                    {
                        force = true;
                        minTimeStampForDelete = null;
                        forceArchiveCreating = true;
                    }
                    else if (processingDataOld.MsPresentTracking.TimeStart != processingDataNew.MsPresentTracking.TimeStart || processingDataOld.MsPresentTracking.TimeEnd != processingDataNew.MsPresentTracking.TimeEnd)
                    {
                        force = true;
                        minTimeStampForDelete = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, VspCommonHelper.Min(processingDataOld.MsPresentTracking.TimeStart, processingDataNew.MsPresentTracking.TimeStart));
                        forceArchiveCreating = true;
                    }
                    else if (processingDataOld.EquipSettings.Count != processingDataNew.EquipSettings.Count)
                    {
                        force = true;
                        minTimeStampForDelete = null;
                        forceArchiveCreating = true;
                    }
                    else
                    {
                        var oldEquipSettings = processingDataOld.EquipSettings.OrderBy(c => c.TimeStart).ToList();
                        for (int i = 0; i < oldEquipSettings.Count; i++)
                        {
                            // Settings are compared position by position on id, trimmed start time
                            // and row version.
                            if (oldEquipSettings[i].Id != processingDataNew.EquipSettings[i].Id || oldEquipSettings[i].TimeStart != processingDataNew.EquipSettings[i].TimeStart || oldEquipSettings[i].RowVersion != processingDataNew.EquipSettings[i].RowVersion)
                            {
                                force = true;
                                minTimeStampForDelete = null;
                                forceArchiveCreating = true;
                                break;
                            }
                        }

                        // Assignments, scheme parameters and seasons follow the same pattern: a
                        // count change or any differing item forces a full rebuild.
                        if (processingDataOld.EquipAssigns.Count != processingDataNew.EquipAssigns.Count)
                        {
                            force = true;
                            minTimeStampForDelete = null;
                            forceArchiveCreating = true;
                        }
                        else
                        {
                            var oldEquipAssigns = processingDataOld.EquipAssigns.OrderBy(c => c.TimeStart).ToList();
                            for (int i = 0; i < oldEquipAssigns.Count; i++)
                            {
                                if (oldEquipAssigns[i].Id != processingDataNew.EquipAssigns[i].Id || oldEquipAssigns[i].TimeStart != processingDataNew.EquipAssigns[i].TimeStart || oldEquipAssigns[i].RowVersion != processingDataNew.EquipAssigns[i].RowVersion)
                                {
                                    force = true;
                                    minTimeStampForDelete = null;
                                    forceArchiveCreating = true;
                                    break;
                                }
                            }

                            if (processingDataOld.MeasureSchemeParams.Count != processingDataNew.MeasureSchemeParams.Count)
                            {
                                force = true;
                                minTimeStampForDelete = null;
                                forceArchiveCreating = true;
                            }
                            else
                            {
                                var oldMeasureSchemeParams = processingDataOld.MeasureSchemeParams.OrderBy(c => c.Id).ToList();
                                for (int i = 0; i < oldMeasureSchemeParams.Count; i++)
                                {
                                    if (oldMeasureSchemeParams[i].Id != processingDataNew.MeasureSchemeParams[i].Id || oldMeasureSchemeParams[i].RowVersion != processingDataNew.MeasureSchemeParams[i].RowVersion)
                                    {
                                        force = true;
                                        minTimeStampForDelete = null;
                                        forceArchiveCreating = true;
                                        break;
                                    }
                                }

                                if (processingDataOld.MeasureSchemeSeasons.Count != processingDataNew.MeasureSchemeSeasons.Count)
                                {
                                    force = true;
                                    minTimeStampForDelete = null;
                                    forceArchiveCreating = true;
                                }
                                else
                                {
                                    var oldMeasureSchemeSeasons = processingDataOld.MeasureSchemeSeasons.OrderBy(c => c.TimeStart).ToList();
                                    for (int i = 0; i < oldMeasureSchemeSeasons.Count; i++)
                                    {
                                        if (oldMeasureSchemeSeasons[i].Id != processingDataNew.MeasureSchemeSeasons[i].Id || oldMeasureSchemeSeasons[i].TimeStart != processingDataNew.MeasureSchemeSeasons[i].TimeStart || oldMeasureSchemeSeasons[i].RowVersion != processingDataNew.MeasureSchemeSeasons[i].RowVersion)
                                        {
                                            force = true;
                                            minTimeStampForDelete = null;
                                            forceArchiveCreating = true;
                                            break;
                                        }
                                    }

                                    // Season auto-set, event filter, equipment-to-scheme events,
                                    // analysis settings and temperature graph are each checked in
                                    // turn; the first difference forces a full rebuild.
                                    if (processingDataOld.SeasonAutoSetHash != processingDataNew.SeasonAutoSetHash)
                                    {
                                        force = true;
                                        minTimeStampForDelete = null;
                                        forceArchiveCreating = true;
                                    }
                                    else if (processingDataOld.EquipEventFilterHash != processingDataNew.EquipEventFilterHash)
                                    {
                                        force = true;
                                        minTimeStampForDelete = null;
                                        forceArchiveCreating = true;
                                    }
                                    else if (processingDataOld.EquipToSchemeEventHash != processingDataNew.EquipToSchemeEventHash)
                                    {
                                        force = true;
                                        minTimeStampForDelete = null;
                                        forceArchiveCreating = true;
                                    }
                                    else if (!ObjectVersion.SetEquals(processingDataOld.MeasureSchemeAnalysisSettings, processingDataNew.MeasureSchemeAnalysisSettings))
                                    {
                                        force = true;
                                        minTimeStampForDelete = null;
                                        forceArchiveCreating = true;
                                    }
                                    else if (processingDataOld.TemperatureGraphAnalysisType != processingDataNew.TemperatureGraphAnalysisType || processingDataOld.TemperatureGraphHash != processingDataNew.TemperatureGraphHash || processingDataOld.TemperatureGraphAnalysisProperties != processingDataNew.TemperatureGraphAnalysisProperties)
                                    {
                                        force = true;
                                        minTimeStampForDelete = null;
                                        forceArchiveCreating = true;
                                    }
                                    else
                                    {
                                        bool fullReset = false;

                                        // A change in outside temperature is narrowed where
                                        // possible; fullReset records that it already forced a
                                        // full rebuild.
                                        if (processingDataOld.TemperatureOutsideLastTime != processingDataNew.TemperatureOutsideLastTime || processingDataOld.TemperatureOutsideHash != processingDataNew.TemperatureOutsideHash)
                                        {
                                            if (temperatureOutside != null && processingDataOld.TemperatureOutsideLastTime.HasValue)
                                            {
                                                // The current outside-temperature data is hashed up
                                                // to the old last time; a match means only newer
                                                // data was added.
                                                string oldTemperatureOutsideHash = System.Text.Encoding.UTF8.GetBytes(temperatureOutside.ToXml(processingDataOld.TemperatureOutsideLastTime).ToString()).GetHashFromBytes();
                                                if (processingDataOld.TemperatureOutsideHash != oldTemperatureOutsideHash)
                                                {
                                                    force = true;
                                                    minTimeStampForDelete = null;
                                                    forceArchiveCreating = true;
                                                    fullReset = true;
                                                }
                                                else
                                                {
                                                    // Пересчёт только с начала изменённого участка наружной температуры
                                                    DateTime temperatureOutsideStart = processingDataOld.TemperatureOutsideLastTime.Value.Add(-TemperatureOutside.MaxSpan);
                                                    if (minTimeStampForDelete != null)
                                                    {
                                                        if (temperatureOutsideStart < minTimeStampForDelete.Value.Time)
                                                            minTimeStampForDelete = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, temperatureOutsideStart);
                                                    }
                                                    else minTimeStampForDelete = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, temperatureOutsideStart);

                                                    force = true;
                                                    forceArchiveCreating = true;
                                                }
                                            }
                                            else
                                            {
                                                // A hash change with no outside temperature loaded,
                                                // or with no stored last time, rebuilds everything.
                                                force = true;
                                                minTimeStampForDelete = null;
                                                forceArchiveCreating = true;
                                                fullReset = true;
                                            }
                                        }

                                        if (!fullReset)
                                        {
                                            // When the subscription turned active, rows built
                                            // while it was inactive are rebuilt from the first
                                            // such time stamp, or from an earlier start if one is
                                            // already set.
                                            if (!processingDataOld.IsActiveSubscription && processingDataOld.FirstNotActiveSubscription.HasValue && processingDataNew.IsActiveSubscription)
                                            {
                                                force = true;
                                                forceArchiveCreating = true;

                                                if (minTimeStampForDelete == null || processingDataOld.FirstNotActiveSubscription < minTimeStampForDelete.Value.ToInt())
                                                    minTimeStampForDelete = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, processingDataOld.FirstNotActiveSubscription.Value);
                                            }

                                            // A changed scope of a Total-integrator table moves
                                            // the start back to the reported change time when that
                                            // is earlier.
                                            if (!PollDataTableScopeHash.Equals(processingDataNew.TableScopeHashes, processingDataOld.TableScopeHashes, out DateTime? tableScopeChangedTime))
                                            {
                                                if (minTimeStampForDelete != null)
                                                {
                                                    if (tableScopeChangedTime < minTimeStampForDelete.Value.Time)
                                                        minTimeStampForDelete = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, tableScopeChangedTime.Value);
                                                }
                                                else minTimeStampForDelete = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, tableScopeChangedTime.Value);

                                                force = true;
                                                forceArchiveCreating = true;
                                            }

                                            // Changed handler properties rebuild everything.
                                            if (!processingDataOld.MsPresentHandlerProperies.Equals(processingDataNew.MsPresentHandlerProperies))
                                            {
                                                force = true;
                                                minTimeStampForDelete = null;
                                                forceArchiveCreating = true;
                                            }
                                            else if (processingDataOld.SourceTableStatisticHash != processingDataNew.SourceTableStatisticHash)
                                            {
                                                force = true;
                                            }
                                            else if (!force)
                                            {
                                                // Nothing changed and the call was not forced: Ok is
                                                // returned without writing anything.
                                                return ErrorEnum.Ok;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }

                    List<EquipSettingsInfo> equipSettings = EquipSettingsInfo.LoadEquipSettings((Session)workSession.SessionSpDef, equipId);

                    // The settings check runs only when the source has data, using the last
                    // settings or an empty EquipSettingsInfo.
                    if (statisticSource != null && statisticSource.ExistIntervals.Count > 0)
                    {
                        EquipSettingsInfo lastEquipSettings = equipSettings.Count > 0 ? equipSettings[equipSettings.Count - 1] : new EquipSettingsInfo();
                        if (equipTypeInfo.CheckEquipSettings(lastEquipSettings, EquipSettingsCheckReasonEnum.TableType, false) != EquipSettingsCheckResultEnum.Ok)
                        {
                            Program.ServiceCore.UpdateMessage(workSession.SessionSpDef, SystemMessageObject.FromEquip(equipId), SystemMessageCode.FromEnum(ErrorMessageEnum.NoErrors), lastEquipSettings.SkipCheck ? SystemMessageStatusEnum.ActiveDispatcher : SystemMessageStatusEnum.Active);

                            // The new fingerprint is stored even when building is refused, so
                            // unchanged inputs do not repeat the attempt on a call with force
                            // false.
                            processingDataNew.ToDb(workSession.SessionSpDef, dbMeasureScheme.Id, archiveType);
                            workSession.SessionSpDef.CommitChanges();

                            return ErrorEnum.EquipSettingsMissing;
                        }
                    }

                    // A passing check clears the equipment message.
                    Program.ServiceCore.UpdateMessage(workSession.SessionSpDef, SystemMessageObject.FromEquip(equipId), SystemMessageCode.FromEnum(ErrorMessageEnum.NoErrors), SystemMessageStatusEnum.InActive);

                    DbEquip dbEqip = workSession.SessionSpDef.GetObjectByKey<DbEquip>(equipId);
                    // Page size for every query in the loop; a full page means more rows may
                    // follow.
                    const int rowsPerStep = 750;

                    ArchiveTimeStamp? lookTimeStampStart = null;

                    bool hasSaveRequest = false;
                    // Skipping unchanged pages is allowed only when nothing forced a rebuild of
                    // the archive and both tables exist.
                    if (!forceArchiveCreating && database.ExistTable("{VSpDb:spbase}", sourceClassInfo) && database.ExistTable("{VSpDb:spbase}", targetClassInfo))
                        hasSaveRequest = true;

                    bool localFound;
                    do
                    {
                        localFound = false;

                        // From the second pass on, each page starts one step after the last
                        // handled time stamp.
                        if (lookTimeStampStart != null)
                            minTimeStampForDelete = lookTimeStampStart.Value + 1;

                        // The skip check runs only until the first commit; after something has
                        // been saved, every later page is rebuilt.
                        if (hasSaveRequest && !hasSaved)
                        {
                            CriteriaOperatorCollection properties = new CriteriaOperatorCollection { DbBaseArchivePresent.Fields.SourceTime, DbBaseArchivePresent.Fields.SourceRowVersion };
                            CriteriaOperator filter = new BinaryOperator(DbBaseArchivePresent.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal);
                            if (minTimeStampForDelete != null)
                                filter = CriteriaOperator.And(filter, new BinaryOperator(DbBaseArchivePresent.Fields.TimeStamp, new ConstantValue(minTimeStampForDelete.Value.ToInt()), BinaryOperatorType.GreaterOrEqual));

                            SortingCollection sortCollection = new SortingCollection(new SortProperty(DbBaseArchivePresent.Fields.TimeStamp, SortingDirection.Ascending));

                            // Reads SourceTime and SourceRowVersion of up to one page of Present
                            // rows from the start.
                            List<object[]> timestamps50 = session.SessionSpData.SelectData(sourceClassInfo, properties, filter, null, null, false, 0, rowsPerStep, sortCollection);

                            if (timestamps50?.Count > 0)
                            {
                                if (timestamps50[0]?.Length == 2)
                                {
                                    properties = new CriteriaOperatorCollection() { DbArchiveMeasureScheme.Fields.SourceTime, DbArchiveMeasureScheme.Fields.SourceRowVersion };
                                    // Scheme rows are matched on SourceTime from the first Present
                                    // row's SourceTime onward, through workSession.
                                    filter = new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(workMeasureScheme.Id), BinaryOperatorType.Equal);
                                    if (minTimeStampForDelete != null)
                                        filter = CriteriaOperator.And(filter, new BinaryOperator(DbArchiveMeasureScheme.Fields.SourceTime, new ConstantValue((DateTime)timestamps50[0][0]), BinaryOperatorType.GreaterOrEqual));

                                    sortCollection = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.SourceTime, SortingDirection.Ascending));

                                    List<object[]> timestamps50_Other = workSession.SessionSpData.SelectData(targetClassInfo, properties, filter, null, null, false, 0, rowsPerStep, sortCollection);

                                    if (timestamps50_Other?.Count > 0)
                                    {
                                        // A page is unchanged only when both sides have the same
                                        // row count and every SourceTime and SourceRowVersion pair
                                        // is equal.
                                        if (timestamps50_Other[0]?.Length == 2 && timestamps50.Count == timestamps50_Other.Count)
                                        {
                                            bool sameEquipStates = true;

                                            for (int i = 0; i < timestamps50.Count; i++)
                                            {
                                                if ((DateTime)timestamps50[i][0] != (DateTime)timestamps50_Other[i][0] || (int?)timestamps50[i][1] != (int?)timestamps50_Other[i][1])
                                                {
                                                    sameEquipStates = false;
                                                    break;
                                                }
                                            }

                                            if (sameEquipStates)
                                            {
                                                // A short unchanged page ends the loop, because
                                                // continue goes to the condition with localFound
                                                // false.
                                                if (timestamps50.Count != rowsPerStep)
                                                    continue;

                                                // A full unchanged page moves on past its last row.
                                                lookTimeStampStart = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, (DateTime)timestamps50[timestamps50.Count - 1][0]);
                                                localFound = true;

                                                continue;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // rowsCapacity is the size of a full page, raised by one when a preceding
                        // row is prepended, so the full-page test stays correct.
                        int rowsCapacity = rowsPerStep;
                        List<DbBaseArchivePresent> rowsSource = new List<DbBaseArchivePresent>();
                        bool skipFirstRow = false;

                        if (minTimeStampForDelete != null && haveTableTotalIntegrator)
                        {
                            // The preceding row is the latest source row before the start whose
                            // Property lacks the Main bit.
                            CriteriaOperator firstRowFilter = CriteriaOperator.And(
                                    new BinaryOperator(DbBaseArchivePresent.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal),
                                    new BinaryOperator(DbBaseArchivePresent.Fields.TimeStamp, new ConstantValue(minTimeStampForDelete.Value.ToInt()), BinaryOperatorType.Less),
                                    new BinaryOperator(new BinaryOperator(DbBaseArchive.Fields.Property, new ConstantValue((int)DbBaseArchivePropertyEnum.Main), BinaryOperatorType.BitwiseAnd), new ConstantValue(0), BinaryOperatorType.Equal)
                                    );

                            SortingCollection firstRowSorting = new SortingCollection(new SortProperty(DbBaseArchivePresent.Fields.TimeStamp, SortingDirection.Descending));

                            DbBaseArchivePresent firstDbArchive = session.SessionSpData.GetObjects(sourceClassInfo, firstRowFilter, firstRowSorting, 1, false, true, requiredFields).Cast<DbBaseArchivePresent>().FirstOrDefault();

                            if (firstDbArchive != null)
                            {
                                rowsSource.Add(firstDbArchive);
                                rowsCapacity++;
                                // skipFirstRow tells the builder that the first row is context for
                                // the integrator and not a row to output.
                                skipFirstRow = true;
                            }
                        }

                        SortingCollection sortCollection_Source = new SortingCollection(new SortProperty(DbBaseArchivePresent.Fields.TimeStamp, SortingDirection.Ascending));
                        CriteriaOperator filter_Source = new BinaryOperator(DbBaseArchivePresent.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal);
                        if (minTimeStampForDelete != null)
                            filter_Source = CriteriaOperator.And(filter_Source, new BinaryOperator(DbBaseArchivePresent.Fields.TimeStamp, new ConstantValue(minTimeStampForDelete.Value.ToInt()), BinaryOperatorType.GreaterOrEqual));

                        // Only requiredFields are loaded for each source row, and at most one page
                        // is read from the start.
                        rowsSource.AddRange(session.SessionSpData.GetObjects(sourceClassInfo, filter_Source, sortCollection_Source, rowsPerStep, false, true, requiredFields).Cast<DbBaseArchivePresent>());
                        int countSourceRows = rowsSource.Count;

                        // The page is built only if it has rows and gets past the last handled
                        // time stamp; otherwise localFound stays false and the loop ends.
                        if (rowsSource.Count > 0 && (lookTimeStampStart == null || rowsSource[rowsSource.Count - 1].Key.TimeStamp > lookTimeStampStart.Value.ToInt()))
                        {
                            List<DbArchiveMeasureScheme> rowsScheme;
                            // A newly created scheme table is taken as empty, so every built row
                            // is inserted.
                            if (!database.CreateArchiveTableIfNotExists("{VSpDb:spbase}", targetClassInfo, SystemMessageObjectTypeEnum.ArchiveMeasureSchemeTable, PollDataCommonHelper.GetPollDataType(archiveType)))
                            {
                                ArchiveTimeStamp? currentCheckTimeStamp = null;
                                ArchiveTimeStamp lastSourceTimeStamp = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, rowsSource[rowsSource.Count - 1].Key.TimeStamp);

                                if (minTimeStampForDelete != null)
                                {
                                    // Existing scheme rows are loaded from before the start: as
                                    // many steps back as the larger of the analysis look-back and
                                    // the season auto-set look-ahead. Example: start S, 3 previous
                                    // rows and 5 next rows give S - 5.
                                    int checkPreviousRowsCount = AnalysisSettingsTuple.GetCountPreviousRows(settingTuples);
                                    int checkNextRowsCount = 0;

                                    if (seasonAutoSet != null)
                                    {
                                        PollDataTypeEnum pollDataType = PollDataCommonHelper.GetPollDataType(archiveType);
                                        if (seasonAutoSet.PollDataType.HasFlag(pollDataType))
                                        {
                                            checkNextRowsCount = seasonAutoSet.GetCountNextRows(pollDataType);
                                        }
                                    }

                                    try
                                    {
                                        // If this subtraction throws, the catch leaves
                                        // currentCheckTimeStamp null, and scheme rows are then
                                        // loaded from the beginning.
                                        currentCheckTimeStamp = minTimeStampForDelete.Value - Math.Max(checkPreviousRowsCount, checkNextRowsCount);
                                    }
                                    catch
                                    {
                                    }
                                }

                                SortingCollection sortCollection_Scheme = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, SortingDirection.Ascending));
                                CriteriaOperator filter_Scheme = new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(workMeasureScheme.Id), BinaryOperatorType.Equal);
                                if (currentCheckTimeStamp != null)
                                    filter_Scheme = CriteriaOperator.And(filter_Scheme, new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(currentCheckTimeStamp.Value.ToInt()), BinaryOperatorType.GreaterOrEqual));
                                // Scheme rows are loaded only up to the page's last source time
                                // stamp.
                                filter_Scheme = CriteriaOperator.And(filter_Scheme, new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(lastSourceTimeStamp.ToInt()), BinaryOperatorType.LessOrEqual));
                                rowsScheme = workSession.SessionSpData.GetObjects(targetClassInfo, filter_Scheme, sortCollection_Scheme, 0, false, true).Cast<DbArchiveMeasureScheme>().ToList();
                            }
                            else
                            {
                                rowsScheme = new List<DbArchiveMeasureScheme>();
                            }

                            ArchiveTimeStampInterval sourceInterval = new ArchiveTimeStampInterval(new ArchiveTimeStamp(useTableInfoBag.UsedSpan, rowsSource[0].Key.TimeStamp), new ArchiveTimeStamp(useTableInfoBag.UsedSpan, rowsSource[rowsSource.Count - 1].Key.TimeStamp));
                            // MakeView turns the page of Present rows into view rows, which then
                            // become the builder's source rows.
                            EqMakeViewResult eqMakeViewResult = PresentHelper.MakeView(session, dbEqip, useTableInfoBag, sourceInterval, rowsSource, equipSettings, null, true, requiredFields);

                            // The context gathers every input the builder needs for one page; it
                            // is created anew for each page.
                            MakeMeasureSchemeDataContext workMeasureSchemeData = new MakeMeasureSchemeDataContext(workMeasureScheme, schemeInfo, useTableInfoBag.TableInfo);

                            workMeasureSchemeData.HandlerProperies = handlerProperies;

                            workMeasureSchemeData.ArchiveType = archiveType;
                            workMeasureSchemeData.ArchiveTimeSpan = useTableInfoBag.UsedSpan;
                            workMeasureSchemeData.XpoClassSource = sourceClassInfo;
                            workMeasureSchemeData.RowsSource = eqMakeViewResult.Rows;
                            workMeasureSchemeData.RowsScheme = rowsScheme;
                            workMeasureSchemeData.EquipSettingsList = equipSettings;
                            workMeasureSchemeData.SkipFirstRow = skipFirstRow;
                            // JumpAfterFirstRow carries the start time stamp, or null for a build
                            // from the beginning.
                            workMeasureSchemeData.JumpAfterFirstRow = minTimeStampForDelete;
                            workMeasureSchemeData.MsParams = workParams;
                            workMeasureSchemeData.Fields = measureSchemeFields;
                            workMeasureSchemeData.UsedEquipEventGroups = usedEquipEventGroups;
                            workMeasureSchemeData.SchemeEventData = schemeEventDef;
                            workMeasureSchemeData.AnalysisProperties = analysisProperties;
                            workMeasureSchemeData.TemperatureGraph = temperatureGraph;
                            workMeasureSchemeData.TemperatureOutside = temperatureOutside;
                            workMeasureSchemeData.TemperatureGraphAnalysisProperties = temperatureGraphAnalysisProperties;
                            workMeasureSchemeData.AnalysisSettingTuples = settingTuples;
                            workMeasureSchemeData.IsActiveSubscription = processingDataNew.IsActiveSubscription;
                            workMeasureSchemeData.SeasonAutoSet = seasonAutoSet;
                            workMeasureSchemeData.ActiveSeasons = localSeasons;

                            // The interval spans the first and last view rows, in the used span.
                            workMeasureSchemeData.ArchiveTimeStampInterval = new ArchiveTimeStampInterval(new ArchiveTimeStamp(workMeasureSchemeData.ArchiveTimeSpan, workMeasureSchemeData.RowsSource[0].Key.TimeStamp), new ArchiveTimeStamp(workMeasureSchemeData.ArchiveTimeSpan, workMeasureSchemeData.RowsSource[workMeasureSchemeData.RowsSource.Count - 1].Key.TimeStamp));
                            if (PresentHelper.MakeMeasureSchemeData(workSession, workMeasureSchemeData) == ErrorEnum.Ok && workMeasureSchemeData.RowsSchemeResult.Count > 0)
                            {
                                // While the subscription is inactive, the earliest time stamp
                                // built in this run is kept, to be stored in the fingerprint.
                                if (!processingDataNew.IsActiveSubscription && (firstNotActiveSubscription == null || firstNotActiveSubscription > workMeasureSchemeData.RowsSchemeResult[0].Key.TimeStamp))
                                    firstNotActiveSubscription = workMeasureSchemeData.RowsSchemeResult[0].Key.TimeStamp;

                                if (workSession.SessionSpData.GetObjectsToSave().Count > 0)
                                {
                                    // Each page is committed on its own; a failure in a later page
                                    // leaves earlier pages saved.
                                    workSession.SessionSpData.CommitChanges();

                                    VspDataHelper.Clear(workSession.SessionSpData);

                                    hasSaved = true;
                                }

                                if (workMeasureSchemeData.ListUpdateMessageData != null)
                                {
                                    // Messages produced while building this page are written
                                    // through the definitions unit of work.
                                    Program.ServiceCore.UpdateMessages(workSession.SessionSpDef, workMeasureSchemeData.ListUpdateMessageData);
                                }

                                // countSourceRows includes the optional preceding row, so it is
                                // compared with rowsCapacity, not with the page size.
                                if (countSourceRows == rowsCapacity)
                                {
                                    lookTimeStampStart = new ArchiveTimeStamp(useTableInfoBag.UsedSpan, rowsSource[rowsSource.Count - 1].Key.TimeStamp);
                                    localFound = true;
                                }
                            }
                        }

                        // The source data unit of work is cleared on every pass, whether or not
                        // anything was built.
                        VspDataHelper.Clear(session.SessionSpData);

                    } while (localFound);

                    if (!processingDataNew.IsActiveSubscription)
                    {
                        // Stores the earliest time stamp built without a subscription, so a later
                        // activation rebuilds from there.
                        processingDataNew.FirstNotActiveSubscription = firstNotActiveSubscription;
                    }

                    if (SchemeHelper.IsHaveSeasons(schemeInfo.SystemType) && dbSeasons != null && localSeasons != null)
                    {
                        // Writes season changes made during the build back to the scheme's season
                        // rows.
                        SeasonInfo.SyncSeasons(workMeasureScheme, dbSeasons, localSeasons);

                        if (workSession.SessionSpDef.GetObjectsToSave().OfType<DbMeasureSchemeSeason>().Any())
                        {
                            workSession.SessionSpDef.CommitChanges();

                            // After committing changed seasons, the fingerprint's season list is
                            // refilled from the saved rows, so the next run's season comparison
                            // sees them as unchanged.
                            processingDataNew.MeasureSchemeSeasons.Clear();
                            foreach (var v in dbSeasons.Values)
                            {
                                PollDataPresentMsS row = new PollDataPresentMsS();
                                row.Id = v.Id;
                                row.TimeStart = v.TimeStart.Limit("dd.MM.yyyy HH:mm:ss");
                                row.RowVersion = (int)v.GetMemberValue("RowVersion");

                                processingDataNew.MeasureSchemeSeasons.Add(row);
                            }
                        }
                    }

                    // Сохраняем данные
                    processingDataNew.ToDb(workSession.SessionSpDef, dbMeasureScheme.Id, archiveType);

                    // Definition changes, including the fingerprint, are committed only when
                    // something is pending.
                    if (workSession.SessionSpDef.GetObjectsToSave().Count > 0)
                    {
                        workSession.SessionSpDef.CommitChanges();
                    }
                }

                return ErrorEnum.Ok;
            }
            catch (Exception err)
            {
                // Any failure is logged and returns UnknownPollData; pages committed earlier stay
                // saved, and hasSaved reflects them.
                Program.Log.Write(VspLogMessageType.Error, "Ошибка в MakeMeasureSchemeData", err, true);
                return ErrorEnum.UnknownPollData;
            }
        }

        #endregion
    }
}
