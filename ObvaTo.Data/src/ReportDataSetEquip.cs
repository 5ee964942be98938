using System;
using System.ComponentModel;
using System.Data;
using System.Runtime.ConstrainedExecution;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Отчет (отчетная таблица) по прибору.
    /// </summary>
    public class ReportDataSetEquip : ReportDataSet, IPassportData
    {
        /// <summary>
        ///     Вспомогательный объект.
        /// </summary>
        [Browsable(false)]
        public ReportItemDataSetHelper Helper { get; private set; }

        /// <summary>
        ///     Стартовая таблица с отображаемыми значениями.
        /// </summary>
        [Browsable(false)]
        public DataTable Start => Helper?.Start;

        /// <summary>
        ///     Конечная таблица с отображаемыми значениями.
        /// </summary>
        [Browsable(false)]
        public DataTable End => Helper?.End;

        /// <summary>
        ///     Разница с отображаемыми значениями.
        /// </summary>
        [Browsable(false)]
        public DataTable Diff => Helper?.Diff;

        /// <summary>
        ///     Активные события.
        /// </summary>
        [Browsable(false)]
        public DataTable ActiveEvents => Helper?.ActiveEvents;

        /// <summary>
        ///     Сумма.
        /// </summary>
        [Browsable(false)]
        public DataTable Sum => Helper?.Sum;

        /// <summary>
        ///     Среднее.
        /// </summary>
        [Browsable(false)]
        public DataTable Avg => Helper?.Avg;

        /// <summary>
        ///     Вычисленные значения.
        /// </summary>
        [Browsable(false)]
        public DataTable Calc => Helper?.Calc;

        /// <summary>
        ///     Вычисленные значения по ИСР.
        /// </summary>
        [Browsable(false)]
        public DataTable CalcAlritro => Helper?.CalcAlritro;

        /// <summary>
        ///     Измерения.
        /// </summary>
        [Browsable(false)]
        public DataTable Sensor => Helper?.Sensor;

        /// <summary>
        ///     Список датчиков.
        /// </summary>
        [Browsable(false)]
        public DataTable SensorList => Helper?.SensorList;

        /// <summary>
        ///     Температурный график.
        /// </summary>
        [Browsable(false)]
        public DataTable TemperatureGraph => Helper?.TemperatureGraph;

        /// <summary>
        /// Builds the helper that backs every table property, so until this runs (or after Reset)
        /// all table properties return null.
        /// </summary>
        protected override void OnInit(Session session, IReportInfo reportInfo)
        {
            // This data set serves exactly one device, so any other count of report items,
            // including zero, is rejected before any state is touched.
            if (reportInfo.ReportItems.Count != 1)
                throw new InvalidOperationException();

            // Base initialisation runs first and the helper is created only after it, so
            // GenerateFields sees a fully initialised data set.
            base.OnInit(session, reportInfo);

            Helper = new ReportItemDataSetHelper(this);
            // Only the first report item is used; the count check above guarantees index 0 exists
            // and is the only one.
            Helper.GenerateFields(session, reportInfo.ReportItems[0], reportInfo.DataSource);
        }

        /// <summary>
        /// Clears the base state and drops the helper, so every table property reads as null until
        /// OnInit runs again.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            Helper = null;
        }

        #region Статические переменные

        /// <summary>
        /// Members without a parent are top-level table names; the names here differ from the
        /// property names used by the Report members below.
        /// </summary>
        public static readonly ReportDataMember StartMember = new ReportDataMember("StartTable", null); // отображаемые значения
        public static readonly ReportDataMember EndMember = new ReportDataMember("EndTable", null); // отображаемые значения
        public static readonly ReportDataMember DiffMember = new ReportDataMember("DiffTable", null); // отображаемые значения
        public static readonly ReportDataMember ActiveEventsMember = new ReportDataMember("ActiveEventsTable", null); // отображаемые значения
        public static readonly ReportDataMember SumMember = new ReportDataMember("SumTable", null); // отображаемые значения
        public static readonly ReportDataMember AvgMember = new ReportDataMember("AvgTable", null); // отображаемые значения
        public static readonly ReportDataMember CalcMember = new ReportDataMember("CalcTable", null); // отображаемые значения

        public static readonly ReportDataMember CalcAlritroMember = new ReportDataMember("CalcAlritroTable", null); // отображаемые значения по ИСР

        /// <summary>
        /// These members are nested under ReportMember and take their names from the properties via
        /// nameof, so renaming a property changes the member path.
        /// </summary>
        public static readonly ReportDataMember ReportStartMember = new ReportDataMember(nameof(Start), ReportMember); // отображаемые значения с тегами отчета
        public static readonly ReportDataMember ReportEndMember = new ReportDataMember(nameof(End), ReportMember); // отображаемые значения с тегами отчета
        public static readonly ReportDataMember ReportDiffMember = new ReportDataMember(nameof(Diff), ReportMember); // отображаемые значения с тегами отчета
        public static readonly ReportDataMember ReportActiveEventsMember = new ReportDataMember(nameof(ActiveEvents), ReportMember); // отображаемые значения с тегами отчета
        public static readonly ReportDataMember ReportSumMember = new ReportDataMember(nameof(Sum), ReportMember); // отображаемые значения с тегами отчета
        public static readonly ReportDataMember ReportAvgMember = new ReportDataMember(nameof(Avg), ReportMember); // отображаемые значения с тегами отчета
        public static readonly ReportDataMember ReportCalcMember = new ReportDataMember(nameof(Calc), ReportMember); // отображаемые значения с тегами отчета
        /// <summary>
        /// Like its siblings this one is nested under ReportMember rather than resolving at top
        /// level.
        /// </summary>
        public static readonly ReportDataMember ReportCalcAlritroMember = new ReportDataMember(nameof(CalcAlritro), ReportMember); // отображаемые значения по ИСР

        /// <summary>
        /// Archive members are nested under ReportArchiveMember and use their own fixed names, not
        /// property names.
        /// </summary>
        public static readonly ReportDataMember ArchiveStartMember = new ReportDataMember("StartOfArchive", ReportArchiveMember); // архивные значения (Начало месяца) с тегами отчета
        public static readonly ReportDataMember ArchiveEndMember = new ReportDataMember("EndOfArchive", ReportArchiveMember); // архивные значения (Конец месяца) с тегами отчета
        public static readonly ReportDataMember ArchiveDiffMember = new ReportDataMember("DiffOfArchive", ReportArchiveMember); // архивные значения (Разница) с тегами отчета
        public static readonly ReportDataMember ArchiveSumMember = new ReportDataMember("SumOfArchive", ReportArchiveMember); // архивные значения (Сумма) с тегами отчета
        public static readonly ReportDataMember ArchiveAvgMember = new ReportDataMember("AvgOfArchive", ReportArchiveMember); // архивные значения (Среднее) с тегами отчета
        public static readonly ReportDataMember ArchiveCalcMember = new ReportDataMember("CalcOfArchive", ReportArchiveMember); // архивные значения (Вычисляемые поля) с тегами отчета
        #endregion
    }
}
