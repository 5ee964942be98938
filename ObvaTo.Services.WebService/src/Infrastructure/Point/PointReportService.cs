/*
 * Serves, saves and deletes the reports attached to a measure-scheme point, returning them as
 * JSON. Each public method runs its database work in a thread-pool task with its own unit of work,
 * so no entities are shared between calls. Reports returns a point's attachments together with,
 * through GetForms, a map of form reports the current user may pick for that point. GetPointReport
 * turns one attachment into JSON for both Reports and Report. Save updates an existing attachment
 * or creates a new one for a point, then commits.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.FormReport;
using ObvaTo.Services.WebService.Models.Report;

namespace ObvaTo.Services.WebService.Infrastructure.Point
{
    internal class PointReportService : BaseService
    {
        public PointReportService(VspClient vspClient, StatusInfo statusInfo) : base(vspClient, statusInfo)
        {
        }

        /// <summary>
        /// The id is a point id, matched against each attachment's MeasureSchemeId. For an unknown
        /// point, "forms" is an empty object and "reports" an empty array.
        /// </summary>
        public async Task<JObject> Reports(int id)
        {
            JObject result = await Task.Run(() =>
            {
                using UnitOfWork session = VspClient.CreateUnitOfWork(true);
                DbMeasureSchemeReport[] reports = session.Query<DbMeasureSchemeReport>().Where(r => r.MeasureSchemeId.Id == id).ToArray();

                return new JObject
                {
                    ["forms"] = GetForms(id, session),
                    ["reports"] = JArray.FromObject(reports.Select(r =>
                    {
                        return GetPointReport(r);
                    }))
                };
            });

            return result;
        }

        public async Task<JObject> Report(int id)
        {
            JObject result = await Task.Run(() =>
            {
                using UnitOfWork session = VspClient.CreateUnitOfWork(true);
                // FirstOrDefault returns null for an unknown id; null is then returned, since
                // GetPointReport reads its fields without a check.
                DbMeasureSchemeReport pointReport = session.Query<DbMeasureSchemeReport>().FirstOrDefault(r => r.Id == id);
                return pointReport == null ? null : GetPointReport(pointReport);
            });

            return result;
        }

        public async Task Save(FormReport report)
        {
            await Task.Run(() =>
            {
                using UnitOfWork session = VspClient.CreateUnitOfWork(true);

                DbMeasureSchemeReport pointReport = null;
                DbReport dbReport = session.Query<DbReport>().FirstOrDefault(r => r.Id == report.Report);

                // An attachment id takes precedence over ObjectId, because this is an else-if. An
                // id with no matching row saves nothing, even when ObjectId is also set, and no
                // error is raised.
                if (report.Id.HasValue)
                {
                    pointReport = session.Query<DbMeasureSchemeReport>().FirstOrDefault(r => r.Id == report.Id.Value);
                }
                else if (report.ObjectId.HasValue)
                {
                    DbMeasureScheme point = session.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == report.ObjectId.Value);

                    if (point != null)
                        pointReport = new DbMeasureSchemeReport(session)
                        {
                            MeasureSchemeId = point
                        };
                }

                // If no attachment was found or created, the call ends silently without
                // committing.
                if (pointReport != null)
                {
                    pointReport.ReportId = dbReport;
                    pointReport.ReportTemplateName = report.Pattern;
                    pointReport.DataSource = report.Source;
                    pointReport.IsWorkInWinter = report.Winter;
                    pointReport.IsWorkInSummer = report.Summer;
                    // Landscape is stored only for base reports and is null otherwise.
                    // GetPointReport then reports that null as true.
                    pointReport.Landscape = ReportHelper.ReportIsBase(dbReport) ? report.Landscape : null;
                    session.CommitChanges();
                }
            });
        }

        /// <summary>
        /// Keys with no matching row are dropped by the null filter. Deletion is done by VspClient
        /// on the set it computes, not through this session.
        /// </summary>
        public async Task Delete(int[] values)
        {
            await Task.Run(() =>
            {
                using UnitOfWork session = VspClient.CreateUnitOfWork(true);
                List<DbMeasureSchemeReport> objects = new();
                objects.AddRange(values.Select(r => session.GetObjectByKey<DbMeasureSchemeReport>(r)).Where(r => r != null));
                var objectsToDelete = VspClient.GetObjectsToDelete(objects);

                VspClient.DeleteObjectsFromDb(objectsToDelete);
            });
        }

        #region Private
        private JObject GetPointReport(DbMeasureSchemeReport pointReport)
        {
            // The two season booleans are folded into flags: winter only gives Winter, both give
            // Winter|Summer, and neither leaves None. The raw booleans are sent alongside the
            // combined value.
            SeasonTypeEnum season = SeasonTypeEnum.None;

            if (pointReport.IsWorkInWinter) season |= SeasonTypeEnum.Winter;
            if (pointReport.IsWorkInSummer) season |= SeasonTypeEnum.Summer;

            return new JObject
            {
                ["id"] = pointReport.Id,
                ["objectId"] = pointReport.MeasureSchemeId.Id,
                ["report"] = pointReport.ReportId.Id,
                ["pattern"] = pointReport.ReportTemplateName,
                ["isBase"] = ReportHelper.ReportIsBase(pointReport.ReportId),
                ["source"] = pointReport.DataSource,
                ["season"] = (int)season,
                ["winter"] = pointReport.IsWorkInWinter,
                ["summer"] = pointReport.IsWorkInSummer,
                ["landscape"] = pointReport.Landscape ?? true
            };
        }

        /// <summary>
        /// Returns form reports keyed by report id as a string. The result stays empty if the point
        /// is missing, its scheme info does not load, it has no node equipment, or the equipment
        /// type code is not found.
        /// </summary>
        private JObject GetForms(int pointId, UnitOfWork session)
        {
            JObject reports = new();

            DbMeasureScheme point = session.Query<DbMeasureScheme>().FirstOrDefault(r => r.Id == pointId);

            if (point != null)
            {
                SchemeInfo pointSchemeInfo = SchemeInfo.Load(FileStore.FromDatabase(point.SchemeId));
                if (pointSchemeInfo != null)
                {
                    EquipTypeCodeEnum? pointEquipTypeCode = null;
                    ReportDataSourceEnum pointDataSource = ReportDataSourceEnum.Undefined;
                    // The equipment type and the data source derived from it feed the filter
                    // below, so form reports are matched to this point's scheme and equipment.
                    if (point.NodeEquipId != null && EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum)point.NodeEquipId.EquipId.EquipTypeId.Code, out EquipTypeInfo pointEquipTypeInfo))
                    {
                        pointEquipTypeCode = pointEquipTypeInfo.Code;
                        pointDataSource = ReportHelper.GetReportDataSource(pointEquipTypeInfo);

                        ReportFilter reportFilter = new(ReportTypeEnum.Form, pointSchemeInfo, pointEquipTypeCode, pointDataSource);

                        DbUser user = session.GetObjectByKey<DbUser>(VspClient.UserId, true);
                        UserPropertiesAccess userPropertiesAccess = UserPropertiesAccess.FromDb(session, user);
                        // Moderators see every report the filter allows. Other users whose
                        // properties set LimitReports are restricted to the report ids linked to
                        // them in DbUserReport.
                        if (!VspClient.UserRights.IsModerator() && userPropertiesAccess != null && userPropertiesAccess.LimitReports)
                        {
                            reportFilter.AllowedReportIds1 = session.Query<DbUserReport>().Where(it => it.UserId == user).Select(it => it.ReportId.Id).ToHashSet();
                        }

                        // ToList loads every report first, so AllowObject runs in memory on each
                        // one rather than in the query.
                        DbReport[] filteredReports = session.Query<DbReport>().ToList().Where(r => reportFilter.AllowObject(r)).ToArray();

                        // One report object for the point is built once and shared by every
                        // ReportModel below.
                        ReportObject reportObject = new VspSelectedData(this.StatusInfo, point).GetReportObjects(session, ReportTypeEnum.Form)[0];

                        VspCommonHelper.ForEach(filteredReports, r =>
                        {
                            reports[r.Id.ToString()] = JObject.FromObject(new ReportModel(r, point, reportObject));
                        });
                    }
                }
            }


            return reports;
        }
        #endregion
    }
}
