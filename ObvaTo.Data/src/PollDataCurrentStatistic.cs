/*
 * Tracks, for one piece of equipment and one poll data type, how many rows the current-values
 * storage table holds and the earliest and latest poll time among them. The statistic is stored as
 * XML in a DbEquipProperty whose name is built from the type, and it is read back through FromXml.
 * It can be rebuilt from the table with an aggregate query in CollectFromDbTable, or advanced from
 * new rows in AppendFromRows, which hands back a new instance instead of changing the current one.
 * Two further queries read the same table: one lists parameter and measure unit pairs, the other
 * reads raw rows within a time window. CreatedTime must be written in exactly the format FromXml
 * parses, and ToXml(true) leaves it out so that IsEqualDataTo compares only the data.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class PollDataCurrentStatistic : IVspObjectKeySupport
    {
        /// <summary>
        /// Front part of the equipment property name, joined to the enum's ToString text by a dot
        /// in GetEquipPropertyName.
        /// </summary>
        public const string Prefix = nameof(PollDataCurrentStatistic);
        /// <summary>
        /// Root element name written by ToXml; FromXml throws ArgumentException for any other root.
        /// </summary>
        public const string XName = "CurrentStatistic";

        public Key ObjectKey { get; private set; }

        /// <summary>
        /// Explicit interface implementation that returns the same Key as the public property.
        /// </summary>
        VspObjectKey IVspObjectKeySupport.ObjectKey { get { return ObjectKey; } }

        public int? Id { get; set; }

        /// <summary>
        /// Set only in the constructor; CollectFromDbTable and AppendFromRows pass the session's
        /// system time.
        /// </summary>
        public DateTimeOffset CreatedTime { get; private set; }

        /// <summary>
        /// Null while no rows have been counted; ToXml then writes no range element and FromXml
        /// leaves it null.
        /// </summary>
        public TimeRange ExistRange { get; private set; }

        public int ExistRowCount { get; private set; }

        public PollDataCurrentStatistic(Key key, DateTimeOffset createdTime)
        {
            ObjectKey = key;
            CreatedTime = createdTime;
        }

        /// <summary>
        /// Compares serialized text without CreatedTime, so statistics built at different moments
        /// are equal when type, count and range match. EquipId is not serialized, so statistics for
        /// different equipment also compare equal when their data matches. A null other throws.
        /// </summary>
        public bool IsEqualDataTo(PollDataCurrentStatistic other)
        {
            return ToXml(true).ToString() == other.ToXml(true).ToString();
        }

        public XElement ToXml()
        {
            return ToXml(false);
        }

        public XElement ToXml(bool onlyForCompare)
        {
            // Attributes are always added in the same order, so text written for the same data
            // compares equal in IsEqualDataTo.
            XElement result = new XElement(XName);
            if (!onlyForCompare)
            {
                // Day.month.year with 24-hour time, the literal text UTC and then the offset as in
                // +03:00; FromXml parses this exact pattern with the invariant culture.
                result.Add(new XAttribute(nameof(CreatedTime), CreatedTime.ToString("dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture)));
            }

            // The type is stored as its integer value; the equipment id is not stored and is
            // supplied by the caller on load.
            result.Add(new XAttribute(nameof(ObjectKey.PollDataType), (int)ObjectKey.PollDataType));

            result.Add(new XAttribute(nameof(ExistRowCount), ExistRowCount));
            if (ExistRange != null)
            {
                result.Add(ExistRange.ToXml(nameof(ExistRange)));
            }

            return result;
        }

        public static string GetEquipPropertyName(PollDataTypeEnum pollDataType)
        {
            return $"{Prefix}.{pollDataType}";
        }

        /// <summary>
        /// Looks up the property by equipment and computed name and returns null when none exists;
        /// malformed XML in Value makes XElement.Parse throw.
        /// </summary>
        public static PollDataCurrentStatistic FromEquipProperty(Session session, DbEquip dbEquip, PollDataTypeEnum pollDataType)
        {
            DbEquipProperty dbEquipProperty = session.Query<DbEquipProperty>().FirstOrDefault(c => c.EquipId == dbEquip && c.Name == PollDataCurrentStatistic.GetEquipPropertyName(pollDataType));
            if (dbEquipProperty == null)
                return null;

            return PollDataCurrentStatistic.FromXml(XElement.Parse(dbEquipProperty.Value), dbEquip.Id);
        }

        public static PollDataCurrentStatistic FromEquipProperty(DbEquipProperty dbEquipProperty)
        {
            // The equipment id comes from the property's EquipId reference, so that reference must
            // be set.
            return PollDataCurrentStatistic.FromXml(XElement.Parse(dbEquipProperty.Value), dbEquipProperty.EquipId.Id);
        }

        /// <summary>
        /// A missing attribute makes .Value throw NullReferenceException. CreatedTime is required
        /// here, so XML from ToXml(true) cannot be loaded back.
        /// </summary>
        public static PollDataCurrentStatistic FromXml(XElement xObject, int equipId)
        {
            if (xObject.Name != XName)
                throw new ArgumentException(xObject.Name.LocalName);

            PollDataTypeEnum pollDataType = (PollDataTypeEnum)int.Parse(xObject.Attribute(nameof(Key.PollDataType)).Value);
            Key key = new Key(equipId, pollDataType);

            PollDataCurrentStatistic result = new PollDataCurrentStatistic(key,
                DateTimeOffset.ParseExact(
                    xObject.Attribute(nameof(CreatedTime)).Value, "dd.MM.yyyy HH:mm:ss \"UTC\"zzz", CultureInfo.InvariantCulture));

            result.ExistRowCount =int.Parse( xObject.Attribute(nameof(ExistRowCount)).Value);

            XElement xExistRange;
            if ((xExistRange = xObject.Element(nameof(ExistRange))) != null)
            {
                result.ExistRange = TimeRange.FromXml(xExistRange, nameof(ExistRange));
            }

            return result;
        }

        public DbEquipProperty SaveToEquipProperty(UnitOfWork session, DbEquip dbEquip)
        {
            // Updates an existing property with the same equipment and name, or creates a new one.
            // Nothing is committed here; the caller's UnitOfWork must commit.
            DbEquipProperty dbEquipProperty = new XPQuery<DbEquipProperty>(session).FirstOrDefault(c => c.EquipId == dbEquip && c.Name == GetEquipPropertyName(ObjectKey.PollDataType));

            if (dbEquipProperty == null)
            {
                dbEquipProperty = new DbEquipProperty(session);
            }

            dbEquipProperty.EquipId = dbEquip;
            dbEquipProperty.Name = GetEquipPropertyName(ObjectKey.PollDataType);
            dbEquipProperty.Value = ToXml().ToString();

            return dbEquipProperty;
        }

        /// <summary>
        /// Starts from the stored count and range and widens them with every matching row. Rows
        /// with a null PollDataType are skipped. HasFlag requires the row's type to contain every
        /// bit of this key's type: with key bits 2, a row of 3 counts because 3&amp;2==2, while a
        /// row of 1 does not.
        /// </summary>
        public bool AppendFromRows(VspDataSessionBase session, IEnumerable<DbTable_CurVal_ParamsBase> rows, out PollDataCurrentStatistic result)
        {
            DateTime? timeStart = ExistRange?.Start;
            DateTime? timeEnd = ExistRange?.End;
            int rowCount = ExistRowCount;
            foreach (DbTable_CurVal_ParamsBase row in rows)
            {
                if (row.PollDataType.HasValue)
                {
                    if ((((PollDataTypeEnum)row.PollDataType.Value)).HasFlag(ObjectKey.PollDataType))
                    {
                        ++rowCount;

                        if (!timeStart.HasValue || timeStart > row.Key.PollTimeUtc)
                            timeStart = row.Key.PollTimeUtc;

                        if (!timeEnd.HasValue || timeEnd < row.Key.PollTimeUtc)
                            timeEnd = row.Key.PollTimeUtc;
                    }
                }
            }

            // A change is detected only through the count. When the count differs, at least one
            // row matched, so timeStart and timeEnd both have values and .Value cannot throw.
            if (rowCount != ExistRowCount)
            {
                result = new PollDataCurrentStatistic(ObjectKey, session.SessionSpDef.GetSystemTimeOffset())
                { ExistRowCount = rowCount, ExistRange = new TimeRange(timeStart.Value, timeEnd.Value) };

                return true;
            }

            // When nothing matched, the same instance comes back and the method returns false, so
            // the caller can skip saving.
            result = this;
            return false;
        }

        public static PollDataCurrentStatistic CollectFromDbTable(VspDataSessionBase session, int equipId, PollDataTypeEnum pollDataType)
        {
            // The starting result has count 0 and no range, and it is returned unchanged when the
            // table is missing or holds no matching rows.
            PollDataCurrentStatistic result = new PollDataCurrentStatistic(new Key(equipId, pollDataType), session.SessionSpDef.GetSystemTimeOffset());

            XPClassInfo dbTable = VspDataHelper.CreateSpDataCurrentClass(session.SessionSpData.Dictionary);
            // UpdateSchema is called with true, so a missing table is reported as
            // FirstTableNotExists instead of being created.
            if (session.DataLayerSpData.ConnectionProvider.UpdateSchema(true, dbTable.Table) == UpdateSchemaResult.FirstTableNotExists)
            {
                return result;
            }

            // The column order fixes the row indexes read below: 0 EquipId, 1 count, 2 min and 3
            // max of PollTimeUtc.
            CriteriaOperatorCollection properties = new CriteriaOperatorCollection
            {
                DbTable_CurVal_ParamsBase.Fields.EquipId
            };

            AggregateOperand countOperand = new AggregateOperand(null, DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, Aggregate.Count);
            properties.Add(countOperand);

            AggregateOperand startOperand = new AggregateOperand(null, DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, Aggregate.Min);
            properties.Add(startOperand);

            AggregateOperand endOperand = new AggregateOperand(null, DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, Aggregate.Max);
            properties.Add(endOperand);

            // (PollDataType & type) == type is the same all-bits rule that HasFlag applies in
            // AppendFromRows, so full and incremental counts agree.
            CriteriaOperator filter = new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.EquipId, new OperandValue(equipId), BinaryOperatorType.Equal);
            filter = CriteriaOperator.And(filter,
                new BinaryOperator(
                    new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.PollDataType, new OperandValue((int)pollDataType), BinaryOperatorType.BitwiseAnd), new OperandValue((int)pollDataType), BinaryOperatorType.Equal)
            );

            CriteriaOperatorCollection groupProperties = new CriteriaOperatorCollection
            {
                DbTable_CurVal_ParamsBase.Fields.EquipId
            };

            var rows = session.SessionSpData.SelectData(dbTable, properties, filter, groupProperties, null, false, 0, 0, null);

            if (rows.Count == 0)
            {
                return result;
            }

            // The filter fixes EquipId, so the grouping gives at most one row.
            result.ExistRowCount = (int)rows[0][1];
            result.ExistRange = new TimeRange((DateTime)rows[0][2], (DateTime)rows[0][3]);

            return result;
        }

        /// <summary>
        /// Returns the distinct parameter and measure unit pairs for one equipment and type,
        /// gathered per parameter id. Rows with a null measure unit are left out. The result is
        /// empty when the table is missing or nothing matches.
        /// </summary>
        public static LoadCurrentParamsResult LoadCurrentParams(Session sessionSpData, int equipId, PollDataTypeEnum pollDataType)
        {
            LoadCurrentParamsResult result = new LoadCurrentParamsResult();

            XPClassInfo dbTable = VspDataHelper.CreateSpDataCurrentClass(sessionSpData.Dictionary);
            // The cast requires the session's data layer to be a BaseDataLayer; any other layer
            // throws InvalidCastException.
            if (((BaseDataLayer)sessionSpData.DataLayer).ConnectionProvider.UpdateSchema(true, dbTable.Table) == UpdateSchemaResult.FirstTableNotExists)
            {
                return result;
            }

            CriteriaOperatorCollection properties = new CriteriaOperatorCollection
            {
                DbTable_CurVal_ParamsBase.Fields.EquipTypeParamId,
                DbTable_CurVal_ParamsBase.Fields.MeasureUnit
            };

            CriteriaOperator filter = new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.EquipId, new ConstantValue(equipId), BinaryOperatorType.Equal);

            filter = CriteriaOperator.And(filter,
                new NotOperator(new NullOperator(DbTable_CurVal_ParamsBase.Fields.MeasureUnit))
                );

            filter = CriteriaOperator.And(filter,
                new BinaryOperator(
                    new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.PollDataType, (int)pollDataType, BinaryOperatorType.BitwiseAnd), new ConstantValue((int)pollDataType), BinaryOperatorType.Equal)
            );

            // Grouping on all three columns returns each parameter and unit pair once. EquipId is
            // grouped but not selected because the filter already fixes it.
            CriteriaOperatorCollection groupProperties = new CriteriaOperatorCollection
            {
                DbTable_CurVal_ParamsBase.Fields.EquipId,
                DbTable_CurVal_ParamsBase.Fields.EquipTypeParamId,
                DbTable_CurVal_ParamsBase.Fields.MeasureUnit
            };


            var rows = sessionSpData.SelectData(dbTable, properties, filter, groupProperties, null, false, 0, 0, null);
            if (rows.Count == 0)
            {
                return result;
            }

            // row[0] is the parameter id and row[1] is the measure unit, following the order of
            // properties. For example, rows (5,1), (5,2) and (7,1) give Params {5: [1,2], 7: [1]}.
            foreach (object[] row in rows)
            {
                if (!result.Params.TryGetValue((int)row[0], out LoadCurrentParamItem item))
                {
                    item = new LoadCurrentParamItem((int)row[0]);
                    result.Params.Add(item.EquipTypeParamId, item);
                }

                item.MeasureUnits.Add((int)row[1]);
            }

            return result;
        }

        /// <summary>
        /// Reads full row objects for one equipment in ascending poll time. The optional parameter
        /// and time bounds narrow the result. A missing table gives an empty array.
        /// </summary>
        public static DbTable_CurVal_ParamsBase[] LoadCurrentRows(Session sessionSpData, DbEquip dbEquip, PollDataTypeEnum pollDataType, int? equipTypeParamId, DateTime? timeStart, DateTime? timeEnd, bool convertToUniversalTime)
        {
            XPClassInfo dbTable = VspDataHelper.CreateSpDataCurrentClass(sessionSpData.Dictionary);
            if (!VspDataHelper.StorageTableExists(sessionSpData, dbTable))
            {
                return new DbTable_CurVal_ParamsBase[0];
            }

            // "> 0" accepts a row that shares any bit with the type, which is looser than the
            // all-bits rule in the other queries: with type 6, a row of 2 matches here but is not
            // counted by CollectFromDbTable.
            CriteriaOperator filter = CriteriaOperator.And(new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.EquipId, new ConstantValue(dbEquip.Id), BinaryOperatorType.Equal),
                new BinaryOperator(new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.PollDataType, (int)pollDataType, BinaryOperatorType.BitwiseAnd), new ConstantValue(0), BinaryOperatorType.Greater));

            if (equipTypeParamId.HasValue)
            {
                filter = CriteriaOperator.And(filter, new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.EquipTypeParamId, new ConstantValue(equipTypeParamId.Value), BinaryOperatorType.Equal));
            }

            if (timeStart.HasValue)
            {
                // ToUniversalTime treats a value of Unspecified kind as local time.
                var stampStart = convertToUniversalTime ? timeStart.Value.ToUniversalTime() : timeStart.Value;
                filter = CriteriaOperator.And(filter, new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, new ConstantValue(stampStart), BinaryOperatorType.GreaterOrEqual));
            }

            if (timeEnd.HasValue)
            {
                DateTime stampEnd = convertToUniversalTime ? timeEnd.Value.ToUniversalTime() : timeEnd.Value;

                // Moves the end bound to the last millisecond of its second, so rows later in that
                // same second are still included: an end of 12:00:05.250 becomes 12:00:05.999.
                // Ticks below one millisecond are dropped.
                stampEnd = new DateTime(stampEnd.Year, stampEnd.Month, stampEnd.Day, stampEnd.Hour, stampEnd.Minute, stampEnd.Second, 999, stampEnd.Kind);
                filter = CriteriaOperator.And(filter, new BinaryOperator(DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, new ConstantValue(stampEnd), BinaryOperatorType.LessOrEqual));
            }

            SortingCollection sorting = new SortingCollection(
                new SortProperty(DbTable_CurVal_ParamsBase.Fields.PollTimeUtc, SortingDirection.Ascending)
                );

            // No row limit is applied, deleted objects are excluded, and force makes the objects
            // load again from the database.
            return sessionSpData.GetObjects(dbTable, filter, sorting, 0, false, true).Cast<DbTable_CurVal_ParamsBase>().ToArray();
        }

        /// <summary>
        /// Identifies a statistic by equipment and poll data type, and orders keys by EquipId
        /// first, then by type.
        /// </summary>
        public class Key : VspObjectKey
        {
            public int EquipId { get; private set; }

            public PollDataTypeEnum PollDataType { get; private set; }

            public Key(int equipId, PollDataTypeEnum pollDataType)
            {
                EquipId = equipId;
                PollDataType = pollDataType;
            }

            protected override int OnGetHashCode()
            {
                // XOR lets different keys share a hash, for example (3,1) and (1,3) both give 2;
                // OnCompare still tells such keys apart.
                return EquipId ^ (int)PollDataType;
            }

            /// <summary>
            /// Casts other to Key without checking, so a key of another type throws
            /// InvalidCastException. Only the sign of the subtraction carries meaning.
            /// </summary>
            protected override int OnCompare(VspObjectKey other)
            {
                if (EquipId == ((Key)other).EquipId)
                {
                    if (PollDataType == ((Key)other).PollDataType)
                    {
                        return 0;
                    }

                    return (int)PollDataType - (int)((Key)other).PollDataType;
                }

                return EquipId - ((Key)other).EquipId;
            }
        }
    }
}
