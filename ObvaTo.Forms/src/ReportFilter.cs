/*
 * Decides whether a DbReport fits a given report object. The constructors record the object type,
 * the equipment type code and the data source, and for schemes also the system type, channel keys
 * and open flag. AllowObject then tests each candidate report against these values. The id sets
 * are checked first. Only non-base reports then go through the object-type rules and the
 * data-source check, so a base report passes whenever the id sets let it through.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;


namespace ObvaTo.Forms
{
    public class ReportFilter : ObjectFilter
    {
        /// <summary>
        /// When null, no report is excluded by id.
        /// </summary>
        public HashSet<int> SkipedReportIds { get; set; } // список id исключенных отчетов

        /// <summary>
        /// When null, reports are not limited by id.
        /// </summary>
        public HashSet<int> AllowedReportIds { get; set; } // список id отфильтрованных отчетов

        public ReportObjectTypeEnum ReportObjectType { get; set; }

        public EquipTypeCodeEnum EquipTypeCode { get; set; }

        public SchemeSystemTypeEnum SchemeSystemType { get; set; }

        public List<SchemeChannelKey> Channels { get; set; }

        public bool IsOpenScheme { get; set; }

        public ReportDataSourceEnum ReportDataSource { get; set; }

        public ReportFilter() { }

        public ReportFilter(ReportObjectTypeEnum reportObjectType, EquipTypeCodeEnum equipTypeCode, ReportDataSourceEnum reportDataSource)
        {
            this.ReportObjectType = reportObjectType;
            this.EquipTypeCode = equipTypeCode;
            this.ReportDataSource = reportDataSource;
        }

        /// <summary>
        /// In the Scheme case, if the scheme file loads as null, SchemeSystemType keeps its default
        /// and Channels stays null. AllowObject then rejects every non-base scheme report when the
        /// filter type is Scheme.
        /// </summary>
        public ReportFilter(ReportObject reportObject, ReportDataSourceEnum reportDataSource)
        {
            this.ReportObjectType = reportObject.Type;
            this.ReportDataSource = reportDataSource;
            switch (reportObject.Type)
            {
                case ReportObjectTypeEnum.Equip:
                    this.EquipTypeCode = (EquipTypeCodeEnum)((DbEquip)reportObject.Object).EquipTypeId.Code;
                    break;

                case ReportObjectTypeEnum.Scheme:
                    var obj = (DbMeasureScheme)reportObject.Object;
                    var scheme = SchemeInfo.Load(FileStore.FromDatabase(obj.SchemeId));
                    if (scheme != null)
                    {
                        this.SchemeSystemType =  scheme.SystemType;
                        this.Channels = scheme.Channels.Select(it => it.Key).ToList();
                        this.IsOpenScheme = scheme.IsOpen;
                    }
                    // With no node equipment the code becomes 0, and AllowObject then rejects any
                    // scheme report that names an equipment type.
                    this.EquipTypeCode = (EquipTypeCodeEnum)(obj.NodeEquipId?.EquipId.EquipTypeId.Code ?? 0);
                    break;
            }
            
        }

        public override bool AllowObject(object obj)
        {
            // Any object that is not a DbReport is rejected.
            if (!(obj is DbReport dbReport)) return false;

            if (this.SkipedReportIds != null && this.SkipedReportIds.Contains(dbReport.Id))
                return false;

            if (this.AllowedReportIds != null && !this.AllowedReportIds.Contains(dbReport.Id))
                return false;

            // Base reports skip both the object-type and the data-source checks.
            if (!ReportHelper.ReportIsBase(dbReport))
            {
                if (this.ReportObjectType != ReportObjectTypeEnum.Any)
                {
                    if (dbReport.ReportObjectType != (int)this.ReportObjectType)
                        return false;

                    switch (this.ReportObjectType)
                    {
                        case ReportObjectTypeEnum.Equip:
                            if(dbReport.EquipTypeId == null)
                                return false;

                            if (dbReport.EquipTypeId.Code != (int)this.EquipTypeCode)
                                return false;
                            break;
                        case ReportObjectTypeEnum.Scheme:
                            // A Scheme filter without a system type or channel list cannot match
                            // any non-base report.
                            if (VspCommonHelper.IsNullOrDefaultValue(SchemeSystemType) || Channels == null)
                                return false;

                            if (!dbReport.SystemType.HasValue)
                                return false;

                            // The report's system type value must be one of the flags set in the
                            // filter's system type.
                            if (!SchemeSystemType.HasFlag((SchemeSystemTypeEnum)dbReport.SystemType.Value))
                                return false;

                            // The open flag is compared only when the report stores it and the
                            // report's system type includes Transf.
                            if (dbReport.IsOpenScheme != null && ((SchemeSystemTypeEnum)dbReport.SystemType.Value).HasFlag(SchemeSystemTypeEnum.Transf))
                            {
                                if (IsOpenScheme != dbReport.IsOpenScheme)
                                    return false;
                            }

                            // Builds the set of channel keys stored for this report. ToList loads
                            // the rows before each row is converted to a key.
                            var channels = dbReport.Session.Query<DbReportChannel>()
                                .Where(it => it.ReportId == dbReport)
                                .ToList()
                                .Select(it => SchemeChannelKey.FormDbReportChannel(it))
                                .ToHashSet();
                            var avaChannelTypes = ObvaTo.Data.SchemeHelper.GetSchemeChannelTypes((SchemeSystemTypeEnum)dbReport.SystemType.Value).ToHashSet();

                            // Each filter channel whose type applies to the report's system type
                            // must appear among the report's channels. Channels of other types are
                            // ignored. For example, with channels A of an applicable type and B of
                            // another type, the report only needs A.
                            foreach (var c in this.Channels)
                            {
                                if (avaChannelTypes.Contains(c.ChannelType) && !channels.Contains(c))
                                    return false;
                            }

                            // If the report names an equipment type, the filter's code must be
                            // non-zero and equal to it.
                            if(dbReport.EquipTypeId != null)
                            {
                                if ((this.EquipTypeCode == 0) || (dbReport.EquipTypeId.Code != (int)this.EquipTypeCode))
                                    return false;
                            }
                            break;
                    }
                }

                // The report passes if its data-source flags share at least one value with the
                // filter's flags. For example, a filter with two flags accepts a report that has
                // either one of them.
                if (this.ReportDataSource != ReportDataSourceEnum.Any)
                {
                    var allowedDataSources = VspCommonHelper.GetEnumUsedFlagValues(ReportDataSource);
                    var dataSources = VspCommonHelper.GetEnumUsedFlagValues((ReportDataSourceEnum)dbReport.DataSource);
                    if (!dataSources.Any(c => allowedDataSources.Contains(c)))
                        return false;
                }
            }
            return true;
        }
    }
}
