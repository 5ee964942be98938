/*
 * Builds, stores and compares a per-equipment statistic for one archive table. The statistic holds
 * the row count, the timestamp intervals that have or lack rows (grouped by the row's property
 * value), and a map of scope versions. CollectFromDbTable computes it from the data database. It
 * reuses a previous statistic when the scope versions are unchanged, or when the old intervals
 * still pass a check; otherwise it scans rows. ToXml and FromXml turn it into the XML value of a
 * DbEquipProperty, whose name GetEquipPropertyName builds. The FromEquipProperty overloads find
 * that property and rebuild the table info needed to parse it. Statistics are ordered by their
 * last timestamp that has rows.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class PollDataTableStatistic : IArchiveTableStatistic, IComparable, IVspObjectKeySupport
    {
        /// <summary>
        /// Identity of a statistic: equipment id, table and archive table type. The hash and the
        /// ordering both use only these three values.
        /// </summary>
        public class Key : VspObjectKey
        {
            public Key(int equipId, TableInfo tableInfo, ArchiveTableTypeEnum archiveTableType)
            {
                this.EquipId = equipId;
                this.TableInfo = tableInfo;
                this.ArchiveTableType = archiveTableType;
            }

            public int EquipId { get; private set; }
            public TableInfo TableInfo { get; private set; }
            public ArchiveTableTypeEnum ArchiveTableType { get; private set; }

            /// <summary>
            /// XOR of the three ints. For example, EquipId 5, ParamId 3 and type 1 give 5^3^1 = 7;
            /// EquipId 7 with ParamId 0 and type 0 also gives 7, so distinct keys can share a hash.
            /// </summary>
            protected override int OnGetHashCode()
            {
                return this.EquipId ^ this.TableInfo.ParamId ^ (int)this.ArchiveTableType;
            }

            /// <summary>
            /// Orders by EquipId, then table ParamId, then table type, each by subtracting the
            /// ints. The cast throws InvalidCastException when other is not a Key. When the
            /// TableInfo objects are not ==, the ParamId difference is returned.
            /// </summary>
            protected override int OnCompare(VspObjectKey other)
            {
                var otherKey = (Key)other;
                if (this.EquipId == otherKey.EquipId)
                {
                    if (TableInfo == otherKey.TableInfo)
                    {
                        if (this.ArchiveTableType == otherKey.ArchiveTableType)
                            return 0;
                        return (int)this.ArchiveTableType - (int)otherKey.ArchiveTableType;
                    }
                    return this.TableInfo.ParamId - otherKey.TableInfo.ParamId;
                }
                return this.EquipId - otherKey.EquipId;
            }
        }

        /// <summary>
        /// First dot-separated part of the property name. FromEquipProperty(DbEquipProperty) throws
        /// InvalidCastException when the first part differs.
        /// </summary>
        public const string Prefix = "PollDataTableStatistic";
        /// <summary>
        /// Root element name. FromXml throws ArgumentException for any other name.
        /// </summary>
        public const string XName = "TableStatistic";

        public const byte LastVersion = 1;

        public Key ObjectKey { get; private set; }

        VspObjectKey IVspObjectKeySupport.ObjectKey => this.ObjectKey;

        public ArchiveTimeSpan TableSpan { get; private set; }
        public int? Id { get; set; }

        /// <summary>
        /// The constructor sets this to 1. FromXml overwrites it with the stored value, or 0 when
        /// the attribute is absent, unless the used span is empty. CollectFromDbTable requires
        /// equal versions before it reuses an old statistic.
        /// </summary>
        public byte Version { get; private set; }
        public DateTimeOffset CreatedTime { get; private set; }
        /// <summary>
        /// Row count for this equipment from the aggregate query, or copied from the old statistic
        /// when nothing changed.
        /// </summary>
        public int ExistRowCount { get; private set; }

        /// <summary>
        /// Builds a new list on every read, keeping only intervals that have rows; changes to it do
        /// not reach Intervals.
        /// </summary>
        public List<ArchiveTimeStampIntervalEx> ExistIntervals
        {
            get => this.Intervals.Where(c => c.RowsExist).ToList();
        }

        /// <summary>
        /// Runs of present and absent rows. CollectFromDbTable replaces this list through
        /// FillEmptyIntervals before returning.
        /// </summary>
        public List<ArchiveTimeStampIntervalEx> Intervals { get; private set; } = new List<ArchiveTimeStampIntervalEx>();

        /// <summary>
        /// Key is the start of a scope and is written with the day only. Value is a UTC time, or
        /// null when the stored text could not be parsed or was missing.
        /// </summary>
        public Dictionary<DateTime, DateTime?> ScopeVersions { get; private set; } = new Dictionary<DateTime, DateTime?>();

        /// <summary>
        /// Row count, intervals and scope versions start empty; the caller or the collect/parse
        /// methods fill them.
        /// </summary>
        public PollDataTableStatistic(Key key, ArchiveTimeSpan tableSpan, DateTimeOffset createdTime)
        {
            this.Version = 1;

            this.ObjectKey = key;
            this.TableSpan = tableSpan;
            this.CreatedTime = createdTime;
        }

        /// <summary>
        /// Compares the XML text built with onlyForCompare set, so CreatedTime is ignored. Version,
        /// table id, type, row count, scope versions and intervals all count. Intervals are
        /// compared in list order.
        /// </summary>
        public bool IsEqualDataTo(PollDataTableStatistic other)
        {
            return other != null && this.ToXml(true).ToString() == other.ToXml(true).ToString();
        }

        public XElement ToXml()
        {
            return this.ToXml(onlyForCompare: false);
        }

        /// <summary>
        /// The equipment id is not written; readers take it from the caller. CreatedTime is written
        /// as day.month.year hours:minutes:seconds, then the literal UTC, then the offset such as
        /// +03:00. FromXml parses exactly this pattern.
        /// </summary>
        public XElement ToXml(bool onlyForCompare)
        {
            var xElement = new XElement(XName);
            xElement.Add(new XAttribute("Version", this.Version.ToString()));
            if (!onlyForCompare)
                xElement.Add(new XAttribute("CreatedTime", this.CreatedTime.ToString("dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture)));
            xElement.Add(new XAttribute("TableParamId", this.ObjectKey.TableInfo.ParamId));
            xElement.Add(new XAttribute("TableType", (int)this.ObjectKey.ArchiveTableType));
            xElement.Add(new XAttribute("ExistRowCount", this.ExistRowCount));
            // The element is omitted when there are no scope versions. Keys are sorted so that the
            // output, and so IsEqualDataTo, does not depend on dictionary order.
            if (this.ScopeVersions.Count > 0)
            {
                var vElementVersions = new XElement("ScopeVersions");
                foreach (var scopeVersion in this.ScopeVersions.OrderBy(c => c.Key))
                {
                    var vElement = new XElement("ScopeVersion");
                    // Only the date part is written, so any time of day in a key is lost on a
                    // round trip.
                    vElement.Add(new XAttribute("Key", scopeVersion.Key.ToString("dd.MM.yyyy", CultureInfo.InvariantCulture)));
                    // A null value is written as a ScopeVersion with no Value attribute. The value
                    // keeps seven fractional digits, but its Kind is not written; FromXml marks it
                    // UTC.
                    if (scopeVersion.Value != null)
                        vElement.Add(new XAttribute("Value", scopeVersion.Value.Value.ToString("dd.MM.yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture)));
                    vElementVersions.Add(vElement);
                }
                xElement.Add(vElementVersions);
            }
            // Written as "Intervals"; FromXml reads either "Intervals" or "ExistIntervals".
            if (this.Intervals.Count > 0)
            {
                var vElementExistIntervals = new XElement("Intervals");
                foreach (var item in this.Intervals)
                    vElementExistIntervals.Add(item.ToXml());
                xElement.Add(vElementExistIntervals);
            }
            return xElement;
        }

        /// <summary>
        /// Name is Prefix, the enum name of the table type and the table postfix, joined with dots.
        /// The parser splits on '.' and expects exactly three parts, so the type name and the
        /// postfix must contain no dot.
        /// </summary>
        public static string GetEquipPropertyName(TableInfo tableInfo, ArchiveTableTypeEnum archiveTableType)
        {
            return string.Format("{0}.{1}.{2}", Prefix, archiveTableType, tableInfo.Postfix);
        }

        /// <summary>
        /// Returns null when the equipment type has no table for archiveType. A table with an empty
        /// fixed span gets its span from the latest saved equipment settings, and the lookup is
        /// then delegated to the overload below.
        /// </summary>
        public static PollDataTableStatistic FromEquipProperty(Session session, DbEquip dbEquip, ArchiveTypeEnum archiveType, ArchiveTableTypeEnum archiveTableType)
        {
            var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code);
            var tableInfo = equipTypeInfo.FindArchiveTable(archiveType);
            if (tableInfo != null)
            {
                var tableInfoBag = tableInfo.Span != ArchiveTimeSpan.Empty ? new TableInfoBag(tableInfo) : new TableInfoBag(tableInfo, tableInfo.EquipTypeInfo.GetTableSpan(EquipSettingsInfo.LoadEquipSettingsLast(dbEquip), tableInfo));
                return FromEquipProperty(session, dbEquip, tableInfoBag, archiveTableType);
            }
            return null;
        }

        /// <summary>
        /// Returns null when the equipment has no property with the expected name. XElement.Parse
        /// throws when the stored value is not well-formed XML.
        /// </summary>
        public static PollDataTableStatistic FromEquipProperty(Session session, DbEquip dbEquip, TableInfoBag tableInfoBag, ArchiveTableTypeEnum archiveTableType)
        {
            DbEquipProperty dbEquipProperty = session.Query<DbEquipProperty>().FirstOrDefault(c => c.EquipId == dbEquip && c.Name == PollDataTableStatistic.GetEquipPropertyName(tableInfoBag.TableInfo, archiveTableType));
            return dbEquipProperty != null ? FromXml(XElement.Parse(dbEquipProperty.Value), dbEquip.Id, tableInfoBag) : null;
        }

        /// <summary>
        /// Inverse of GetEquipPropertyName. Enum.Parse throws for an unknown table type name. The
        /// postfix part is resolved in one of three ways. "Id&lt;n&gt;" indexes Tables by n; for
        /// example, "Id12" looks up 12, and int.Parse throws if the rest is not a number. A name of
        /// an ArchiveTypeEnum value looks up that archive table. Anything else is searched among
        /// archive tables by postfix.
        /// </summary>
        public static PollDataTableStatistic FromEquipProperty(DbEquipProperty dbEquipProperty)
        {
            var parts = dbEquipProperty.Name.Split('.');
            if (parts.Length != 3 || parts[0] != Prefix)
                throw new InvalidCastException();
            var archiveTableType = (ArchiveTableTypeEnum)Enum.Parse(typeof(ArchiveTableTypeEnum), parts[1]);
            var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)dbEquipProperty.EquipId.EquipTypeId.Code);
            TableInfo tableInfo = null;
            // In both lookup branches, the table found must have a Postfix exactly equal to the
            // name part; otherwise tableInfo stays null and the method returns null.
            if (parts[2].StartsWith("Id"))
            {
                var tableInfoX = equipTypeInfo.Tables[int.Parse(parts[2].Substring(2))];
                if (tableInfoX != null && tableInfoX.Postfix == parts[2])
                    tableInfo = tableInfoX;
            }
            else if (Enum.TryParse<ArchiveTypeEnum>(parts[2], out var archiveType))
            {
                var tableInfoX = equipTypeInfo.FindArchiveTable(archiveType);
                if (tableInfoX != null && tableInfoX.Postfix == parts[2])
                    tableInfo = tableInfoX;
            }
            else
                tableInfo = equipTypeInfo.Tables.Values.Where(c => c.IsArchive && c.Postfix == parts[2]).FirstOrDefault();
            if (tableInfo == null)
                return null;
            // Same span rule as the first overload: settings are consulted only when the table has
            // no fixed span.
            var tableInfoBag = tableInfo.Span != ArchiveTimeSpan.Empty ? new TableInfoBag(tableInfo) : new TableInfoBag(tableInfo, tableInfo.EquipTypeInfo.GetTableSpan(EquipSettingsInfo.LoadEquipSettingsLast(dbEquipProperty.EquipId), tableInfo));
            return FromXml(XElement.Parse(dbEquipProperty.Value), dbEquipProperty.EquipId.Id, tableInfoBag);
        }

        /// <summary>
        /// CreatedTime and TableType must be present; a missing attribute leads to a
        /// NullReferenceException when Value is read.
        /// </summary>
        public static PollDataTableStatistic FromXml(XElement xObject, int equipId, TableInfoBag tableInfoBag)
        {
            if (xObject.Name != XName)
                throw new ArgumentException(xObject.Name.LocalName);
            var xAttribute = xObject.Attribute("Version");
            // A missing Version attribute reads as 0.
            var version = xAttribute != null ? byte.Parse(xAttribute.Value) : (byte)0;
            var createdTime = DateTimeOffset.ParseExact(xObject.Attribute("CreatedTime").Value, "dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture);
            var tableType = (ArchiveTableTypeEnum)int.Parse(xObject.Attribute("TableType").Value);
            var result = new PollDataTableStatistic(new Key(equipId, tableInfoBag.TableInfo, tableType), tableInfoBag.UsedSpan, createdTime);
            // With an empty span, only key, span and created time are kept. Version stays 1, and
            // the row count, scope versions and intervals are not read.
            if (tableInfoBag.UsedSpan == ArchiveTimeSpan.Empty)
                return result;
            result.Version = version;
            result.ExistRowCount = int.Parse(xObject.Attribute("ExistRowCount").Value);
            XElement xIntervals;
            if ((xIntervals = xObject.Element("ScopeVersions")) != null)
                foreach (var xVersion in xIntervals.Elements("ScopeVersion"))
                    result.ScopeVersions[DateTime.ParseExact(xVersion.Attribute("Key").Value, "dd.MM.yyyy", CultureInfo.InvariantCulture)] = (xAttribute = xVersion.Attribute("Value")) != null ? DateTime.SpecifyKind(DateTime.ParseExact(xAttribute.Value, "dd.MM.yyyy HH:mm:ss.fffffff", CultureInfo.InvariantCulture), DateTimeKind.Utc) : null;
            // "Intervals" is tried first; "ExistIntervals" is read only when it is absent. Each
            // TimeInterval is parsed against the used span.
            if ((xIntervals = xObject.Element("Intervals")) != null || (xIntervals = xObject.Element("ExistIntervals")) != null)
                foreach (var xInterval in xIntervals.Elements("TimeInterval"))
                    result.Intervals.Add(ArchiveTimeStampIntervalEx.FromXml(xInterval, tableInfoBag.UsedSpan));
            return result;
        }

        /// <summary>
        /// Updates the equipment's property with the same name, or creates one in the session, and
        /// overwrites the owner, name and unformatted XML. Nothing is committed here; the caller
        /// must commit the unit of work.
        /// </summary>
        public DbEquipProperty SaveToEquipProperty(UnitOfWork session, DbEquip dbEquip)
        {
            var dbEquipProperty = session.Query<DbEquipProperty>().FirstOrDefault(c => c.EquipId == dbEquip && c.Name == GetEquipPropertyName(this.ObjectKey.TableInfo, this.ObjectKey.ArchiveTableType));
            if (dbEquipProperty == null)
                dbEquipProperty = new DbEquipProperty(session);
            dbEquipProperty.EquipId = dbEquip;
            dbEquipProperty.Name = GetEquipPropertyName(this.ObjectKey.TableInfo, this.ObjectKey.ArchiveTableType);
            dbEquipProperty.Value = this.ToXml().ToString(SaveOptions.DisableFormatting);
            return dbEquipProperty;
        }

        /// <summary>
        /// lookTime is only reported to the caller. It stays null for an empty span, a missing
        /// table, or an old statistic whose scope versions all match. It becomes the earliest scope
        /// key that differs, or MinTimeValue when no compatible old statistic is given.
        /// </summary>
        public static PollDataTableStatistic CollectFromDbTable(VspDataSessionBase session, TableInfoBag tableInfoBag, ArchiveTableTypeEnum archiveTableType, int equipId, PollDataTableStatistic statisticOld, out DateTime? lookTime)
        {
            lookTime = null;
            // CreatedTime is the system time from the SpDef session, not local clock time.
            var result = new PollDataTableStatistic(new Key(equipId, tableInfoBag.TableInfo, archiveTableType), tableInfoBag.UsedSpan, session.SessionSpDef.GetSystemTimeOffset());
            if (tableInfoBag.UsedSpan == ArchiveTimeSpan.Empty)
                return result;
            var xpClassInfo = tableInfoBag.TableInfo.GetXPClassInfo(session, archiveTableType);
            // UpdateSchema with true checks the table without creating it. When the table does not
            // exist, the empty statistic is returned.
            if (session.DataLayerSpData.ConnectionProvider.UpdateSchema(true, xpClassInfo.Table) != DevExpress.Xpo.DB.UpdateSchemaResult.FirstTableNotExists)
            {
                // Scope versions come from equipment properties named "State.<table
                // name>.ScopeVersion.<scope>", matched ignoring case. Entries whose suffix
                // GetStartScopeDateTime does not turn into a DateTime are skipped. Values that
                // fail the SQL date format are stored as null.
                var statePropertyStartName = "State." + xpClassInfo.TableName + ".ScopeVersion.";
                var stateProperties = session.SessionSpDef.Query<DbEquipProperty>().Where(c => c.EquipId.Id == equipId && c.Name.StartsWith(statePropertyStartName, StringComparison.InvariantCultureIgnoreCase)).ToArray();
                if (stateProperties.Length > 0)
                    foreach (var stateProperty in stateProperties)
                        if (stateProperty.Name.Length > statePropertyStartName.Length)
                            if (PollDataCommonHelper.GetStartScopeDateTime(stateProperty.Name.Substring(statePropertyStartName.Length, stateProperty.Name.Length - statePropertyStartName.Length))
                                is DateTime scopeKey)
                                result.ScopeVersions[scopeKey] = DateTime.TryParseExact(stateProperty.Value, VspGlobal.VspSqlDateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime) ? DateTime.SpecifyKind(dateTime, DateTimeKind.Utc) : null;
                // Old data is reused only with the same version and the same span, because
                // intervals are stored as timestamps of that span.
                if (statisticOld != null && result.Version == statisticOld.Version && result.TableSpan == statisticOld.TableSpan)
                {
                    // Walks both key-sorted arrays in step and stops at the first mismatch. For
                    // example, new {D1:v1, D2:v2} and old {D1:v1, D2:v3} give lookTime D2. New
                    // {D1, D2, D3} and old {D1, D2}, with equal values, give lookTime D3.
                    var scopeVersionsNew = result.ScopeVersions.OrderBy(c => c.Key).ToArray();
                    var scopeVersionsOld = statisticOld.ScopeVersions.OrderBy(c => c.Key).ToArray();
                    for (int i = 0; i < Math.Max(scopeVersionsNew.Length, scopeVersionsOld.Length); i++)
                    {
                        if (i < scopeVersionsNew.Length && i < scopeVersionsOld.Length)
                        {
                            if (scopeVersionsNew[i].Key == scopeVersionsOld[i].Key && scopeVersionsNew[i].Value == scopeVersionsOld[i].Value)
                                continue;
                            lookTime = VspCommonHelper.Min(scopeVersionsNew[i].Key, scopeVersionsOld[i].Key);
                        }
                        else
                            lookTime = i < scopeVersionsNew.Length ? scopeVersionsNew[i].Key : scopeVersionsOld[i].Key;
                        break;
                    }
                    // No scope changed, so the old count and intervals are taken without querying
                    // the data table.
                    if (lookTime == null)
                    {
                        result.ExistRowCount = statisticOld.ExistRowCount;
                        result.Intervals = ArchiveTimeStampIntervalEx.FillEmptyIntervals(statisticOld.Intervals);
                        return result;
                    }
                }
                else
                    lookTime = ArchiveTimeStamp.MinTimeValue;

                // One aggregate row per equipment. The columns are [0] EquipId, [1] row count, [2]
                // min TimeStamp, [3] max TimeStamp, [4] min Time and [5] max Time. The result is
                // filtered to equipId and grouped by EquipId.
                var projectionProperties = new CriteriaOperatorCollection();
                projectionProperties.Add(DbBaseArchive.Fields.EquipId);
                projectionProperties.Add(new AggregateOperand(null, DbBaseArchive.Fields.TimeStamp, Aggregate.Count));
                projectionProperties.Add(new AggregateOperand(null, DbBaseArchive.Fields.TimeStamp, Aggregate.Min));
                projectionProperties.Add(new AggregateOperand(null, DbBaseArchive.Fields.TimeStamp, Aggregate.Max));
                projectionProperties.Add(new AggregateOperand(null, DbBaseArchive.Fields.Time, Aggregate.Min));
                projectionProperties.Add(new AggregateOperand(null, DbBaseArchive.Fields.Time, Aggregate.Max));
                CriteriaOperator criteriaOperator = new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal);
                var projectionPropertys = new CriteriaOperatorCollection();
                projectionPropertys.Add(DbBaseArchive.Fields.EquipId);
                var projectionDataArray = session.SessionSpData.SelectData(xpClassInfo, projectionProperties, criteriaOperator, projectionPropertys, null, false, 0, 0);
                // When the equipment has no rows, the statistic keeps a zero count and no
                // intervals.
                if (projectionDataArray.Count > 0)
                {
                    result.ExistRowCount = (int)projectionDataArray[0][1];
                    // Start and end combine the minimum, and maximum, of TimeStamp and of Time.
                    // These come from separate aggregates, not necessarily from the same row.
                    var timeStampStart = new ArchiveTimeStamp(tableInfoBag.UsedSpan, (int)projectionDataArray[0][2], (DateTime)projectionDataArray[0][4]);
                    var timeStampEnd = new ArchiveTimeStamp(tableInfoBag.UsedSpan, (int)projectionDataArray[0][3], (DateTime)projectionDataArray[0][5]);
                    // Row count that the span from start to end would need if no stamp were
                    // missing.
                    var needRowCount = ArchiveTimeStamp.GetIntervalRowCount(timeStampStart, timeStampEnd);
                    var existsIsAllPresents = false;
                    // Asks whether any row of this equipment has a Property other than 0.
                    // existsIsAllPresents is true only when the query returns a bool true.
                    var existsIsAllPresentsProperties = new CriteriaOperatorCollection();
                    existsIsAllPresentsProperties.Add(new AggregateOperand(null, DbBaseArchive.Fields.Property, Aggregate.Exists));
                    var existsIsAllPresentsCriteria = CriteriaOperator.And(new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal), new NotOperator(new BinaryOperator(DbBaseArchivePresent.Fields.Property, new ConstantValue(0), BinaryOperatorType.Equal)));
                    var existsIsAllPresentsSelectData = session.SessionSpData.SelectData(xpClassInfo, existsIsAllPresentsProperties, existsIsAllPresentsCriteria, null, null, false, 0, 1);
                    if (existsIsAllPresentsSelectData.Count > 0)
                    {
                        var existsIsAllPresentValue = existsIsAllPresentsSelectData[0][0];
                        if (existsIsAllPresentValue is bool existsIsAllPresent && existsIsAllPresent)
                            existsIsAllPresents = existsIsAllPresent;
                    }

                    // If every expected row exists and all properties are 0, one present interval
                    // with group None covers start to end, and no row scan is needed.
                    if (result.ExistRowCount == needRowCount && !existsIsAllPresents)
                    {
                        result.Intervals.Add(new ArchiveTimeStampIntervalEx(timeStampStart, timeStampEnd, true, DbBaseArchivePropertyEnum.None));
                        return result;
                    }

                    // Old intervals, padded to cover start to end, are checked in order. Each one
                    // that passes is kept, and the scan start moves to just after its end; the
                    // first failure stops the checks.
                    ArchiveTimeStamp? startCheckIntervalTimeStamp = null;
                    if (statisticOld != null && statisticOld.Intervals.Count > 0)
                    {
                        var isCheckError = false;
                        var intervals = ArchiveTimeStampIntervalEx.FillEmptyIntervals(statisticOld.Intervals, timeStampStart, timeStampEnd);
                        foreach (var interval in intervals)
                            if (!CheckArchiveInterval(session, equipId, interval, xpClassInfo, tableInfoBag))
                            {
                                isCheckError = true;
                                break;
                            }
                            else
                            {
                                result.Intervals.Add(interval);
                                startCheckIntervalTimeStamp = interval.TimeEnd + 1;
                            }
                        // If every old interval passed and they span exactly start to end with
                        // lengths summing to needRowCount, the result is complete. For example,
                        // intervals 0–4 and 5–9 with needRowCount 10 qualify.
                        if (!isCheckError && timeStampStart == intervals.Min(c => c.TimeStart) && timeStampEnd == intervals.Max(c => c.TimeEnd) && needRowCount == intervals.Sum(c => ArchiveTimeStamp.GetIntervalRowCount(c.TimeStart, c.TimeEnd)))
                        {
                            result.Intervals = ArchiveTimeStampIntervalEx.FillEmptyIntervals(result.Intervals, timeStampStart, timeStampEnd);
                            return result;
                        }
                    }

                    // Reads the timestamp, time and property of every row from the first unchecked
                    // timestamp onward, or of all rows, in ascending timestamp order.
                    projectionProperties = new CriteriaOperatorCollection();
                    projectionProperties.Add(DbBaseArchive.Fields.TimeStamp);
                    projectionProperties.Add(DbBaseArchive.Fields.Time);
                    projectionProperties.Add(DbBaseArchive.Fields.Property);
                    criteriaOperator = new BinaryOperator(DbBaseArchive.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal);
                    if (startCheckIntervalTimeStamp != null)
                        criteriaOperator = CriteriaOperator.And(criteriaOperator, new BinaryOperator(DbBaseArchive.Fields.TimeStamp, new ConstantValue(startCheckIntervalTimeStamp.Value.ToInt()), BinaryOperatorType.GreaterOrEqual));
                    var sorting = new SortingCollection(new SortProperty(DbBaseArchive.Fields.TimeStamp, DevExpress.Xpo.DB.SortingDirection.Ascending));
                    var rowDataArray = session.SessionSpData.SelectData(xpClassInfo, projectionProperties, criteriaOperator, null, null, false, 0, 0, sorting).
                        Select(c => new System.Tuple<ArchiveTimeStamp, DbBaseArchivePropertyEnum>(new ArchiveTimeStamp(tableInfoBag.UsedSpan, (int)c[0], (DateTime)c[1]), (DbBaseArchivePropertyEnum)c[2])).ToList();
                    // No rows after the verified part: only padding is added to the kept
                    // intervals.
                    if (rowDataArray.Count == 0)
                    {
                        result.Intervals = ArchiveTimeStampIntervalEx.FillEmptyIntervals(result.Intervals, timeStampStart, timeStampEnd);
                        return result;
                    }
                    // Run-length grouping over every timestamp from the first to the last fetched
                    // row. A run closes whenever presence or property changes. For example, rows
                    // at 10 (A), 11 (A) and 13 (B) give present A [10,11], absent None [12,12] and
                    // present B [13,13]. Because the rows are sorted, row only moves forward.
                    var row = 0;
                    var csTimeStampBegin = rowDataArray[0].Item1;
                    var csTimeStampEnd = rowDataArray[rowDataArray.Count - 1].Item1;
                    ArchiveTimeStamp? tsBegin = csTimeStampBegin;
                    ArchiveTimeStamp? tsEnd = csTimeStampBegin;
                    DbBaseArchivePropertyEnum? propGroup = null;
                    bool? rowsExist = null;
                    // On the first timestamp, rowsExist is still null, so a new run always starts
                    // and nothing is added yet.
                    for (var csTimeStamp = csTimeStampBegin; csTimeStamp <= csTimeStampEnd; csTimeStamp++)
                    {
                        var dataRow = (System.Tuple<ArchiveTimeStamp, DbBaseArchivePropertyEnum>)null;
                        // Rows below the current timestamp are skipped, so a second row with an
                        // already visited timestamp does not start a run.
                        for (; row < rowDataArray.Count; row++)
                        {
                            if (rowDataArray[row].Item1 == csTimeStamp)
                            {
                                dataRow = rowDataArray[row];
                                break;
                            }
                            if (rowDataArray[row].Item1 > csTimeStamp)
                                break;
                        }
                        var newRowsExist = dataRow != null;
                        var newPropGroup = dataRow != null ? dataRow.Item2 : DbBaseArchivePropertyEnum.None;
                        if (isNotEqual())
                        {
                            if (tsBegin.HasValue && tsEnd.HasValue && rowsExist.HasValue && propGroup.HasValue)
                                result.Intervals.Add(new ArchiveTimeStampIntervalEx(tsBegin.Value, tsEnd.Value, rowsExist.Value, propGroup.Value));
                            rowsExist = newRowsExist;
                            propGroup = newPropGroup;
                            tsBegin = dataRow != null ? dataRow.Item1 : csTimeStamp;
                            tsEnd = dataRow != null ? dataRow.Item1 : csTimeStamp;
                        }
                        else
                        {
                            if (tsBegin.HasValue)
                                tsEnd = dataRow != null ? dataRow.Item1 : csTimeStamp;
                        }
                        // Reads the state of the current run captured from the enclosing loop.
                        bool isNotEqual()
                        {
                            return newRowsExist != rowsExist || newPropGroup != propGroup;
                        }
                    }
                    // Closes the last open run, which the loop never adds itself.
                    if (tsBegin.HasValue && tsEnd.HasValue && rowsExist.HasValue && propGroup.HasValue)
                        result.Intervals.Add(new ArchiveTimeStampIntervalEx(tsBegin.Value, tsEnd.Value, rowsExist.Value, propGroup.Value));
                    // Pads the verified old intervals and the scanned runs so that together they
                    // cover start to end.
                    result.Intervals = ArchiveTimeStampIntervalEx.FillEmptyIntervals(result.Intervals, timeStampStart, timeStampEnd);
                }
            }
            return result;
        }

        /// <summary>
        /// Runs the shared interval check with this table's equipment, timestamp and property field
        /// names.
        /// </summary>
        static bool CheckArchiveInterval(VspDataSessionBase session, int equipId, ArchiveTimeStampIntervalEx interval, DevExpress.Xpo.Metadata.XPClassInfo tableClassInfo, TableInfoBag tableInfoBag)
        {
            return TableStatisticHelper.CheckArchiveIntervalInternal(session, equipId, interval, tableClassInfo, tableInfoBag.UsedSpan, DbBaseArchive.Fields.EquipId, DbBaseArchive.Fields.TimeStamp, DbBaseArchive.Fields.Property);
        }

        /// <summary>
        /// Latest Time among intervals that have rows; null when no interval has rows.
        /// </summary>
        public DateTime? GetLastRowTime()
        {
            var intervals = this.Intervals.Where(c => c.RowsExist);
            return intervals.Any() ? intervals.Max(c => c.TimeEnd.Time) : null;
        }

        /// <summary>
        /// Same as GetLastRowTime but returns the ArchiveTimeStamp itself.
        /// </summary>
        public ArchiveTimeStamp? GetLastExistTimeStamp()
        {
            var intervals = this.Intervals.Where(c => c.RowsExist);
            return intervals.Any() ? intervals.Max(c => c.TimeEnd) : null;
        }

        /// <summary>
        /// Null sorts first. Two non-null statistics compare by last existing timestamp, where a
        /// null timestamp also sorts first.
        /// </summary>
        public int CompareInternal(IArchiveTableStatistic obj1, IArchiveTableStatistic obj2)
        {
            if (obj1 == null && obj2 == null) return 0;
            if (obj1 == null && obj2 != null) return -1;
            if (obj1 != null && obj2 == null) return 1;
            return Nullable.Compare(obj1.GetLastExistTimeStamp(), obj2.GetLastExistTimeStamp());
        }

        /// <summary>
        /// Anything that is not an IArchiveTableStatistic, including null, compares as equal (0).
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is IArchiveTableStatistic))
                return 0;
            return this.CompareInternal(this, (IArchiveTableStatistic)obj);
        }

        /// <summary>
        /// Text of the last timestamp that has rows, or null when there is none.
        /// </summary>
        public override string ToString()
        {
            var intervals = this.Intervals.Where(c => c.RowsExist);
            return intervals.Any() ? intervals.Max(c => c.TimeEnd).ToString() : null;
        }
    }
}
