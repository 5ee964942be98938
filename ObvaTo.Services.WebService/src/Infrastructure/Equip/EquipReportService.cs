/*
 * Reads, saves and deletes the report assignments attached to equipment, with each call running on
 * the thread pool in its own unit of work. Reports returns an equipment's assignments together
 * with the report forms that equipment may use. Report returns a single assignment, and both calls
 * shape records through GetEquipReport. Save either updates an existing assignment or creates one
 * for an equipment, and Delete removes assignments by key through the client.
 */
using System.Linq;
using System.Threading.Tasks;
using DevExpress.Xpo;
using JetBrains.Annotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.FormReport;
using ObvaTo.Services.WebService.Models.Report;

namespace ObvaTo.Services.WebService.Infrastructure.Equip
{
	#region EquipReportService

	internal class EquipReportService : BaseService
	{
		#region Constructors

		public EquipReportService(VspClient client, StatusInfo statusInfo): base(client, statusInfo)
		{
			
		}

		#endregion

		#region Methods

		/// <summary>
		/// The result holds a "reports" array of assignments and a "forms" object keyed by report
		/// id.
		/// </summary>
		public async Task<JObject> Reports(int id)
		{
			var report = await Task.Run(() =>
			{
				using (var session = VspClient.CreateUnitOfWork())
				{
					var reports = session.Query<DbEquipReport>().Where(r => r.EquipId.Id == id).ToArray();
					var json = new JObject()
					{
						["reports"] = JArray.FromObject(reports.Select(r => GetEquipReport(r))),
						["forms"] = GetForms(id, session)
					};
					return json;
				}
			});

			return report;
		}

		public async Task<JObject> Report(int id)
		{
			var report = await Task.Run(() =>
			{
				using (var session = VspClient.CreateUnitOfWork())
				{
					// Returns null when no record matches. The result is then null as well.
					var reports = session.Query<DbEquipReport>().FirstOrDefault(r => r.Id == id);
					var json = reports != null ? GetEquipReport(reports) : null;
					return json;
				}
			});

			return report;
		}

		/// <summary>
		/// Returns an empty object when the equipment is missing, its type code is not found or it
		/// has no report data source.
		/// </summary>
		private JObject GetForms(int equipId, Session session)
		{
			var reports = new JObject();

			var dbEquip = session.Query<DbEquip>().FirstOrDefault(r => r.Id == equipId);
			if (dbEquip != null &&
			    EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum) dbEquip.EquipTypeId.Code, out var equipType))
			{
				var filter = new ReportFilter(ReportTypeEnum.Equip, equipType.Code, ReportHelper.GetReportDataSource(equipType));
				var user = session.GetObjectByKey<DbUser>(VspClient.UserId, true);
				var limits = UserPropertiesAccess.FromDb(session, user);
				// A non-moderator with LimitReports set is restricted to the reports linked to
				// them in DbUserReport; moderators and users without limits get every report the
				// filter allows.
				if (!VspClient.UserRights.IsModerator() 
                    && limits != null 
                    && limits.LimitReports)
				{
					filter.AllowedReportIds1 = session.Query<DbUserReport>().Where(it => it.UserId == user).Select(it => it.ReportId.Id).ToHashSet();
				}
				// All reports are loaded first and then filtered in memory by filter.AllowObject.
				var allowedReports = session.Query<DbReport>().ToList().Where(r => filter.AllowObject(r)).ToArray();
				// Only the first report data source found is used, and it is shared by every form.
				var dataSource = new VspSelectedData(StatusInfo, dbEquip).GetReportObjects(session, ReportTypeEnum.Equip).FirstOrDefault();
				if (dataSource != null)
				{
					allowedReports.ForEach(r =>
					{
						reports[r.Id.ToString()] = JObject.FromObject(new ReportModel(r, dbEquip, dataSource));
					});
				}
			}

			return reports;
		}

		private JObject GetEquipReport(DbEquipReport equipReport)
		{
            // Season combines flags: winter and summer both set gives Winter|Summer, and neither
            // set leaves None.
            var season = SeasonTypeEnum.None;
            if (equipReport.IsWorkInWinter)
            {
	            season |= SeasonTypeEnum.Winter;
            }
            if (equipReport.IsWorkInSummer)
            {
	            season |= SeasonTypeEnum.Summer;
            }
            var item = new JObject()
            {
				["id"] = equipReport.Id,
                ["objectId"] = equipReport.EquipId.Id,
                ["report"] = equipReport.ReportId.Id,
                ["pattern"] = equipReport.ReportTemplateName,
                ["isBase"] = ReportHelper.ReportIsBase(equipReport.ReportId),
                ["source"] = equipReport.DataSource,
                ["season"] = (int)season,
				["winter"] = equipReport.IsWorkInWinter,
				["summer"] = equipReport.IsWorkInSummer,
				["landscape"] = equipReport.Landscape ?? true
            };
            return item;
		}

		public async Task Save(FormReport report)
		{
			await Task.Run(() =>
			{
				using (var session = VspClient.CreateUnitOfWork())
				{
					DbEquipReport dbEquipReport = null;

					var dbReport = session.Query<DbReport>().FirstOrDefault(r => r.Id == report.Report);
					// An Id takes precedence over ObjectId; if both are missing, or the matching
					// record or equipment is not found, nothing is saved.
					if (report.Id.HasValue)
					{
						dbEquipReport = session.Query<DbEquipReport>().FirstOrDefault(r => r.Id == report.Id.Value);
					}
					else if (report.ObjectId.HasValue)
					{
						var equip = session.Query<DbEquip>().FirstOrDefault(r => r.Id == report.ObjectId.Value);
						if (equip != null)
						{
							dbEquipReport = new DbEquipReport(session)
							{
								EquipId = equip
							};
						}
					}

					if (dbEquipReport != null)
					{
						dbEquipReport.ReportId = dbReport;
						dbEquipReport.ReportTemplateName = report.Pattern;
						dbEquipReport.DataSource = report.Source;
						dbEquipReport.IsWorkInWinter = report.Winter;
						dbEquipReport.IsWorkInSummer = report.Summer;
						// Landscape is kept only for base reports and cleared to null otherwise,
						// which GetEquipReport then shows as true.
						dbEquipReport.Landscape = ReportHelper.ReportIsBase(dbReport) ? report.Landscape : null;

						session.CommitChanges();
					}
				}
			});
		}

		public async Task Delete([NotNull] int[] values)
		{
			await Task.Run(() =>
			{
				using (var session = VspClient.CreateUnitOfWork())
				{
					var objectsToDelete = new System.Collections.Generic.List<DbEquipReport>();
					// Keys with no matching record are skipped, and the remaining list passes
					// through the client's GetObjectsToDelete before deletion.
					objectsToDelete.AddRange(
						values
							.Select(r => session.GetObjectByKey<DbEquipReport>(r))
							.Where(r => r != null)
					);
					VspClient.DeleteObjectsFromDb(VspClient.GetObjectsToDelete(objectsToDelete));
				}
			});
		}

		
		#endregion
	}

	#endregion
}
