/*
 * Reads and writes the server-wide settings that a settings page shows in groups: common, polling,
 * reports, temperature graph, mailing, view and certificate settings. Props opens one unit of work
 * and reads every group. It also asks each server node for its ports, then flattens it all into
 * one JObject. Save takes the posted SystemData, rewrites only the groups whose section is not
 * null, and commits everything in one CommitChanges at the end. TestEmail and TestSms send one
 * test message through a helper that reports back by events, and wait for those events before they
 * return a Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Enums;
using ObvaTo.Api.Services.Models;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Guardant;
using ObvaTo.Services.Clients;
using ObvaTo.Services.WebService.Infrastructure.Base;
using ObvaTo.Services.WebService.Models.Systems;
using SmtpProperties = ObvaTo.Data.SmtpProperties;

namespace ObvaTo.Services.WebService.Infrastructure.Systems
{
	// System
	internal class SystemService : BaseService
	{
		/// <summary>
		/// Takes no action of its own; the client and status info go to BaseService.
		/// </summary>
		public SystemService(VspClient client, StatusInfo statusInfo) : base(client, statusInfo)
		{
		}

		/// <summary>
		/// Builds the whole settings tree in one pass; the JSON keys written here are the same
		/// names Save reads back through SystemData, so renaming one side breaks the round trip.
		/// </summary>
		public async Task<JObject> Props(CancellationToken ct = default)
		{
			// All database and port calls inside are synchronous, so the body runs on a pool
			// thread and the caller only awaits the finished JObject.
			var res = await Task.Run(() =>
			{
				var data = new JObject();

				// Every group in this method is read through this single unit of work, which is
				// disposed when the tree is complete.
				using (var uow = VspClient.CreateUnitOfWork())
				{
					// Общие свойства
					var common = CommonProperties.FromDb(uow);

					// Альтернативный сервер
					var isAlone = uow.Query<DbSystemNode>().Count() == 1;

					// Maps each server node to its ports; a null value means the node did not
					// answer in time or the call failed.
					var portsCollection = new Dictionary<DbSystemNode, IEnumerable<Port>>();
					// Nodes are loaded into an array first, then filtered in memory to those
					// having the Server component.
					foreach (var item in uow.Query<DbSystemNode>().ToArray().Where(r => r.HasComponents(SetupComponent.Server)))
					{
						// Each node gets its own 4-second limit, linked with the caller's token,
						// so one slow node cannot hold up the whole response.
						var cts = new CancellationTokenSource(TimeSpan.FromSeconds(4));
						var cts2 = CancellationTokenSource.CreateLinkedTokenSource(ct, cts.Token);
						try
						{
							portsCollection[item] = new PortHelper(VspClient).GetPorts(item.Id, true, cts2.Token);
						}
						catch
						{
							// Only a cancellation by the caller is rethrown; a timeout or any
							// other failure leaves the node in the result with no ports.
							if (ct.IsCancellationRequested)
								throw;

							// Storing null rather than skipping keeps the node listed in "servers"
							// and lets the SMS lookup below tell "no ports" from "no node".
							portsCollection[item] = null;
						}
					}

					// Servers are sorted by name, and a null port list becomes an empty JArray, so
					// the client always gets an array.
					var servers = portsCollection.OrderBy(r => r.Key.Name).Select(r => new { Id = r.Key.Id, Name = r.Key.Name, Ports = r.Value != null ? JArray.FromObject(r.Value) : new JArray() }).ToArray();

					data["server"] = new JObject
					{
						["servers"] = JArray.FromObject(servers.Select(r => new JObject
						{
							["id"] = r.Id,
							["name"] = r.Name,
							["ports"] = r.Ports,
						})),
						["isAlone"] = isAlone,
					};

					// When no default node is stored (0), the first server in name order is shown
					// instead; with no servers at all the value stays 0.
					var systemNode = common.DefaultSystemNode;
					if (systemNode == 0)
					{
						var firstItem = servers.FirstOrDefault();
						if (firstItem != null)
							systemNode = firstItem.Id;
					}

					// serverMode reports the stored mode only when exactly one system node exists,
					// with None shown as Independently; with two or more nodes it is always
					// Independently.
					data["commonData"] = new JObject
					{
						["serverMode"] = isAlone ? (int)(common.ServerMode == ServerModeEnum.None ? ServerModeEnum.Independently : common.ServerMode) : (int)ServerModeEnum.Independently,
						["licenseSystemNode"] = common.LicenseSystemNode,
						["systemNode"] = common.CommonTasksSystemNode,
						["defaultSystemNode"] = systemNode,
						["autoClearSystemMessage"] = common.AutoClearSystemMessage,
						["systemMessageAge"] = common.SystemMessageAge,
						["autoClearFiles"] = common.AutoClearFiles,
						["fileAge"] = common.FileAge,

						["checkingExpired"] = common.CheckingExpired,
						["checkingDeadline"] = common.CheckingDeadline,
						["checkingDeadlineDays"] = common.CheckingDeadlineDays,
						["timeZonesTypeSystem"] = common.TimeZonesTypeSystem,
						["notMakeDeltaAfterNull"] = common.NotMakeDeltaAfterNull,
					};

					// Опрос
					var pollDataProperties = PollDataProperties.FromDb(uow);

					// Mailing settings are read again under the name smtpProperties further down;
					// this value is not used in the JSON.
					var mailingProperties = SystemPropertiesMailing.FromDb(uow);

					// Each PollDataTypeEnum flag becomes its own boolean key. Hour and minute
					// values come from adding a TimeSpan to today's midnight, so a span of 1.02:30
					// gives hour 2, minute 30. depth and dateStart hold defaults here (33 days,
					// today minus 33 days) until the block below replaces one of them.
					data["pollData"] = new JObject
					{
						["enabled"] = pollDataProperties.PollData.Enabled,
						["archiveMonth"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.ArchiveMonth),
						["archiveDay"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.ArchiveDay),
						["archiveHour"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.ArchiveHour),
						["setParams"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.SetParams),
						["equipEvents"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.EquipEvents),
						["equipCustomizing"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.EquipCustomizing),
						["setDataColdWater"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.SetDataColdWater),
						["coldWater"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.ColdWater),
						["equipDatabaseParams"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.EquipDatabaseParams),
						["timeSync"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.TimeSync),
						["journalEvent"] = pollDataProperties.PollData.Properties.Data.HasFlag(PollDataTypeEnum.JournalEvent),

						["depthType"] = pollDataProperties.PollData.Properties.ArchiveDepth.Type != 0 ? 1 : 0,
						["depth"] = 33,
						["dateStart"] = (long)GetUnixDateTick(DateTime.Today.AddDays(-33)),
						["allowStartHour"] = (DateTime.Today + pollDataProperties.PollData.Properties.AllowPollRange.Start).Hour,
						["allowStartMin"] = (DateTime.Today + pollDataProperties.PollData.Properties.AllowPollRange.Start).Minute,
						["allowEndHour"] = (DateTime.Today + pollDataProperties.PollData.Properties.AllowPollRange.End).Hour,
						["allowEndMin"] = (DateTime.Today + pollDataProperties.PollData.Properties.AllowPollRange.End).Minute,
						["allowCaptureData"] = pollDataProperties.PollData.Properties.AllowFillDataFar,
						["autoEnableControl"] = pollDataProperties.PollData.Properties.AutoEnableControl,

						["control"] = pollDataProperties.Control.Enabled,
						["waitHour"] = (DateTime.Today + pollDataProperties.Control.Properties.WaitingTime).Hour,
						["waitMin"] = (DateTime.Today + pollDataProperties.Control.Properties.WaitingTime).Minute,
						["retryHour"] = (DateTime.Today + pollDataProperties.Control.Properties.RetryTime).Hour,
						["retryMin"] = (DateTime.Today + pollDataProperties.Control.Properties.RetryTime).Minute,

						["autoDisableControl"] = pollDataProperties.Control.Properties.AutoDisableControl,
						["retryCount"] = pollDataProperties.Control.Properties.RetryCount,

						["autoRequest"] = pollDataProperties.AutoRequest.Enabled,

						["periodEquipSettings"] = pollDataProperties.PollData.Properties.PeriodEquipSettings.Value,
						["periodArchive"] = pollDataProperties.Control.Properties.PeriodArchive.ToJObject(),
						["periodSetParams"] = pollDataProperties.Control.Properties.PeriodSetParams.ToJObject(),
						["periodEquipEvents"] = pollDataProperties.Control.Properties.PeriodEquipEvents.ToJObject(),
						["periodEquipCustomizing"] = pollDataProperties.Control.Properties.PeriodEquipCustomizing.ToJObject(),
						["periodSetDataColdWater"] = pollDataProperties.Control.Properties.PeriodSetDataColdWater.ToJObject(),
						["periodColdWater"] = pollDataProperties.Control.Properties.PeriodColdWater.ToJObject(),
						["periodEquipDatabaseParams"] = pollDataProperties.Control.Properties.PeriodEquipDatabaseParams.ToJObject(),
						["periodTimeSync"] = pollDataProperties.Control.Properties.PeriodTimeSync.ToJObject(),
						["periodJournalEvent"] = pollDataProperties.Control.Properties.PeriodJournalEvent.ToJObject(),
					};

					// Only one of depth and dateStart is real. A Depth-type archive depth
					// overwrites depth with its length in whole days. Any other type is cast to
					// PollDataTimeInterval and overwrites dateStart. The key left untouched keeps
					// its 33-day default.
					if (pollDataProperties.PollData.Properties.ArchiveDepth.Type == PollDataTimeTypeEnum.Depth)
					{
						// Depth.Days drops any part of a day, so a span of 10.12:00 is sent as 10.
						data["pollData"]["depth"] = ((PollDataTimeDepth)pollDataProperties.PollData.Properties.ArchiveDepth).Depth.Days;
					}
					else
					{
						// A type that is neither Depth nor PollDataTimeInterval would make this
						// cast throw.
						data["pollData"]["dateStart"] = (long)GetUnixDateTick(((PollDataTimeInterval)pollDataProperties.PollData.Properties.ArchiveDepth).TimeStart);
					}

					// Отчет
					var reportProperties = new SystemPropertiesScope("ReportProperties");
					// The report scope is loaded once, and the period and calculation views are
					// taken from it; Save follows the same pattern when it writes them back.
					reportProperties.Load(uow);
					var reportPeriodPropertiesScope = SystemPropertiesReportPeriod.FromScope(reportProperties);
					// One calculation block is read per node type, Ordinary and
					// ResidentialBuilding, and each is sent under the camel-cased name of the
					// matching ReportData member.
					var reportCorrectsPropertiesScopeHeat = SystemPropertiesReportCalc.FromScope(reportProperties, NodeTypeEnum.Ordinary);
					var reportCorrectsPropertiesScopeResident = SystemPropertiesReportCalc.FromScope(reportProperties, NodeTypeEnum.ResidentialBuilding);

					// Contract time is split into day, month, hours and minutes; the double
					// calculation values are cast to decimal for the JSON, and Save casts them
					// back to double.
					data["reportData"] = new JObject
					{
						["day"] = reportPeriodPropertiesScope.ContractTime.Day,
						["month"] = reportPeriodPropertiesScope.ContractTime.Month,
						["hours"] = reportPeriodPropertiesScope.ContractTime.TimeSpan.Hours,
						["minutes"] = reportPeriodPropertiesScope.ContractTime.TimeSpan.Minutes,
						[nameof(ReportData.Ordinary).ToCamelCase()] = new JObject
						{
							["enableLosses"] = reportCorrectsPropertiesScopeHeat.ReportCalc.EnableLosses,
							["enableCorrection"] = reportCorrectsPropertiesScopeHeat.ReportCalc.EnableCorrection,
							["enableAvgToPeriod"] = reportCorrectsPropertiesScopeHeat.ReportCalc.EnableAvgToPeriod,
							["enableContract"] = reportCorrectsPropertiesScopeHeat.ReportCalc.EnableContract,
							["timeIdleForCorrection"] = (decimal)reportCorrectsPropertiesScopeHeat.ReportCalc.TimeIdleForCorrection,
							["timeIdleForAvgToPeriod"] = (decimal)reportCorrectsPropertiesScopeHeat.ReportCalc.TimeIdleForAvgToPeriod,
							["timeWork"] = (decimal)reportCorrectsPropertiesScopeHeat.ReportCalc.TimeWork,
						},
						[nameof(ReportData.ResidentialBuilding).ToCamelCase()] = new JObject
						{
							["enableLosses"] = reportCorrectsPropertiesScopeResident.ReportCalc.EnableLosses,
							["enableCorrection"] = reportCorrectsPropertiesScopeResident.ReportCalc.EnableCorrection,
							["enableAvgToPeriod"] = reportCorrectsPropertiesScopeResident.ReportCalc.EnableAvgToPeriod,
							["enableContract"] = reportCorrectsPropertiesScopeResident.ReportCalc.EnableContract,
							["timeIdleForCorrection"] = (decimal)reportCorrectsPropertiesScopeResident.ReportCalc.TimeIdleForCorrection,
							["timeIdleForAvgToPeriod"] = (decimal)reportCorrectsPropertiesScopeResident.ReportCalc.TimeIdleForAvgToPeriod,
							["timeWork"] = (decimal)reportCorrectsPropertiesScopeResident.ReportCalc.TimeWork,
						},
					};

					// График температур
					var temperatureGraphProperties = TemperatureGraphAnalysisProperties.FromDb(uow, null);

					// A null threshold means the check is off. Its value then falls back to 3 for
					// T1 and 5 for T2, and its percent flag falls back to true, so the form still
					// shows usable numbers.
					data["temperatureGraphData"] = new JObject
					{
						["t1more"] = temperatureGraphProperties.T1more != null,
						["t1moreValue"] = temperatureGraphProperties.T1more != null ? (decimal)temperatureGraphProperties.T1more.Value : 3,
						["t1moreType"] = temperatureGraphProperties.T1more?.InPercent ?? true,
						["t1less"] = temperatureGraphProperties.T1less != null,
						["t1lessValue"] = temperatureGraphProperties.T1less != null ? (decimal)temperatureGraphProperties.T1less.Value : 3,
						["t1lessType"] = temperatureGraphProperties.T1less?.InPercent ?? true,
						["t2more"] = temperatureGraphProperties.T2more != null,
						["t2moreValue"] = temperatureGraphProperties.T2more != null ? (decimal)temperatureGraphProperties.T2more.Value : 5,
						["t2moreType"] = temperatureGraphProperties.T2more?.InPercent ?? true,
						["t2less"] = temperatureGraphProperties.T2less != null,
						["t2lessValue"] = temperatureGraphProperties.T2less != null ? (decimal)temperatureGraphProperties.T2less.Value : 5,
						["t2lessType"] = temperatureGraphProperties.T2less?.InPercent ?? true
					};

					// Рассылки
					var smtpProperties = SystemPropertiesMailing.FromDb(uow);
					// The SMS target is looked up among the ports already read for the
					// common-tasks node, not with a new port request.
					var smsProperties = SystemPropertiesSmsSending.FromDb(uow);

					Port port = null;
					// If the node is not in the collection, FirstOrDefault returns a default pair
					// whose Value is null, and no port is chosen.
					var pair = portsCollection.FirstOrDefault(c => c.Key.Id == common.CommonTasksSystemNode);
					if (pair.Value != null)
					{
						// The stored SMS target is matched in a fixed order: first a COM port name
						// (normalised through SerialPortInfo before the compare), then a modem id,
						// then a modem pool id. If none of these is set, the AnyModem entry is
						// used, found by its description.
						if (!smsProperties.Sms.PortName.IsNullOrWhiteSpace())
							port = pair.Value.FirstOrDefault(r => r.Type == Api.Services.Enums.PortType.Com && r.Name == new SerialPortInfo(smsProperties.Sms.PortName).ToString());
						else if (smsProperties.Sms.ModemId.HasValue)
							port = pair.Value.FirstOrDefault(r => r.Id == smsProperties.Sms.ModemId && r.Type == Api.Services.Enums.PortType.Modem);
						else if (smsProperties.Sms.ModemPoolId.HasValue)
							port = pair.Value.FirstOrDefault(r => r.Id == smsProperties.Sms.ModemPoolId && r.Type == Api.Services.Enums.PortType.Pool);
						else
							port = pair.Value.FirstOrDefault(r => r.Type == Api.Services.Enums.PortType.AnyModem && r.Name == Api.Services.Enums.PortType.AnyModem.GetDescription());
					}

					// The stored maximum file size in bytes is divided down to whole megabytes by
					// integer division: 10485760 shows as 10, and 15 MB plus a few bytes still
					// shows as 15. notificationTextSend is inverted here and inverted again in
					// Save, so the stored flag keeps its meaning. The stored password goes out
					// through CryptHelper.CryptStringToStringUTF8 with its second argument true;
					// Save writes it through the same helper without that argument, so the two
					// calls must stay in step.
					data["mailingData"] = new JObject
					{
						["notificationEmailEnable"] = smtpProperties.NotificationEmailEnable,
						["reportEmailEnable"] = smtpProperties.ReportEmailEnable,
						["reportEmailMaxFilesCount"] = smtpProperties.ReportEmailMaxFilesCount,
						["reportEmailMaxFilesSize"] = smtpProperties.ReportEmailMaxFilesSize / 1024 / 1024,
						["notificationSmsEnable"] = smsProperties.NotificationSmsEnable,
						["email"] = new JObject
						{
							["host"] = smtpProperties.Email.Host,
							["port"] = smtpProperties.Email.Port,
							["useAuthentication"] = !smtpProperties.Email.User.IsNullOrEmpty(),
							["user"] = smtpProperties.Email.User,
							["password"] = CryptHelper.CryptStringToStringUTF8(smtpProperties.Email.Password, true),
							["senderEmail"] = smtpProperties.Email.SenderEmail,
							["senderName"] = smtpProperties.Email.SenderName,
						},
						["sms"] = new JObject
						{
							["port"] = port == null ? null : JObject.FromObject(port),
							["portSpeed"] = smsProperties.Sms.PortSpeed,
							["messageSmsPartCount"] = smsProperties.Sms.MessageSmsPartCount,
							["notificationTextSend"] = !smsProperties.Sms.NotificationTextSend,
						},
					};

					// Просмотр данных
					var viewPollDataProperties = SystemPropertiesViewPollDataInfo.FromDb(uow);
					// Three separate property groups feed viewData: the poll-data view depth, the
					// web view switches and the common view options.
					var viewProperties = SystemPropertiesViewWeb.FromDb(uow);
					var commonViewProperties = SystemPropertiesViewCommon.FromDb(uow);

					// timeType is the raw enum value. timeDepth defaults to 33 days unless the
					// type is Depth. timeFrom and timeTo are Unix ticks; they fall back to today
					// minus 33 days and today unless the type is Interval. isTimeTo is true only
					// for an Interval that has an end date.
					data["viewData"] = new JObject
					{
						["timeType"] = (int)viewPollDataProperties.PollDataInfoView.Depth.Type,
						["timeDepth"] = viewPollDataProperties.PollDataInfoView.Depth.Type == PollDataTimeTypeEnum.Depth ? ((PollDataTimeDepth)viewPollDataProperties.PollDataInfoView.Depth).Depth.Days : 33,
						["timeFrom"] = GetUnixDateTick(viewPollDataProperties.PollDataInfoView.Depth.Type == PollDataTimeTypeEnum.Interval ? ((PollDataTimeInterval)viewPollDataProperties.PollDataInfoView.Depth).TimeStart : DateTime.Today.AddDays(-33)),
						["isTimeTo"] = viewPollDataProperties.PollDataInfoView.Depth.Type == PollDataTimeTypeEnum.Interval ? ((PollDataTimeInterval)viewPollDataProperties.PollDataInfoView.Depth).TimeEnd.HasValue : false,
						["timeTo"] = GetUnixDateTick(viewPollDataProperties.PollDataInfoView.Depth.Type == PollDataTimeTypeEnum.Interval ? ((PollDataTimeInterval)viewPollDataProperties.PollDataInfoView.Depth).TimeEnd.HasValue ? ((PollDataTimeInterval)viewPollDataProperties.PollDataInfoView.Depth).TimeEnd.Value : DateTime.Today : DateTime.Today),
						["hideNodeNameInAddress"] = commonViewProperties.Common.HideNodeNameInAddress,

						["info"] = viewProperties.ViewWeb.Info,
						["points"] = viewProperties.ViewWeb.MeasureSchemes,
						["equips"] = viewProperties.ViewWeb.Equips,
						["extra"] = viewProperties.ViewWeb.Extra,
						["map"] = viewProperties.ViewWeb.Map,

						["infoEquipListIds"] = new JArray(viewProperties.ViewWeb.InfoEquipListIds),
						["infoMeasureSchemeListIds"] = new JArray(viewProperties.ViewWeb.InfoMeasureSchemeListIds)
					};


					// The certificates section exists only when the loaded license allows crypto
					// signing; without it the key is missing from the response altogether.
					if (VspLicenseHelper.IsAllowedCryptSign(VspLicense.LoadFromAppService(VspClient)))
					{
						// A missing record becomes a fresh default object, so the JSON always
						// carries a server value.
						var certServer = SystemPropertiesRootCertificateServer.FromDb(uow) ?? new SystemPropertiesRootCertificateServer();

						// This list is read again from the database and is not sorted by name,
						// unlike the servers list above.
						data["certificates"] = new JObject
						{
							["servers"] = JArray.FromObject(uow.Query<DbSystemNode>().ToArray().Where(r => r.HasComponents(SetupComponent.Server)).Select(r => new JObject
							{
								["id"] = r.Id,
								["name"] = r.Name,
							}).ToArray()),
							["server"] = certServer.RootCertificateSystemNode,
						};
					}
				}

				// The finished tree is returned from the pool thread only after the unit of work
				// has been disposed.
				return data;
			});

			// This returns the whole JObject; its groups are the same ones Save accepts.
			return res;
		}

		/// <summary>
		/// Each settings group is rewritten only when its section in systemData is not null, so a
		/// client can post one group alone. Every group shares one unit of work, and nothing is
		/// committed until the final CommitChanges.
		/// </summary>
		public async Task Save(SystemData systemData)
		{
			await Task.Run(() =>
			{
				// The whole save runs on a pool thread within one unit of work, and changes are
				// committed only once, at the end.
				using (var uow = VspClient.CreateUnitOfWork())
				{
					// Общие свойства
					if (systemData.CommonData != null)
					{
						// The stored record is loaded first and then every common field is
						// overwritten, so all of them must be present in the posted CommonData.
						var common = CommonProperties.FromDb(uow);

						common.ServerMode = systemData.CommonData.ServerMode;
						common.LicenseSystemNode = systemData.CommonData.LicenseSystemNode;
						common.CommonTasksSystemNode = systemData.CommonData.SystemNode;
						common.DefaultSystemNode = systemData.CommonData.DefaultSystemNode;
						common.AutoClearSystemMessage = systemData.CommonData.AutoClearSystemMessage;
						common.SystemMessageAge = systemData.CommonData.SystemMessageAge;
						common.AutoClearFiles = systemData.CommonData.AutoClearFiles;
						common.FileAge = systemData.CommonData.FileAge;

						common.CheckingExpired = systemData.CommonData.CheckingExpired;
						common.CheckingDeadline = systemData.CommonData.CheckingDeadline;
						common.CheckingDeadlineDays = systemData.CommonData.CheckingDeadlineDays;
						common.TimeZonesTypeSystem = systemData.CommonData.TimeZonesTypeSystem;
						common.NotMakeDeltaAfterNull = systemData.CommonData.NotMakeDeltaAfterNull;

						// Common settings go back through the same unit of work and wait for the
						// final commit.
						common.ToDb(uow);
					}

					// Опрос
                    if (systemData.PollData != null)
					{
						// An existing record is loaded so that any polling fields this form does
						// not touch keep their stored values.
						var pd = PollDataProperties.FromDb(uow);

						pd.PollData.Enabled = systemData.PollData.Enabled;
						// Properties may be null for a record that was never saved; an empty one
						// is created so the assignments below do not fail.
						if (pd.PollData.Properties.IsNull())
							pd.PollData.Properties = new PollDataProperties.DataProperties();
						// DepthType 0 stores a depth of whole days. Any other value stores an
						// interval that starts on the date of the given Unix time and has no end.
						if (systemData.PollData.DepthType == 0)
							pd.PollData.Properties.ArchiveDepth = new PollDataTimeDepth(new TimeSpan(systemData.PollData.Depth, 0, 0, 0));
						else
							pd.PollData.Properties.ArchiveDepth = new PollDataTimeInterval(UnixTimeStampToDateTime(systemData.PollData.DateStart).Date);

						// The flag set is rebuilt from None. A flag that is null or false is left
						// out, so leaving a checkbox out of the post clears that flag rather than
						// keeping the old one.
						var data = PollDataTypeEnum.None;
						if (systemData.PollData.ArchiveMonth.HasValue)
						{
							if (systemData.PollData.ArchiveMonth.Value)
								data |= PollDataTypeEnum.ArchiveMonth;
						}

						if (systemData.PollData.ArchiveDay.HasValue)
						{
							if (systemData.PollData.ArchiveDay.Value)
								data |= PollDataTypeEnum.ArchiveDay;
						}

						if (systemData.PollData.ArchiveHour.HasValue)
						{
							if (systemData.PollData.ArchiveHour.Value)
								data |= PollDataTypeEnum.ArchiveHour;
						}

						if (systemData.PollData.SetParams.HasValue)
						{
							if (systemData.PollData.SetParams.Value)
								data |= PollDataTypeEnum.SetParams;
						}

						if (systemData.PollData.EquipEvents.HasValue)
						{
							if (systemData.PollData.EquipEvents.Value)
								data |= PollDataTypeEnum.EquipEvents;
						}

						if (systemData.PollData.EquipCustomizing.HasValue)
						{
							if (systemData.PollData.EquipCustomizing.Value)
								data |= PollDataTypeEnum.EquipCustomizing;
						}


						if (systemData.PollData.SetDataColdWater.HasValue)
						{
							if (systemData.PollData.SetDataColdWater.Value)
								data |= PollDataTypeEnum.SetDataColdWater;
						}

						if (systemData.PollData.ColdWater.HasValue)
						{
							if (systemData.PollData.ColdWater.Value)
								data |= PollDataTypeEnum.ColdWater;
						}

						if (systemData.PollData.EquipDatabaseParams.HasValue)
						{
							if (systemData.PollData.EquipDatabaseParams.Value)
								data |= PollDataTypeEnum.EquipDatabaseParams;
						}

						if (systemData.PollData.TimeSync.HasValue)
						{
							if (systemData.PollData.TimeSync.Value)
								data |= PollDataTypeEnum.TimeSync;
						}

						if (systemData.PollData.JournalEvent.HasValue)
						{
							if (systemData.PollData.JournalEvent.Value)
								data |= PollDataTypeEnum.JournalEvent;
						}

						// The rebuilt set replaces the stored flags as a whole.
						pd.PollData.Properties.Data = data;
						// The posted equipment-settings period is stored as a count of minutes.
						pd.PollData.Properties.PeriodEquipSettings = new Data.PollDataPeriod(PollDataPeriodTypeEnum.Minute, systemData.PollData.PeriodEquipSettings);
						// The end of the allowed window gets 59 seconds, so the whole end minute
						// is inside: an end of 23:45 is stored as 23:45:59. Props reads back only
						// hours and minutes.
						pd.PollData.Properties.AllowPollRange = new TimeSpanRange(new TimeSpan(systemData.PollData.AllowStartHour, systemData.PollData.AllowStartMin, 0), new TimeSpan(systemData.PollData.AllowEndHour, systemData.PollData.AllowEndMin, 59));
						pd.PollData.Properties.AllowFillDataFar = systemData.PollData.AllowCaptureData;
						pd.PollData.Properties.AutoEnableControl = systemData.PollData.AutoEnableControl;

						pd.Control.Enabled = systemData.PollData.Control;
						// As with the polling properties, missing control properties are created
						// before the period bags are filled.
						if (pd.Control.Properties.IsNull())
							pd.Control.Properties = new PollDataProperties.ControlProperties();

						// Each posted period writes into the bag already held on the control
						// properties, rather than replacing it, so the bag must exist by this
						// point.
						systemData.PollData.PeriodArchive.FillPollDataPeriodBag(pd.Control.Properties.PeriodArchive);
						systemData.PollData.PeriodSetParams.FillPollDataPeriodBag(pd.Control.Properties.PeriodSetParams);
						systemData.PollData.PeriodEquipEvents.FillPollDataPeriodBag(pd.Control.Properties.PeriodEquipEvents);
						systemData.PollData.PeriodEquipCustomizing.FillPollDataPeriodBag(pd.Control.Properties.PeriodEquipCustomizing);

						systemData.PollData.PeriodSetDataColdWater.FillPollDataPeriodBag(pd.Control.Properties.PeriodSetDataColdWater);
						systemData.PollData.PeriodColdWater.FillPollDataPeriodBag(pd.Control.Properties.PeriodColdWater);
						systemData.PollData.PeriodEquipDatabaseParams.FillPollDataPeriodBag(pd.Control.Properties.PeriodEquipDatabaseParams);
						systemData.PollData.PeriodTimeSync.FillPollDataPeriodBag(pd.Control.Properties.PeriodTimeSync);
						systemData.PollData.PeriodJournalEvent.FillPollDataPeriodBag(pd.Control.Properties.PeriodJournalEvent);

						// Waiting and retry times are built from hour and minute only; seconds are
						// always 0.
						pd.Control.Properties.WaitingTime = new TimeSpan(systemData.PollData.WaitHour, systemData.PollData.WaitMin, 0);
						pd.Control.Properties.RetryTime = new TimeSpan(systemData.PollData.RetryHour, systemData.PollData.RetryMin, 0);
						pd.Control.Properties.RetryCount = systemData.PollData.RetryCount;
						pd.Control.Properties.AutoDisableControl = systemData.PollData.AutoDisableControl;
						
						pd.AutoRequest.Enabled = systemData.PollData.AutoRequest;
						// AutoRequest gets only its enabled flag from the form; empty properties
						// are created so the record saves complete.
						if (pd.AutoRequest.Properties.IsNull())
							pd.AutoRequest.Properties = new PollDataProperties.AutoRequestProperties();

						// The polling record is written with a null second argument, the same as
						// the temperature graph below.
						pd.ToDb(uow, null);
					}

					if (systemData.TemperatureGraphData != null)
					{
						// A new object is built rather than loaded, so each of the four thresholds
						// is either set from the post or cleared to null when its checkbox is off.
						var temperatureGraphProperties = new TemperatureGraphAnalysisProperties
						{
							T1more = systemData.TemperatureGraphData.T1more ? new TemperatureGraphAnalysisProperties.PropertyValue(systemData.TemperatureGraphData.T1moreValue, systemData.TemperatureGraphData.T1moreType) : null,
							T1less = systemData.TemperatureGraphData.T1less ? new TemperatureGraphAnalysisProperties.PropertyValue(systemData.TemperatureGraphData.T1lessValue, systemData.TemperatureGraphData.T1lessType) : null,
							T2more = systemData.TemperatureGraphData.T2more ? new TemperatureGraphAnalysisProperties.PropertyValue(systemData.TemperatureGraphData.T2moreValue, systemData.TemperatureGraphData.T2moreType) : null,
							T2less = systemData.TemperatureGraphData.T2less ? new TemperatureGraphAnalysisProperties.PropertyValue(systemData.TemperatureGraphData.T2lessValue, systemData.TemperatureGraphData.T2lessType) : null,
						};

						temperatureGraphProperties.ToDb(uow, null);
                    }

					// Просмотр
					if (systemData.ViewData != null)
					{
						var viewPollDataProperties = SystemPropertiesViewPollDataInfo.FromDb(uow);
						// The view depth is rebuilt in full by GetPollDataInfoView from the posted
						// type, depth and dates.
						viewPollDataProperties.PollDataInfoView = GetPollDataInfoView(systemData.ViewData.TimeType, systemData.ViewData.TimeDepth, systemData.ViewData.TimeFrom, systemData.ViewData.TimeTo);
						viewPollDataProperties.Save(uow);

						var commonViewProperties2 = SystemPropertiesViewCommon.FromDb(uow);
						// Only HideNodeNameInAddress is changed in the common view group; its
						// other fields keep their stored values.
						commonViewProperties2.Common.HideNodeNameInAddress = systemData.ViewData.HideNodeNameInAddress;
						commonViewProperties2.Save(uow);

						var viewProperties = SystemPropertiesViewWeb.FromDb(uow);
						// The web view settings are replaced by a new object, so any field not set
						// here is reset to its default.
						viewProperties.ViewWeb = new ViewWebProperties
						{
							Info = systemData.ViewData.Info,
							MeasureSchemes = systemData.ViewData.Points,
							Equips = systemData.ViewData.Equips,
							Extra = systemData.ViewData.Extra,
							Map = systemData.ViewData.Map,

							InfoEquipListIds = systemData.ViewData.InfoEquipListIds,
							InfoMeasureSchemeListIds = systemData.ViewData.InfoMeasureSchemeListIds,
						};
										
						viewProperties.Save(uow);
					}

					if (systemData.ReportData != null)
					{
						// The report scope is loaded, its sub-scopes are edited in memory and
						// saved back into it, and only then is the scope itself saved to the
						// database. This order matters: if the sub-scope saves came after
						// reportProperties.Save, they would not reach the database.
						var reportProperties = new SystemPropertiesScope("ReportProperties");
						reportProperties.Load(uow);
						var reportPeriodPropertiesScope = SystemPropertiesReportPeriod.FromScope(reportProperties);
						var reportCorrectsPropertiesScopeHeat = SystemPropertiesReportCalc.FromScope(reportProperties, NodeTypeEnum.Ordinary);
						var reportCorrectsPropertiesScopeResident = SystemPropertiesReportCalc.FromScope(reportProperties, NodeTypeEnum.ResidentialBuilding);

						// The contract time takes month first and then day, the reverse of the
						// order in the JSON.
						reportPeriodPropertiesScope.ContractTime = new ContractTimeInfo(systemData.ReportData.Month, systemData.ReportData.Day, new TimeSpan(systemData.ReportData.Hours, systemData.ReportData.Minutes, 0));
						reportPeriodPropertiesScope.Save(reportProperties);

						// Both node-type blocks are replaced in full, so Ordinary and
						// ResidentialBuilding must both be present whenever ReportData is posted;
						// the decimal inputs become doubles here.
						reportCorrectsPropertiesScopeHeat.ReportCalc = new ReportCalcInfo
						{
							EnableLosses = systemData.ReportData.Ordinary.EnableLosses,
							EnableCorrection = systemData.ReportData.Ordinary.EnableCorrection,
							EnableAvgToPeriod = systemData.ReportData.Ordinary.EnableAvgToPeriod,
							EnableContract = systemData.ReportData.Ordinary.EnableContract,
							TimeIdleForCorrection = (double)systemData.ReportData.Ordinary.TimeIdleForCorrection,
							TimeIdleForAvgToPeriod = (double)systemData.ReportData.Ordinary.TimeIdleForAvgToPeriod,
							TimeWork = (double)systemData.ReportData.Ordinary.TimeWork,
						};
						reportCorrectsPropertiesScopeHeat.Save(reportProperties);

						reportCorrectsPropertiesScopeResident.ReportCalc = new ReportCalcInfo
						{
							EnableLosses = systemData.ReportData.ResidentialBuilding.EnableLosses,
							EnableCorrection = systemData.ReportData.ResidentialBuilding.EnableCorrection,
							EnableAvgToPeriod = systemData.ReportData.ResidentialBuilding.EnableAvgToPeriod,
							EnableContract = systemData.ReportData.ResidentialBuilding.EnableContract,
							TimeIdleForCorrection = (double)systemData.ReportData.ResidentialBuilding.TimeIdleForCorrection,
							TimeIdleForAvgToPeriod = (double)systemData.ReportData.ResidentialBuilding.TimeIdleForAvgToPeriod,
							TimeWork = (double)systemData.ReportData.ResidentialBuilding.TimeWork,
						};
						reportCorrectsPropertiesScopeResident.Save(reportProperties);

						// This is the only report write that goes to the unit of work.
						reportProperties.Save(uow);
					}

					// Рассылки
					if (systemData.MailingData != null)
					{
						// Email and SMS settings are loaded together and saved together at the end
						// of this block.
						var smtpProperties = SystemPropertiesMailing.FromDb(uow);
						var smsProperties = SystemPropertiesSmsSending.FromDb(uow);

						smtpProperties.NotificationEmailEnable = systemData.MailingData.NotificationEmailEnable;
						smtpProperties.ReportEmailEnable = systemData.MailingData.ReportEmailEnable;
						smtpProperties.ReportEmailMaxFilesCount = systemData.MailingData.ReportEmailMaxFilesCount;
						// The size arrives in megabytes and is stored in bytes: 10 becomes
						// 10485760.
						smtpProperties.ReportEmailMaxFilesSize = systemData.MailingData.ReportEmailMaxFilesSize * 1024 * 1024;
						// The SMTP server details are rewritten only when at least one email
						// feature is on; otherwise the stored server settings stay as they were.
						if (systemData.MailingData.NotificationEmailEnable || systemData.MailingData.ReportEmailEnable)
						{
							smtpProperties.Email.Host = systemData.MailingData.Email.Host;
							smtpProperties.Email.Port = systemData.MailingData.Email.Port;
							// Turning authentication off clears both the user and the password,
							// and Props uses a non-empty user to show useAuthentication.
							smtpProperties.Email.User = systemData.MailingData.Email.UseAuthentication ? systemData.MailingData.Email.User : null;
							smtpProperties.Email.Password = systemData.MailingData.Email.UseAuthentication ? CryptHelper.CryptStringToStringUTF8(systemData.MailingData.Email.Password) : null;
							smtpProperties.Email.SenderEmail = systemData.MailingData.Email.SenderEmail;
							smtpProperties.Email.SenderName = systemData.MailingData.Email.SenderName;
						}

						smsProperties.NotificationSmsEnable = systemData.MailingData.NotificationSmsEnable;
						// When SMS is off, only its enabled flag changes and the stored target and
						// speed stay as they were.
						if (systemData.MailingData.NotificationSmsEnable)
						{
							// All three target fields are cleared first so that only one of them
							// is set. An unrecognised port type leaves all three null, and Props
							// then falls back to the AnyModem entry.
							smsProperties.Sms.PortName = null;
							smsProperties.Sms.ModemId = null;
							smsProperties.Sms.ModemPoolId = null;
							if (systemData.MailingData.Sms.Port.Type == Api.Services.Enums.PortType.Com)
							{
								smsProperties.Sms.PortName = SerialPortHelper.GetSerialPortName(systemData.MailingData.Sms.Port.Name);
							}
							else if (systemData.MailingData.Sms.Port.Type == Api.Services.Enums.PortType.Modem)
							{
								smsProperties.Sms.ModemId = systemData.MailingData.Sms.Port.Id;
							}
							else if (systemData.MailingData.Sms.Port.Type == Api.Services.Enums.PortType.Pool)
							{
								smsProperties.Sms.ModemPoolId = systemData.MailingData.Sms.Port.Id;
							}

							// Speed and part count are narrowed to int and short, and the
							// send-text flag is stored inverted to match Props.
							smsProperties.Sms.PortSpeed = (int)systemData.MailingData.Sms.PortSpeed;
							smsProperties.Sms.MessageSmsPartCount = (short)systemData.MailingData.Sms.MessageSmsPartCount;
							smsProperties.Sms.NotificationTextSend = !systemData.MailingData.Sms.NotificationTextSend;
						}

						smsProperties.Save(uow);
						smtpProperties.Save(uow);
					}

					// Сертификаты
					if (VspLicenseHelper.IsAllowedCryptSign(VspLicense.LoadFromAppService(VspClient)))
					{
						// The certificate node is written only under a crypt-sign license and only
						// when CertServer is given; otherwise the stored value stays as it was.
						var certServer = SystemPropertiesRootCertificateServer.FromDb(uow) ?? new SystemPropertiesRootCertificateServer();
						if (systemData.CertServer != null)
						{
							certServer.RootCertificateSystemNode = systemData.CertServer.Value;
							certServer.Save(uow);
						}
					}

					// This single commit makes every group above persistent; an exception before
					// it leaves all of them unwritten in this save.
					uow.CommitChanges();
				}
			});
		}

		/// <summary>
		/// Turns the posted view settings into a depth object. For Depth, viewTimeDepth must have a
		/// value; otherwise viewTimeFrom must have one, or .Value throws.
		/// </summary>
		private PollDataInfoViewProperties GetPollDataInfoView(PollDataTimeTypeEnum viewTimeType, int? viewTimeDepth, double? viewTimeFrom, double? viewTimeTo)
		{
			PollDataTimeBase archiveDepthView;
			if (viewTimeType == PollDataTimeTypeEnum.Depth)
			{
				// The depth is counted in whole days; 30 becomes a TimeSpan of 30 days.
				archiveDepthView = new PollDataTimeDepth(new TimeSpan(viewTimeDepth.Value, 0, 0, 0));
			}
			else
			{
				// Both Unix times are cut to their dates; without a To value the interval is
				// open-ended, which Props reports as isTimeTo false.
				if (viewTimeTo.HasValue)
					archiveDepthView = new PollDataTimeInterval(UnixTimeStampToDateTime(viewTimeFrom.Value).Date, UnixTimeStampToDateTime(viewTimeTo.Value).Date);
				else
					archiveDepthView = new PollDataTimeInterval(UnixTimeStampToDateTime(viewTimeFrom.Value).Date);
			}

			return new PollDataInfoViewProperties(archiveDepthView);
		}


		/// <summary>
		/// Sends one test email through DsHelper and waits until the helper reports that it has
		/// stopped. A missing recipient or a missing common-tasks node gives a RedRaven result
		/// without sending. If the client is null or not open, the result comes back with only its
		/// title.
		/// </summary>
		public async Task<Result> TestEmail(SmtpData smtpData)
		{
			// Set just before the task starts and cleared by the Stopped handler; the wait loop
			// below depends on this flag alone.
			var isRunning = false;
			var result = new Result
			{
				Title = "Проверка электронной почты " + smtpData.Email,
			};

			var helper = new DsHelper
			{
				Client = VspClient,
			};

			helper.Stopped += (sender, args) =>
			{
				// Ok sets the success text. A positive code takes the helper's message, or the
				// text looked up for that code, and marks the result RedRaven. Any other code only
				// ends the wait, and the result text stays unset.
				if (args.Task.Result == ErrorEnum.Ok)
				{
					result.Text = "Сообщение успешно отправлено";
				}
				else if (args.Task.Result > 0)
				{
					var text = !args.Message.IsNullOrWhiteSpace() ? args.Message : ServiceHelper.GetErrorText(args.Task.Result);
					// An error with no text at all keeps the result's default type.
					if (!text.IsNullOrWhiteSpace())
					{
						result.Type = ResultType.RedRaven;
						result.Text = text;
					}
				}

				isRunning = false;
			};

			var task = await Task.Run(async () =>
			{
				// Every check writes into the same result, and each later step is skipped once its
				// type is RedRaven.
				if (smtpData.Email.IsNullOrEmpty())
				{
					result.Type = ResultType.RedRaven;
					result.Text = "Необходимо задать email получателя.";
				}

				if (result.Type != ResultType.RedRaven)
				{
					if (VspClient != null && VspClient.IsOpened)
					{
						// A node id of 0 means no common-tasks node was chosen.
						if (smtpData.SystemNodeId == 0)
						{
							result.Type = ResultType.RedRaven;
							result.Text = "Необходимо задать экземпляр сервера для общих задач.";
						}

						if (result.Type != ResultType.RedRaven)
						{
							// The password in smtpData is changed in place before being placed
							// into the task's SmtpProperties.
							smtpData.Password = CryptHelper.CryptStringToStringUTF8(smtpData.Password);
							var task = new DsHelperTaskSendEmail
							{
								SystemNodeId = smtpData.SystemNodeId,

								RecipientEmail = smtpData.Email,

								SmtpProperties = new SmtpProperties
								{
									Host = smtpData.Host,
									Password = smtpData.Password,
									Port = smtpData.Port,
									SenderEmail = smtpData.SenderEmail,
									SenderName = smtpData.SenderName,
									User = smtpData.User,
								}
							};

							// The flag must be set before Start, because Stopped may fire as soon
							// as the task runs.
							isRunning = true;
							helper.Start(task);

							// Polls every 150 ms until the Stopped handler clears isRunning.
							while (isRunning)
								await Task.Delay(150);
						}
					}
				}

				return result;
			});

			return task;
		}


		/// <summary>
		/// Sends one test SMS through TsHelper, using the same checks and the same polling wait as
		/// TestEmail. Success is signalled by a Response event and failure by a Stopped event.
		/// </summary>
		public async Task<Result> TestSms(SmsData smsData)
		{
			var isRunning = false;
			var result = new Result
			{
				Title = "Проверка телефона " + smsData.Phone,
			};

			var helper = new TsHelper
			{
				Client = VspClient,
			};

			// Only a response of type TsResponseContent counts as a sent message; it sets the
			// success text and ends the wait.
			helper.Response += (sender, args) =>
			{
				if (args.ResponseContent is TsResponseContent content)
				{
					result.Text = "Сообщение успешно отправлено";
					isRunning = false;
				}
			};

			// A stop with GoodRequest false copies the helper's message into a RedRaven result and
			// ends the wait; a stop with GoodRequest true leaves the flag alone.
			helper.Stopped += (sender, args) =>
			{
				if (!args.GoodRequest)
				{
					result.Type = ResultType.RedRaven;
					result.Text = args.Message;
					isRunning = false;
				}
			};

			var task = await Task.Run(async () =>
			{
				if (smsData.Phone.IsNullOrEmpty())
				{
					result.Type = ResultType.RedRaven;
					result.Text = "Необходим телефон получателя.";
				}

				if (result.Type != ResultType.RedRaven)
				{
					if (VspClient != null && VspClient.IsOpened)
					{
						if (smsData.SystemNodeId == 0)
						{
							result.Type = ResultType.RedRaven;
							result.Text = "Необходимо задать экземпляр сервера для общих задач.";
						}

						if (result.Type != ResultType.RedRaven)
						{
							// The SMS settings are built from the request alone, and nothing is
							// read from or written to the database.
							var sms = new SmsProperties
							{
								MessageSmsPartCount = smsData.MessageSmsPartCount,
								NotificationTextSend = smsData.NotificationTextSend,
								PortSpeed = (int)smsData.PortSpeed
							};

							// The target is chosen the same way as in Save: a normalised COM name,
							// a modem id or a modem pool id; any other type leaves all three
							// unset.
							if (smsData.Port.Type == Api.Services.Enums.PortType.Com)
							{
								sms.PortName = SerialPortHelper.GetSerialPortName(smsData.Port.Name);
							}
							else if (smsData.Port.Type == Api.Services.Enums.PortType.Modem)
							{
								sms.ModemId = smsData.Port.Id;
							}
							else if (smsData.Port.Type == Api.Services.Enums.PortType.Pool)
							{
								sms.ModemPoolId = smsData.Port.Id;
							}

							// The task sends a fixed test text to the given phone, using the node
							// and port settings above.
							var task = new TsHelperTaskControlModem
							{
								SystemNodeId = smsData.SystemNodeId,

								RequestType = RequestTypeEnum.Event,
								RecipientPhone = smsData.Phone,
								Properties = sms,
								Type = TsHelperTaskTypeEnum.Read,
								ParamEvents = ResponseEventTypeEnum.Unknown,

								ValueWrite = "Тестовое сообщение",
							};

							// As in TestEmail, the flag is set before Start so that an early event
							// can clear it.
							isRunning = true;
							helper.Start(task);

							while (isRunning)
								await Task.Delay(150);
						}
					}
				}

				return result;
			});

			return task;
		}

	}
}
