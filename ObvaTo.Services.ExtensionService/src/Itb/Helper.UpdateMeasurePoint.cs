/*
 * Applies two kinds of metering-point edits inside one XPO UnitOfWork: attribute and
 * custom-property changes, and on/off period changes. Both methods take metering points already
 * resolved by code into the measureSchemes dictionary. They change persistent objects in the
 * session and call CommitChanges once, after every item has passed, so an item that fails ends the
 * call before anything is committed. Failures come back as an ErrorResponse carrying InternalError
 * and a message. Exceptions are logged, and their message is copied into the response.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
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
        /// Walks the requested points in order; each field changes only when its Update flag is
        /// set. houseCodes maps a scheme to its existing house-code row, if it has one. Any thrown
        /// exception aborts the whole batch, and its message is returned.
        /// </summary>
        static ErrorResponse UpdateMeasurePoint(UnitOfWork session, UpdateMeasurePointRequest request, DbUser user,
            Dictionary<int, DbMeasureScheme> measureSchemes, Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodes)
        {
            var response = new ErrorResponse
            {
                ErrorCode = (int)ErrorResult.Ok
            };
            // This is looked up on first use, so a newly created house-code row gets its
            // CustomPropertyId.
            DbCustomProperty houseCodeDbCustomProperty = null;
            // Tracks whether the current point changed, so that only changed points get a new edit
            // stamp.
            var isUpdate = false;
            try
            {
                foreach (var meteringPointRequest in request.MeteringPoints)
                {
                    isUpdate = false;
                    // A code missing from measureSchemes throws KeyNotFoundException, which the
                    // catch below turns into InternalError.
                    var measureScheme = measureSchemes[meteringPointRequest.Key.MeteringPointCode];
                    DbMeasureSchemeCustomProperty dbMeasureSchemeCustomProperty1;
                    if (meteringPointRequest.newMeasurePointData.UpdateHouseCode)
                    {
                        // Leaves the row null when the scheme has no house code yet.
                        houseCodes.TryGetValue(measureScheme, out dbMeasureSchemeCustomProperty1);

                        if (meteringPointRequest.newMeasurePointData.HouseCode.HasValue)
                        {
                            if (dbMeasureSchemeCustomProperty1 == null)
                            {
                                if (houseCodeDbCustomProperty == null)
                                {
                                    var houseCodePropertyCode = ItbConfiguration.Default.HouseCodeProperty;
                                    // FirstOrDefault yields null when no property has the
                                    // configured code.
                                    houseCodeDbCustomProperty = session.Query<DbCustomProperty>().FirstOrDefault(it => it.Code == houseCodePropertyCode);
                                }
                                dbMeasureSchemeCustomProperty1 = new DbMeasureSchemeCustomProperty(session)
                                {
                                    MeasureSchemeId = measureScheme,
                                    CustomPropertyId = houseCodeDbCustomProperty
                                };
                            }

                            // Formatting with the invariant culture keeps the stored text
                            // independent of the server culture.
                            dbMeasureSchemeCustomProperty1.Value = meteringPointRequest.newMeasurePointData.HouseCode.Value
                                .ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else if (dbMeasureSchemeCustomProperty1 != null)
                        {
                            // A set UpdateHouseCode flag with no HouseCode value means clear the
                            // house code.
                            dbMeasureSchemeCustomProperty1.Delete();
                        }

                        // Counts as a change only when the session holds the row among objects to
                        // save.
                        if (dbMeasureSchemeCustomProperty1 != null && session.IsObjectToSave(dbMeasureSchemeCustomProperty1))
                        {
                            isUpdate = true;
                        }
                    }

                    if (meteringPointRequest.newMeasurePointData.UpdateName)
                    {
                        if (meteringPointRequest.newMeasurePointData.Name.IsNullOrWhiteSpace())
                        {
                            throw new Exception("Наименование не может быть пустым.");
                        }

                        // Names must be unique within the same NodeId, excluding the scheme
                        // itself, so renaming a scheme to its current name passes. ToArray loads
                        // the node's schemes first, so EqualCompareICTrimEnd runs in memory.
                        if (session.Query<DbMeasureScheme>()
                            .Where(it => it.NodeId == measureScheme.NodeId)
                            .ToArray().Any(it => it.Name.EqualCompareICTrimEnd(meteringPointRequest.newMeasurePointData.Name) && it != measureScheme))
                        {
                            throw new Exception(string.Format("В объекте учета уже существует точка учета с наименованием '{0}'.", meteringPointRequest.newMeasurePointData.Name));
                        }

                        // The name is stored as sent; only the comparison above uses
                        // EqualCompareICTrimEnd.
                        measureScheme.Name = meteringPointRequest.newMeasurePointData.Name;
                    }
                    if (meteringPointRequest.newMeasurePointData.UpdateNote)
                    {
                        // A blank or whitespace note is stored as null.
                        measureScheme.Note = meteringPointRequest.newMeasurePointData.Note.IsNullOrWhiteSpace() ? null : meteringPointRequest.newMeasurePointData.Note;
                    }
                    if (meteringPointRequest.newMeasurePointData.UpdateLatitude)
                    {
                        measureScheme.Latitude = meteringPointRequest.newMeasurePointData.Latitude;
                    }
                    if (meteringPointRequest.newMeasurePointData.UpdateLongitude)
                    {
                        measureScheme.Longitude = meteringPointRequest.newMeasurePointData.Longitude;
                    }

                    // Rejects the request before any property of this point is applied if two
                    // entries share a code.
                    var duplCustomProperty = meteringPointRequest.newMeasurePointData.CustomProperties
                        .GroupBy(it => it.Code).FirstOrDefault(it => it.Count() > 1);
                    if (duplCustomProperty != null)
                    {
                        throw new Exception("Дублирование пользовательского параметра с кодом " + duplCustomProperty.Key);
                    }

                    foreach (var objectCustomProperty in meteringPointRequest.newMeasurePointData.CustomProperties)
                    {
                        // When the house code is updated through its own flag, the same property
                        // may not also arrive in the list, because both would write the same row.
                        if (objectCustomProperty.Code == ItbConfiguration.Default.HouseCodeProperty && meteringPointRequest.newMeasurePointData.UpdateHouseCode)
                        {
                            throw new Exception("Дублирование пользовательского параметра с кодом " + objectCustomProperty.Code);
                        }

                        var dbCustomProperty = session.Query<DbCustomProperty>().FirstOrDefault(it => it.Code == objectCustomProperty.Code);
                        // The property must exist and its ObjectTypes flags must include
                        // MeasureScheme; otherwise it is reported as not found.
                        if (dbCustomProperty == null || !((CustomPropertyObjectTypeEnum)dbCustomProperty.ObjectTypes).HasFlag(CustomPropertyObjectTypeEnum.MeasureScheme))
                        {
                            throw new Exception("Не найден пользовательский параметр с кодом " + objectCustomProperty.Code);
                        }

                        // Null when this scheme has no value stored for this property.
                        var dbMeasureSchemeCustomProperty = session.Query<DbMeasureSchemeCustomProperty>().FirstOrDefault(it => it.MeasureSchemeId == measureScheme && it.CustomPropertyId == dbCustomProperty);

                        if (!objectCustomProperty.Value.IsNullOrWhiteSpace())
                        {
                            // Parses the text by DataType and then formats it back. The stored
                            // text is therefore in the form ConvertToString produces, not
                            // necessarily as sent.
                            var value = CustomPropertyHelper.ConvertToValue(objectCustomProperty.Value, dbCustomProperty.DataType, true);
                            if (dbMeasureSchemeCustomProperty == null)
                            {
                                dbMeasureSchemeCustomProperty = new DbMeasureSchemeCustomProperty(session)
                                {
                                    MeasureSchemeId = measureScheme,
                                    CustomPropertyId = dbCustomProperty
                                };
                            }
                            dbMeasureSchemeCustomProperty.Value = CustomPropertyHelper.ConvertToString(value, dbCustomProperty.DataType);
                        }
                        else if (dbMeasureSchemeCustomProperty != null)
                        {
                            // A blank value removes the stored row; a blank value with no row
                            // changes nothing.
                            dbMeasureSchemeCustomProperty.Delete();
                        }

                        if (dbMeasureSchemeCustomProperty != null && session.IsObjectToSave(dbMeasureSchemeCustomProperty))
                        {
                            isUpdate = true;
                        }
                    }

                    // Catches changes to name, note and coordinates, which are set directly on the
                    // scheme.
                    if (session.IsObjectToSave(measureScheme))
                    {
                        isUpdate = true;
                    }

                    if (isUpdate)
                    {
                        // The edit stamp uses the local clock converted to UTC and records the
                        // calling user.
                        measureScheme.TimeLastEditUtc = DateTime.Now.ToUniversalTime();
                        measureScheme.UserIdLastEdit = user;
                    }
                }

                // One commit covers every point, so a later point that throws leaves earlier
                // points uncommitted too.
                session.CommitChanges();
            }
            catch (Exception e)
            {
                // The log entry carries an "update " prefix; the bare message goes back in
                // ErrorString.
                Program.Log.Write(VspLogMessageType.Error, "update " + e.Message);
                response.ErrorCode = (int)ErrorResult.InternalError;
                response.ErrorString = e.Message;
            }
            return response;
        }
        /// <summary>
        /// Runs all removals first and all updates second, against one in-memory index of existing
        /// records. Any validation failure returns early, before CommitChanges.
        /// </summary>
        static ErrorResponse UpdateMeasurePointShutdown(UnitOfWork session, UpdateMeasurePointShutdownRequest request, DbUser user,
            Dictionary<int, DbMeasureScheme> measureSchemes)
        {
            var response = new ErrorResponse
            {
                ErrorCode = (int)ErrorResult.Ok
            };
            try
            {
                // Builds an index of scheme, then PeriodStart, then wrapper. Two stored records
                // with the same PeriodStart for one scheme make ToDictionary throw, and the catch
                // reports that as InternalError.
                var dbMeasureSchemeOnOffRecords = session.Query<DbMeasureSchemeOnOffRecord>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId)).GroupBy(it => it.MeasureSchemeId)
                    .ToDictionary(it => it.Key, it => it.ToDictionary(key => key.PeriodStart, value => new WrapMeasureSchemeOnOffRecord(value)));
                //Очищаем отключения
                foreach (var meteringPointShutdown in request.RemoveMeteringPointList)
                {
                    // Unknown codes throw KeyNotFoundException, which is handled by the catch.
                    var measureScheme = measureSchemes[meteringPointShutdown.MeteringPoint.MeteringPointCode];
                    if (dbMeasureSchemeOnOffRecords.TryGetValue(measureScheme, out var dbMeasureSchemeOnOffRecord))
                    {
                        //Очищаем одну запись.
                        if (meteringPointShutdown.Periods.Count() > 0)
                        {
                            // Each listed start must equal an existing PeriodStart exactly. The
                            // first miss returns an error, and deletions already made stay
                            // uncommitted here.
                            foreach (var shutdownPeriod in meteringPointShutdown.Periods)
                            {
                                if (dbMeasureSchemeOnOffRecord.TryGetValue(shutdownPeriod.Start_period,
                                    out var dbwrapMeasureSchemeOnOffRecord))
                                {
                                    dbwrapMeasureSchemeOnOffRecord.Delete();
                                    // Dropping the entry from the index keeps the later overlap
                                    // checks from seeing the deleted record.
                                    dbMeasureSchemeOnOffRecord.Remove(shutdownPeriod.Start_period);
                                }
                                else
                                {
                                    response.ErrorCode = (int)ErrorResult.InternalError;
                                    response.ErrorString = $"Точка учета MeteringPointCode: {meteringPointShutdown.MeteringPoint.MeteringPointCode}. " +
                                        $"Не найден период отключения start_period={shutdownPeriod.Start_period}.";

                                    return response;
                                }
                            }
                        }
                        //очищаем все
                        else
                        {
                            // An empty period list deletes every record of the scheme.
                            dbMeasureSchemeOnOffRecord.Values.ForEach(it =>
                            {
                                it.Delete();
                            });
                            dbMeasureSchemeOnOffRecord.Clear();
                        }
                    }
                    //Ничего не удаляем, если не найдено записей для удаления и передан пустой массив отключений.
                    else if (meteringPointShutdown.Periods.Count() > 0)
                    {
                        // A scheme without records and with periods listed is an error that
                        // reports the first requested start. With an empty list, the scheme is
                        // skipped.
                        response.ErrorCode = (int)ErrorResult.InternalError;
                        response.ErrorString = $"Точка учета MeteringPointCode: {meteringPointShutdown.MeteringPoint.MeteringPointCode}. " +
                            $"Не найден период отключения start_period={meteringPointShutdown.Periods[0].Start_period}.";
                        return response;
                    }
                }

                session.GetSystemTimeUtc();
                // Update phase: each listed period is matched by its start to an existing record,
                // or added as a new one.
                foreach (var meteringPointShutdown in request.UpdateMeteringPointList)
                {
                    var measureScheme = measureSchemes[meteringPointShutdown.MeteringPoint.MeteringPointCode];
                    dbMeasureSchemeOnOffRecords.TryGetValue(measureScheme, out var dbMeasureSchemeOnOffRecord);
                    // A scheme with no records gets a fresh dictionary, local to this item.
                    dbMeasureSchemeOnOffRecord = dbMeasureSchemeOnOffRecord ?? new Dictionary<DateTime, WrapMeasureSchemeOnOffRecord>();

                    List<WrapMeasureSchemeOnOffRecord> wrapMeasureSchemeOnOffRecords = new List<WrapMeasureSchemeOnOffRecord>();

                    //Обработка отключений.
                    foreach (var shutdownPeriod in meteringPointShutdown.Periods)
                    {
                        // An existing start updates that record in place. Otherwise a wrapper with
                        // no backing record is created and indexed, so overlap checks see it.
                        if (!dbMeasureSchemeOnOffRecord.TryGetValue(shutdownPeriod.Start_period, out var wrapMeasureSchemeOnOffRecord))
                        {
                            dbMeasureSchemeOnOffRecord[shutdownPeriod.Start_period] = wrapMeasureSchemeOnOffRecord =
                                new WrapMeasureSchemeOnOffRecord(null)
                                {
                                    PeriodStart = shutdownPeriod.Start_period,
                                };
                        }

                        wrapMeasureSchemeOnOffRecord.PeriodEnd = shutdownPeriod.End_period;
                        wrapMeasureSchemeOnOffRecord.OnOffType = shutdownPeriod.OnOffType;
                        wrapMeasureSchemeOnOffRecord.OnOffKind = shutdownPeriod.OnOffKind;

                        // If the same start is sent twice, the same wrapper is added twice and the
                        // later period's end, type and kind win.
                        wrapMeasureSchemeOnOffRecords.Add(wrapMeasureSchemeOnOffRecord);
                    }
                    // Validation runs only after every period of this item is applied, so the
                    // checks see the item's final values.
                    foreach (var wrapRecord in wrapMeasureSchemeOnOffRecords)
                    {
                        //Проверка записи на корректность
                        var date = wrapRecord.PeriodStart;
                        // A null end means open-ended. Equal start and end pass; a start one hour
                        // after the end fails.
                        if (wrapRecord.PeriodEnd != null && date > wrapRecord.PeriodEnd)
                        {
                            response.ErrorCode = (int)ErrorResult.InternalError;
                            response.ErrorString = $"Точка учета MeteringPointCode: {meteringPointShutdown.MeteringPoint.MeteringPointCode}." +
                                $" Временной интервал start_period={wrapRecord.PeriodStart}." +
                                $" Дата начала не может быть позже даты окончания.";

                            return response;
                        }
                        // Compares against every other live record of the scheme, both stored ones
                        // the request does not touch and other periods of this item. The wrapper
                        // itself and records flagged IsRemoved are skipped.
                        if (dbMeasureSchemeOnOffRecord.Values.Any(c => !c.IsRemoved && c != wrapRecord && c.OverlapsWith(wrapRecord)))
                        {
                            response.ErrorCode = (int)ErrorResult.InternalError;
                            response.ErrorString = $"Точка учета MeteringPointCode: {meteringPointShutdown.MeteringPoint.MeteringPointCode}." +
                                $" Временной интервал start_period={wrapRecord.PeriodStart}" +
                                $" пересекается с другой записью.";

                            return response;
                        }
                        // The kind must be set explicitly; None is rejected.
                        if (wrapRecord.OnOffKind == OnOffKindEnum.None)
                        {
                            response.ErrorCode = (int)ErrorResult.InternalError;
                            response.ErrorString = $"Точка учета MeteringPointCode: {meteringPointShutdown.MeteringPoint.MeteringPointCode}." +
                                $" Временной интервал start_period={wrapRecord.PeriodStart}." +
                                $" Не задан вид отключения.";

                            return response;
                        }
                        // The type must be set explicitly; None is rejected.
                        if (wrapRecord.OnOffType == OnOffTypeEnum.None)
                        {
                            response.ErrorCode = (int)ErrorResult.InternalError;
                            response.ErrorString = $"Точка учета MeteringPointCode: {meteringPointShutdown.MeteringPoint.MeteringPointCode}." +
                                $" Временной интервал start_period={wrapRecord.PeriodStart}." +
                                $" Не задан тип отключения.";

                            return response;
                        }

                    }
                    //Сохранение записей.
                    wrapMeasureSchemeOnOffRecords.ForEach(it =>
                    {
                        // Writes each wrapper into the session for this scheme and user. If a
                        // later item fails validation, these changes stay uncommitted by this
                        // method.
                        it.SaveData(session, false, measureScheme, user);
                    });
                }
                //Подтверждаем транзакцию
                session.CommitChanges();
            }
            catch (Exception e)
            {
                // Only thrown exceptions are logged; validation failures above return without a
                // log entry.
                Program.Log.Write(VspLogMessageType.Error, "UpdateMeasurePointShutdownRequest " + e.Message);
                response.ErrorCode = (int)ErrorResult.InternalError;
                response.ErrorString = e.Message;
            }
            return response;
        }
    }
}
