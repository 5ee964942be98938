/*
 * Builds the definitions response for a batch of metering points requested by code. A setup block
 * checks the caller's access and preloads the matching measure schemes, the house-code property
 * definition and the existing house-code values. Depending on the request flags, it also loads
 * poll-data-source equipment properties and all custom properties. A second loop walks every
 * requested point and always adds an entry, but fills it only when the scheme exists, is applied
 * to equipment, is allowed for the user, matches the factory number and matches the house code. A
 * missing stored house code is saved from the request under a lock, so the first request for a
 * scheme fixes its house code.
 */
using Microsoft.Extensions.Logging;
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
        /// Получение информации о точках учета
        /// </summary>
        private static MeteringPointDefinesResponse GetData(VspDataSessionBase session, MeteringPointDefinesRequest request, UserDef user = null)
        {
            //Создаем результирующий ответ
            MeteringPointDefinesResponse response = new MeteringPointDefinesResponse
            {
                MainData = request.MainData,
                CustomProperties = request.CustomProperties,
            };

            // Set when any setup step throws; the loop below then still emits one entry per
            // requested point but fills none of them, since the lookup dictionaries may still be
            // null.
            bool errored = false;
            AccessObjects accessObjects = null;
            // Keyed by scheme Id, which is compared against MeteringPointCode; a code repeated in
            // the request yields one dictionary entry but two response entries.
            Dictionary<int, DbMeasureScheme> measureSchemes = null;
            DbCustomProperty houseCodeProperty = null;
            // Keyed by scheme object; a scheme with two house-code rows makes ToDictionary throw,
            // which sets errored for the whole request.
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> houseCodeProperties = null;
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty[]> measureSchemeCustomProperties = null;
            // Filled only when MainData is requested and at least one found scheme has equipment;
            // otherwise it stays null and ClientPollData is left at its default.
            Dictionary<DbEquip, DbEquipProperty> lastDataSourceEquipProperties = null;
            try
            {
                // A null session is turned into an exception so it goes through the same logging
                // and errored path as database failures.
                if (session == null)
                    throw new Exception("Нет подключения к базе данных.");

                //Проверяем права пользователя (если не задан флаг AllowNoAuthenticationExtensionService)
                if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
                {
                    // Without a user the conversion is skipped; if no database user results, the
                    // method returns before the loop, so no metering point entries are added at
                    // all, unlike the errored path.
                    DbUser dbUser = user?.ToDb(session.SessionSpDef);
                    if (dbUser == null)
                        return response; //Пустой результат

                    accessObjects = AccessObjects.FromDbUser(dbUser);
                }
                else
                    accessObjects = AccessObjects.All;

                //Получаем идентификаторы учетных схем по их кодам
                int[] MeasureSchemeIds = request.MeteringPoints.Select(it => it.MeteringPointCode).ToArray();
                //Получаем словарь описаний запрошенных учетных схем
                measureSchemes = session.SessionSpDef.Query<DbMeasureScheme>().Where(it => MeasureSchemeIds.Contains(it.Id)).ToArray().ToDictionary(it => it.Id);

                //Ищем описание дополнительного параметра с кодом "Код дома"
                houseCodeProperty = session.SessionSpDef.Query<DbCustomProperty>()
                    .Where(it => it.Code == ItbConfiguration.Default.HouseCodeProperty).ToArray().FirstOrDefault();

                // A missing house-code definition fails the whole batch, even for points that send
                // no house code.
                if (houseCodeProperty == null)
                    throw new Exception("Не найдено описание дополнительного параметра \"Код дома\"");

                //Получаем словарь доп. свойств учетных схем с кодом "Код дома"
                houseCodeProperties = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>()
                    .Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == houseCodeProperty)
                    .ToDictionary(it => it.MeasureSchemeId);

                //Получаем данные запрашиваемые из базы данных
                if (request.MainData)
                {
                    // Collects the distinct equipment of applied schemes; schemes without
                    // NodeEquipId drop out through the null filter.
                    DbEquip[] dbEquips = measureSchemes.Select(it => it.Value.NodeEquipId?.EquipId).Where(it => it != null).Distinct().ToArray();
                    // With no equipment the query is skipped and the dictionary stays null, which
                    // the fill step checks for.
                    if (dbEquips.Length > 0)
                        //Словарь свойств оборудования с именем «LastEquipPollDataSource»:
                        lastDataSourceEquipProperties = session.SessionSpDef.Query<DbEquipProperty>()
                            .Where(it => dbEquips.Contains(it.EquipId) && it.Name == "LastEquipPollDataSource")
                            .ToDictionary(it => it.EquipId);
                }
                // Grouped by scheme so each response entry takes its whole list with one lookup;
                // this filter uses the requested codes, and points failing the later checks simply
                // never read their group.
                if (request.CustomProperties)
                {
                    //Словарь доп. свойств учетных схем:
                    measureSchemeCustomProperties = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>()
                        .Where(it => MeasureSchemeIds.Contains(it.MeasureSchemeId.Id))
                        .ToArray().GroupBy(it => it.MeasureSchemeId).ToDictionary(it => it.Key, it => it.ToArray());
                }
            }
            catch (Exception ex)
            {
                // Logged and flagged instead of rethrown, so the caller still receives one entry
                // per requested point.
                Program.Log.Write(VspLogMessageType.Error, ex.Message);
                errored = true;
            }

            // Iterates the request rather than the found schemes, so the response follows the
            // request order and size, including unknown codes.
            foreach (MeteringPointKey meteringPoint in request.MeteringPoints)
            {
                //Определяем новую точку учета:
                MeteringPointDefinesResponse.Defines meteringPointDefines = new MeteringPointDefinesResponse.Defines(meteringPoint);
                // The entry is added before any check, so every skip below leaves an entry
                // carrying only the key data.
                response.MeteringPoints.Add(meteringPointDefines);
                try
                {
                    if (errored)
                        continue;

                    DbMeasureScheme measureScheme; //Базовая учетная схема
                    //----------------------------------------------
                    //Пытаемся получить описание точки учета:
                    if (!measureSchemes.TryGetValue(meteringPoint.MeteringPointCode, out measureScheme))
                        continue; //Пропускаем не найденные учетные схемы
                    // A scheme without NodeEquipId is not applied to equipment; this check also
                    // guards the serial number access two steps below.
                    if (measureScheme.NodeEquipId == null) //Пропускаем не примененные учетные схемы
                        continue;
                    if (!accessObjects.IsAllowedMeasureScheme(measureScheme.Id))
                        continue; //Пропускаем не доступные для пользователя
                    // The equipment's stored serial number must match the request's FactoryNumber
                    // under the MetronicCode comparison of EqualSerialNumbers.
                    if (!EquipTypeInfo.EqualSerialNumbers(EquipSerialNumberTypeEnum.MetronicCode,
                        measureScheme.NodeEquipId.EquipId.SerialNumber,
                        meteringPoint.FactoryNumber))
                        continue; //Пропускаем несоответствующие базовые учетные схемы

                    //----------------------------------------------
                    //Пытаемся получить доп. свойство Код дома
                    if (meteringPoint.HouseCode != 0)
                    {
                        // Points whose HouseCode is 0 skip this block entirely and pass without
                        // any house-code check.
                        DbMeasureSchemeCustomProperty measureSchemeHouseCode;
                        // The preloaded dictionary is tried first; it is not updated after a save
                        // below, so a repeated point in the same request goes through the locked
                        // query again.
                        if (!houseCodeProperties.TryGetValue(measureScheme, out measureSchemeHouseCode))
                        {
                            // Holding the write lock across the query and the save keeps
                            // concurrent requests from both seeing no row and each creating one.
                            using (houseCodeLocker.Write())
                            {
                                measureSchemeHouseCode = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>()
                                    .FirstOrDefault(it => it.MeasureSchemeId == measureScheme && it.CustomPropertyId == houseCodeProperty);
                                //Сразу создаём доп. свойство, чтоб следующий запрос его нашёл:
                                if (measureSchemeHouseCode == null)
                                {
                                    // The first request that supplies a house code for a scheme
                                    // stores it in invariant culture and then passes the
                                    // comparison below against its own value.
                                    measureSchemeHouseCode = new DbMeasureSchemeCustomProperty(session.SessionSpDef)
                                    {
                                        MeasureSchemeId = measureScheme,
                                        CustomPropertyId = houseCodeProperty,
                                        Value = meteringPoint.HouseCode.ToString(CultureInfo.InvariantCulture)
                                    };
                                    measureSchemeHouseCode.Save();
                                }
                            }
                        }
                        // A stored value that is not a plain integer, such as "12a", rejects the
                        // point, as does a mismatch such as stored 12 against requested 15.
                        if (!Int32.TryParse(measureSchemeHouseCode.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int houseCode))
                            continue; //Пропускаем неподходящие базовые учетные схемы
                        if (houseCode != meteringPoint.HouseCode)
                            continue; //Пропускаем неподходящие базовые учетные схемы
                    }

                    //Если запрошены основные данные:
                    if (request.MainData)
                    {
                        //Заполняем основные данные
                        meteringPointDefines.MainData = new MeteringPointDefinesResponse.MainDataClass
                        {
                            Name = measureScheme.Name,
                            Note = measureScheme.Note,
                            Latitude = measureScheme.Latitude,
                            Longitude = measureScheme.Longitude,
                            Address = measureScheme.NodeId.GetFullNameAsAddress(true),
                            EquipType = measureScheme.NodeEquipId?.EquipId.EquipTypeId.Code,
                            SchemeId = measureScheme.SchemeId.Id,
                            SystemType = measureScheme.SchemeId.SystemType,
                            EquipSystemNumber = measureScheme.EquipSystemNumber
                        };
                        DbEquipProperty dbEquipProperty;
                        int pollDataSource;
                        // Each condition guards the next; if the property is missing or its value
                        // is not an integer, ClientPollData keeps its default.
                        if ((lastDataSourceEquipProperties != null) &&
                            (measureScheme.NodeEquipId != null) &&
                            lastDataSourceEquipProperties.TryGetValue(measureScheme.NodeEquipId.EquipId, out dbEquipProperty) &&
                            Int32.TryParse(dbEquipProperty.Value, out pollDataSource)
                            )
                        {
                            // The stored integer is read as PollDataSourceEnum flags, and
                            // ClientPollData is true whenever the FromAscue bit is set, whatever
                            // other bits accompany it.
                            meteringPointDefines.MainData.ClientPollData = ((PollDataSourceEnum)pollDataSource).HasFlag(PollDataSourceEnum.FromAscue);
                        }
                    }

                    //Обработка запроса на доп. свойства точки учета
                    if (request.CustomProperties && measureSchemeCustomProperties != null)
                    {
                        // Created even when the scheme has no custom properties, so a matched
                        // point gets an empty list rather than null when properties were
                        // requested.
                        meteringPointDefines.CustomProperties = new List<ObjectCustomProperty>();
                        DbMeasureSchemeCustomProperty[] customProperties;
                        if (measureSchemeCustomProperties.TryGetValue(measureScheme, out customProperties))
                        {
                            foreach (DbMeasureSchemeCustomProperty customProperty in customProperties)
                            {
                                // Each property is exposed by its definition's Code, not its Id,
                                // with the raw stored string value.
                                meteringPointDefines.CustomProperties.Add(new ObjectCustomProperty(customProperty.CustomPropertyId.Code)
                                {
                                    Value = customProperty.Value
                                });
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure for one point is logged with the operation name and leaves its
                    // already-added entry partly filled; the remaining points still run.
                    Program.Log.Write(VspLogMessageType.Error, $"MeteringPointDefinesGet {ex.Message}");
                }
            }
            return response;
        }
    }
}
