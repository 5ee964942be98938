/*
 * Holds the tabular result of one analysis run, mainly for charting. The result has a DataTable, a
 * list of chart field descriptions and the merged time ranges in which events occurred. The
 * constructor creates the Time and HasEvent columns that every row needs and registers the Time
 * field. A caller then adds field descriptions with AddField and fills the table with the
 * FillTable overload matching its row type. Each overload appends its own value columns to the
 * same table and loads one row per input item. FillEventRanges must come after filling, since it
 * reads only the rows already in the table.
 */
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Результат выполнения алгоритма <see cref="MeasureSchemeAnalysisAlgorithm"/>
    /// </summary>
    public class MeasureSchemeAnalysisData
    {
        #region ==================== Properties

        /// <summary>
        /// Свойства графиков
        /// </summary>
        public List<AnalysisFieldInfo> Fields { get; private set; }

        /// <summary>
        /// Колонка "дата и время"
        /// </summary>
        public DataColumn ColumnTime { get; private set; }

        /// <summary>
        /// Колонка "наличие события".
        /// </summary>
        public DataColumn ColumnHasEvent { get; private set; }

        /// <summary>
        /// One row per analysis row. It is created empty in the constructor and shared by every
        /// FillTable overload, which add their columns to it.
        /// </summary>
        public DataTable Table { get; private set; }

        /// <summary>
        /// Each array has two elements, the start and the end of one merged event interval,
        /// appended by FillEventRanges.
        /// </summary>
        public List<DateTime[]> EventRanges { get; private set; }

        #endregion

        #region ==================== Constructors

        /// <summary>
        /// Per-instance generator, so the colors handed out by AddField depend on the order of
        /// AddField calls on this object.
        /// </summary>
        private readonly ColorGenerator colorGenerator = new ColorGenerator();

        /// <summary>
        /// Time and HasEvent are created first so that every FillTable overload can fill them
        /// without adding them itself.
        /// </summary>
        public MeasureSchemeAnalysisData()
        {
            Table = new DataTable();
            ColumnTime = Table.AddColumn("Time", typeof(DateTime), false, false);
            ColumnHasEvent = Table.AddColumn("HasEvent", typeof(Boolean), false, false);

            Fields = new List<AnalysisFieldInfo>();
            // Added directly rather than through AddField, so this first field never draws a color
            // from the generator.
            Fields.Add(new AnalysisFieldInfo("Time", "Дата", typeof(DateTime)));

            EventRanges = new List<DateTime[]>();
        }

        #endregion

        #region ==================== Methods

        /// <summary>
        /// Only Double fields with no color set receive a generated color. A field that already has
        /// a color keeps it and takes none from the generator, so later automatic colors are not
        /// shifted by it.
        /// </summary>
        public void AddField(AnalysisFieldInfo field)
        {
            // автоматически назначить цвет линиям
            if (field.Color == System.Drawing.Color.Empty &&
                field.TypeCode == TypeCode.Double)
                field.Color = colorGenerator.GetNext();

            Fields.Add(field);
        }

        /// <summary>
        /// Adds Value, Lo and Hi columns, then copies time, event flag and the three values from
        /// each item into a new row.
        /// </summary>
        public void FillTable(List<AnalysisRowOutOfSetPoint> analysisRows)
        {
            var cValue = Table.AddColumn("Value", typeof(Double), true, false);
            var cLo = Table.AddColumn("Lo", typeof(Double), true, false);
            var cHi = Table.AddColumn("Hi", typeof(Double), true, false);

            // BeginLoadData suspends notifications, index maintenance and constraint checks while
            // rows are added; EndLoadData restores them, so a constraint violation shows up there
            // instead of at Rows.Add.
            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                // NewRow yields a detached row that already has every column added so far; it
                // joins the table only at Rows.Add.
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                dataRow.SetValue(cValue, analysisRow.Value);
                dataRow.SetValue(cLo, analysisRow.Lo);
                dataRow.SetValue(cHi, analysisRow.Hi);
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// Adds temperature and weight columns, each with a threshold column. The threshold columns
        /// are named "TemperatureThereshold" and "WeightThereshold", so anything binding to them by
        /// name must use that exact spelling.
        /// </summary>
        public void FillTable(List<AnalysisRowNullMass> analysisRows)
        {
            var cTemperature = Table.AddColumn("Temperature", typeof(Double), true, false);
            var cTemperatureThreshold = Table.AddColumn("TemperatureThereshold", typeof(Double), true, false);
            var cWeight = Table.AddColumn("Weight", typeof(Double), true, false);
            var cWeightThreshold = Table.AddColumn("WeightThereshold", typeof(Double), true, false);

            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                dataRow.SetValue(cTemperature, analysisRow.Temperature);
                dataRow.SetValue(cTemperatureThreshold, analysisRow.TemperatureThreshold);
                dataRow.SetValue(cWeight, analysisRow.Weight);
                dataRow.SetValue(cWeightThreshold, analysisRow.WeightThreshold);
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// Adds SoIn, SoOut, GvsIn, GvsOut, Value and SetPoint columns in that order, then one row
        /// per item.
        /// </summary>
        public void FillTable(List<AnalysisRowNotBalance> analysisRows)
        {
            var cSoIn = Table.AddColumn("SoIn", typeof(Double), true, false);
            var cSoOut = Table.AddColumn("SoOut", typeof(Double), true, false);
            var cGvsIn = Table.AddColumn("GvsIn", typeof(Double), true, false);
            var cGvsOut = Table.AddColumn("GvsOut", typeof(Double), true, false);
            var cValue = Table.AddColumn("Value", typeof(Double), true, false);
            var cSetPoint = Table.AddColumn("SetPoint", typeof(Double), true, false);

            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                dataRow.SetValue(cSoIn, analysisRow.SoIn);
                dataRow.SetValue(cSoOut, analysisRow.SoOut);
                dataRow.SetValue(cGvsIn, analysisRow.GvsIn);
                dataRow.SetValue(cGvsOut, analysisRow.GvsOut);
                dataRow.SetValue(cValue, analysisRow.Value);
                dataRow.SetValue(cSetPoint, analysisRow.SetPoint);
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// The number of value columns comes from count, not from the rows. Columns Value1 to
        /// ValueN are created, and every row must have at least count entries in Values or indexing
        /// throws. Example: count 3 gives Value1, Value2, Value3 and then SetPoint. With count 0
        /// only SetPoint is added.
        /// </summary>
        public void FillTable(List<AnalysisRowMinusAnyChannel> analysisRows, Int32 count)
        {
            var cValues = new List<DataColumn>();
            for (var i = 0; i < count; i++)
            {
                var cValue = Table.AddColumn($"Value{i + 1}", typeof(Double), true, false);
                cValues.Add(cValue);
            }
            var cSetPoint = Table.AddColumn("SetPoint", typeof(Double), true, false);

            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                for (var i = 0; i < count; i++)
                {
                    // Values[i] goes to column Value{i+1}, because the list index is zero-based
                    // while the column names start at 1.
                    dataRow.SetValue(cValues[i], analysisRow.Values[i]);
                }
                dataRow.SetValue(cSetPoint, analysisRow.SetPoint);
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// Adds only Value and SetPoint beside the shared columns.
        /// </summary>
        public void FillTable(List<AnalysisRowMinus> analysisRows)
        {
            var cValue = Table.AddColumn("Value", typeof(Double), true, false);
            var cSetPoint = Table.AddColumn("SetPoint", typeof(Double), true, false);

            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                dataRow.SetValue(cValue, analysisRow.Value);
                dataRow.SetValue(cSetPoint, analysisRow.SetPoint);
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// Adds one String column, Error, holding each row's error text.
        /// </summary>
        public void FillTable(List<AnalysisRowBadData> analysisRows)
        {
            var cError = Table.AddColumn("Error", typeof(String), true, false);

            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                dataRow.SetValue(cError, analysisRow.Error);
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// Adds Value, Avg, Deviation, Lo and Hi columns.
        /// </summary>
        public void FillTable(List<AnalysisRowOutOfAvg> analysisRows)
        {
            var cValue = Table.AddColumn("Value", typeof(Double), true, false);
            var cAvg = Table.AddColumn("Avg", typeof(Double), true, false);
            var cDeviation = Table.AddColumn("Deviation", typeof(Double), true, false);
            var cLo = Table.AddColumn("Lo", typeof(Double), true, false);
            var cHi = Table.AddColumn("Hi", typeof(Double), true, false);

            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                dataRow.SetValue(cValue, analysisRow.Value);
                dataRow.SetValue(cAvg, analysisRow.Avg);
                dataRow.SetValue(cDeviation, analysisRow.Deviation);
                dataRow.SetValue(cLo, analysisRow.Lo);
                dataRow.SetValue(cHi, analysisRow.Hi);
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// Adds AvgNight, AvgAll, Value and SetPoint columns.
        /// </summary>
        public void FillTable(List<AnalysisRowLeak> analysisRows)
        {
            var cAvgNight = Table.AddColumn("AvgNight", typeof(Double), true, false);
            var cAvgAll = Table.AddColumn("AvgAll", typeof(Double), true, false);
            var cValue = Table.AddColumn("Value", typeof(Double), true, false);
            var cSetPoint = Table.AddColumn("SetPoint", typeof(Double), true, false);

            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                dataRow.SetValue(cAvgNight, analysisRow.AvgNight);
                dataRow.SetValue(cAvgAll, analysisRow.AvgAll);
                dataRow.SetValue(cValue, analysisRow.Value);
                dataRow.SetValue(cSetPoint, analysisRow.SetPoint);
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// Adds Direct, Reverse, Delta, Avg, Value and SetPoint columns.
        /// </summary>
        public void FillTable(List<AnalysisRowDischarge> analysisRows)
        {
            var cDirect = Table.AddColumn("Direct", typeof(Double), true, false);
            var cReverse = Table.AddColumn("Reverse", typeof(Double), true, false);
            var cDelta = Table.AddColumn("Delta", typeof(Double), true, false);
            var cAvg = Table.AddColumn("Avg", typeof(Double), true, false);
            var cValue = Table.AddColumn("Value", typeof(Double), true, false);
            var cSetPoint = Table.AddColumn("SetPoint", typeof(Double), true, false);

            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                dataRow.SetValue(cDirect, analysisRow.Direct);
                dataRow.SetValue(cReverse, analysisRow.Reverse);
                dataRow.SetValue(cDelta, analysisRow.Delta);
                dataRow.SetValue(cAvg, analysisRow.Avg);
                dataRow.SetValue(cValue, analysisRow.Value);
                dataRow.SetValue(cSetPoint, analysisRow.SetPoint);
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// Four Double columns plus two String season columns. Each season value is stored as the
        /// text returned by GetDescription, so the table holds display text, not the enum value.
        /// </summary>
        public void FillTable(List<AnalysisRowSeason> analysisRows)
        {
            var cT1 = Table.AddColumn("t1", typeof(Double), true, false);
            var cT2 = Table.AddColumn("t2", typeof(Double), true, false);
            var cGm1 = Table.AddColumn("Gm1", typeof(Double), true, false);
            var cGm2 = Table.AddColumn("Gm2", typeof(Double), true, false);
            var cCurSeason = Table.AddColumn("CurSeason", typeof(String), true, false);
            var cMustSeason = Table.AddColumn("MustSeason", typeof(String), true, false);

            Table.BeginLoadData();
            foreach (var analysisRow in analysisRows)
            {
                var dataRow = Table.NewRow();
                dataRow.SetValue(ColumnTime, analysisRow.Time);
                dataRow.SetValue(ColumnHasEvent, analysisRow.HasEvent);
                dataRow.SetValue(cT1, analysisRow.T1);
                dataRow.SetValue(cT2, analysisRow.T2);
                dataRow.SetValue(cGm1, analysisRow.Gm1);
                dataRow.SetValue(cGm2, analysisRow.Gm2);
                dataRow.SetValue(cCurSeason, analysisRow.CurSeason.GetDescription());
                dataRow.SetValue(cMustSeason, analysisRow.MustSeason.GetDescription());
                Table.Rows.Add(dataRow);
            }
            Table.EndLoadData();
        }

        /// <summary>
        /// Walks the rows in time order and merges each run of consecutive rows with HasEvent true
        /// into one range; a row without an event closes the run. A range starts at the first event
        /// time and ends at ArchiveTimeStamp.Move(tableSpan, t, 1) of the last event time t in the
        /// run. Example, if Move adds one hour for an hourly span: 10:00 true, 11:00 true, 12:00
        /// false, 13:00 true gives [10:00, 12:00] and [13:00, 14:00]. Ranges are appended to
        /// EventRanges without clearing it.
        /// </summary>
        public void FillEventRanges(ArchiveTimeSpan tableSpan)
        {
            DateTime[] currentRange = null;
            // Sorting is needed because rows keep insertion order, while merging depends on rows
            // being adjacent in time.
            foreach (var dataRow in Table.AsEnumerable().OrderBy(it => it.Field<DateTime>(ColumnTime)))
            {
                var time = dataRow.Field<DateTime>(ColumnTime);
                var hasEvent = dataRow.Field<Boolean>(ColumnHasEvent);
                if (hasEvent)
                {
                    // The new array is stored in EventRanges and also kept in currentRange, so
                    // later writes to currentRange[1] extend the stored range in place.
                    if (currentRange == null)
                    {
                        // начало временного интервала
                        EventRanges.Add(currentRange = new[] { time, ArchiveTimeStamp.Move(tableSpan, time, 1) });
                    }

                    // свдинуть конец интервала
                    currentRange[1] = ArchiveTimeStamp.Move(tableSpan, time, 1);
                }
                else
                {
                    // закончился интервал
                    currentRange = null;
                }
            }
        }

        #endregion
    }
}
