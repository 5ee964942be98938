/*
 * Carries the outcome of a report check: an error code and, when the longer constructor is used,
 * the equipment settings, table info, contract time, archive interval and table statistics that
 * were gathered. Both constructors are internal, so only this assembly builds it. The one-argument
 * form leaves every property except Error at its default.
 */
namespace ObvaTo.Data
{
    public class ReportCheckViewInfo
    {
        #region FIELDS
        public ErrorEnum Error { get; private set; }

        public EquipSettingsInfo EquipSettingsInfo { get; private set; }
        public TableInfoBag TableInfoBag { get; private set; }
        public TableContractTimeInfo TableContractTime { get; private set; }
        public ArchiveTimeStampInterval Interval { get; private set; }
        /// <summary>
        /// This is the only property that code in the assembly can still change after construction.
        /// </summary>
        public IArchiveTableStatistic TableStatistic { get; internal set; }
        #endregion FIELDS

        internal ReportCheckViewInfo(ErrorEnum error)
        {
            Error = error;
        }
        internal ReportCheckViewInfo(
            ErrorEnum error,
            EquipSettingsInfo equipSettingsInfo,
            TableInfoBag tableInfoBag,
            TableContractTimeInfo tableContractTime,
            ArchiveTimeStampInterval interval,
            IArchiveTableStatistic tableStatistic)
        {
            Error = error;
            EquipSettingsInfo = equipSettingsInfo;
            TableInfoBag = tableInfoBag;
            TableContractTime = tableContractTime;
            Interval = interval;
            TableStatistic = tableStatistic;
        }
    }
}
