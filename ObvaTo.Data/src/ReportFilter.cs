/*
 * Decides which stored reports may be offered for a given object. An instance holds optional id
 * sets that exclude or whitelist reports, plus a description of the report type, object kind and
 * the equipment or schemes involved. AllowObject checks a candidate against each of these in turn.
 * The constructors fill the description from an equipment type code, from one scheme, or from a
 * database report object together with the user's and scheme's report limits.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    using DbReport = SpDef.DbReport;
    public class ReportFilter : ObjectFilter
    {
        /// <summary>
        /// Reports whose ids are in this set are rejected; a null set disables the check.
        /// </summary>
        public HashSet<int> SkipedReportIds { get; set; }
        /// <summary>
        /// When not null, only ids in this set pass; it is filled from the user's own report list.
        /// </summary>
        public HashSet<int> AllowedReportIds1 { get; set; }
        /// <summary>
        /// Second whitelist, filled from the scheme's report list; when both sets exist, a report
        /// must appear in both.
        /// </summary>
        public HashSet<int> AllowedReportIds2 { get; set; }
        public IReportInfo ObjectInfo { get; set; }
        public ReportFilter() { }
        public ReportFilter(ReportTypeEnum reportType, EquipTypeCodeEnum equipTypeCode, ReportDataSourceEnum dataSource)
        {
            ObjectInfo = new ReportTableInfoSettings(reportType, ReportObjectTypeEnum.Equip, dataSource, new ReportItemInfo(equipTypeCode));
        }
        public ReportFilter(ReportTypeEnum reportType, SchemeInfo schemeInfo, EquipTypeCodeEnum? equipTypeCode, ReportDataSourceEnum dataSource)
        {
            ObjectInfo = new ReportTableInfoSettings(reportType, ReportObjectTypeEnum.MeasureScheme, dataSource, new ReportItemInfo(equipTypeCode, schemeInfo));
        }
        public ReportFilter(ReportTypeEnum reportType, ReportObject reportObject, SpDef.DbUser user, ReportDataSourceEnum dataSource)
        {
            if (user != null)
            {
                var userPropertites = UserPropertiesAccess.FromDb(user.Session, user);
                // Moderators get no user limit here. For other users the set is built only when
                // LimitReports is on, so a null set means unrestricted.
                if (!UserRightHelper.IsModerator(user) && userPropertites.LimitReports)
                    AllowedReportIds1 = user.Session.Query<DbUserReport>().Where(it => it.UserId == user).Select(it => it.ReportId.Id).ToHashSet();
            }
            // The item list starts empty and the switch adds items per object kind; any kind not
            // handled below leaves it empty.
            ObjectInfo = new ReportTableInfoSettings(reportType, reportObject.Type, dataSource, new ReportItemInfo[0]);
            switch (reportObject.Type)
            {
                case ReportObjectTypeEnum.Equip:
                    ObjectInfo.ReportItems.Add(new ReportItemInfo((EquipTypeCodeEnum)((DbEquip)reportObject.Object).EquipTypeId.Code));
                    break;
                case ReportObjectTypeEnum.MeasureScheme:
                    var scheme = (DbMeasureScheme)reportObject.Object;
                    var scheme1 = scheme.SchemeId;
                    if (scheme1.LimitReports)
                        AllowedReportIds2 = scheme1.Session.Query<DbSchemeReport>().Where(it => it.SchemeId == scheme1).Select(it => it.ReportId.Id).ToHashSet();
                    var schemeInfo = SchemeInfo.Load(FileStore.FromDatabase(scheme.SchemeId));
                    // NodeEquipId may be null, which yields a null equipment type code alongside
                    // the loaded scheme.
                    ObjectInfo.ReportItems.Add(new ReportItemInfo((EquipTypeCodeEnum?)(scheme.NodeEquipId?.EquipId.EquipTypeId.Code), schemeInfo));
                    break;
                case ReportObjectTypeEnum.MeasureSchemeGroup:
                case ReportObjectTypeEnum.ListOfMeasureSchemes:
                case ReportObjectTypeEnum.BalanceObject:
                    // Group-like objects add one item per measure scheme they return, each with
                    // its own scheme loaded from the database.
                    foreach (var item in reportObject.GetMeasureSchemes())
                        ObjectInfo.ReportItems.Add(new ReportItemInfo((EquipTypeCodeEnum?)item.NodeEquipId?.EquipId.EquipTypeId.Code, SchemeInfo.Load(FileStore.FromDatabase(item.SchemeId))));
                    break;
            }
        }

        public override bool AllowObject(object obj)
        {
            if (!(obj is DbReport dbReport)) return false;
            if (SkipedReportIds != null && SkipedReportIds.Contains(dbReport.Id)) return false;
            if (AllowedReportIds1 != null && !AllowedReportIds1.Contains(dbReport.Id)) return false;
            if (AllowedReportIds2 != null && !AllowedReportIds2.Contains(dbReport.Id)) return false;
            if (ObjectInfo != null)
            {
                IReportInfo reportInfo;
                // Base reports skip the detailed comparison: they pass only for the act and APR
                // report types listed and fail for every other type.
                if (ReportHelper.ReportIsBase(dbReport))
                {
                    switch (ObjectInfo.ReportType)
                    {
                        case ReportTypeEnum.Akt_Pub:
                        case ReportTypeEnum.Akt_Commerz:
                        case ReportTypeEnum.Akt_Gov:
                        case ReportTypeEnum.Akt_Tech:
                        case ReportTypeEnum.APR_Commerz_GovToP:
                        case ReportTypeEnum.APR_Commerz_GovToP_Enegro:
                            return true;
                    }
                    return false;
                }
                reportInfo = ReportTableInfoSettings.FromDb(dbReport);
                // Non-base reports must match the filter's description, as judged by
                // ReportHelper.ValidReport against the settings read from the report itself.
                if (!ReportHelper.ValidReport(ObjectInfo, reportInfo)) return false;
            }
            return true;
        }
    }
}
