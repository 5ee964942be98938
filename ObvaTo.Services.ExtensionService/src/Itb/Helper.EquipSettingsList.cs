/*
 * Builds, for each requested metering point, the stored setting snapshots of the point's node
 * device, with captions for the values taken from the device type. Shared lookups are loaded once
 * in the first try block: the schemes, their house-code values, the settings per device and the
 * user's access data. If that block fails, every requested point still gets an entry in the
 * response, but its list stays empty. Each point is then checked for existence, user access,
 * factory number and house code before its settings are expanded, and an error on one point is
 * logged and skips only that point.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.ExtensionService.Itb
{
	public static partial class Helper
	{
		/// <summary>
		/// Returns an entry for every requested point, in request order, except in one case:
		/// authentication is required and the user does not resolve to a database user, and then
		/// the response is empty.
		/// </summary>
		static private EquipSettingsListResponse GetData(VspDataSessionBase session, EquipSettingsListRequest request, UserDef user = null)
		{
			EquipSettingsListResponse response = new EquipSettingsListResponse();
			DbCustomProperty houseCodeProperty = null;
			bool sessionException = false;
			Dictionary<int, DbMeasureScheme> measureSchemes = null;
			Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodes = null;
			DbMeasureSchemeCustomProperty houseCodeDef = null;
			int houseCodeValue = default;
			Dictionary<int, DbUserMeasureScheme> userRefMeasureSchemes = null;
			Dictionary<int, DbMeasureScheme> userMeasureSchemes = null;
			UserPropertiesAccess userProperties = null;
			Dictionary<int /*nodeEquipId*/, List<EquipSettingsInfo>> equipSettings = null;
			try
			{
				if (session == null)
				{
					throw new Exception("Нет подключения к базе данных.");
				}
				// The metering point code is used directly as the measure scheme Id.
				int[] measureSchemeIds = request.MeteringPoints.Select(it => it.Key.MeteringPointCode).ToArray();
				measureSchemes = session.SessionSpDef.Query<DbMeasureScheme>().Where(it => measureSchemeIds.Contains(it.Id)).ToDictionary(it => it.Id);
				// If no custom property matches the configured house-code code, the method throws
				// here, and the catch below marks the session as failed.
				houseCodeProperty = session.SessionSpDef.Query<DbCustomProperty>().Where(it => it.Code == ItbConfiguration.Default.HouseCodeProperty).ToArray().FirstOrDefault();
				if (houseCodeProperty == null)
				{
					throw new Exception("Не найдено описание дополнительного параметра \"Код дома\"");
				}
				// Keyed by scheme, so if one scheme has two rows for this property, ToDictionary
				// throws and the session counts as failed.
				houseCodes = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && 
					it.CustomPropertyId == houseCodeProperty).ToDictionary(it => it.MeasureSchemeId);
				DbEquip[] nodeEquips = measureSchemes.Values.Where(it => it.NodeEquipId != null).Select(it => it.NodeEquipId.EquipId).Distinct().ToArray();
				// Keyed by device Id; if a device has no entry, the indexer in the settings loop
				// throws, and that point is logged and skipped.
				equipSettings = EquipSettingsInfo.LoadEquipSettings(session.SessionSpDef, nodeEquips);
				// Unless the internal flag allows anonymous access, the caller must map to a
				// database user.
				if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
				{ 
					DbUser userDb = user?.ToDb(session.SessionSpDef);
					if (userDb == null)
					{
						return response;
					}
					if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
					{
						// Schemes linked to the user one by one.
						userRefMeasureSchemes = session.SessionSpDef.Query<DbUserMeasureScheme>().Where(c => c.UserId.Id == user.Id).ToDictionary(it => it.Id);
						// Scheme lists assigned to the user; each list is expanded below into its
						// member schemes.
						DbUserMeasureSchemeList[] userMeasureSchemeLists = session.SessionSpDef.Query<DbUserMeasureSchemeList>().Where(c => c.UserId.Id == user.Id).ToArray();
						if (userMeasureSchemeLists.Count() > 0)
						{
							userMeasureSchemes = new Dictionary<int, DbMeasureScheme>();
							// Loads every list item, not only the user's, and groups the scheme
							// Ids by list.
							Dictionary<DbMeasureSchemeList, DbMeasureScheme[]> measureSchemeGroups = session.SessionSpDef.GetObjects(VspDataHelper.XpoClasses.DbMeasureSchemeListItem, null, null, 0, true, true).Cast<DbMeasureSchemeListItem>().ToArray()
								.GroupBy(it => it.MeasureSchemeListId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.MeasureSchemeId).ToArray());
							foreach (DbUserMeasureSchemeList userMeasureSchemeList in userMeasureSchemeLists)
							{
								if (measureSchemeGroups.TryGetValue(userMeasureSchemeList.MeasureSchemeListId, out DbMeasureScheme[] measureSchemeGroup))
								{
									userMeasureSchemes.AddRange(measureSchemeGroup.ToDictionary(c => c.Id));
								}
							}
						}
						// Stays null when anonymous access is allowed, so the scheme limit below
						// is then not applied.
						userProperties = UserPropertiesAccess.FromDb(session.SessionSpDef, userDb);
					}
				}
			}
			catch (Exception err)
			{
				// From here on, points are added empty and are not processed.
				sessionException = true;
				Program.Log.Write(VspLogMessageType.Error, err.Message);
			}
			DbMeasureScheme measureScheme = null;
			foreach (MeteringPoint metering in request.MeteringPoints)
			{
				MPEquipSettingsList mpSettingsResponse = new MPEquipSettingsList()
				{
					Key = metering.Key,
					ArchiveType = metering.ArchiveType,
					ResourceCode = metering.ResourceCode,
				};
				response.MeteringPoints.Add(mpSettingsResponse);
				if (sessionException)
				{
					continue;
				}
				try
				{
					if (!measureSchemes.TryGetValue(metering.Key.MeteringPointCode, out measureScheme) || measureScheme.NodeEquipId == null)
					{
						continue;
					}
					// A user with limited schemes sees a point only if its scheme is linked to the
					// user directly or through one of the user's lists.
					if (!VspCommonHelper.IsNullOrDefaultValue(userProperties) && userProperties.LimitMeasureSchemes)
					{ 
						bool allowedByRef = userRefMeasureSchemes != null && userRefMeasureSchemes.Any(c => c.Value.MeasureSchemeId != null && c.Value.MeasureSchemeId.Id == measureScheme.Id);
						bool allowedByList = userMeasureSchemes != null && userMeasureSchemes.Any(c => c.Value.Id == measureScheme.Id);
						if (!allowedByRef && !allowedByList)
						{
							continue;
						}
					}
					// A supplied factory number must match the device serial under the QinnecSlave
					// comparison rule.
					if (!StringHelper.IsNullOrWhiteSpace(metering.Key.FactoryNumber) && !EquipTypeInfo.EqualSerialNumbers(EquipSerialNumberTypeEnum.QinnecSlave,
						measureScheme.NodeEquipId.EquipId.SerialNumber, metering.Key.FactoryNumber))
					{
						continue;
					}
					// If the preloaded map has no stored house code for the scheme, it is queried
					// again under the write lock and created from the request if still absent. So
					// the first request with code 12 stores "12", and a later request with 13 for
					// that scheme is skipped.
					if (metering.Key.HouseCode != default)
					{
						if (!houseCodes.TryGetValue(measureScheme, out houseCodeDef))
						{
							using (houseCodeLocker.Write())
							{
								houseCodeDef = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().FirstOrDefault(it => it.MeasureSchemeId == measureScheme &&
									it.CustomPropertyId == houseCodeProperty);
								if (houseCodeDef is null)
								{
									houseCodeDef = new DbMeasureSchemeCustomProperty(session.SessionSpDef)
									{
										MeasureSchemeId = measureScheme,
										CustomPropertyId = houseCodeProperty,
										Value = metering.Key.HouseCode.ToString(CultureInfo.InvariantCulture)
									};
									houseCodeDef.Save();
								}
							}
						}
						// A stored value that does not parse as an integer skips the point.
						if (!int.TryParse(houseCodeDef.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out houseCodeValue))
						{
							continue;
						}
						if (houseCodeValue != metering.Key.HouseCode)
						{
							continue;
						}
					}
					// Only device types that are known and have setting definitions produce
					// settings.
					if (EquipTypeHelper.TryFindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code, out EquipTypeInfo equipTypeInfo) &&
						equipTypeInfo.EquipSettings.Count > 0)
					{
						// Sorting by ReadOnly puts editable parameters first (false sorts before
						// true), then sorts by caption.
						EquipSettingParam[] settings = equipTypeInfo.EquipSettings.Where(c => c.Stored && c.Visible && !StringHelper.IsNullOrWhiteSpace(c.Name) && c.Name != "SerialNumber")
							.OrderBy(c => c.ReadOnly).ThenBy(c => c.Caption).ToArray();
						// Each stored snapshot becomes one settings block, stamped with its start
						// time.
						foreach (EquipSettingsInfo equipSetting in equipSettings[measureScheme.NodeEquipId.EquipId.Id])
						{
							MPEquipSettings mpSettings = new MPEquipSettings()
							{
								TimeStart = equipSetting.TimeStart,
							};
							foreach (EquipSettingParam esParam in settings)
							{
								string value = null;
								// The snapshot value is used when it is not blank; otherwise the
								// type default is used. If both are blank, the parameter is
								// omitted.
								if (VspCommonHelper.FindFirst(equipSetting, it => it.Key == esParam.Name, out KeyValuePair<string, string> keyValue) &&
									!StringHelper.IsNullOrWhiteSpace(keyValue.Value))
								{
									value = keyValue.Value;
								}
								else
								{
									value = equipTypeInfo.GetDefaultEquipSettingValue(esParam);
								}
								if (!StringHelper.IsNullOrWhiteSpace(value))
								{
									string description = null;
									// For other list parameters, a value missing from the list
									// leaves the description null.
									if (esParam.ValueType == EquipSettingParamValueTypeEnum.List)
									{
										// A version value gets the caption of the first list entry
										// in the same version group, so it need not appear in the
										// list literally; group -1 leaves the description null.
										if (esParam.Name == "Version")
										{
											int versionGroup = equipTypeInfo.GetVersionGroup(value);
											if (versionGroup != -1)
											{
												foreach (KeyValuePair<string, string> version in esParam.Values)
												{
													if (equipTypeInfo.GetVersionGroup(version.Key) == versionGroup)
													{
														description = version.Value;
														break;
													}
												}
											}
										}
										else if (esParam.Values.TryGetValue(value, out string valueTrans))
										{
											description = valueTrans;
										}
									}
									else
									{
										// Non-list parameters use the value itself as the
										// description.
										description = value;
									}
									mpSettings.Add(new MPEquipSetting()
									{
										Name = esParam.Name,
										Caption = esParam.Caption,
										Value = value,
										Description = description,
									});
								}
							}
							// Snapshots that yielded no parameters are left out.
							if (mpSettings.Count > 0)
							{
								mpSettingsResponse.EquipSettingsList.Add(mpSettings);
							}
						}
					}
				}
				catch (Exception err)
				{
					// Any failure while processing this point leaves it with whatever blocks were
					// added before the failure.
					Program.Log.Write(VspLogMessageType.Error, $"EquipSettingsList GetData {err.Message}");
				}
			}
			return response;
		}
	}
}
