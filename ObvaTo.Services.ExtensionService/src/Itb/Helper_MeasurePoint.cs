/*
 * Returns, for each requested metering point, the periods stored as commercial approval absence
 * records for its measure scheme. A setup block checks access and preloads the found schemes, the
 * house-code definition, existing house-code values and all absence records for those schemes. A
 * loop then adds one entry per requested point and fills its periods only after the scheme,
 * access, factory number and house code checks pass. A missing stored house code is saved from the
 * request under houseCodeLocker's write lock.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;

namespace ObvaTo.Services.ExtensionService.Itb
{
    public static partial class Helper
    {
        /// <summary>
        /// The user defaults to null, which, unless the AllowNoAuthenticationExtensionService flag
        /// is set, yields a response with no shutdown entries.
        /// </summary>
        private static MeasurePointUnserviceabilityResponse GetMeasurePointUnserviceability(VspDataSessionBase session, MeasurePointUnserviceabilityRequest request, UserDef user = null)
        {
            //Создаем результирующий ответ
            MeasurePointUnserviceabilityResponse response = new MeasurePointUnserviceabilityResponse();

            // Any setup exception sets this; every requested point then still gets an entry, with
            // no periods.
            bool errored = false;
            AccessObjects accessObjects = null;
            Dictionary<int, DbMeasureScheme> measureSchemes = null;
            DbCustomProperty houseCodeProperty = null;
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodeProperties = null;
            // Grouped per scheme object; schemes without records are absent from the dictionary
            // rather than mapped to empty arrays.
            Dictionary<DbMeasureScheme, DbMeasureSchemeCommercialApprovalAbsenceRecord[]> absences = null;
            try
            {
                if (session == null)
                    throw new Exception("Нет подключения к базе данных.");

                //Проверяем права пользователя (если не задан флаг AllowNoAuthenticationExtensionService)
                if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
                {
                    DbUser dbUser = user?.ToDb(session.SessionSpDef);
                    // Returning here happens before the loop, so the shutdown list gets no
                    // entries, while the errored path yields one empty entry per point.
                    if (dbUser == null)
                        return response; //Пустой результат

                    accessObjects = AccessObjects.FromDbUser(dbUser);
                }
                else
                    accessObjects = AccessObjects.All;

                //Получаем идентификаторы учетных схем по их кодам
                int[] measureSchemeIds = request.MeteringPoints.Select(it => it.MeteringPointCode).ToArray();
                //Получаем словарь описаний запрошенных учетных схем
                measureSchemes = session.SessionSpDef.Query<DbMeasureScheme>().Where(it => measureSchemeIds.Contains(it.Id)).ToArray().ToDictionary(it => it.Id);

                //Ищем описание дополнительного параметра с кодом "Код дома"
                houseCodeProperty = session.SessionSpDef.Query<DbCustomProperty>()
                    .Where(it => it.Code == ItbConfiguration.Default.HouseCodeProperty).ToArray().FirstOrDefault();

                // A missing house-code definition fails the whole batch, including points whose
                // HouseCode is 0.
                if (houseCodeProperty == null)
                    throw new Exception("Не найдено описание дополнительного параметра \"Код дома\"");

                //Получаем словарь доп. свойств учетных схем с кодом "Код дома"
                houseCodeProperties = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>()
                    .Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == houseCodeProperty)
                    .ToDictionary(it => it.MeasureSchemeId);

                //Получаем данные запрашиваемые из базы данных
                //Словарь отчетов коммерческих отказов на определенные периоды:
                absences = session.SessionSpDef.Query<DbMeasureSchemeCommercialApprovalAbsenceRecord>()
                        .Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId))
                        .GroupBy(it => it.MeasureSchemeId).ToDictionary(it => it.Key, it => it.ToArray());
            }
            catch (Exception ex)
            {
                // Logged and flagged rather than rethrown, so a response is still returned.
                Program.Log.Write(VspLogMessageType.Error, ex.Message);
                errored = true;
            }

            // Loops over the request, not the found schemes, so unknown or filtered codes still
            // appear with an empty Periods list.
            foreach (MeteringPointItb meteringPoint in request.MeteringPoints)
            {
                //Определяем новую точку учета:
                MeteringPointTimePeriods<TimePeriod> meteringPointShutdownPeriods = new MeteringPointTimePeriods<TimePeriod>(meteringPoint);
                // Added before the checks, so every continue below leaves the point with no
                // periods.
                response.MeteringPointShutdownList.Add(meteringPointShutdownPeriods);
                try
                {
                    if (errored)
                        continue;

                    //----------------------------------------------
                    //Пытаемся получить описание точки учета:
                    DbMeasureScheme measureScheme; //Базовая учетная схема
                    if (!measureSchemes.TryGetValue(meteringPoint.MeteringPointCode, out measureScheme))
                        continue; //Пропускаем не найденные учетные схемы
                    if (measureScheme.NodeEquipId == null) //Пропускаем не примененные учетные схемы
                        continue;
                    if (!accessObjects.IsAllowedMeasureScheme(measureScheme.Id))
                        continue; //Пропускаем не доступные для пользователя
                    // NodeEquipId is known to be non-null here because of the check two steps
                    // above; the serial number comparison follows MetronicCode rules.
                    if (!EquipTypeInfo.EqualSerialNumbers(EquipSerialNumberTypeEnum.MetronicCode, measureScheme.NodeEquipId.EquipId.SerialNumber, meteringPoint.FactoryNumber))
                        continue; //Пропускаем несоответствующие базовые учетные схемы

                    //----------------------------------------------
                    //Пытаемся получить доп. свойство Код дома
                    if (meteringPoint.HouseCode != 0)
                    {
                        DbMeasureSchemeCustomProperty measureSchemeHouseCode;
                        // If another request created the row after setup ran, the locked query
                        // finds it and uses that value instead of saving a new one.
                        if (!houseCodeProperties.TryGetValue(measureScheme, out measureSchemeHouseCode))
                        {
                            using (houseCodeLocker.Write())
                            {
                                measureSchemeHouseCode = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>()
                                    .FirstOrDefault(it => it.MeasureSchemeId == measureScheme && it.CustomPropertyId == houseCodeProperty);
                                //Сразу создаём доп. свойство, чтоб следующий запрос его нашёл:
                                if (measureSchemeHouseCode == null)
                                {
                                    measureSchemeHouseCode = new DbMeasureSchemeCustomProperty(session.SessionSpDef)
                                    {
                                        MeasureSchemeId = measureScheme,
                                        CustomPropertyId = houseCodeProperty,
                                        Value = meteringPoint.HouseCode.ToString(CultureInfo.InvariantCulture)
                                    };
                                    // Saving makes this request's house code the stored one, so
                                    // later requests with a different code for this scheme are
                                    // rejected.
                                    measureSchemeHouseCode.Save();
                                }
                            }
                        }
                        // Non-integer stored values skip the point; stored "7" passes with
                        // requested 7 but not with requested 8.
                        if (!Int32.TryParse(measureSchemeHouseCode.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int houseCode))
                            continue; //Пропускаем неподходящие базовые учетные схемы
                        if (houseCode != meteringPoint.HouseCode)
                            continue; //Пропускаем неподходящие базовые учетные схемы
                    }

                    //Отчеты о коммерческих отказах
                    DbMeasureSchemeCommercialApprovalAbsenceRecord[] dbAbsences;
                    // Schemes with no absence records leave Periods empty.
                    if (absences.TryGetValue(measureScheme, out dbAbsences))
                    {
                        dbAbsences.ForEach(commercialApprovalAbsenceRecord =>
                        {
                            // Each record maps to one period as loaded, with no sorting or merging
                            // of overlapping ranges.
                            meteringPointShutdownPeriods.Periods.Add(new TimePeriod
                            {
                                Start_period = commercialApprovalAbsenceRecord.PeriodStart,
                                End_period = commercialApprovalAbsenceRecord.PeriodEnd
                            });
                        });
                    }
                }
                catch (Exception ex)
                {
                    // Logged with the operation name; this point keeps any periods added before
                    // the failure, and the loop moves on.
                    Program.Log.Write(VspLogMessageType.Error, $"MeasurePointUnserviceabilityGet {ex.Message}");
                }
            }
            return response;
        }

    }
}
