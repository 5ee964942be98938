/*
 * Processes two metering-point requests against the XPO sessions.
 * UpdateMeasurePointUnserviceability first deletes and then upserts commercial-approval-absence
 * periods per measure scheme, validating each period before saving and committing once at the end.
 * GetData answers a shutdown query by loading schemes, the house-code property and on/off records
 * in bulk, then filtering each requested point by access, serial number and house code before
 * copying its on/off periods into the response. Both methods report failures through log entries
 * and error fields rather than exceptions.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;
using ObvaTo.Services.Extension.Itb.Methods;

namespace ObvaTo.Services.ExtensionService.Itb
{
    public static partial class Helper
    {
        /// <summary>
        /// Returns ErrorResult.Ok unless a check fails or something throws. measureSchemes maps a
        /// MeteringPointCode to its scheme, and a code missing from it throws KeyNotFoundException,
        /// which the catch below turns into InternalError.
        /// </summary>
        private static ErrorResponse UpdateMeasurePointUnserviceability(DevExpress.Xpo.UnitOfWork session,
            UpdateMeasurePointUnserviceabilityRequest request, DbUser user, Dictionary<int, DbMeasureScheme> measureSchemes)
        {
            var result = new ErrorResponse();
            result.ErrorCode = (int)ErrorResult.Ok;

            try
            {
                // Builds scheme → PeriodStart → wrapper, so periods are matched by exact start
                // time. Two stored records with the same PeriodStart for one scheme make
                // ToDictionary throw, which ends in the catch.
                var existedDict = session.Query<DbMeasureSchemeCommercialApprovalAbsenceRecord>()
                    .Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId))
                    .GroupBy(it => it.MeasureSchemeId).ToDictionary(it => it.Key, it => it.ToDictionary(key => key.PeriodStart, value => new WrapMeasureSchemeCommercialApprovalAbsenceRecord(value)));

                // Removals run before updates, so a request can delete a period and add a
                // replacement in one call without the overlap check seeing the old one.
                foreach (var item in request.RemoveMeteringPointList)
                {
                    var measureScheme = measureSchemes[item.MeteringPoint.MeteringPointCode];
                    if (existedDict.TryGetValue(measureScheme, out var existed))
                    {
                        // An item with periods deletes only those starts, and any start that is
                        // not stored fails the whole request. An item without periods deletes
                        // every stored period of the scheme.
                        if (item.Periods.Count() > 0)
                        {
                            foreach (var period in item.Periods)
                            {
                                if (existed.TryGetValue(period.Start_period, out var deleted))
                                {
                                    deleted.Delete();
                                    // Dropping the entry keeps the deleted record out of the
                                    // overlap check in the update phase.
                                    existed.Remove(period.Start_period);
                                }
                                else
                                {
                                    result.ErrorCode = (int)ErrorResult.InternalError;
                                    result.ErrorString = $"Точка учета MeteringPointCode: {item.MeteringPoint.MeteringPointCode}." +
                                        $" Не найден период отсутствия коммерческого допуска start_period={period.Start_period}.";
                                    return result;
                                }
                            }
                        }
                        else
                        {
                            existed.Values.ForEach(it => it.Delete());
                            existed.Clear();
                        }
                    }
                    else if (item.Periods.Count() > 0)
                    {
                        // The scheme has no stored periods, so the first requested start cannot
                        // match. A removal with no periods for such a scheme is simply a no-op.
                        result.ErrorCode = (int)ErrorResult.InternalError;
                        result.ErrorString = $"Точка учета MeteringPointCode: {item.MeteringPoint.MeteringPointCode}." +
                            $" Не найден период отсутствия коммерческого допуска start_period={item.Periods[0].Start_period}.";
                        return result;
                    }
                }

                var dt = session.GetSystemTimeUtc();
                foreach (var item in request.UpdateMeteringPointList)
                {
                    var measureScheme = measureSchemes[item.MeteringPoint.MeteringPointCode];

                    existedDict.TryGetValue(measureScheme, out var existed);
                    // A scheme without stored records gets a fresh dictionary, so new periods are
                    // checked only against each other.
                    existed = existed ?? new Dictionary<DateTime, WrapMeasureSchemeCommercialApprovalAbsenceRecord>();

                    var wrapRecords = new List<WrapMeasureSchemeCommercialApprovalAbsenceRecord>();

                    foreach (var period in item.Periods)
                    {
                        if (!existed.TryGetValue(period.Start_period, out var wrapRecord))
                        {
                            // A new wrapper holds no record (null) and is added to existed, so
                            // later periods of the same item are checked against it for overlap.
                            existed[period.Start_period] = wrapRecord = new WrapMeasureSchemeCommercialApprovalAbsenceRecord(null) { PeriodStart = period.Start_period };
                        }
                        wrapRecord.PeriodEnd = period.End_period;
                        wrapRecords.Add(wrapRecord);
                    }

                    // All periods of an item are validated before any of them is saved. A failure
                    // returns before SaveData and before CommitChanges.
                    foreach (var wrapRecord in wrapRecords)
                    {
                        // Only dates are compared: a start of 05.03 10:00 passes a TimeStart of
                        // 05.03 15:00, but 04.03 23:59 fails.
                        if (wrapRecord.PeriodStart.Date < measureScheme.TimeStart.Date)
                        {
                            result.ErrorCode = (int)ErrorResult.InternalError;
                            result.ErrorString = $"Точка учета MeteringPointCode: {item.MeteringPoint.MeteringPointCode}." +
                                $" Временной интервал start_period={wrapRecord.PeriodStart}." +
                                $" Начало периода на может быть раньше даты ввода в эксплуатацию.";
                            return result;
                        }
                        // Equal start and end pass, so a zero-length period is accepted.
                        if (wrapRecord.PeriodStart > wrapRecord.PeriodEnd)
                        {
                            result.ErrorCode = (int)ErrorResult.InternalError;
                            result.ErrorString = $"Точка учета MeteringPointCode: {item.MeteringPoint.MeteringPointCode}." +
                                $" Временной интервал start_period={wrapRecord.PeriodStart}." +
                                $" Дата начала не может быть позже даты окончания.";
                            return result;
                        }
                        // Compares against every non-removed period of the scheme except the
                        // wrapper itself, including periods added earlier in this same item.
                        if (existed.Values.Any(c => !c.IsRemoved && c != wrapRecord && c.OverlapsWith(wrapRecord)))
                        {
                            result.ErrorCode = (int)ErrorResult.InternalError;
                            result.ErrorString = $"Точка учета MeteringPointCode: {item.MeteringPoint.MeteringPointCode}." +
                                $" Временной интервал start_period={wrapRecord.PeriodStart}" +
                                $" пересекается с другой записью.";
                            return result;
                        }
                    }
                    wrapRecords.ForEach(it => it.SaveData(session, false, measureScheme, user));
                }
                // Deletions and saves go to the database only here, after every item has passed
                // its checks.
                session.CommitChanges();
            }
            catch (Exception ex)
            {
                // Any exception, including a missing scheme code, becomes InternalError carrying
                // the exception text.
                Program.Log.Write(VspLogMessageType.Error, $"UpdateMeasurePointUnserviceabilityRequest " + ex.Message);
                result.ErrorCode = (int)ErrorResult.InternalError;
                result.ErrorString = ex.Message;
            }
            return result;
        }

        /// <summary>
        /// Every path returns the response object. Loading errors and skipped points leave their
        /// entries with empty Periods instead of throwing.
        /// </summary>
        private static MeasurePointShutdownResponse? GetData(VspDataSessionBase? session, MeasurePointShutdownRequest request, UserDef? user = null)
        {
            var response = new MeasurePointShutdownResponse();

            var error = false;
            AccessObjects? accessObjects = null;
            Dictionary<int, DbMeasureScheme>? measureSchemes = null;
            DbCustomProperty? houseCodeProperty = null;
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty>? mapHouse = null;
            Dictionary<DbMeasureScheme, DbMeasureSchemeOnOffRecord[]>? mapOnOff = null;
            try
            {
                if (session == null)
                {
                    throw new Exception("Нет подключения к базе данных.");
                }

                // When the AllowNoAuthenticationExtensionService flag is set, all schemes are
                // accessible. Otherwise a missing or unresolvable user returns an empty list
                // before any point is added.
                if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
                {
                    var dbUser = user?.ToDb(session.SessionSpDef);
                    if (dbUser == null)
                        return response;
                    accessObjects = AccessObjects.FromDbUser(dbUser);
                }
                else
                {
                    accessObjects = AccessObjects.All;
                }

                var MeasureSchemeIds = request.MeteringPoints.Select(it => it.MeteringPointCode).ToArray();

                // Metering point codes are used directly as scheme Ids. Codes with no scheme are
                // skipped later in the loop.
                measureSchemes = session.SessionSpDef.Query<DbMeasureScheme>().Where(it => MeasureSchemeIds.Contains(it.Id)).ToArray().ToDictionary(it => it.Id);

                // The house-code property is required whenever any point is processed. Without it,
                // error is set and every point returns empty.
                houseCodeProperty = session.SessionSpDef.Query<DbCustomProperty>().Where(it => it.Code == ItbConfiguration.Default.HouseCodeProperty).ToArray().FirstOrDefault();

                if (houseCodeProperty == null)
                {
                    throw new Exception($"Не найдено описание дополнительного параметра \"Код дома\"");
                }

                // ToDictionary assumes at most one house-code value per scheme. A duplicate throws
                // and sets error for the whole request.
                mapHouse = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == houseCodeProperty).ToDictionary(it => it.MeasureSchemeId);

                mapOnOff = session.SessionSpDef.Query<DbMeasureSchemeOnOffRecord>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId)).GroupBy(it => it.MeasureSchemeId).ToDictionary(it => it.Key, it => it.ToArray());
            }
            catch (Exception ex)
            {
                // Any loading failure is only logged here. The flag then makes the loop emit empty
                // entries for all requested points.
                Program.Log.Write(VspLogMessageType.Error, $"{ex.Message}");
                error = true;
            }

            foreach (var meteringPointItb in request.MeteringPoints)
            {
                var meteringPointShutdownPeriods = new MeteringPointTimePeriods<ShutdownPeriod>(meteringPointItb);
                // The entry is added before any check, so the response list keeps one entry per
                // requested point, in request order.
                response.MeteringPointShutdownList.Add(meteringPointShutdownPeriods);
                try
                {
                    if (error)
                        continue;

                    if (!measureSchemes.TryGetValue(meteringPointItb.MeteringPointCode, out var measureScheme))
                        continue;

                    if (!accessObjects.IsAllowedMeasureScheme(measureScheme.Id))
                        continue;

                    // A point whose factory number does not match the scheme's equipment serial
                    // number is returned without periods.
                    if (!EquipTypeInfo.EqualSerialNumbers(EquipSerialNumberTypeEnum.In4_24, measureScheme.NodeEquipId.EquipId.SerialNumber, meteringPointItb.FactoryNumber))
                        continue;

                    // A HouseCode of 0 skips the house check entirely.
                    if (meteringPointItb.HouseCode != 0)
                    {
                        if (!mapHouse.TryGetValue(measureScheme, out var prop))
                        {
                            // Under the write lock the property is queried again and created only
                            // if still absent. It takes the requested house code as its value, so
                            // the first request for a scheme stores its house code and then passes
                            // the comparison below.
                            using (houseCodeLocker.Write())
                            {
                                prop = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => it.MeasureSchemeId == measureScheme && it.CustomPropertyId == houseCodeProperty).FirstOrDefault();
                                if (prop == null)
                                {
                                    prop = new DbMeasureSchemeCustomProperty(session.SessionSpDef);
                                    prop.MeasureSchemeId = measureScheme;
                                    prop.CustomPropertyId = houseCodeProperty;
                                    prop.Value = meteringPointItb.HouseCode.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                    prop.Save();
                                }

                            }
                        }

                        // A stored value that is not an invariant-culture integer excludes the
                        // point.
                        if (!int.TryParse(prop.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out var houseCode))
                            continue;

                        if (houseCode != meteringPointItb.HouseCode)
                            continue;
                    }


                    // Schemes with no on/off records keep an empty Periods list.
                    if (mapOnOff.TryGetValue(measureScheme, out var onOffRecords))
                    {
                        onOffRecords.ForEach(onOffRecord =>
                        {
                            // The stored OnOffKind and OnOffType are cast straight to the response
                            // enums, with no range check.
                            meteringPointShutdownPeriods.Periods.Add(new ShutdownPeriod()
                            {
                                Start_period = onOffRecord.PeriodStart,
                                End_period = onOffRecord.PeriodEnd,
                                OnOffKind = (OnOffKindEnum)onOffRecord.OnOffKind,
                                OnOffType = (OnOffTypeEnum)onOffRecord.OnOffType
                            });
                        });
                    }
                }
                catch (Exception ex)
                {
                    // A failure on one point is logged and the loop moves on. Its entry stays in
                    // the response, holding whatever periods were added before the exception.
                    Program.Log.Write(VspLogMessageType.Error, $"MeteringPointDefinesGet {ex.Message}");
                    continue;
                }
            }
            return response;
        }
    }
}
