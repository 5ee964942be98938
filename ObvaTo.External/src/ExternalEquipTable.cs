/*
 * Describes one archive table of a device: its kind, poll data type, span and a statistic of the
 * rows and time intervals it holds. It is filled either from a device statistic property in
 * OnFromObject or from XML, and written back with OnToXml. The XML refers to the device and the
 * table definition by id, so reading needs Data.Equips and the device type's table list loaded
 * first. GetRowsAtPart and GetGCRowsCount choose Data's archive or current row limit by whether
 * the poll data type has any current part.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.External
{
    [VspContentIdent("Equip.Table")]
    [JsonObject(MemberSerialization = MemberSerialization.OptIn, NamingStrategyType = typeof(CamelCaseNamingStrategy))]
    public class ExternalEquipTable : ExternalDataObject
    {
        [JsonProperty]
        public int Id { get; set; }
        public ExternalEquip Equip { get; set; }
        [JsonProperty]
        public PollDataTypeEnum PollDataType { get; set; }
        [JsonProperty]
        public ExternalTableStatistic TableStatistic { get; set; }
        [JsonProperty]
        public string TableName { get; set; }
        [JsonProperty]
        public ArchiveTableTypeEnum ArchiveTableType { get; set; }
        public TableInfoBag TableInfoBag { get; set; }

        internal List<ExternalEquipSourceTable> SourceTables { get; private set; }

        public int GetRowsAtPart()
        {
            if (!PollDataType.HasAnyCurrent())
                return Data.RowsAtPartArchive;
            return Data.RowsAtPartCurrent;
        }
        /// <summary>
        /// Makes the same choice as GetRowsAtPart and quarters it with integer division: a limit of
        /// 1000 gives 250, and 1003 also gives 250.
        /// </summary>
        public int GetGCRowsCount()
        {
            if (!PollDataType.HasAnyCurrent())
                return Data.RowsAtPartArchive / 4;
            else
                return Data.RowsAtPartCurrent / 4;
        }
        #region ctor
        public ExternalEquipTable()
        {
            SourceTables = new List<ExternalEquipSourceTable>();
        }
        #endregion ctor

        /// <summary>
        /// From the device's statistic property of one archive table (PollDataTableStatistic.*): the device (read
        /// before its tables), the table with its span, its kind and the rows it holds.
        /// </summary>
        protected override void OnFromObject(object obj, params object[] caches)
        {
            var property = (Data.SpDef.DbEquipProperty)obj;
            Id = property.Id;
            // With `as`, an unknown id or an object that is not a device leaves Equip null;
            // OnToXml reads Equip.Id unconditionally and needs a non-null Equip.
            Equip = Data.FindObject(property.EquipId) as ExternalEquip;
            var statistic = PollDataTableStatistic.FromEquipProperty(property);
            // Without a parsed statistic only Id and Equip are set; table bag, kind, poll type and
            // statistic keep their defaults.
            if (statistic == null)
                return;
            TableInfoBag = new TableInfoBag(statistic.ObjectKey.TableInfo, statistic.TableSpan);
            ArchiveTableType = statistic.ObjectKey.ArchiveTableType;
            PollDataType = PollDataCommonHelper.GetPollDataType(statistic.ObjectKey.TableInfo.GetArchiveType());
            TableStatistic = new ExternalTableStatistic { ExistRowCount = statistic.ExistRowCount };
            TableStatistic.ExistIntervals.AddRange(statistic.Intervals);
        }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute(nameof(Id), Id.ToString()));
            xObject.Add(new XAttribute(nameof(Equip) + "Id", Equip.Id.ToString()));
            xObject.Add(new XAttribute(nameof(PollDataType), ((int)PollDataType).ToString()));
            if (TableInfoBag != null)
            {
                xObject.Add(new XAttribute("TableParam" + nameof(TableInfo.ParamId), TableInfoBag.TableInfo.ParamId));
                // The span is written only when the used span differs from the table definition's
                // own span, so the common case adds no attribute.
                if (TableInfoBag.UsedSpan != TableInfoBag.TableInfo.Span)
                    xObject.Add(new XAttribute("Table" + nameof(TableInfo.Span), TableInfoBag.UsedSpan.ToString()));
            }
            xObject.Add(new XAttribute("TableType", (int)ArchiveTableType));
            if (!TableName.IsNullOrWhiteSpace())
                xObject.Add(new XAttribute(nameof(TableName), TableName));
            if (TableStatistic != null)
            {
                xObject.Add(new XAttribute(nameof(TableStatistic.ExistRowCount), TableStatistic.ExistRowCount));
                // Intervals take precedence: the time range is written only when there are no
                // intervals, and OnFromXml checks the two in the same order.
                if (TableStatistic.ExistIntervals.Count > 0)
                {
                    XElement xExistIntervals = new XElement(nameof(TableStatistic.ExistIntervals));
                    foreach (var interval in TableStatistic.ExistIntervals)
                        xExistIntervals.Add(interval.ToXml());
                    xObject.Add(xExistIntervals);
                }
                else if (TableStatistic.ExistTimeRange != null)
                {
                    xObject.Add(TableStatistic.ExistTimeRange.ToXml(nameof(TableStatistic.ExistTimeRange)));
                }
            }
        }
        protected override void OnFromXml(XElement xObject)
        {
            Id = int.Parse(xObject.Attribute("Id").Value);
            // An unknown device id gives a null Equip, and the early return leaves every other
            // member unset.
            Equip = Data.Equips.TryGetValue(int.Parse(xObject.Attribute(nameof(Equip) + "Id").Value), out ExternalEquip currentEquip) ? currentEquip : null;
            if (Equip == null)
                return;
            XAttribute xAttr;
            if ((xAttr = xObject.Attribute(nameof(PollDataType))) != null)
                PollDataType = (PollDataTypeEnum)int.Parse(xAttr.Value);
            if ((xAttr = xObject.Attribute("TableParam" + nameof(TableInfo.ParamId))) != null)
            {
                // The table definition is looked up by its ParamId in the device type's table
                // collection.
                TableInfo tableInfo = Equip.EquipType.Info.Tables[int.Parse(xAttr.Value)];
                if ((xAttr = xObject.Attribute("Table" + nameof(TableInfo.Span))) != null)
                {
                    TableInfoBag = new TableInfoBag(tableInfo, ArchiveTimeSpan.Parse(xAttr.Value));
                }
                else
                {
                    // Without an explicit span, three table ParamIds get a fixed 30-minute span
                    // and every other table passes null to TableInfoBag.
                    ArchiveTimeSpan? tableSpan = null;
                    switch (tableInfo.ParamId)
                    {
                        case 43998:
                        case 134198:
                        case 137198:
                            tableSpan = ArchiveTimeSpan.FromTimes(hours: 0, minutes: 30, seconds: 0);
                            break;
                    }
                    TableInfoBag = new TableInfoBag(tableInfo, tableSpan);
                }
                // An explicit PollDataType attribute wins; only when it is still Unknown is the
                // type derived from the table's archive type, as OnFromObject does.
                if (PollDataType == PollDataTypeEnum.Unknown)
                    PollDataType = PollDataCommonHelper.GetPollDataType(tableInfo.GetArchiveType());
            }
            // TableType is a required attribute, and a missing one throws; ExistRowCount is read
            // only when present.
            // TableStatistic is always created here, even though writing leaves it out when it is
            // null.
            ArchiveTableType = (ArchiveTableTypeEnum)int.Parse(xObject.Attribute("TableType").Value);
            if ((xAttr = xObject.Attribute(nameof(TableName))) != null)
                TableName = xAttr.Value;
            TableStatistic = new ExternalTableStatistic();
            if ((xAttr = xObject.Attribute(nameof(TableStatistic.ExistRowCount))) != null)
                TableStatistic.ExistRowCount = int.Parse(xAttr.Value);
            XElement xExistIntervals, xExistTimeRange;
            if ((xExistIntervals = xObject.Element(nameof(TableStatistic.ExistIntervals))) != null)
            {
                foreach (XElement xInterval in xExistIntervals.Elements("TimeInterval"))
                    TableStatistic.ExistIntervals.Add(ArchiveTimeStampIntervalEx.FromXml(xInterval, TableInfoBag.UsedSpan));
            }
            else if ((xExistTimeRange = xObject.Element(nameof(TableStatistic.ExistTimeRange))) != null)
            {
                TableStatistic.ExistTimeRange = TimeRange.FromXml(xExistTimeRange, nameof(TableStatistic.ExistTimeRange));
            }
        }
    }

    /// <summary>
    /// Pairs a table name with an optional part number; both are fixed once the constructor has run
    /// because their setters are private.
    /// </summary>
    internal class ExternalEquipSourceTable
    {
        internal string TableName { get; private set; }
        internal int? PartNumber { get; private set; }

        internal ExternalEquipSourceTable(string tableName, int? partNumber = null)
        {
            TableName = tableName;
            PartNumber = partNumber;
        }
    }
}
