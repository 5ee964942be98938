/*
 * Builds and persists a per-table summary of an archive for one measure scheme and archive type:
 * its time span, row count, time-stamp intervals and scope versions. The summary is stored as XML
 * in a DbMeasureSchemeProperty named from Prefix and the archive type, and is read back through
 * FromMeasureSchemeProperty and FromXml. CollectFromDbTable builds a fresh summary. It copies the
 * old one when the scope versions are unchanged, otherwise re-checks the old interval layout
 * against the table, and as a last resort scans every row in time-stamp order. Instances sort by
 * their last time stamp that has rows.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ObvaTo.Data
{
    public class MeasureSchemeTableStatistic : IArchiveTableStatistic, IComparable, IVspObjectKeySupport
    {
        /// <summary>
        /// Identifies a statistic by measure scheme id and archive type.
        /// </summary>
        public class Key : VspObjectKey
        {
            public int MeasureSchemeId { get; private set; }
            public ArchiveTypeEnum ArchiveType { get; private set; }

            public Key(int measureSchemeId, ArchiveTypeEnum archiveType)
            {
                MeasureSchemeId = measureSchemeId;
                ArchiveType = archiveType;
            }

            protected override int OnGetHashCode()
            {
                // The XOR lets different keys share a hash, e.g. (5, 3) and (6, 0) both give 6.
                return MeasureSchemeId ^ (int)ArchiveType;
            }

            protected override int OnCompare(VspObjectKey other)
            {
                // Orders by scheme id, then by archive type; e.g. (2, type 1) against (2, type 3)
                // gives -2. The cast means a key of any other type throws InvalidCastException.
                if (MeasureSchemeId == ((Key)other).MeasureSchemeId)
                {
                    if (ArchiveType == ((Key)other).ArchiveType) return 0;
                    else return (int)ArchiveType - (int)((Key)other).ArchiveType;
                }
                else return MeasureSchemeId - ((Key)other).MeasureSchemeId;
            }
        }

        /// <summary>
        /// Property names take the form "PollDataTableStatistic.&lt;archive type name&gt;", built
        /// by GetMeasureSchemePropertyName.
        /// </summary>
        public const string Prefix = "PollDataTableStatistic";
        public const string XName = "TableStatistic";
        /// <summary>
        /// New statistics carry this version, and CollectFromDbTable copies old data only when the
        /// versions match.
        /// </summary>
        public const byte LastVersion = 1;

        public Key ObjectKey { get; private set; }
        VspObjectKey IVspObjectKeySupport.ObjectKey { get { return ObjectKey; } }

        public int? Id { get; set; }
        public byte Version { get; private set; }
        public DateTimeOffset CreatedTime { get; private set; }


        public ArchiveTimeSpan Span { get; private set; }
        public int ExistRowCount { get; private set; }
        /// <summary>
        /// Filtered again on each read into a new list, so adding to the returned list does not
        /// change Intervals.
        /// </summary>
        public List<ArchiveTimeStampIntervalEx> ExistIntervals { get { return Intervals.Where(c => c.RowsExist).ToList(); } }
        public List<ArchiveTimeStampIntervalEx> Intervals { get; private set; } = new List<ArchiveTimeStampIntervalEx>();
        /// <summary>
        /// Key is a scope start date. Value is that scope's version time marked as UTC, or null
        /// when the stored value was missing or could not be parsed.
        /// </summary>
        public Dictionary<DateTime, DateTime?> ScopeVersions { get; private set; } = new Dictionary<DateTime, DateTime?>();

        /// <summary>
        /// ExistRowCount starts at zero and both collections start empty; the Collect and FromXml
        /// paths fill them afterwards.
        /// </summary>
        public MeasureSchemeTableStatistic(Key key, DateTimeOffset createdTime, ArchiveTimeSpan span)
        {
            Version = LastVersion;
            ObjectKey = key;
            CreatedTime = createdTime;
            Span = span;
        }

        /// <summary>
        /// Compares the XML forms built without CreatedTime, so two statistics that differ only in
        /// creation time count as equal.
        /// </summary>
        public bool IsEqualDataTo(MeasureSchemeTableStatistic other)
        {
            return ToXml(true).ToString() == other.ToXml(true).ToString();
        }

        public XElement ToXml()
        {
            return ToXml(false);
        }

        /// <summary>
        /// With onlyForCompare true, CreatedTime is left out; FromXml requires that attribute, so
        /// such output cannot be read back.
        /// </summary>
        public XElement ToXml(bool onlyForCompare)
        {
            XElement xObject = new XElement(XName);

            xObject.Add(new XAttribute("Version", Version.ToString()));

            // The invariant-culture format writes day.month.year, 24-hour time, the literal UTC
            // and the offset; FromXml parses with the same pattern.
            if (!onlyForCompare) xObject.Add(new XAttribute("CreatedTime", CreatedTime.ToString("dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture)));

            xObject.Add(new XAttribute("Span", Span.ToString()));

            xObject.Add(new XAttribute("ExistRowCount", ExistRowCount));

            if (ScopeVersions.Count > 0)
            {
                XElement intervals = new XElement("ScopeVersions");

                // Sorting by date makes the output independent of dictionary insertion order,
                // which IsEqualDataTo depends on.
                foreach (var item in ScopeVersions.OrderBy(c => c.Key))
                {
                    var element = new XElement("ScopeVersion");
                    element.Add(new XAttribute("Key", item.Key.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture)));
                    // A null version leaves out the Value attribute; FromXml maps a missing
                    // attribute back to null.
                    if (item.Value != null) element.Add(new XAttribute("Value", item.Value.Value.ToString("dd.MM.yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture)));
                    intervals.Add(element);
                }

                xObject.Add(intervals);
            }

            if (Intervals.Count > 0)
            {
                XElement intervals = new XElement("Intervals");

                // Intervals are written in list order, so the same intervals in a different order
                // give unequal XML.
                foreach (ArchiveTimeStampIntervalEx item in Intervals)
                {
                    intervals.Add(item.ToXml());
                }

                xObject.Add(intervals);
            }

            return xObject;
        }

        public static string GetMeasureSchemePropertyName(ArchiveTypeEnum archiveType)
        {
            return string.Format("{0}.{1}", Prefix, archiveType);
        }

        public static MeasureSchemeTableStatistic FromMeasureSchemeProperty(Session session, DbMeasureScheme dbMeasureScheme, ArchiveTypeEnum archiveType)
        {
            // Returns null when the scheme has no such property; malformed XML in the value throws
            // from XElement.Parse.
            DbMeasureSchemeProperty prop = session.Query<DbMeasureSchemeProperty>().FirstOrDefault(c => c.MeasureSchemeId == dbMeasureScheme && c.Name == GetMeasureSchemePropertyName(archiveType));
            if (prop == null) return null;
            return FromXml(XElement.Parse(prop.Value), dbMeasureScheme.Id, archiveType);
        }

        public static MeasureSchemeTableStatistic FromMeasureSchemeProperty(DbMeasureSchemeProperty dbMeasureSchemeProperty)
        {
            // The name must split into exactly two dot-separated parts, the first being Prefix, or
            // InvalidCastException is thrown. Enum.Parse then throws on an unknown archive type
            // name.
            string[] parts = dbMeasureSchemeProperty.Name.Split('.');

            if (parts.Length != 2 ||
                parts[0] != Prefix) throw new InvalidCastException();

            ArchiveTypeEnum archiveType = (ArchiveTypeEnum)Enum.Parse(typeof(ArchiveTypeEnum), parts[1]);

            return FromXml(XElement.Parse(dbMeasureSchemeProperty.Value), dbMeasureSchemeProperty.MeasureSchemeId.Id, archiveType);
        }

        public static MeasureSchemeTableStatistic FromXml(XElement xObject, int measureSchemeId, ArchiveTypeEnum archiveType)
        {
            if (xObject.Name != XName) throw new ArgumentException(xObject.Name.LocalName);

            // A missing Version attribute reads as version 0, which then differs from LastVersion
            // in CollectFromDbTable.
            byte version = 0;
            var xVersion = xObject.Attribute("Version");
            if (xVersion != null) version = Byte.Parse(xVersion.Value);

            // CreatedTime and Span are required here; a missing attribute fails on .Value.
            DateTimeOffset createdTime = DateTimeOffset.ParseExact(xObject.Attribute("CreatedTime").Value, "dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture);
            ArchiveTimeSpan span = ArchiveTimeSpan.Parse(xObject.Attribute("Span").Value);

            MeasureSchemeTableStatistic archiveTableStatistic = new MeasureSchemeTableStatistic(new Key(measureSchemeId, archiveType), createdTime, span);

            // With an empty span the statistic is returned before Version is copied, so it keeps
            // LastVersion and any stored row count or intervals are ignored.
            if (archiveTableStatistic.Span == ArchiveTimeSpan.Empty)
            {
                return archiveTableStatistic;
            }
            archiveTableStatistic.Version = version;

            // ExistRowCount is required whenever the span is not empty.
            archiveTableStatistic.ExistRowCount = Int32.Parse(xObject.Attribute("ExistRowCount").Value);

            XElement xScopeVersions = xObject.Element("ScopeVersions");
            if (xScopeVersions != null)
            {
                foreach (XElement xScopeVersion in xScopeVersions.Elements("ScopeVersion"))
                {
                    var xScopeVersionValue = xScopeVersion.Attribute("Value");
                    // A repeated date overwrites the earlier entry, and each parsed version is
                    // marked as UTC.
                    archiveTableStatistic.ScopeVersions[DateTime.ParseExact(xScopeVersion.Attribute("Key").Value, "dd.MM.yyyy", CultureInfo.InvariantCulture)] =
                        xScopeVersionValue == null ? null : DateTime.SpecifyKind(DateTime.ParseExact(xScopeVersionValue.Value, "dd.MM.yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture), DateTimeKind.Utc);
                }
            }

            // Either element name is accepted; when both exist, "Intervals" wins.
            XElement xIntervals = xObject.Element("Intervals") ?? xObject.Element("ExistIntervals");
            if (xIntervals != null)
            {
                foreach (XElement xTimeInterval in xIntervals.Elements("TimeInterval"))
                {
                    // Each interval is parsed against this statistic's span.
                    archiveTableStatistic.Intervals.Add(ArchiveTimeStampIntervalEx.FromXml(xTimeInterval, span));
                }
            }

            return archiveTableStatistic;
        }

        public DbMeasureSchemeProperty SaveToMeasureSchemeProperty(UnitOfWork session, DbMeasureScheme dbMeasureScheme)
        {
            // Reuses the existing property for this scheme and archive type, or creates one in the
            // unit of work. Nothing here commits; the caller must commit the session for the XML
            // to be stored.
            DbMeasureSchemeProperty prop = session.Query<DbMeasureSchemeProperty>().FirstOrDefault(c => c.MeasureSchemeId == dbMeasureScheme && c.Name == GetMeasureSchemePropertyName(ObjectKey.ArchiveType));
            if (prop == null) prop = new DbMeasureSchemeProperty(session);
            prop.MeasureSchemeId = dbMeasureScheme;
            prop.Name = GetMeasureSchemePropertyName(ObjectKey.ArchiveType);
            prop.Value = ToXml().ToString();
            return prop;
        }

        /// <summary>
        /// Builds the current statistic for one scheme's archive table. lookTime reports the
        /// earliest time whose scope version changed: null when nothing changed or nothing was
        /// checked, ArchiveTimeStamp.MinTimeValue when there was no comparable old statistic.
        /// </summary>
        public static MeasureSchemeTableStatistic CollectFromDbTable(VspDataSessionBase session, int measureSchemeId, SchemeInfo schemeInfo, ArchiveTypeEnum archiveType, TableInfoBag tableInfoBag, MeasureSchemeTableStatistic statisticOld,
            out DateTime? lookTime)
        {
            lookTime = null;

            // CreatedTime comes from the definition session's system time, not from the local
            // clock.
            MeasureSchemeTableStatistic tableStatisticNew = new MeasureSchemeTableStatistic(new Key(measureSchemeId, archiveType), session.SessionSpDef.GetSystemTimeOffset(), tableInfoBag.UsedSpan);

            // An unused span yields an empty statistic with lookTime null.
            if (tableInfoBag.UsedSpan == ArchiveTimeSpan.Empty)
            {
                return tableStatisticNew;
            }

            XPClassInfo measureTableClassInfo = schemeInfo.GetXPClassInfo(session, archiveType);
            // Passing true to IDataStore.UpdateSchema keeps it from creating a missing first
            // table. A missing table therefore yields an empty statistic rather than an error.
            if (session.DataLayerSpData.ConnectionProvider.UpdateSchema(true, measureTableClassInfo.Table) == UpdateSchemaResult.FirstTableNotExists)
            {
                return tableStatisticNew;
            }

            // Scope versions live in properties named "State.<table name>.ScopeVersion.<suffix>",
            // matched case-insensitively on the prefix.
            string statePropertyStartName = "State." + measureTableClassInfo.TableName + ".ScopeVersion.";
            DbMeasureSchemeProperty[] scopeProps = session.SessionSpDef.Query<DbMeasureSchemeProperty>().
                Where(c => c.MeasureSchemeId.Id == measureSchemeId && c.Name.StartsWith(statePropertyStartName, StringComparison.InvariantCultureIgnoreCase)).ToArray();

            if (scopeProps.Length > 0)
            {
                foreach (var scopeProp in scopeProps)
                {
                    // A name equal to the prefix has no suffix and is skipped, as is any suffix
                    // GetStartScopeDateTime cannot turn into a date.
                    if (scopeProp.Name.Length > statePropertyStartName.Length)
                    {
                        DateTime? scopeStart = PollDataCommonHelper.GetStartScopeDateTime(scopeProp.Name.Substring(statePropertyStartName.Length, scopeProp.Name.Length - statePropertyStartName.Length));
                        if (scopeStart != null)
                        {
                            // A value that does not match VspSqlDateTimeFormat is kept as a null
                            // version, not dropped.
                            tableStatisticNew.ScopeVersions[scopeStart.Value] = DateTime.TryParseExact(scopeProp.Value, VspGlobal.VspSqlDateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var scopeVersion) ?
                                                                                     DateTime.SpecifyKind(scopeVersion, DateTimeKind.Utc) : null;
                        }
                    }
                }
            }

            // Old data is comparable only when it exists and has the same version and span;
            // otherwise lookTime becomes the minimum time and the full check runs.
            if (statisticOld != null &&
                tableStatisticNew.Version == statisticOld.Version &&
                tableStatisticNew.Span == statisticOld.Span)
            {
                var scopesVersionsNew = tableStatisticNew.ScopeVersions.OrderBy(c => c.Key).ToArray();
                var scopesVersionsOld = statisticOld.ScopeVersions.OrderBy(c => c.Key).ToArray();

                // Walks both date-sorted lists in step and stops at the first difference. For
                // example, new {D1:v1, D2:v2} against old {D1:v1, D2:v3} stops at index 1 with
                // lookTime D2. If one list is longer, its first extra date is used.
                for (int i = 0; i < Math.Max(scopesVersionsNew.Length, scopesVersionsOld.Length); i++)
                {
                    if (i < scopesVersionsNew.Length && i < scopesVersionsOld.Length)
                    {
                        if (!(scopesVersionsNew[i].Key != scopesVersionsOld[i].Key ||
                            scopesVersionsNew[i].Value != scopesVersionsOld[i].Value))
                        {
                            continue;
                        }

                        lookTime = VspCommonHelper.Min(scopesVersionsNew[i].Key, scopesVersionsOld[i].Key);
                    }
                    else
                    {
                        lookTime = i < scopesVersionsNew.Length ? scopesVersionsNew[i].Key : scopesVersionsOld[i].Key;
                    }

                    break;
                }

                // No version changed, so the old row count and the old intervals, passed through
                // FillEmptyIntervals, are reused without querying the table.
                if (!lookTime.HasValue)
                {
                    // Структура таблицы не изменилась. Хоть все остается по-прежнему.
                    // Объем таблцы среза не изменился.
                    tableStatisticNew.ExistRowCount = statisticOld.ExistRowCount;
                    tableStatisticNew.Intervals = ArchiveTimeStampIntervalEx.FillEmptyIntervals(statisticOld.Intervals);

                    return tableStatisticNew;
                }
            }
            else
            {
                lookTime = ArchiveTimeStamp.MinTimeValue;
            }

            #region Контроль целостности архива. Выявление пробелов (архив: время, свойства, наличие данных)

            // One grouped query per scheme id returns the count [1], min and max TimeStamp [2] and
            // [3], and min and max Time [4] and [5].
            CriteriaOperatorCollection fields = new CriteriaOperatorCollection();
            fields.Add(DbArchiveMeasureScheme.Fields.MeasureSchemeId);
            fields.Add(new AggregateOperand(null, DbArchiveMeasureScheme.Fields.TimeStamp, Aggregate.Count));
            fields.Add(new AggregateOperand(null, DbArchiveMeasureScheme.Fields.TimeStamp, Aggregate.Min));
            fields.Add(new AggregateOperand(null, DbArchiveMeasureScheme.Fields.TimeStamp, Aggregate.Max));
            fields.Add(new AggregateOperand(null, DbArchiveMeasureScheme.Fields.Time, Aggregate.Min));
            fields.Add(new AggregateOperand(null, DbArchiveMeasureScheme.Fields.Time, Aggregate.Max));
            CriteriaOperator filter = new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(measureSchemeId), BinaryOperatorType.Equal);

            CriteriaOperatorCollection groups = new CriteriaOperatorCollection();
            groups.Add(DbArchiveMeasureScheme.Fields.MeasureSchemeId);

            List<object[]> data = session.SessionSpData.SelectData(measureTableClassInfo, fields, filter, groups, null, false, 0, 0, null);

            // No rows for this scheme: the statistic keeps zero rows and no intervals.
            if (data.Count == 0)
            {
                // Архива не существует
                return tableStatisticNew;
            }

            tableStatisticNew.ExistRowCount = (int)data[0][1];
            // The first and last stamps pair each TimeStamp aggregate with the matching Time
            // aggregate.
            ArchiveTimeStamp firstTimeStamp = new ArchiveTimeStamp(tableInfoBag.UsedSpan, (int)data[0][2], (DateTime)data[0][4]);
            ArchiveTimeStamp lastTimeStamp = new ArchiveTimeStamp(tableInfoBag.UsedSpan, (int)data[0][3], (DateTime)data[0][5]);
            // The row count GetIntervalRowCount reports for the whole first-to-last range is
            // compared with the real count below.
            int lastTimeStampRowCount = ArchiveTimeStamp.GetIntervalRowCount(firstTimeStamp, lastTimeStamp);

            bool anyUsedProperty = false;

            fields = new CriteriaOperatorCollection();
            // An Exists query over rows whose Property is not None, limited to one row.
            fields.Add(new AggregateOperand(null, DbArchiveMeasureScheme.Fields.Property, Aggregate.Exists));

            CriteriaOperator filter2 = CriteriaOperator.And(
                new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(measureSchemeId), BinaryOperatorType.Equal),
                new NotOperator(new BinaryOperator(DbBaseArchivePresent.Fields.Property, new ConstantValue((int)DbBaseArchivePropertyEnum.None), BinaryOperatorType.Equal)));

            data = session.SessionSpData.SelectData(measureTableClassInfo, fields, filter2, null, null, false, 0, 1, null);

            if (data.Count > 0)
            {
                object obj = data[0][0];
                // Only a boolean true marks a used property; any other result leaves it false.
                if (obj is bool)
                {
                    bool val = (bool)obj;
                    if (val) anyUsedProperty = val;
                }
            }

            // When the count matches the whole range and no row has a property, the archive is
            // stored as one interval from first to last with true and None.
            if (tableStatisticNew.ExistRowCount == lastTimeStampRowCount && !anyUsedProperty)
            {
                // Архив без изменений
                tableStatisticNew.Intervals.Add(new ArchiveTimeStampIntervalEx(firstTimeStamp, lastTimeStamp, true, DbBaseArchivePropertyEnum.None));
                return tableStatisticNew;
            }

            #endregion

            #region Попробуем сравнить с прошлой статистикой по таблице

            // Second attempt: lay the old intervals over the new first-to-last range and check
            // each one against the table, stopping at the first failure.
            if (statisticOld != null && statisticOld.Intervals.Count > 0)
            {
                bool controlSuccess = true;

                List<ArchiveTimeStampIntervalEx> intervalsNew = ArchiveTimeStampIntervalEx.FillEmptyIntervals(statisticOld.Intervals, firstTimeStamp, lastTimeStamp);
                foreach (ArchiveTimeStampIntervalEx interval in intervalsNew)
                {
                    if (CheckArchiveInterval(session, measureSchemeId, interval, measureTableClassInfo, tableInfoBag.UsedSpan))
                    {
                        tableStatisticNew.Intervals.Add(interval);
                    }
                    else
                    {
                        controlSuccess = false;
                        break;
                    }
                }

                // The layout is accepted only if every interval passed, its bounds equal the
                // table's bounds, and its interval counts add up to the range count. For example,
                // intervals reporting 4 and 6 rows must sum to a range count of 10.
                if (controlSuccess &&
                    firstTimeStamp == intervalsNew.Min(c => c.TimeStart) &&
                    lastTimeStamp == intervalsNew.Max(c => c.TimeEnd))
                {
                    int rowCountControl = 0;
                    foreach (var interval in intervalsNew)
                    {
                        rowCountControl += ArchiveTimeStamp.GetIntervalRowCount(interval.TimeStart, interval.TimeEnd);
                    }

                    if (rowCountControl == lastTimeStampRowCount)
                    {
                        // Ошибки не обнаружено
                        // Структура архива без изменений, требуется контроль только наличия данных
                        // и наличия используемых свойств

                        tableStatisticNew.Intervals = ArchiveTimeStampIntervalEx.FillEmptyIntervals(tableStatisticNew.Intervals, firstTimeStamp, lastTimeStamp);
                        return tableStatisticNew;
                    }
                }

                // Intervals added before a failed check are cleared so the row scan starts from an
                // empty list.
                tableStatisticNew.Intervals.Clear();
            }
            #endregion

            #region Оптимизированный контроль архива. Порекордный (утсаревшее, неэффективное решение)

            // В случае если архив большой может полностью забить память и 
            // никогда не завершить работу

            CriteriaOperatorCollection lists = new CriteriaOperatorCollection();
            // The row scan loads TimeStamp, Time and Property for every row of the scheme, in
            // ascending TimeStamp order, into memory.
            lists.Add(DbArchiveMeasureScheme.Fields.TimeStamp);
            lists.Add(DbArchiveMeasureScheme.Fields.Time);
            lists.Add(DbArchiveMeasureScheme.Fields.Property);

            SortingCollection orders = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
            // С сортировкой, чтобы в случае переполнения памяти, с максимальной вероятностью 
            // можно было обнаружить наличие пробелов
            List<Tuple<ArchiveTimeStamp, DbBaseArchivePropertyEnum>> tuples = session.SessionSpData.SelectData(measureTableClassInfo, lists, filter, null, null, false, 0, 0, orders).
                Select(c => new Tuple<ArchiveTimeStamp, DbBaseArchivePropertyEnum>(new ArchiveTimeStamp(tableInfoBag.UsedSpan, (int)c[0], (DateTime)c[1]), (DbBaseArchivePropertyEnum)c[2])).ToList();

            // An empty result leaves only what FillEmptyIntervals builds over the first-to-last
            // range.
            if (tuples.Count == 0)
            {
                tableStatisticNew.Intervals = ArchiveTimeStampIntervalEx.FillEmptyIntervals(tableStatisticNew.Intervals, firstTimeStamp, lastTimeStamp);
                return tableStatisticNew;
            }

            // current steps one time stamp at a time from the first to the last row. indexCurrent
            // only moves forward through the sorted rows, so each row is visited a bounded number
            // of times.
            int indexCurrent = 0;

            ArchiveTimeStamp current = tuples[0].Item1;
            ArchiveTimeStamp last = tuples[^1].Item1;

            ArchiveTimeStamp? timeStampStart = current;
            ArchiveTimeStamp? timeStampEnd = current;
            DbBaseArchivePropertyEnum? propertyEnum = null;
            bool? anyTimeStampWithControlSum = null;

            for (; current <= last; current++)
            {
                Tuple<ArchiveTimeStamp, DbBaseArchivePropertyEnum> timestampOfCurrent = null;
                // Stops at the row equal to current or at the first later one. Rows with a
                // repeated time stamp are passed over on the next step, so only the first of them
                // is used.
                for (; indexCurrent < tuples.Count; indexCurrent++)
                {
                    if (tuples[indexCurrent].Item1 == current)
                    {
                        timestampOfCurrent = tuples[indexCurrent];
                        break;
                    }
                    else if (tuples[indexCurrent].Item1 > current)
                    {
                        break;
                    }
                }

                bool containAnyControlSumTimestamp = timestampOfCurrent != null;
                // A time stamp with no row counts as absent with property 0.
                DbBaseArchivePropertyEnum timestampOfCurrentProperty = timestampOfCurrent == null ? 0 : timestampOfCurrent.Item2;

                // Runs of equal presence and property are extended. A change closes the previous
                // run and starts a new one at current. For example, rows at t0 and t1 with None,
                // none at t2, and t3 with None give (t0..t1, true, None), (t2..t2, false, 0),
                // (t3..t3, true, None).
                if (anyTimeStampWithControlSum == containAnyControlSumTimestamp && propertyEnum == timestampOfCurrentProperty)
                {
                }
                else
                {
                    // On the first step the run fields are still null, so nothing is emitted yet.
                    if (timeStampStart != null &&
                        timeStampEnd != null &&
                        anyTimeStampWithControlSum != null &&
                        propertyEnum != null)
                    {
                        tableStatisticNew.Intervals.Add(new ArchiveTimeStampIntervalEx(timeStampStart.Value, timeStampEnd.Value, anyTimeStampWithControlSum.Value, propertyEnum.Value));
                    }

                    anyTimeStampWithControlSum = containAnyControlSumTimestamp;
                    propertyEnum = timestampOfCurrentProperty;
                    timeStampStart = timestampOfCurrent == null ? current : timestampOfCurrent.Item1;
                    timeStampEnd = timestampOfCurrent == null ? current : timestampOfCurrent.Item1;
                    continue;
                }

                if (timeStampStart != null)
                {
                    timeStampEnd = timestampOfCurrent == null ? current : timestampOfCurrent.Item1;
                }
            }

            // The final run has no later change to close it, so it is added here.
            if (timeStampStart != null &&
               timeStampEnd != null &&
               anyTimeStampWithControlSum != null &&
               propertyEnum != null)
            {
                tableStatisticNew.Intervals.Add(
                    new ArchiveTimeStampIntervalEx(timeStampStart.Value, timeStampEnd.Value, anyTimeStampWithControlSum.Value, propertyEnum.Value));
            }

            tableStatisticNew.Intervals = ArchiveTimeStampIntervalEx.FillEmptyIntervals(tableStatisticNew.Intervals, firstTimeStamp, lastTimeStamp);
            #endregion

            return tableStatisticNew;
        }

        private static bool CheckArchiveInterval(VspDataSessionBase session, int measureSchemeId, ArchiveTimeStampIntervalEx interval, XPClassInfo tableClassInfo, ArchiveTimeSpan archiveTimeSpan)
        {
            // Passes this table's scheme id, time stamp and property fields to the shared interval
            // check.
            return TableStatisticHelper.CheckArchiveIntervalInternal(session, measureSchemeId, interval, tableClassInfo, archiveTimeSpan,
                DbArchiveMeasureScheme.Fields.MeasureSchemeId, DbArchiveMeasureScheme.Fields.TimeStamp, DbArchiveMeasureScheme.Fields.Property);
        }

        /// <summary>
        /// Returns the latest end time among intervals that have rows, or null when there are none.
        /// </summary>
        public DateTime? GetLastRowTime()
        {
            IEnumerable<ArchiveTimeStampIntervalEx> exist = Intervals.Where(c => c.RowsExist);
            if (!exist.Any()) return null;
            return exist.Max(c => c.TimeEnd.Time);
        }

        /// <summary>
        /// Same as GetLastRowTime but returns the whole time stamp, which is what CompareInternal
        /// orders by.
        /// </summary>
        public ArchiveTimeStamp? GetLastExistTimeStamp()
        {
            IEnumerable<ArchiveTimeStampIntervalEx> exist = Intervals.Where(c => c.RowsExist);
            if (!exist.Any()) return null;
            return exist.Max(c => c.TimeEnd);
        }

        /// <summary>
        /// Null statistics sort first. Otherwise the order follows the last existing time stamp,
        /// and Nullable.Compare puts a statistic with no rows before any with rows.
        /// </summary>
        public int CompareInternal(IArchiveTableStatistic obj1, IArchiveTableStatistic obj2)
        {
            if (obj1 == null && obj2 == null) return 0;
            if (obj1 == null && obj2 != null) return -1;
            if (obj1 != null && obj2 == null) return 1;
            return Nullable.Compare<ArchiveTimeStamp>(obj1.GetLastExistTimeStamp(), obj2.GetLastExistTimeStamp());
        }

        public int CompareTo(object obj)
        {
            // Anything that is not an IArchiveTableStatistic, null included, compares as equal.
            if (!(obj is IArchiveTableStatistic)) return 0;
            return CompareInternal(this, (IArchiveTableStatistic)obj);
        }

        public override string ToString()
        {
            // Returns null when no interval has rows; otherwise returns the text of the last
            // existing time stamp.
            IEnumerable<ArchiveTimeStampIntervalEx> exist = Intervals.Where(c => c.RowsExist);
            if (!exist.Any()) return null;
            return exist.Max(c => c.TimeEnd).ToString();
        }
    }
}
