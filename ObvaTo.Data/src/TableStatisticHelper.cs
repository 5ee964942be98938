/*
 * Checks with DevExpress XPO aggregate queries whether the stored rows of one object in an archive
 * table agree with an interval summary. Callers pass the table metadata and the operand properties
 * for object id, timestamp and row property. An interval marked as empty is confirmed by an Exists
 * query over its time range. An interval with rows is confirmed by grouping on the object and
 * comparing the row count and the min and max timestamps against the interval.
 */
using System;
using System.Linq;

using DevExpress.Data.Filtering;
using DevExpress.Xpo.Metadata;
using System.Collections.Concurrent;


namespace ObvaTo.Data
{
    static class TableStatisticHelper
    {
        internal static bool CheckArchiveIntervalInternal(VspDataSessionBase session, int objectId, ArchiveTimeStampIntervalEx interval,
            XPClassInfo tableClassInfo, ArchiveTimeSpan archiveTimeSpan,
            OperandProperty fObjectId, OperandProperty fTimeStamp, OperandProperty fProperty)
        {
            // On this branch RowsExist is false, so the final comparison is true only when Exists
            // reports no rows.
            if (!interval.RowsExist)
            {
                var collection = new CriteriaOperatorCollection();
                collection.Add(new AggregateOperand(null, fObjectId, Aggregate.Exists));
                var criteria1 = new BinaryOperator(fObjectId, new ConstantValue(objectId), BinaryOperatorType.Equal);
                // Both interval bounds become ints through ToInt and are inclusive.
                var criteria2 = criteria1 & new BinaryOperator(fTimeStamp, new ConstantValue(interval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual);
                var criteria3 = criteria2 & new BinaryOperator(fTimeStamp, new ConstantValue(interval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual);
                var items = session.SessionSpData.SelectData(tableClassInfo, collection, criteria3, null, null, false, 0, 1, null);
                object item;
                // No result row, or a first value that is not a bool, counts as a mismatch.
                if (items.Count <= 0 || !((item = items[0][0]) is bool))
                    return false;
                bool rowsExist = (bool)item;
                return interval.RowsExist == rowsExist;
            }
            else
            {
                var collection = new CriteriaOperatorCollection();
                collection.Add(fObjectId);
                collection.Add(new AggregateOperand(null, fTimeStamp, Aggregate.Count));
                collection.Add(new AggregateOperand(null, fTimeStamp, Aggregate.Min));
                collection.Add(new AggregateOperand(null, fTimeStamp, Aggregate.Max));
                var criteria1 = new BinaryOperator(fObjectId, new ConstantValue(objectId), BinaryOperatorType.Equal);
                var criteria2 = criteria1 & new BinaryOperator(fTimeStamp, new ConstantValue(interval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual);
                var criteria3 = criteria2 & new BinaryOperator(fTimeStamp, new ConstantValue(interval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual);
                // Only rows whose property equals the interval's RowsProperty are counted.
                var criteria4 = criteria3 & new BinaryOperator(fProperty, new ConstantValue((int)interval.RowsProperty), BinaryOperatorType.Equal);

                var groupBy = new CriteriaOperatorCollection();
                groupBy.Add(fObjectId);

                var items = session.SessionSpData.SelectData(tableClassInfo, collection, criteria4, groupBy, null, false, 0, 0, null);
                // No matching rows means the interval claims rows that do not exist.
                if (items.Count == 0)
                    return false;
                // Result columns follow the order of the collection: index 0 is the object id, 1
                // the count, 2 the minimum timestamp and 3 the maximum.
                var timeStampMin = new ArchiveTimeStamp(archiveTimeSpan, (int)items[0][2]);
                var timeStampMax = new ArchiveTimeStamp(archiveTimeSpan, (int)items[0][3]);
                var rowCount = ArchiveTimeStamp.GetIntervalRowCount(timeStampMin, timeStampMax);
                // Passes only when the counted rows equal GetIntervalRowCount for the found min
                // and max, and both found bounds equal the interval's own bounds.
                return ((rowCount == (int)items[0][1]) && 
                  (interval.TimeStart == timeStampMin) && 
                  (interval.TimeEnd == timeStampMax));
            }
        }
    }
}
