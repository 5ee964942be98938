/*
 * Filters objects offered for a report. AllowObject builds a ReportTableInfoSettings that
 * describes the object: an equipment item, a measure scheme, a balance group or a measure scheme
 * group. When ReportInfo is set, the object is accepted only if ReportHelper.ValidReport matches
 * those settings against it. ArchiveType adds a separate check that applies to equipment only.
 */
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class FilterReportObject : ObjectFilter
    {
        public IReportInfo ReportInfo { get; set; }
        public ArchiveTypeEnum? ArchiveType { get; set; }

        public FilterReportObject()
        {
        }

        public FilterReportObject(IReportInfo reportInfo, ArchiveTypeEnum? archiveType)
        {
            this.ReportInfo = reportInfo;
            this.ArchiveType = archiveType;
        }

        public override bool AllowObject(object obj)
        {
            ReportTableInfoSettings reportInfo = null;

            if (obj is DbEquip dbEquip)
            {
                // Equipment without a group connection, or with a type code that is not found,
                // gets no settings. It is then rejected when ReportInfo is set and accepted
                // otherwise.
                if (dbEquip.GroupConnectionId != null && EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code, out EquipTypeInfo equipTypeInfo))
                {
                    if (this.ArchiveType != null)
                    {
                        // Rejected early when its type cannot poll the requested archive, even if
                        // ReportInfo is null.
                        if (!equipTypeInfo.AllowPollDataArchive(this.ArchiveType.Value))
                        {
                            return false;
                        }
                    }

                    reportInfo = new ReportTableInfoSettings(ReportTypeEnum.None, ReportObjectTypeEnum.Equip, ReportDataSourceEnum.Unknown,
                        new[] { new ReportItemInfo((EquipTypeCodeEnum)dbEquip.EquipTypeId.Code) });
                }
            }
            else if (obj is DbMeasureScheme dbMeasureScheme)
            {
                // The scheme file is loaded from the database on each call; a scheme without a
                // node equip passes a null type code.
                var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(dbMeasureScheme.SchemeId));

                reportInfo = new ReportTableInfoSettings(ReportTypeEnum.None, ReportObjectTypeEnum.MeasureScheme, ReportDataSourceEnum.Unknown,
                    new[] { new ReportItemInfo((EquipTypeCodeEnum?)dbMeasureScheme.NodeEquipId?.EquipId.EquipTypeId.Code, schemeInfo) });
            }
            else if (obj is DbBalanceGroup)
            {
                reportInfo = new ReportTableInfoSettings(ReportTypeEnum.None, ReportObjectTypeEnum.BalanceObject, ReportDataSourceEnum.Unknown);
            }
            else if (obj is DbMeasureSchemeGroup dbMeasureSchemeGroup)
            {
                reportInfo = new ReportTableInfoSettings(ReportTypeEnum.None, ReportObjectTypeEnum.MeasureSchemeGroup, ReportDataSourceEnum.Unknown);

                // The first ToArray runs the database query, so the ordering by Number happens in
                // memory and the report items follow the group's numbered order.
                var dbMeasureSchemes = dbMeasureSchemeGroup.Session.Query<DbMeasureSchemeGroupItem>()
                    .Where(it => it.MeasureSchemeGroupId == dbMeasureSchemeGroup)
                    .ToArray()
                    .OrderBy(it => it.Number)
                    .Select(it => it.MeasureSchemeId)
                    .ToArray();

                reportInfo.ReportItems.AddRange(dbMeasureSchemes
                    .Select(dbMeasureScheme =>
                    {
                        var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(dbMeasureScheme.SchemeId));

                        return new ReportItemInfo((EquipTypeCodeEnum?)dbMeasureScheme.NodeEquipId?.EquipId.EquipTypeId.Code, schemeInfo);
                    })
                    .ToList());
            }

            // Objects of any other type leave reportInfo null. With no ReportInfo, every object
            // that reaches this point is accepted.
            if (this.ReportInfo != null)
            {
                if (reportInfo == null || !ReportHelper.ValidReport(reportInfo, this.ReportInfo, false))
                {
                    return false;
                }
            }

            return true;
        }
    }
}
