/*
 * Holds the settings that describe one report table: report type, object type, data source and a
 * list of report items. The settings are built from constructors, from a stored DbReport and its
 * item rows, or by copying another IReportInfo. Clone gives the copy its own item list.
 * ReportTableInfoMaker pairs a settings object with an index and builds its ReportTableInfo on
 * first access by calling a supplied function. The built table is then reused.
 */
using DevExpress.XtraReports.UI;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;
using System.Runtime.CompilerServices;
using DevExpress.Xpo;
using System;
using System.Linq.Expressions;

namespace ObvaTo.Data;

internal class ReportTableInfoMaker
{
    Func<ReportTableInfoSettings, ReportTableInfo> MakeFunc;
    internal ReportTableInfoSettings Settings { get; private set; }
    internal int Index { get; private set; } = -1;

    ReportTableInfo table;
    internal ReportTableInfo Table
    {
        get
        {
            // The first check skips the lock once the table exists. The second check, inside the
            // lock, stops two threads that both saw null from calling MakeFunc twice.
            if (table == null)
                lock (this)
                    if (table == null)
                    {
                        table = MakeFunc(Settings);
                        // The built table takes the maker's index, so each table reports its
                        // position.
                        table.Index = Index;
                    }
            return table;
        }
    }

    internal ReportTableInfoMaker(int index, ReportTableInfoSettings settings, Func<ReportTableInfoSettings, ReportTableInfo> makeFunc)
    {
        Index = index;
        Settings = settings ?? throw new ArgumentNullException(nameof(settings));

        MakeFunc = makeFunc;
    }
}

public class ReportTableInfoSettings : IReportInfo, ICloneable
{
    public ReportTypeEnum ReportType { get; private set; }
    public ReportObjectTypeEnum ReportObjectType { get; private set; }
    public ReportDataSourceEnum DataSource { get; set; }

    public ReportItemInfo ReportItem
    {
        get
        {
            // A single item is returned only for these four object types, and only when exactly
            // one item is present. For example, Equip with two items or zero items throws, as does
            // any other object type.
            switch (ReportObjectType)
            {
                case ReportObjectTypeEnum.Equip:
                case ReportObjectTypeEnum.MeasureScheme:
                case ReportObjectTypeEnum.Initiator:
                case ReportObjectTypeEnum.Проводник:
                    if (ReportItems.Count != 1)
                        throw new InvalidOperationException();
                    return ReportItems[0];
                default:
                    throw new InvalidOperationException();
            }
        }
    }
    /// <summary>
    /// The setter is private, but the list is still mutable through the getter. Clone replaces the
    /// list instead of sharing it.
    /// </summary>
    public List<ReportItemInfo> ReportItems { get; private set; } = [];

    private ReportTableInfoSettings() { }

    /// <summary>
    /// Uses the All data source and passes no items, so ReportItems starts empty.
    /// </summary>
    public ReportTableInfoSettings(
        ReportTypeEnum reportType,
        ReportObjectTypeEnum reportObjectType
        )
        : this(reportType, reportObjectType, ReportDataSourceEnum.All)
    { 
    }

    public ReportTableInfoSettings(
        ReportTypeEnum reportType,
        ReportObjectTypeEnum reportObjectType,
        EquipTypeCodeEnum equipTypeCode,
        string events,
        ReportDataSourceEnum dataSource)
        : this(reportType, reportObjectType, dataSource, new ReportItemInfo(equipTypeCode, events))
    {
    }
    /// <summary>
    /// Always yields a MeasureScheme with one item carrying the scheme.
    /// </summary>
    public ReportTableInfoSettings(
        ReportTypeEnum reportType,
        SchemeInfo schemeInfo,
        ReportDataSourceEnum dataSource)
        : this(reportType, ReportObjectTypeEnum.MeasureScheme, dataSource, new ReportItemInfo(null, schemeInfo))
    {
    }
    /// <summary>
    /// Creates one item from the system type with an empty array.
    /// </summary>
    public ReportTableInfoSettings(
        ReportTypeEnum reportType,
        ReportObjectTypeEnum reportObjectType,
        SchemeSystemTypeEnum systemType,
        ReportDataSourceEnum dataSource)
        : this(reportType, reportObjectType, dataSource, new ReportItemInfo(systemType, []))
    {
    }
    public ReportTableInfoSettings(
        ReportTypeEnum reportType,
        ReportObjectTypeEnum reportObjectType,
        ReportDataSourceEnum dataSource,
        params ReportItemInfo[] reportItems)
    {
        ReportType = reportType;
        ReportObjectType = reportObjectType;
        DataSource = dataSource;
        ReportItems.AddRange(reportItems);
    }

    public static ReportTableInfoSettings FromDb(DbReport report)
    {
        var rm = new ReportTableInfoSettings();
        // The stored numbers are cast straight to the enums. A number outside an enum's range
        // becomes an unnamed enum value rather than an error.
        rm.ReportType = (ReportTypeEnum)report.ReportType;
        rm.ReportObjectType = (ReportObjectTypeEnum)report.ReportObjectType;
        rm.DataSource = (ReportDataSourceEnum)report.DataSource;

        // Item rows are found by querying the report's own session for items whose ReportId refers
        // to this report.
        foreach (var rit in report.Session.Query<DbReportItem>().Where(it => it.ReportId == report))
            rm.ReportItems.Add(ReportItemInfo.FromDb(rit));

        return rm;
    }

    public static ReportTableInfoSettings FromOther(IReportInfo report)
    {
        var rt = new ReportTableInfoSettings();
        rt.ReportType = report.ReportType;
        rt.ReportObjectType = report.ReportObjectType;
        rt.DataSource = report.DataSource;

        // The item references are copied into a new list, so adding or removing items here does
        // not change the source's collection.
        foreach (var rit in report.ReportItems)
            rt.ReportItems.Add(rit);

        return rt;
    }

    public object Clone()
    {
        // MemberwiseClone alone would share the item list. Replacing it with ToList separates the
        // lists, while the item objects stay shared.
        var result = (ReportTableInfoSettings)MemberwiseClone();
        result.ReportItems = ReportItems.ToList();
        return result;
    }
}
