/*
 * Contracts that report code reads from its items: a delta and total pair, a timed row that may
 * have an event, a report's type, source and items, and settable holders for view and period
 * settings.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public interface IPresentFieldValuePair
    {
        /// <summary>
        /// Both values are typed as object, so the caller must know the runtime type before doing
        /// arithmetic or formatting on them.
        /// </summary>
        object DeltaValue { get; }
        object TotalValue { get; }
    }
    public interface IAnalysisRow
    {
        DateTime Time { get; }
        bool HasEvent { get; }
    }

    /// <summary>
    /// Offers both the ReportItems list and a single ReportItem.
    /// </summary>
    public interface IReportInfo
    {
        ReportTypeEnum ReportType { get; }
        ReportObjectTypeEnum ReportObjectType { get; }
        List<ReportItemInfo> ReportItems { get; }
        ReportDataSourceEnum DataSource { get; }
        ReportItemInfo ReportItem { get; }
    }

    public interface IPollDataInfoViewProperties
    {
        PollDataInfoViewProperties PollDataInfoView { get; set; }
    }

    public interface IViewWebProperties
    {
        ViewWebProperties ViewWeb { get; set; }
    }

    /// <summary>
    /// Свойства отчетов, определяющие период, за который будет строиться отчет
    /// </summary>
    public interface IReportPeriodProperties
    {
        ContractTimeInfo ContractTime { get; set; }
    }
}
