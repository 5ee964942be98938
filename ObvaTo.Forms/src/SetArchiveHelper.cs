/*
 * Builds default archive read ranges for an equipment parameter table. It looks the table up
 * through its equipment type, builds a time range one archive step wide ending at the current
 * step, and builds an index range from the parameter's array bounds.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using DbEquipTypeParam = ObvaTo.Data.SpDef.DbEquipTypeParam;

namespace ObvaTo.Forms
{
    public static class SetArchiveHelper
    {
        public static TableInfo FindTable(DbEquipTypeParam equipTypeParam)
        {
            var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) equipTypeParam.EquipTypeId.Code);
            return equipTypeInfo != null && equipTypeInfo.Tables.TryGetValue(equipTypeParam.Id, out var tableInfo) ? tableInfo : null;
        }

        public static RangeDef GetDefaultRangeByTime(EquipTypeInfo equipTypeInfo, TableInfo tableInfo)
        {
            // With no table, or a table whose span is empty, the hourly span is used.
            var span = (tableInfo != null) && (tableInfo.Span != ArchiveTimeSpan.Empty) ? tableInfo.Span : ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Hour];
            var maxStamp = new ArchiveTimeStamp(span, DateTime.Now);
            // For interval rows the range is shifted back one span.
            if (equipTypeInfo.GetTableRowTimeType(tableInfo) == TableRowTimeTypeEnum.Interval)
                maxStamp -= 1;
            var minStamp = maxStamp - 1;
            return new RangeDef(new TableKey(minStamp.Time), new TableKey(maxStamp.Time));
        }

        public static RangeDef GetDefaultRangeByIndex(this DbEquipTypeParam equipTypeParam)
        {
            var start = equipTypeParam.ArrayStart.HasValue ? equipTypeParam.ArrayStart.Value : 0;
            var count = equipTypeParam.ArrayCount.HasValue ? equipTypeParam.ArrayCount.Value : 0;
            // Both bounds set to -1 selects the whole index range.
            if ((start == -1) && (count == -1))
                return new RangeDef(0, int.MaxValue);
            // The end is inclusive, so start 5 and count 3 give 5..7.
            return new RangeDef(new TableKey(start), new TableKey(start + count - 1));
        }
    }
}
