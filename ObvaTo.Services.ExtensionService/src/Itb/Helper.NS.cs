/*
 * Builds an NSResponse that lists, for each requested metering point, coded event messages found
 * in that point's archive rows within the requested period. A setup phase loads in bulk the
 * measure schemes, the house-code custom property and its values, the stored table statistics and,
 * when authentication is required, the user's permitted schemes. Each point then passes a chain of
 * checks: scheme, equipment, serial number, house code, archive type, system type, settings and
 * data availability. Only after all of these does it query the archive's Time and Events columns,
 * parse each row's event XML and map the events to codes 1–8 with fixed Russian texts. Errors are
 * logged and never thrown to the caller.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;
using Extension = ObvaTo.Services.Extension;

namespace ObvaTo.Services.ExtensionService.Itb
{
	public static partial class Helper
	{
		/// <summary>
		/// The response always echoes the request dates. Every requested point gets an entry,
		/// possibly with no messages, except when a user is required and cannot be resolved.
		/// </summary>
		private static NSResponse GetData(VspDataSessionBase session, NSRequest request, UserDef user = null)
		{
			NSResponse response = new NSResponse();

			response.BeginDate = request.BeginDate;
			response.EndDate = request.EndDate;

			DbCustomProperty houseCodeProperty = null;

			bool hasError = false;
			Dictionary<int, DbMeasureScheme> measureSchemes = null;
			Dictionary<DbMeasureScheme, Dictionary<string, DbMeasureSchemeProperty>> measureSchemeProperties = null;
			Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodeValues = null;
			DbMeasureSchemeCustomProperty houseCodeValue;

			int measureSchemeHouseCode;

			UserPropertiesAccess userAccess = null;
			Dictionary<int, DbUserMeasureScheme> userMeasureSchemes = null;
			Dictionary<int, DbMeasureScheme> userMeasureSchemeLists = null;
			DbUser dbUser;

			try
			{
				if (session == null)
				{
					throw new Exception("Нет подключения к базе данных.");
				}

				// Point codes are used directly as scheme Ids. Codes with no matching scheme are
				// simply absent from the dictionary, and those points are skipped later.
				int[] measureSchemeIds = request.MeteringPoints.Select(it => it.Key.MeteringPointCode).ToArray();

				measureSchemes = session.SessionSpDef.Query<DbMeasureScheme>()
										.Where(it => measureSchemeIds.Contains(it.Id))
										.ToDictionary(it => it.Id);

				// The property is found by the configured code from
				// ItbConfiguration.Default.HouseCodeProperty. If several records match, the first
				// returned is used.
				houseCodeProperty = session.SessionSpDef.Query<DbCustomProperty>()
											.Where(it => it.Code == ItbConfiguration.Default.HouseCodeProperty)
											.ToArray()
											.FirstOrDefault();

				if (houseCodeProperty == null)
					throw new Exception("Не найдено описание дополнительного параметра \"Код дома\"");

				// ToDictionary throws on a duplicate scheme key. That exception is caught below
				// and sets hasError, which empties every point.
				houseCodeValues = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>()
										 .Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == houseCodeProperty)
										 .ToDictionary(it => it.MeasureSchemeId);
				// Only properties whose names start with "PollDataTableStatistic." are loaded.
				// They are grouped by scheme and then keyed by name, so the statistic for an
				// archive type can later be found by its property name.
				measureSchemeProperties = session.SessionSpDef.Query<DbMeasureSchemeProperty>()
												 .Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.Name.StartsWith("PollDataTableStatistic."))
												 .ToArray()
												 .GroupBy(it => it.MeasureSchemeId)
												 .ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.Name));

				if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
				{
					// With authentication required, a null user or one with no database record
					// ends the call early. The response then has the dates but no metering points
					// at all.
					dbUser = user?.ToDb(session.SessionSpDef);

					if (dbUser == null)
						return response;

					if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
					{
						// These link records are keyed by their own Id, not by the scheme Id, so
						// the access check below has to scan their values.
						userMeasureSchemes = session.SessionSpDef.Query<DbUserMeasureScheme>()
													.Where(c => c.UserId.Id == user.Id)
													.ToDictionary(it => it.Id);

						DbUserMeasureSchemeList[] dbUserMeasureSchemeLists = session.SessionSpDef.Query<DbUserMeasureSchemeList>().Where(c => c.UserId.Id == user.Id).ToArray();

						if (dbUserMeasureSchemeLists.Count() > 0)
						{
							userMeasureSchemeLists = new Dictionary<int, DbMeasureScheme>();

							// All list items are loaded without criteria and grouped by list. Each
							// list the user holds then contributes its schemes, keyed by scheme
							// Id.
							Dictionary<DbMeasureSchemeList, DbMeasureScheme[]> dMeasureSchemeListItems =
								session.SessionSpDef.GetObjects(VspDataHelper.XpoClasses.DbMeasureSchemeListItem, null, null, 0, true, true)
									.Cast<DbMeasureSchemeListItem>()
									.ToArray()
									.GroupBy(it => it.MeasureSchemeListId)
									.ToDictionary(it => it.Key, it => it.Select(it2 => it2.MeasureSchemeId)
										.ToArray());

							foreach (DbUserMeasureSchemeList userMeasureSchemeList in dbUserMeasureSchemeLists)
							{
								if (dMeasureSchemeListItems.TryGetValue(userMeasureSchemeList.MeasureSchemeListId, out var measureSchemeItems))
									VspCommonHelper.AddRange(userMeasureSchemeLists, measureSchemeItems.ToDictionary(c => c.Id));
							}
						}

						// userAccess stays null when authentication is not required, which turns
						// off the per-user scheme filter in the loop.
						userAccess = UserPropertiesAccess.FromDb(session.SessionSpDef, dbUser);
					}
				}

			}
			catch (Exception err)
			{
				// A setup failure is only logged. The loop still adds an empty entry for each
				// point but processes none of them.
				hasError = true;
				ExtensionService.Program.Log.Write(VspLogMessageType.Error, err.Message);
			}

			DbMeasureScheme measureScheme = null;

			// Each point is added to the response before any check. Every continue below therefore
			// leaves an entry with no messages rather than dropping the point.
			foreach (MeteringPoint point in request.MeteringPoints)
			{
				MeteringPointNSResponse responsePoint = new MeteringPointNSResponse();
				responsePoint.Key = point.Key;
				responsePoint.ArchiveType = point.ArchiveType;
				responsePoint.ResourceCode = point.ResourceCode;

				response.MeteringPoints.Add(responsePoint);

				if (hasError)
					continue;

				try
				{
					if (!measureSchemes.TryGetValue(point.Key.MeteringPointCode, out measureScheme))
						continue;

					if (measureScheme.NodeEquipId == null)
						continue;

					// The filter applies only when access limits are on and the user has direct
					// scheme links. A scheme passes if it is linked directly or appears in any of
					// the user's scheme lists.
					if (!VspCommonHelper.IsNullOrDefaultValue(userAccess) && userAccess.LimitMeasureSchemes && !VspCommonHelper.IsNullOrDefaultValue(userMeasureSchemes))
					{
						if (!userMeasureSchemes.Any(c => c.Value.MeasureSchemeId.Id == measureScheme.Id))
						{

							if (VspCommonHelper.IsNullOrDefaultValue(userMeasureSchemeLists)
								|| !userMeasureSchemeLists.Any(c => c.Value.Id == measureScheme.Id))
							{
								continue;
							}
						}
					}


					// The equipment's serial number must match the request's factory number under
					// the Auto comparison mode; otherwise the point stays empty.
					if (!EquipTypeInfo.EqualSerialNumbers(EquipSerialNumberTypeEnum.Auto, measureScheme.NodeEquipId.EquipId.SerialNumber, point.Key.FactoryNumber))
						continue;

					// A house code of 0 skips the house check. Any other value must equal the
					// scheme's stored code.
					if (point.Key.HouseCode != 0)
					{
						// When the scheme has no house code loaded, the lookup and the creation
						// run under houseCodeLocker's write lock. The first request stores its own
						// code, so that request then passes the comparison. The new record is not
						// put into houseCodeValues, so later points on the same scheme query the
						// database again.
						if (!houseCodeValues.TryGetValue(measureScheme, out houseCodeValue))
						{
							using (houseCodeLocker.Write())
							{
								houseCodeValue = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>()
														.Where(it => it.MeasureSchemeId == measureScheme && it.CustomPropertyId == houseCodeProperty)
														.FirstOrDefault();

								if (houseCodeValue == null)
								{
									houseCodeValue = new DbMeasureSchemeCustomProperty(session.SessionSpDef);
									houseCodeValue.MeasureSchemeId = measureScheme;
									houseCodeValue.CustomPropertyId = houseCodeProperty;
									houseCodeValue.Value = point.Key.HouseCode.ToString(CultureInfo.InvariantCulture);
									houseCodeValue.Save();
								}
							}
						}

						// A stored value that is not an invariant-culture integer makes the point
						// skip, as does any mismatch.
						if (!int.TryParse(houseCodeValue.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out measureSchemeHouseCode))
							continue;

						if (measureSchemeHouseCode != point.Key.HouseCode)
							continue;
					}

					// Archive type, equipment type, archive table and a non-empty field list must
					// all resolve, or the point stays empty.
					ItbArchiveType archiveType = GetArchiveType(point.ArchiveType);

					if (archiveType == null)
						continue;

					EquipTypeInfo equipType = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);

					if (equipType == null)
						continue;

					TableInfo tableInfo = equipType.FindArchiveTable(archiveType.ArchiveType);

					if (tableInfo == null)
						continue;

					if (tableInfo.Fields.Count == 0)
						continue;

					// The resource code maps to a system type, and Empty means it is unrecognised.
					// The scheme's system type is used as a flag set and must contain the
					// requested flag.
					SchemeSystemTypeEnum requestSystemType = Extension.ExtensionHelper.GetRequestSystemType(point.ResourceCode);

					if (requestSystemType == SchemeSystemTypeEnum.Empty)
						continue;

					SchemeSystemTypeEnum schemeSystemType = (SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType;

					if (!schemeSystemType.HasFlag(requestSystemType))
						continue;

					EquipSettingsInfo equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(session.SessionSpDef, measureScheme.NodeEquipId.EquipId.Id);

					// The latest saved equipment settings must pass the ViewArchive check.
					if (equipType.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.ViewArchive, true) != EquipSettingsCheckResultEnum.Ok)
						continue;

					TableInfoBag bag;

					// A table whose own span is Empty takes its span from the equipment settings,
					// so the bag's UsedSpan depends on them.
					if (tableInfo.Span == ArchiveTimeSpan.Empty)
						bag = new TableInfoBag(tableInfo, (ArchiveTimeSpan?)tableInfo.EquipTypeInfo.GetTableSpan(equipSettings, tableInfo));
					else
						bag = new TableInfoBag(tableInfo);

					DateTime tempBeginDate = request.BeginDate;
					DateTime tempEndDate = request.EndDate;

					MeasureSchemeTableStatistic measureSchemeTableStatistic = null;

					// The statistic for this archive type is read from the properties loaded
					// during setup. Without a statistic or any recorded intervals, the archive is
					// not queried.
					if (measureSchemeProperties.TryGetValue(measureScheme, out var propertyCollection))
						if (propertyCollection.TryGetValue(MeasureSchemeTableStatistic.GetMeasureSchemePropertyName(archiveType.ArchiveType), out var property))
							measureSchemeTableStatistic = MeasureSchemeTableStatistic.FromMeasureSchemeProperty(property);

					if (measureSchemeTableStatistic == null || measureSchemeTableStatistic.ExistIntervals.Count == 0)
						continue;

					if (archiveType.OnlyTopRow)
					{
						// For top-row archives the request dates are ignored. Both ends become the
						// latest end time among the recorded intervals, so only that single
						// timestamp is read.
						tempBeginDate = tempEndDate = measureSchemeTableStatistic.ExistIntervals.Select(it => it.TimeEnd.Time).Max();
					}
					else
					{
						if (tempBeginDate > tempEndDate)
							continue;

						// The requested range is aligned to the table's contract time. The aligned
						// interval must intersect at least one recorded interval, and its bounds
						// replace the requested dates.
						TableContractTimeInfo contractTime = bag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettings, bag);

						ArchiveTimeStampInterval tempInterval =
							ReportViewHelper.GetArchiveTimeStampInterval(contractTime, tempBeginDate, tempEndDate);

						if (tempInterval == null || !measureSchemeTableStatistic.ExistIntervals.Any(c => c.IsIntersect(tempInterval)))
								continue;

						tempBeginDate = tempInterval.TimeStart.Time;
						tempEndDate = tempInterval.TimeEnd.Time;
					}

					SchemeInfo xpDefScheme = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));

					if (xpDefScheme == null)
						continue;

					// Both ends are stamped with the bag's span and converted with ToInt. The
					// criteria then select this scheme's rows with timestamps inclusive at both
					// ends.
					ArchiveTimeStampInterval timeInterval = new ArchiveTimeStampInterval(
						new ArchiveTimeStamp(bag.UsedSpan, tempBeginDate, null),
						new ArchiveTimeStamp(bag.UsedSpan, tempEndDate, null));

					CriteriaOperator where = CriteriaOperator.And(
						new BinaryOperator(DbArchiveMeasureScheme.Fields.MeasureSchemeId, new ConstantValue(measureScheme.Id), BinaryOperatorType.Equal),
						new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeInterval.TimeStart.ToInt()), BinaryOperatorType.GreaterOrEqual),
						new BinaryOperator(DbArchiveMeasureScheme.Fields.TimeStamp, new ConstantValue(timeInterval.TimeEnd.ToInt()), BinaryOperatorType.LessOrEqual)
						);

					SortingCollection sorting = new SortingCollection(new SortProperty(DbArchiveMeasureScheme.Fields.TimeStamp, SortingDirection.Ascending));

					XPClassInfo classInfo = xpDefScheme.GetXPClassInfo(session, archiveType.ArchiveType);

					// The order of these columns fixes the row layout: index 0 holds Time and
					// index 1 holds the events XML.
					CriteriaOperatorCollection properties = new CriteriaOperatorCollection();
					properties.Add(DbArchiveMeasureScheme.Fields.Time);
					properties.Add(DbArchiveMeasureScheme.Fields.Events);

					List<object[]> data = session.SessionSpData.SelectData(classInfo, properties, where, null, null, false, 0, 0, null);

					foreach (object[] dataItem in data)
					{
						MeasureSchemeEventCollection events = null;
						string xml = dataItem[1] as string;

						// Rows with no XML, or with no events after parsing, produce no messages.
						if (xml != null)
							events = MeasureSchemeEventCollection.FromXml(System.Xml.Linq.XElement.Parse(xml));

						if (events == null || events.Events.Count <= 0) continue;

						// The sorted set removes duplicates and orders codes ascending. For
						// example, ResetLowVoltage and PowerOff in the same row yield a single
						// code 8.
						SortedSet<int> messages = new SortedSet<int>();

						foreach (SchemeEventMeaning evnt in events.Events)
						{
							// An event counts only if its scope covers the requested system type
							// or CurrentMeasure. A single event can add several codes.
							if (!evnt.Scope.ExistInSystemType(requestSystemType) &&
								!evnt.Scope.ExistInSystemType(SchemeSystemTypeEnum.CurrentMeasure))
								continue;

							// 1. Расход теплоносителя вне диапазона измерений расходомера(ов)
							if (evnt.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.DiagNode &&
								evnt.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.DeltaRo)
								messages.Add(1);
							if (evnt.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.DiagMaster &&
								evnt.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.DeltaRo)
								messages.Add(1);

							if (evnt.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.DiagMaster &&
								evnt.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.G)
								messages.Add(1);
							if (evnt.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.DiagMaster &&
								evnt.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.Q)
								messages.Add(1);

							// 2. Разность температур теплоноcителя ниже dTmin
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.DeltaTemperatureLow)
								messages.Add(2);
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.DiagMasterDeltaTemperatureLow)
								messages.Add(2);

							// 3. Функциональный отказ теплосчетчика (тепловычислителя)
							if (evnt.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Calc &&
								evnt.CommonEvent.SensorType == SensorTypeEnum.All)
								messages.Add(3);
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.CalculatorMainFail)
								messages.Add(3);

							// 4. Функциональный отказ теплосчетчика (расход)
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.Sensor1And3BothNotWorking)
								messages.Add(4);

							// 5. Функциональный отказ теплосчетчика (температура)
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.SensorT1OrT3NotWorking)
								messages.Add(5);
							if (evnt.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.DiagNode &&
								evnt.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.Temperature)
								messages.Add(5);

							// 6. Функциональный отказ теплосчетчика (давление)
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.DiagMasterDeltaTemperatureHigh)
								messages.Add(6);
							if (evnt.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.DiagNode &&
								evnt.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.Pressure)
								messages.Add(6);

							// 7. Изменение направления потока теплоносителя
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.ReverseVolume)
								messages.Add(7);
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.ReverseConsumption)
								messages.Add(7);

							// 8. Отсутствие электропитания
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.ResetLowVoltage)
								messages.Add(8);
							if (evnt.CommonEvent.Type == CommonEventTypeEnum.PowerOff)
								messages.Add(8);
						}

						if (messages.Count <= 0) continue;

						foreach (int message in messages)
						{
							NsMessage nsMessage = new NsMessage();
							// Each code found in a row becomes one message. The message carries
							// the row's Time value and the code as a decimal string, with the text
							// chosen by the switch.
							nsMessage.TimeStamp = (DateTime)dataItem[0];
							nsMessage.Code = message.ToString();

							switch (message)
							{
								case 1:
									nsMessage.Text = "Расход теплоносителя вне диапазона измерений расходомера(ов)"; break;
								case 2:
									nsMessage.Text = "Разность температур теплоноcителя ниже dTmin"; break;
								case 3:
									nsMessage.Text = "Функциональный отказ теплосчетчика (тепловычислителя)"; break;
								case 4:
									nsMessage.Text = "Функциональный отказ теплосчетчика (расход)"; break;
								case 5:
									nsMessage.Text = "Функциональный отказ теплосчетчика (температура)"; break;
								case 6:
									nsMessage.Text = "Функциональный отказ теплосчетчика (давление)"; break;
								case 7:
									nsMessage.Text = "Изменение направления потока теплоносителя"; break;
								case 8:
									nsMessage.Text = "Отсутствие электропитания"; break;
								case 9:
									nsMessage.Text = "Отсутствие теплоносителя"; break;
								default:
									nsMessage.Text = string.Empty; break;
							}

							responsePoint.Messages.Add(nsMessage);
						}
					}
				}
				catch (Exception err)
				{
					// A failure on one point is logged with an "NSget" prefix. Messages already
					// added to that point remain, and the loop goes on to the next point.
					ExtensionService.Program.Log.Write(VspLogMessageType.Error, $"NSget {err.Message}");
				}
			}

			// The caller receives the assembled response even after logged errors.
			return response;
		}
	}
}
