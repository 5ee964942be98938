/*
 * Keeps a read-only registry of report table makers that is built the first time it is read, plus
 * helpers that add entries to that registry while it is being built. Each Define helper wraps its
 * arguments in a ReportTableInfoSettings, appends a ReportTableInfoMaker to the list it is given,
 * and returns the new entry's report item or settings so the caller can refer to it. InitDefines
 * forces the registry to be built and, when asked, touches every maker's table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Drivers;
using FontStyle = System.Drawing.FontStyle;

namespace ObvaTo.Data
{
    public partial class ReportBaseTemplate
    {
        public const string SumSummaryFuncName = "sumSum";
        public const string AvgSummaryFuncName = "sumAvg";
        public const int DynamicTemplateKey = -2;

        internal static ReadOnlyCollection<ReportTableInfoMaker> ReportTables
        {
            get
            {
                // The collection comes from InitReportTables on the first read and is cached here,
                // so later reads return the same instance.
                if (reportTables == null)
                    reportTables = InitReportTables();
                return reportTables;
            }
        }
        static private ReadOnlyCollection<ReportTableInfoMaker> reportTables;
        internal ReportParameters Parameters { get; set; }
        internal ReportTableInfo TableInfo { get; set; }

        public static void InitDefines(bool check)
        {
            // простой иниц-гет - заполнение всех таблиц
            int c = ReportTables.Count;
            if (check)
            {
                // Each maker's Table is read only for whatever its getter does; the value itself
                // is discarded.
                foreach (var reportTableInfo in ReportTables)
                {
                    var o = reportTableInfo.Table;
                }
            }
        }

        /// <summary>
        /// Delegates with events set to null.
        /// </summary>
        static private ReportItemInfo DefineEquipTable(List<ReportTableInfoMaker> tableMakers, EquipTypeCodeEnum equipTypeCode,
            ReportDataSourceEnum dataSource, Func<ReportTableInfoSettings, ReportTableInfo> makeFunc)
        {
            return DefineEquipTable(tableMakers, equipTypeCode, null, dataSource, makeFunc);
        }

        static private ReportItemInfo DefineEquipTable(List<ReportTableInfoMaker> tableMakers, EquipTypeCodeEnum equipTypeCode,
            string events, ReportDataSourceEnum dataSource, Func<ReportTableInfoSettings, ReportTableInfo> makeFunc)
        {
            var tableInfoSetings = new ReportTableInfoSettings(ReportTypeEnum.ParametersSheet,
                ReportObjectTypeEnum.Equip, equipTypeCode, events, dataSource);
            // The new maker's index is the list count before adding, so the first maker gets 0 and
            // the third gets 2, matching its position in the list.
            tableMakers.Add(new ReportTableInfoMaker(tableMakers.Count, tableInfoSetings, makeFunc));
            return tableInfoSetings.ReportItem;
        }

        /// <summary>
        /// Delegates with the data source fixed to ReportDataSourceEnum.All.
        /// </summary>
        static private ReportItemInfo DefineMsTable(List<ReportTableInfoMaker> tableMakers, SchemeSystemTypeEnum systemType,
            Func<ReportTableInfoSettings, ReportTableInfo> makeFunc)
        {
            return DefineMsTable(tableMakers, systemType, ReportDataSourceEnum.All, makeFunc);
        }

        static private ReportItemInfo DefineMsTable(List<ReportTableInfoMaker> tableMakers, SchemeSystemTypeEnum systemType,
            ReportDataSourceEnum dataSource, Func<ReportTableInfoSettings, ReportTableInfo> makeFunc)
        {
            var tableInfoSetings = new ReportTableInfoSettings(ReportTypeEnum.ParametersSheet, ReportObjectTypeEnum.MeasureScheme, systemType,
                dataSource);
            tableMakers.Add(new ReportTableInfoMaker(tableMakers.Count, tableInfoSetings, makeFunc));
            return tableInfoSetings.ReportItem;
        }

        /// <summary>
        /// Unlike the equipment and scheme helpers, the caller picks the report type here. The data
        /// source is always All, and the whole settings object is returned rather than only its
        /// ReportItem.
        /// </summary>
        static private ReportTableInfoSettings DefineSummaryTable(List<ReportTableInfoMaker> tableMakers,
            ReportTypeEnum reportType, ReportObjectTypeEnum reportObjectType,
            SchemeSystemTypeEnum systemType, Func<ReportTableInfoSettings, ReportTableInfo> makeFunc)
        {
            var tableInfoSetings = new ReportTableInfoSettings(reportType, reportObjectType, systemType,
                ReportDataSourceEnum.All);
            tableMakers.Add(new ReportTableInfoMaker(tableMakers.Count, tableInfoSetings, makeFunc));
            return tableInfoSetings;
        }
    }
}
