/*
 * Answers one external request for metering data. It takes a list of metering points and, for each
 * one, returns archive rows of measured parameters plus computed diagnostic codes, or only the
 * starting and ending readings when totals are requested. The method works in two phases. First,
 * one guarded block checks the session and the request size, resolves which schemes the user may
 * see, and bulk-loads the schemes and their per-scheme settings into dictionaries. Then a
 * per-point loop reads those shared dictionaries, runs a chain of checks that can each drop the
 * point, loads and recalculates its archive rows, and builds the response values row by row. The
 * loop depends on the first phase having finished without error, and it can write a house-code
 * value to the database as a side effect.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;
using ObvaTo.Services.ExtensionService;

namespace ObvaTo.Services.ExtensionService.Itb
{
    public static partial class Helper
    {

        /// <summary>
        /// Получить значение параметров в соответствие с описанием выбранной схемы измерений
        /// </summary>
        /// <param name="session">Сессию подключения к БД</param>
        /// <param name="request">Запрос</param>
        /// <param name="user">Данные пользователя</param>
        /// <returns>Данные</returns>
        private static MeasurementsResponse GetData(VspDataSessionBase session, MeasurementsRequest request, UserDef user)
        {
            // Builds the answer for an external monitoring request. Every requested metering point
            // always gets an entry in the response, even when it is skipped, rejected or fails, so
            // the caller can match entries to its own keys. Failures are logged and never thrown
            // to the caller.
            var response = new MeasurementsResponse();
            // The request's mode flag and dates are echoed into the response before any check
            // runs. Even a response cut short by a missing session, an oversized request or an
            // unknown user still states which range and mode it answers.
            response.IsReturnTotalValues = request.IsReturnTotalValues;
            response.BeginDate = request.BeginDate;
            response.EndDate = request.EndDate;

            // The lookups below are filled once, inside the first try block, and then shared by
            // every metering point in the loop. If that block throws, isError stays true and no
            // point is filled in.
            DbCustomProperty houseCodeProperty = null;
            // This becomes true only in the setup catch below. The loop reads it once per point to
            // decide whether to fill anything beyond the echoed key fields.
            var isError = false;
            // Keyed by scheme Id. The loop looks up each requested point here by its metering
            // point code, so a point's code must equal a scheme Id to get any data.
            Dictionary<int, DbMeasureScheme> measureSchemes = null;
            // Filled only for schemes whose system type has seasons. The loop uses TryGetValue, so
            // a scheme missing from this dictionary simply gets no seasons.
            Dictionary<DbMeasureScheme, DbMeasureSchemeSeason[]> measureSchemeSeasons = null;
            // Outer key is the device, inner key is the property name. Only the clock-offset
            // property is ever loaded into it, so the inner dictionary holds at most one entry.
            Dictionary<DbEquip, Dictionary<string, DbEquipProperty>> equipProperties = null;
            // Per scheme, this maps table-statistic property names to their rows. The loop picks
            // the one for the requested archive type to learn which intervals hold data.
            Dictionary<DbMeasureScheme, Dictionary<string, DbMeasureSchemeProperty>> measureSchemeProperties = null;
            // This is a snapshot taken before the loop. House-code rows created during the loop
            // are not added to it, which is why the loop re-queries under the lock when a scheme
            // is missing here.
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> measureSchemeHouseCodes = null;
            // A scratch slot reused for every point. TryGetValue overwrites it each time, so a
            // value from an earlier point is never read for a later one.
            Dictionary<string, DbEquipProperty> lastEquipProperties = null;
            // A shared scratch slot. The house-code, Gmin, Gmax, average hot-water, hot-water
            // maximum and heat lookups all write to it. Each use reads it right after its own
            // TryGetValue, so the order of those lookups matters.
            DbMeasureSchemeCustomProperty customProperty = null;
            // Reused for each metering point to hold the parsed house code. It is only read right
            // after a successful parse.
            var n = 0;
            // This dictionary and the four threshold dictionaries below stay null for totals
            // requests, because the loading block that fills them is skipped. Every reader
            // therefore guards them with IsNullOrDefaultValue before TryGetValue.
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> measureSchemeHeats = null;
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> measureSchemeAvgHws = null;
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> measureSchemeGmins = null;
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> measureSchemeGmaxs = null;
            Dictionary<DbMeasureScheme, DbMeasureSchemeCustomProperty> measureSchemeGHWMaxs = null;
            // Keyed by temperature-graph Id. It is loaded only for non-totals requests and read
            // only when a scheme references a graph present here.
            Dictionary<int, TemperatureGraph> temperatureGraphs = null;
            // Keyed by outside-temperature Id. The values are loaded only for the request's date
            // range, so lookups outside that range find nothing.
            Dictionary<int, TemperatureOutside> temperatureOutsides = null;

            // Keyed by the assignment row's own Id, not by the scheme's. The access check
            // therefore scans the values with Any instead of using a key lookup.
            Dictionary<int, DbUserMeasureScheme> userMeasureSchemes = null;
            // Keyed by scheme Id. It is built only when the user has at least one assigned list,
            // so null and empty both mean no scheme is reachable through lists.
            Dictionary<int, DbMeasureScheme> measureSchemeAccesses = null;
            // A null value here means no access limits. The per-point check only restricts schemes
            // when this is set and its LimitMeasureSchemes flag is true.
            UserPropertiesAccess userPropertyAccess = null;
            // This block only covers setup. Any exception in it marks the whole request as failed,
            // while errors for single points are handled by the inner try in the loop.
            try
            {
                // This and the next check throw on purpose. The catch below turns the exception
                // into a log entry and an empty answer.
                if (session == null)
                {
                    throw new Exception("Нет подключения к базе данных.");
                }

                // Rejects oversized requests before any table is loaded, so a huge date range or
                // many points cannot make the service load everything.
                if (GetMaxCountRows(request) > MaxCountRows)
                {
                    throw new Exception("Предполагаемое количество записей в ответе больше верхнего предела.");
                }

                #region проверка прав доступа

                // When the registry flag is set, the whole access block is skipped.
                // userPropertyAccess then stays null and the per-point access check below lets
                // every scheme through.
                if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
                {
                    // A user who cannot be mapped to a database record gets back an empty
                    // response, with no metering points at all, rather than an error.
                    var userId = user?.ToDb(session.SessionSpDef);
                    // The user argument itself may be null. The null-conditional call then yields
                    // null, and the request ends through the early return below with no points at
                    // all.
                    if (userId != null)
                    {
                        // This repeats the outer flag check, so inside the outer block it is
                        // always true.
                        if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
                        {
                            // Schemes assigned to the user directly. These are combined with the
                            // schemes reached through assigned lists in the per-point access
                            // check.
                            userMeasureSchemes = session.SessionSpDef.Query<DbUserMeasureScheme>().Where(c => c.UserId.Id == user.Id).ToDictionary(it => it.Id);

                            // Both queries filter on user.Id from the incoming user object. The
                            // database record in userId is passed only to
                            // UserPropertiesAccess.FromDb further down.
                            var userMeasureSchemeLists = session.SessionSpDef.Query<DbUserMeasureSchemeList>().Where(c => c.UserId.Id == user.Id).ToArray();
                            // measureSchemeAccesses stays null when the user has no lists. The
                            // access check handles a null dictionary as meaning no scheme is
                            // reachable this way.
                            if (userMeasureSchemeLists.Count() > 0)
                            {
                                // Created empty and filled list by list. If the user's lists
                                // contain no items, it stays empty, which the access check treats
                                // the same as null.
                                measureSchemeAccesses = new Dictionary<int, DbMeasureScheme>();
                                // Loads every list item in the database, not only the items in
                                // this user's lists, and groups them by list id.
                                var measureSchemeLists = session.SessionSpDef.GetObjects(VspDataHelper.XpoClasses.DbMeasureSchemeListItem, null, null, 0, true, true).Cast<DbMeasureSchemeListItem>().ToArray().
                                    GroupBy(it => it.MeasureSchemeListId).ToDictionary(it => it.Key, it => it.Select(it2 => it2.MeasureSchemeId).ToArray());
                                // A list that has no items is absent from the grouped dictionary,
                                // so TryGetValue skips it and adds nothing.
                                foreach (var userMeasureSchemeList in userMeasureSchemeLists)
                                {
                                    // measureSchemes2 holds the scheme objects of one list. They
                                    // are turned into a dictionary keyed by Id before being merged
                                    // into measureSchemeAccesses.
                                    if (measureSchemeLists.TryGetValue(userMeasureSchemeList.MeasureSchemeListId, out var measureSchemes2))
                                    {
                                        // AddRange into a dictionary. When the same scheme appears
                                        // in two of the user's lists, the result depends on how
                                        // that helper treats a duplicate key.
                                        measureSchemeAccesses.AddRange(measureSchemes2.ToDictionary(c => c.Id));
                                    }
                                }
                            }

                            // This is loaded whenever a database user was found. Its
                            // LimitMeasureSchemes flag decides whether the two assignment
                            // collections above are consulted at all.
                            userPropertyAccess = UserPropertiesAccess.FromDb(session.SessionSpDef, userId);
                        }
                    }
                    else
                    {
                        // This is the only path that returns before the metering-point loop. The
                        // response then has its echoed flags and dates but an empty MeteringPoints
                        // list.
                        return response;
                    }
                }

                #endregion проверка прав доступа

                #region загрузка таблиц

                // Metering point codes are used directly as scheme ids. Codes with no matching
                // scheme simply do not appear in measureSchemes and are skipped later.
                var measureSchemeIds = request.MeteringPoints.Select(it => it.Key.MeteringPointCode).ToArray();
                // One query loads all requested schemes at once. If several points share a code,
                // they still map to one scheme object, and each point looks it up on its own.
                measureSchemes = session.SessionSpDef.Query<DbMeasureScheme>().Where(it => measureSchemeIds.Contains(it.Id)).ToDictionary(it => it.Id);

                // сезоны
                measureSchemeSeasons = SeasonInfo.LoadSeasons(session.SessionSpDef, measureSchemes.Values.Where(it => SchemeHelper.IsHaveSeasons((SchemeSystemTypeEnum)it.SchemeId.SystemType)));

                // код дома
                houseCodeProperty = session.SessionSpDef.Query<DbCustomProperty>().Where(it => it.Code == ItbConfiguration.Default.HouseCodeProperty).ToArray().FirstOrDefault();
                // Without the house-code property definition, nothing can be checked or created
                // for any point, so the whole request fails.
                if (houseCodeProperty == null)
                {
                    throw new Exception("Не найдено описание дополнительного параметра \"Код дома\"");
                }
                // ToDictionary throws when one scheme has two house-code values. That throw fails
                // the whole request, not just that point.
                measureSchemeHouseCodes = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == houseCodeProperty).
                    ToDictionary(it => it.MeasureSchemeId);

                // дополнительные параметры по УУ
                var equipsArr = measureSchemes.Values.Where(it => it.NodeEquipId != null).Select(it => it.NodeEquipId.EquipId).Distinct().ToArray();
                // Only the clock-offset property is loaded. The inner ToDictionary is keyed by
                // name, so two rows with that name for one device throw here.
                equipProperties = session.SessionSpDef.Query<DbEquipProperty>().Where(it => equipsArr.Contains(it.EquipId) && it.Name == "LastEquipTimeUtcOffset").ToArray().GroupBy(it => it.EquipId).ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.Name));

                // свойства
                measureSchemeProperties = session.SessionSpDef.Query<DbMeasureSchemeProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.Name.StartsWith(string.Format("{0}.", MeasureSchemeTableStatistic.Prefix))).ToArray().GroupBy(it => it.MeasureSchemeId).ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.Name));

                // Declared outside the if only because of where it was placed. It is assigned and
                // used only for non-totals requests.
                DbCustomProperty heatProperty = null;
                // The thresholds, temperature schedules and outside temperatures are used only for
                // diagnostic events. Totals requests never produce those events, so they skip this
                // loading. The dictionaries then stay null, which is why they are later checked
                // with IsNullOrDefaultValue.
                if (!request.IsReturnTotalValues)
                {
                    // Each threshold follows the house-code pattern: one property definition
                    // looked up by code, then at most one value per scheme. If a scheme has two
                    // values for the same definition, ToDictionary throws and the whole request
                    // fails, not only that point.
                    heatProperty = LoadCustomProperty(session.SessionSpDef, "LoadHeat");
                    measureSchemeHeats = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == heatProperty).ToDictionary(it => it.MeasureSchemeId);

                    // The average hot-water load value. It is read later only for hot-water
                    // points, in the 7-day energy comparison that adds code 40.
                    var avgHwProperty = LoadCustomProperty(session.SessionSpDef, "LoadHotwaterAvg");
                    measureSchemeAvgHws = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == avgHwProperty).ToDictionary(it => it.MeasureSchemeId);

                    // The lower hourly flow limit. It is read only for heating points, where a
                    // feed mass below it adds code 1.
                    var GminProperty = LoadCustomProperty(session.SessionSpDef, "Gmin");
                    measureSchemeGmins = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == GminProperty).ToDictionary(it => it.MeasureSchemeId);

                    // The upper hourly flow limit. It is read only for heating points, where a
                    // feed mass above it adds code 1.
                    var GmaxProperty = LoadCustomProperty(session.SessionSpDef, "Gmax");
                    measureSchemeGmaxs = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == GmaxProperty).ToDictionary(it => it.MeasureSchemeId);

                    // The hot-water mass limit. It is read only for hot-water points in daily
                    // archives, where it is compared with the recent average draw and adds code
                    // 41.
                    var GHotwaterMaxProperty = LoadCustomProperty(session.SessionSpDef, "GHotwaterMax");
                    measureSchemeGHWMaxs = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().Where(it => measureSchemes.Values.Contains(it.MeasureSchemeId) && it.CustomPropertyId == GHotwaterMaxProperty).ToDictionary(it => it.MeasureSchemeId);

                    // графики температур
                    temperatureGraphs = TemperatureGraph.FromDb(measureSchemes.Values.Where(c => c.TemperatureGraphId != null).Distinct().
                        Select(d => d.TemperatureGraphId).ToArray());

                    // температуры наружного воздуха
                    temperatureOutsides = TemperatureOutside.FromDb(measureSchemes.Values.Where(c => c.TemperatureOutsideId != null).Distinct().
                        Select(d => d.TemperatureOutsideId).ToArray(), request.BeginDate, request.EndDate);
                }

                #endregion загрузка таблиц

            }
            catch (Exception ex)
            {
                // The error is only logged. The loop still adds an empty entry for every requested
                // point.
                isError = true;
                // Only the message text is written. After this, every point gets an entry holding
                // just its echoed key fields.
                Program.Log.Write(VspLogMessageType.Error, ex.Message);
            }
            // This is declared outside the loop, but TryGetValue sets it at the start of each
            // iteration.
            DbMeasureScheme measureScheme = null;
            // Points are processed and added in request order, so response entry i always belongs
            // to request point i, whatever happened to it.
            foreach (var itb in request.MeteringPoints)
            {
                // The key, archive type and resource code are copied back unchanged, so the caller
                // can match this entry even when no data follows it.
                var meteringPoint = new MeteringPointResponse();
                meteringPoint.Key = itb.Key;
                meteringPoint.ArchiveType = itb.ArchiveType;
                meteringPoint.ResourceCode = itb.ResourceCode;
                // The entry joins the response before any check. A continue or an exception
                // further down can leave it bare but can never remove it.
                response.MeteringPoints.Add(meteringPoint);
                // After a loading failure, each point keeps only its key, archive type and
                // resource code, with no parameters.
                if (!isError)
                {
                    // Each point has its own try, so a failure partway through keeps what was
                    // already added to this point and moves on to the next point.
                    try
                    {
                        // получим схему измерений
                        if (!measureSchemes.TryGetValue(itb.Key.MeteringPointCode, out measureScheme))
                        {
                            // Each continue below leaves the point in the response with no data.
                            // Only the serial-number check and the clock check leave an event code
                            // behind.
                            continue;
                        }
                        // наличие узла учета в схеме измерений
                        if (measureScheme.NodeEquipId == null)
                        {
                            // Every step below reads NodeEquipId.EquipId, for the serial number,
                            // clock offset, device type and settings, so a scheme without a
                            // metering node cannot go further.
                            continue;
                        }
                        // проверка прав доступа к данным объекта мониторинга
                        if (!userPropertyAccess.IsNullOrDefaultValue() && userPropertyAccess.LimitMeasureSchemes)
                        {
                            // A scheme passes when it is directly assigned to the user or appears
                            // in any of the user's lists. For example, a scheme reached only
                            // through a list passes even when there is no direct assignment.
                            var isAssigned = (userMeasureSchemes != null && userMeasureSchemes.Any(c => c.Value.MeasureSchemeId != null && c.Value.MeasureSchemeId.Id == measureScheme.Id)) ||
                                (measureSchemeAccesses != null && measureSchemeAccesses.Any(c => c.Value.Id == measureScheme.Id));
                            // A scheme outside the user's assignments is dropped with no event, so
                            // the caller cannot tell a scheme it may not see from one that does
                            // not exist.
                            if (!isAssigned)
                            {
                                continue;
                            }
                        }
                        // проверка заводского номера
                        if (!EquipTypeInfo.EqualSerialNumbers(EquipSerialNumberTypeEnum.Factory, measureScheme.NodeEquipId.EquipId.SerialNumber, itb.Key.FactoryNumber))
                        {
                            // This is the only rejection that tells the caller why. The event goes
                            // on the point and no data follows it.
                            meteringPoint.Events.Add(Event_BadSerialNumber);
                            // The serial-number check runs before the house-code and clock checks,
                            // so a point with a mismatched device number never gets a house code
                            // written for it.
                            continue;
                        }
                        // проверка кода дома
                        if (itb.Key.HouseCode != 0)
                        {
                            // When the scheme has no stored house code yet, the first non-zero
                            // code that arrives is saved as its value. From then on, requests are
                            // compared against that saved value.
                            if (!measureSchemeHouseCodes.TryGetValue(measureScheme, out customProperty))
                            {
                                // The write lock, together with the re-query inside it, makes sure
                                // two concurrent requests cannot both create the property. The
                                // second one finds the row the first one saved.
                                using (houseCodeLocker.Write())
                                {
                                    // A row created during this request is not added to
                                    // measureSchemeHouseCodes. A later point in the same request
                                    // that uses the same scheme queries again and finds it.
                                    customProperty = session.SessionSpDef.Query<DbMeasureSchemeCustomProperty>().FirstOrDefault(it => it.MeasureSchemeId == measureScheme && it.CustomPropertyId == houseCodeProperty);
                                    // The re-query runs inside the write lock, so whichever
                                    // request enters first creates the row. Later ones find it and
                                    // skip creation.
                                    if (customProperty == null)
                                    {
                                        // The new row is created in the same session used for all
                                        // reads of this request.
                                        customProperty = new DbMeasureSchemeCustomProperty(session.SessionSpDef);
                                        customProperty.MeasureSchemeId = measureScheme;
                                        customProperty.CustomPropertyId = houseCodeProperty;
                                        // The request's house code is stored as invariant text.
                                        // For example, code 1234 becomes "1234", which the parse
                                        // right below turns back into 1234, so this first request
                                        // always matches the value it just saved.
                                        customProperty.Value = itb.Key.HouseCode.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                        // Save is called while the lock is still held, so the row
                                        // is visible to the next request's re-query before that
                                        // request can decide to create its own.
                                        customProperty.Save();
                                    }
                                }
                            }
                            // A stored value that is not an integer makes the house code not
                            // match. The point is skipped without any event.
                            if (!int.TryParse(customProperty.Value, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out n))
                            {
                                // Leaves the entry with no data and no event.
                                continue;
                            }
                            // For example, a stored value of "1234" and a request with house code
                            // 1235 fail here, and the point is dropped silently. A house code of 0
                            // in the request skips this whole comparison.
                            if (n != itb.Key.HouseCode)
                            {
                                // Like the other silent rejections, this leaves the point's entry
                                // with no parameters and no event.
                                continue;
                            }
                        }
                        // проверка времени часов счетчика
                        equipProperties.TryGetValue(measureScheme.NodeEquipId.EquipId, out lastEquipProperties);
                        // A device with no stored clock offset gets no clock event at all. Only a
                        // value that is present but unparsable or out of range adds one.
                        if (lastEquipProperties != null)
                        {
                            if (lastEquipProperties.TryGetValue("LastEquipTimeUtcOffset", out var prop))
                            {
                                // The flag becomes true only for a parsed offset within ±2 days.
                                // Its false value is what adds the event.
                                var lastEquipUtcOffsetShouldBeSent = false;
                                // "c" is the invariant TimeSpan format, for example "1.02:00:00".
                                // An unparsable value is treated as out of range.
                                if (TimeSpan.TryParseExact(prop.Value, "c", CultureInfo.InvariantCulture, out var offset))
                                {
                                    // The allowed offset is at most ±2 days, bounds included.
                                    // Beyond that, the device clock is reported as wrong.
                                    if (offset >= TimeSpan.FromDays(-2) && offset <= TimeSpan.FromDays(2))
                                    {
                                        // For example, "-1.12:00:00" (minus 1.5 days) lands here,
                                        // so no event is added. "3.00:00:00" does not, so the
                                        // event is added.
                                        lastEquipUtcOffsetShouldBeSent = true;
                                    }
                                }
                                if (!lastEquipUtcOffsetShouldBeSent)
                                {
                                    // Unlike a serial-number mismatch, a wrong clock does not stop
                                    // processing. The point carries this event and still goes on
                                    // to return data.
                                    meteringPoint.Events.Add(Event_BadEquipTime);
                                }
                            }
                        }
                        // проверка архива
                        var archiveType = GetArchiveType(itb.ArchiveType);
                        // An archive type name that GetArchiveType does not recognise drops the
                        // point with no event.
                        if (archiveType == null)
                        {
                            continue;
                        }
                        // получим описание типа УУ
                        var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)measureScheme.NodeEquipId.EquipId.EquipTypeId.Code);
                        // The device's type code is cast to EquipTypeCodeEnum. A code with no
                        // registered type description drops the point.
                        if (equipTypeInfo == null)
                        {
                            continue;
                        }
                        // The device type may not keep the requested kind of archive at all. In
                        // that case there is no table description and nothing can be read.
                        var equipTableInfo = equipTypeInfo.FindArchiveTable(archiveType.ArchiveType);
                        if (equipTableInfo == null)
                        {
                            continue;
                        }
                        // A table description with no fields gives nothing to read, so the point
                        // is dropped.
                        if (equipTableInfo.Fields.Count == 0)
                        {
                            continue;
                        }
                        // The resource code chooses the system type, such as heating or hot water.
                        // That choice drives channel filtering, the parameter buckets and most
                        // diagnostics below.
                        var systemType = ExtensionHelper.GetRequestSystemType(itb.ResourceCode);
                        if (systemType == SchemeSystemTypeEnum.Null)
                        {
                            continue;
                        }
                        // The scheme's system type is a flags value, so a combined scheme can hold
                        // several resources.
                        var measureSchemeSystemType = (SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType;
                        // The requested resource must be one of the flags in the scheme's system
                        // type. For example, asking for hot water from a heating-only scheme
                        // returns nothing.
                        if (!measureSchemeSystemType.HasFlag(systemType))
                        {
                            continue;
                        }
                        // сезоны
                        SeasonInfo[] seasons = null;
                        // Seasons stay null for system types without seasons. The summer check
                        // further down then does not depend on them.
                        if (SchemeHelper.IsHaveSeasons(systemType) && measureSchemeSeasons.TryGetValue(measureScheme, out var dbSeasons))
                        {
                            // Season rows from the database are converted once per point. They are
                            // used only by the summer test in the no-flow check.
                            seasons = dbSeasons.Select(it => SeasonInfo.FromDb(it)).ToArray();
                        }
                        // получим настройки УУ
                        var equipSettings = EquipSettingsInfo.LoadEquipSettingsLast(session.SessionSpDef, measureScheme.NodeEquipId.EquipId.Id);
                        {
                            // проверим стабильность счетчиков узла учета
                            if (equipTypeInfo.CheckEquipSettings(equipSettings, EquipSettingsCheckReasonEnum.EquipSettings, true) != 0)
                            {
                                // Any nonzero result from the device-settings check drops the
                                // point, whatever the value is.
                                continue;
                            }
                        }
                        // This bundles the table description with an optional span override.
                        // UsedSpan, used for every time stamp below, comes from it.
                        TableInfoBag equipTableInfoBag;
                        // An empty span means the table's period is not fixed by the device type.
                        // It is then taken from the device's current settings.
                        if (equipTableInfo.Span == ArchiveTimeSpan.Empty)
                        {
                            // The span is computed from the latest device settings loaded above.
                            equipTableInfoBag = new TableInfoBag(equipTableInfo, equipTableInfo.EquipTypeInfo.GetTableSpan(equipSettings, equipTableInfo));
                        }
                        else
                        {
                            // A null override means the table's own fixed span is used.
                            equipTableInfoBag = new TableInfoBag(equipTableInfo, null);
                        }
                        // These are local copies because they are narrowed or aligned below. The
                        // request's own dates stay unchanged for the next point.
                        var beginDate = request.BeginDate;
                        var endDate = request.EndDate;
                        // The table statistic is looked up under a property name built from the
                        // archive type. A missing property leaves this null, and the point is
                        // dropped just below.
                        MeasureSchemeTableStatistic measureSchemeTableStatistic = null;
                        if (measureSchemeProperties.TryGetValue(measureScheme, out var schemeProperties2) && schemeProperties2.TryGetValue(MeasureSchemeTableStatistic.GetMeasureSchemePropertyName(archiveType.ArchiveType), out var schemeProperty))
                        {
                            // This parses the stored property into the list of intervals that are
                            // known to hold data.
                            measureSchemeTableStatistic = MeasureSchemeTableStatistic.FromMeasureSchemeProperty(schemeProperty);
                        }
                        // The stored table statistic is what says data exists. Without at least
                        // one recorded interval, nothing is loaded.
                        if (measureSchemeTableStatistic == null || measureSchemeTableStatistic.ExistIntervals.Count == 0)
                        {
                            continue;
                        }
                        // For example, if the newest recorded interval ends at some time T, both
                        // dates become T, whatever range the request asked for.
                        if (archiveType.OnlyTopRow)
                        {
                            // For "top row only" archives the request dates are ignored. Both
                            // dates are set to the end of the newest recorded interval, so only
                            // the latest row is returned.
                            beginDate = endDate = measureSchemeTableStatistic.ExistIntervals.Select(it => it.TimeEnd.Time).Max();
                        }
                        else
                        {
                            // A reversed range yields no data rather than an error.
                            if (beginDate > endDate)
                            {
                                // For example, a request from the 10th to the 5th lands here.
                                continue;
                            }
                            // The contract time is the archive's reporting boundary, taken from
                            // the device settings and the table. The requested range is aligned to
                            // it.
                            var tableContractTime = equipTableInfoBag.TableInfo.EquipTypeInfo.GetTableContractTime(equipSettings, equipTableInfoBag);
                            // A null result means the dates could not be aligned. The point is
                            // then dropped just like a range with no recorded data.
                            var interval = ReportViewHelper.GetArchiveTimeStampInterval(tableContractTime, beginDate, endDate);
                            // The range is aligned to the archive's contract time. Loading is
                            // skipped when no recorded interval overlaps it.
                            if (interval == null || !measureSchemeTableStatistic.ExistIntervals.Any(c => c.IsIntersect(interval)))
                            {
                                // Skipping here avoids loading and recalculating a range that the
                                // statistic says is empty.
                                continue;
                            }
                            // From here on, beginDate and endDate are the aligned bounds. The row
                            // filters and the view interval below all use them, not the raw
                            // request dates.
                            beginDate = interval.TimeStart.Time;
                            endDate = interval.TimeEnd.Time;
                        }
                        // These are the channel types that belong to the requested system type.
                        // Field pairs whose channel is not among them are left out of the grouped
                        // lookup.
                        var filterChannels = ExtensionHelper.GetSchemeChannelTypes(systemType);
                        // загрузим схему измерений
                        var measureSchemeInfo = SchemeInfo.Load(FileStore.FromDatabase(measureScheme.SchemeId));
                        // The scheme description is read from the file stored for the scheme
                        // definition. Without it no fields can be mapped, so the point is dropped.
                        if (measureSchemeInfo == null)
                        {
                            continue;
                        }
                        // Class metadata for the archive table. The member lookups below and the
                        // per-row value reads go through it.
                        var xpArchiveClassInfo = measureSchemeInfo.GetXPClassInfo(session, archiveType.ArchiveType);
                        // The archive period is read from every row later. It is the upper bound
                        // in the pressure check and in the operating-hours check.
                        var xpArchivePeriodMemberInfo = xpArchiveClassInfo.GetMember("ArchivePeriod");
                        // загрузим параметры схемы измерений
                        var measureSchemeParamInfos = SchemeHelper.LoadMeasureSchemeParams(measureScheme, measureSchemeInfo);
                        // Every scheme parameter is mapped to its field pair for this archive
                        // class. A parameter that appears twice makes ToDictionary throw, which is
                        // caught for this point only.
                        var allFieldPairs = measureSchemeInfo.GetFieldPairs(xpClassInfo: xpArchiveClassInfo).ToDictionary(c => c.SchemeParam, c => c);
                        // Grouped by common parameter type, so GetItbParameterDatas and
                        // GetSourcesByCommon can look up all field pairs of one kind. Channel-less
                        // parameters are always kept.
                        var allFieldPairsByCommonParamType = allFieldPairs.Where(it => it.Key.ChannelKey == null || filterChannels.Contains(it.Key.ChannelKey.ChannelType)).GroupBy(it => it.Key.CommonParam.Type).ToDictionary(it => it.Key, it => it.ToArray());
                        // This collects the fields chosen for requested data parameters. Each one
                        // becomes a Parameter on every output row where its value is not null.
                        var itbParameterDatas = new List<ItbParameterData>();
                        // These member lookups are null when the archive class has no such column.
                        // Each matching output is then simply left off the rows.
                        DevExpress.Xpo.Metadata.XPMemberInfo xpEventsMemberInfo = null;
                        DevExpress.Xpo.Metadata.XPMemberInfo xpSourceEventsMemberInfo = null;
                        DevExpress.Xpo.Metadata.XPMemberInfo xpOnOffRecordsMemberInfo = xpArchiveClassInfo.FindMember(DbArchiveMeasureScheme.StoreFields.OnOffRecords + "_Object");
                        DevExpress.Xpo.Metadata.XPMemberInfo xpCAARecordsMemberInfo = xpArchiveClassInfo.FindMember(DbArchiveMeasureScheme.StoreFields.CAARecords + "_Object");
                        DevExpress.Xpo.Metadata.XPMemberInfo xpInvalidDataMemberInfo = xpArchiveClassInfo.FindMember(DbArchiveMeasureScheme.StoreFields.InvalidData + "_Object");
                        // Each flag records whether one computed output was requested, and it
                        // decides whether that output is added to each row.
                        var hasEvents = false;
                        var hasDataReal = false;
                        var hasSourceEvents = false;
                        var hasTnv = false;
                        var hasShutdown = false;
                        var hasUnserviceability = false;
                        var hasInvalidData = false;
                        // A scratch value that each data parameter name overwrites before its own
                        // null check.
                        var commonParam = CommonParamEnum.Null;
                        // Each requested name either selects a data field or switches on a
                        // computed output. Most computed outputs are ignored for totals requests.
                        // "InvalidData" is always accepted as a name but only takes effect when
                        // totals are not requested.
                        foreach (var parameter in itb.Parameters)
                        {
                            // A continue inside this switch moves on to the next requested name,
                            // so an unknown or filtered-out name is skipped without affecting the
                            // others.
                            switch (parameter.Name)
                            {
                                // These four names go through the same mapping as the default
                                // branch. The only difference is that they are dropped from
                                // top-row archives unless totals are requested.
                                case "VOS":
                                case "VNR":
                                case "Top":
                                case "Tes":
                                    // Counter readings from a top-row archive are only returned
                                    // when totals are requested.
                                    if (archiveType.OnlyTopRow && !request.IsReturnTotalValues)
                                    {
                                        continue;
                                    }
                                    // The same name can map to a different common parameter
                                    // depending on whether the scheme is open or dependent.
                                    commonParam = ExtensionHelper.GetCommonParam(parameter.Name, systemType, measureScheme.SchemeId.IsOpen, measureScheme.SchemeId.IsDependent);
                                    // A name with no common parameter for this system and scheme
                                    // kind is ignored, and no placeholder is added for it.
                                    if (commonParam == CommonParamEnum.Null)
                                    {
                                        continue;
                                    }
                                    // The entries come from the channel-filtered groups, together
                                    // with the scheme's equipment system number. A name that
                                    // appears twice in the request adds its entries twice.
                                    itbParameterDatas.AddRange(GetItbParameterDatas(equipTableInfoBag, allFieldPairsByCommonParamType, measureSchemeParamInfos, commonParam, parameter.Name, measureScheme.EquipSystemNumber));
                                    break;
                                // NSCALC and the names after it are computed per row rather than
                                // read as a field, so each one only sets a flag. Asking for one
                                // twice has the same effect as asking once.
                                case "NSCALC":
                                    if (request.IsReturnTotalValues)
                                    {
                                        continue;
                                    }
                                    hasEvents = true;
                                    break;
                                // DATAREAL is computed from the same event set as NSCALC, so
                                // asking for it alone still runs the full diagnostic pass.
                                case "DATAREAL":
                                    if (request.IsReturnTotalValues)
                                    {
                                        continue;
                                    }
                                    hasDataReal = true;
                                    break;
                                // This returns the device's own recorded events from the
                                // SourceEvents column, separate from the computed NSCALC codes.
                                case "Events":
                                    if (request.IsReturnTotalValues)
                                    {
                                        continue;
                                    }
                                    hasSourceEvents = true;
                                    break;
                                // Outside temperature is taken from the outside-temperature table
                                // linked to the scheme, not from the archive row.
                                case "Tnv":
                                    if (request.IsReturnTotalValues)
                                    {
                                        continue;
                                    }
                                    hasTnv = true;
                                    break;
                                // Reports the shutdown records stored on each row.
                                case "Shutdown":
                                    if (request.IsReturnTotalValues)
                                    {
                                        continue;
                                    }
                                    hasShutdown = true;
                                    break;
                                // Reports whether the row is marked as missing commercial
                                // approval.
                                case "Unserviceability":
                                    if (request.IsReturnTotalValues)
                                    {
                                        continue;
                                    }
                                    hasUnserviceability = true;
                                    break;
                                // This reports the row's invalid-data bit group. Unlike the other
                                // computed outputs, it does not use continue for totals requests.
                                // It just leaves its flag false.
                                case "InvalidData":
                                    if (!request.IsReturnTotalValues)
                                    {
                                        hasInvalidData = true;
                                    }
                                    break;
                                // Any other name is tried as a data parameter. Unlike the four
                                // named cases above, this branch does not filter top-row archives.
                                default:
                                    commonParam = ExtensionHelper.GetCommonParam(parameter.Name, systemType, measureScheme.SchemeId.IsOpen, measureScheme.SchemeId.IsDependent);
                                    if (commonParam == CommonParamEnum.Null)
                                    {
                                        continue;
                                    }

                                    itbParameterDatas.AddRange(GetItbParameterDatas(equipTableInfoBag, allFieldPairsByCommonParamType, measureSchemeParamInfos, commonParam, parameter.Name, measureScheme.EquipSystemNumber));
                                    break;
                            }
                        }
                        if (hasEvents || hasDataReal)
                        {
                            // DATAREAL is derived from the same event set as NSCALC, so the events
                            // column is needed for either one.
                            xpEventsMemberInfo = xpArchiveClassInfo.FindMember(DbArchiveMeasureScheme.StoreFields.Events + "_Object");
                        }
                        // The SourceEvents column is looked up only when Events was requested.
                        // Otherwise its member info stays null and the output is skipped.
                        if (hasSourceEvents)
                        {
                            xpSourceEventsMemberInfo = xpArchiveClassInfo.FindMember(DbArchiveMeasureScheme.StoreFields.SourceEvents + "_Object");
                        }

                        // These are the parameters that belong to the requested system type. The
                        // temperature, flow, pressure, volume, mass and energy buckets draw on
                        // them.
                        var systemParams = new HashSet<SchemeParamInfo>();
                        systemParams.AddRange(measureSchemeInfo.AllSchemeParams.Where(c => c.SystemType == systemType));
                        // These are the parameters with no system type. They feed the energy
                        // bucket and the cold-water temperature bucket.
                        var commonParams = new HashSet<SchemeParamInfo>();
                        commonParams.AddRange(measureSchemeInfo.AllSchemeParams.Where(c => c.SystemType == SchemeSystemTypeEnum.Null));
                        // These are the hot-water parameters bound to a channel. They feed the
                        // hot-water mass bucket no matter which system type was requested.
                        var GVSChanelParams = new HashSet<SchemeParamInfo>();
                        GVSChanelParams.AddRange(measureSchemeInfo.AllSchemeParams.Where(c => c.SystemType == SchemeSystemTypeEnum.HotWater && c.ChannelKey != null));

                        // This is the union of every bucket, keyed by parameter. Its size decides
                        // whether the range, balance and schedule checks run at all, and its
                        // fields are added to the load list.
                        var invalidDataFieldPairs = new Dictionary<SchemeParamInfo, SchemeFieldPairInfo>();
                        // Each list below holds one kind of field pair for the diagnostics. They
                        // are filled only for period archives that are not totals.
                        var temperatureFieldPairs = new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();
                        var flowFieldPairs = new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();
                        var pressureFieldPairs = new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();
                        var massFieldPairs = new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();
                        var volumeFieldPairs = new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();
                        var energyFieldPairs = new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();
                        var coldTemperatureFieldPairs = new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();
                        var GVSChannelFieldPairs = new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();

                        // анализ схемы измерений
                        KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>? hoursFieldPair = null;
                        // When a scheme has no analysis settings of its own, the settings stored
                        // with no scheme are used as the default. It stays null when neither
                        // NSCALC nor DATAREAL was requested.
                        TemperatureGraphAnalysisProperties tempGraphProperties = null;
                        if (hasEvents || hasDataReal)
                        {
                            // загружаем настройки для анализа графика температур
                            tempGraphProperties = TemperatureGraphAnalysisProperties.FromDb(session.SessionSpDef, measureScheme) ?? TemperatureGraphAnalysisProperties.FromDb(session.SessionSpDef, null);
                        }
                        TemperatureGraph temperatureGraph = null;
                        // A graph is chosen only if graphs were loaded, the scheme references one,
                        // and that graph is among the loaded ones. Otherwise the schedule analysis
                        // gets null.
                        if (!request.IsReturnTotalValues && !temperatureGraphs.IsNullOrDefaultValue() && !measureScheme.TemperatureGraphId.IsNullOrDefaultValue() && temperatureGraphs.ContainsKey(measureScheme.TemperatureGraphId.Id))
                        {
                            temperatureGraph = temperatureGraphs[measureScheme.TemperatureGraphId.Id];
                        }
                        TemperatureOutside temperatureOutside = null;
                        // The outside temperature source is picked the same way as the graph. It
                        // is used both for the Tnv output and for the heating schedule and load
                        // checks.
                        if (!request.IsReturnTotalValues && !temperatureOutsides.IsNullOrDefaultValue() && measureScheme.TemperatureOutsideId != null)
                        {
                            if (temperatureOutsides.ContainsKey(measureScheme.TemperatureOutsideId.Id))
                            {
                                temperatureOutside = temperatureOutsides[measureScheme.TemperatureOutsideId.Id];
                            }
                        }

                        // The plausibility buckets are filled only for period archives that are
                        // not totals. In every other case invalidDataFieldPairs stays empty, and
                        // the range, balance and schedule checks below never run.
                        if (!archiveType.OnlyTopRow && !request.IsReturnTotalValues)
                        {
                            {
                                // RelatedTemp selects temperature parameters of the requested
                                // system. The same filter with MeasureUnitGroupTypeEnum changed
                                // builds each bucket below.
                                var systemParamTemps = allFieldPairsByCommonParamType.SelectMany(c => c.Value).Where(
                                    it => systemParams.Contains(it.Key) && it.Key.CommonParam != null && it.Key.CommonParam.UnitGroup != null && it.Key.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.RelatedTemp);
                                temperatureFieldPairs.UpsertRange(systemParamTemps);
                                invalidDataFieldPairs.UpsertRange(systemParamTemps);
                            }
                            {
                                var systemParamFlows = allFieldPairsByCommonParamType.SelectMany(c => c.Value).Where(
                                    it => systemParams.Contains(it.Key) && it.Key.CommonParam != null && it.Key.CommonParam.UnitGroup != null && it.Key.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.Flow);
                                flowFieldPairs.UpsertRange(systemParamFlows);
                                invalidDataFieldPairs.UpsertRange(systemParamFlows);
                            }
                            {
                                var systemParamPressures = allFieldPairsByCommonParamType.SelectMany(c => c.Value).Where(
                                    it => systemParams.Contains(it.Key) && it.Key.CommonParam != null && it.Key.CommonParam.UnitGroup != null && it.Key.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.Pressure);
                                pressureFieldPairs.UpsertRange(systemParamPressures);
                                invalidDataFieldPairs.UpsertRange(systemParamPressures);
                            }
                            {
                                var systemParamMasses = allFieldPairsByCommonParamType.SelectMany(c => c.Value).Where(
                                    it => systemParams.Contains(it.Key) && it.Key.CommonParam != null && it.Key.CommonParam.UnitGroup != null && it.Key.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.Mass);
                                massFieldPairs.UpsertRange(systemParamMasses);
                                invalidDataFieldPairs.UpsertRange(systemParamMasses);
                            }
                            {
                                var systemParamVolumes = allFieldPairsByCommonParamType.SelectMany(c => c.Value).Where(
                                    it => systemParams.Contains(it.Key) && it.Key.CommonParam != null && it.Key.CommonParam.UnitGroup != null && it.Key.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.Volume);
                                volumeFieldPairs.UpsertRange(systemParamVolumes);
                                invalidDataFieldPairs.UpsertRange(systemParamVolumes);
                            }
                            {
                                // This reads allFieldPairs, not the channel-filtered groups.
                                // Hot-water channel masses are therefore picked up even when the
                                // requested resource is heating.
                                var systemParamGvsMasses = allFieldPairs.Where(it => GVSChanelParams.Contains(it.Key) && it.Key.CommonParam != null && it.Key.CommonParam.UnitGroup != null && it.Key.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.Mass);
                                GVSChannelFieldPairs.UpsertRange(systemParamGvsMasses);
                                invalidDataFieldPairs.UpsertRange(systemParamGvsMasses);
                            }
                            {
                                // Energy includes the common (system-less) parameters as well as
                                // the ones for the system type. The other buckets use only the
                                // system type's own parameters.
                                var systemParamEnergies = allFieldPairsByCommonParamType.SelectMany(c => c.Value).Where(it => (commonParams.Contains(it.Key) || systemParams.Contains(it.Key)) && it.Key.CommonParam != null && it.Key.CommonParam.UnitGroup != null && it.Key.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.Energy);
                                energyFieldPairs.UpsertRange(systemParamEnergies);
                                invalidDataFieldPairs.UpsertRange(systemParamEnergies);
                            }
                            {
                                var commonParamTemps = allFieldPairsByCommonParamType.SelectMany(c => c.Value).Where(
                                    it => commonParams.Contains(it.Key) && it.Key.CommonParam != null && it.Key.CommonParam.UnitGroup != null && it.Key.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.RelatedTemp);
                                coldTemperatureFieldPairs.UpsertRange(commonParamTemps);
                                invalidDataFieldPairs.UpsertRange(commonParamTemps);
                            }
                            // Each system type uses its own operating-hours parameter and only the
                            // channel-less one. Other system types leave hoursFieldPair null, so
                            // the hours check never runs for them.
                            switch (systemType)
                            {
                                case SchemeSystemTypeEnum.Heating:
                                    // Heating uses the feed-side operating hours.
                                    hoursFieldPair = GetSourcesByCommon(allFieldPairsByCommonParamType, CommonParamEnum.WorkTimeHoursFeedSign).FirstOrDefault(c => c.Key.ChannelKey == null);
                                    break;
                                case SchemeSystemTypeEnum.HotWater:
                                    // Hot water uses the total operating hours.
                                    hoursFieldPair = GetSourcesByCommon(allFieldPairsByCommonParamType, CommonParamEnum.WorkTimeHoursTotalSign).FirstOrDefault(c => c.Key.ChannelKey == null);
                                    break;
                                case SchemeSystemTypeEnum.FlowGSVMeter:
                                    // A flow meter uses its own operating-hours parameter.
                                    hoursFieldPair = GetSourcesByCommon(allFieldPairsByCommonParamType, CommonParamEnum.WorkTimeHoursFlowMeterSign).FirstOrDefault(c => c.Key.ChannelKey == null);
                                    break;
                            }
                            // A KeyValuePair from FirstOrDefault with no match has a null Key.
                            // That empty default must not be added.
                            if (hoursFieldPair.HasValue)
                            {
                                if (hoursFieldPair.Value.Key != null)
                                {
                                    invalidDataFieldPairs.Upsert(hoursFieldPair.Value);
                                }
                            }
                        }

                        // перечень архихвируемых параметров
                        ReportHelper.GetReportDataSource(archiveType.ArchiveType);

                        // дефолтная единица измерения для единиц измерений со шкалой
                        var measureUnitValues = new Dictionary<MeasureUnitGroupTypeEnum, MeasureUnitInfo>();
                        // These are the units that values are converted into before any threshold
                        // below is compared. For example, pressure is in MPa and flow in m³/h. The
                        // thresholds assume these units.
                        measureUnitValues[MeasureUnitGroupTypeEnum.Pressure] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.MPa];
                        // Volume is in m³, mass in tonnes and energy in Gcal. The -100000 to
                        // 10000000 range and the 4 % balance checks below are read in these units.
                        measureUnitValues[MeasureUnitGroupTypeEnum.Flow] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.M3y];
                        measureUnitValues[MeasureUnitGroupTypeEnum.RelatedTemp] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.C];
                        measureUnitValues[MeasureUnitGroupTypeEnum.Volume] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.m3];
                        measureUnitValues[MeasureUnitGroupTypeEnum.Mass] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.t];
                        measureUnitValues[MeasureUnitGroupTypeEnum.Energy] = MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.GCal];

                        // Only the fields actually needed are loaded: the time, the requested
                        // parameters, and all fields used by the diagnostics.
                        var reportDataSources = new List<string>();
                        // The time field is always loaded, so every row has a timestamp even when
                        // no requested field has a value.
                        reportDataSources.Add(ReportHelper.TimeFieldName);
                        // Fields of the requested data parameters are added to the load list.
                        reportDataSources.UpsertRange(itbParameterDatas.SelectMany(it => it.SchemeFieldPair.GetFields().Select(f => f.Name)));
                        // Fields used by the diagnostics are added too, so the checks can read
                        // them even when the caller did not ask for them.
                        reportDataSources.UpsertRange(invalidDataFieldPairs.Values.SelectMany(c => c.GetFields().Select(f => f.Name)));
                        if (hasEvents || hasDataReal || hasSourceEvents)
                        {
                            // The stored Events column is loaded for both NSCALC/DATAREAL and for
                            // the Events output.
                            reportDataSources.Add("Events");
                        }

                        ArchiveTimeStampInterval viewInterval = null;
                        if (hasEvents || hasDataReal)
                        {
                            // For events, loading starts 7 days before the requested start. This
                            // gives the 3-day frozen-value check and the 7-day hot-water averages
                            // some history for the first rows. Rows before beginDate are dropped
                            // again when the output is built.
                            viewInterval = new ArchiveTimeStampInterval(new ArchiveTimeStamp(equipTableInfoBag.UsedSpan, beginDate.AddDays(-7)), new ArchiveTimeStamp(equipTableInfoBag.UsedSpan, endDate));
                        }
                        else
                        {
                            // Without events, the view covers exactly the aligned range. For a
                            // top-row archive, that is a single time stamp.
                            viewInterval = new ArchiveTimeStampInterval(new ArchiveTimeStamp(equipTableInfoBag.UsedSpan, beginDate), new ArchiveTimeStamp(equipTableInfoBag.UsedSpan, endDate));
                        }
                        // This starts equal to the view start. It moves back one period only for
                        // totals, to fetch the starting reading.
                        var timeStart = viewInterval.TimeStart;
                        // Top-row archives already hold a single cumulative row, so they are never
                        // treated as a start/end totals pair.
                        var isReturnTotalValues = request.IsReturnTotalValues && !archiveType.OnlyTopRow;
                        if (isReturnTotalValues)
                        {
                            // Totals need the row before the first period as the starting reading.
                            // The start is moved back one period, unless that would go below the
                            // smallest valid timestamp plus one.
                            var min = new ArchiveTimeStamp(equipTableInfoBag.UsedSpan, ArchiveTimeStamp.MinTimeValue);
                            // One step above the minimum, so the decrement below can never go
                            // under MinTimeValue.
                            min++;
                            if (timeStart >= min)
                            {
                                // For example, with an hourly span and a view start of 10:00,
                                // loading starts at 09:00, and that row serves as the starting
                                // reading for the totals.
                                timeStart--;
                            }
                        }
                        // The load interval, which can begin one period before the view interval.
                        // The recalculation step receives both.
                        var timeInterval = new ArchiveTimeStampInterval(timeStart, viewInterval.TimeEnd);
                        // загрузка настроек УУ
                        var tableContractTimeEquipSettings = EquipSettingsInfo.LoadEquipSettings(session.SessionSpDef, measureScheme.NodeEquipId.EquipId.Id);
                        // There is one contract time for each change in the device's settings
                        // history. The recalculation can then apply the boundary that was in force
                        // for each row.
                        var tableContractTimes = equipTypeInfo.GetTableContractTimes(tableContractTimeEquipSettings, equipTableInfoBag);
                        // When there is no settings history, a single contract time from default
                        // settings is used, so the recalculation still has one.
                        if (tableContractTimes.Count == 0)
                        {
                            // An empty EquipSettingsInfo stands for default settings here.
                            tableContractTimes.Add(equipTypeInfo.GetTableContractTime(new EquipSettingsInfo(), equipTableInfoBag));
                        }
                        // загрузка таблиц
                        var loadMeasureSchemeData = PresentHelper.LoadMsPresent(session.SessionSpData, measureScheme, measureSchemeInfo, archiveType.ArchiveType, timeInterval, reportDataSources.ToHashSet());
                        // загрузка таблицы пересчета
                        var makeViewSchemeData = PresentHelper.MakeViewScheme(session, measureScheme, measureSchemeInfo, archiveType.ArchiveType, viewInterval, loadMeasureSchemeData.Rows.ToList(), measureUnitValues,
                            tableContractTimes, equipTypeInfo);
                        // These stay null unless the night-time hot-water check needs the daily
                        // archive. That check reads them only after IsNullOrDefaultValue guards.
                        LoadMeasureSchemeDataResult loadMeasureSchemeDataDaily = null;
                        MsMakeViewResult makeViewSchemeDataDaily = null;
                        TableInfo equipDailyTableInfo = null;
                        // Filled only when daily rows were loaded. Its emptiness is one of the
                        // guards on the night-time check.
                        var allMassFieldPairsDaily = new List<KeyValuePair<SchemeParamInfo, SchemeFieldPairInfo>>();
                        // The daily archive is only needed for the night-time hot-water check.
                        // That check runs for hourly archives with events, not totals.
                        if (makeViewSchemeData.Rows.Count > 0 && (hasEvents || hasDataReal) && !archiveType.OnlyTopRow && !request.IsReturnTotalValues && archiveType.ArchiveType == ArchiveTypeEnum.Hour)
                        {
                            // загружаем таблицу
                            var archiveTypeDaily = ArchiveTypeEnum.Day;
                            // The daily table description of the same device type. Its span builds
                            // the daily time stamps.
                            equipDailyTableInfo = equipTypeInfo.FindArchiveTable(archiveTypeDaily);
                            // The end is extended by one day so the day that contains the last
                            // hourly row is included.
                            loadMeasureSchemeDataDaily = PresentHelper.LoadMsPresent(session.SessionSpData, measureScheme, measureSchemeInfo, archiveTypeDaily, new ArchiveTimeStampInterval(new ArchiveTimeStamp(equipDailyTableInfo.Span, beginDate), new ArchiveTimeStamp(equipDailyTableInfo.Span, endDate.AddDays(1))), reportDataSources.ToHashSet());
                            // Daily rows are recalculated only when any were loaded. Otherwise
                            // makeViewSchemeDataDaily stays null and the night-time check is
                            // skipped.
                            if (loadMeasureSchemeDataDaily.Rows.Count > 0)
                            {
                                // пересчитываем таблицу
                                makeViewSchemeDataDaily = PresentHelper.MakeViewScheme(session, measureScheme, measureSchemeInfo, archiveTypeDaily, new ArchiveTimeStampInterval(new ArchiveTimeStamp(equipDailyTableInfo.Span, beginDate), new ArchiveTimeStamp(equipDailyTableInfo.Span, endDate.AddDays(1))), loadMeasureSchemeDataDaily.Rows.ToList(),
                                    measureUnitValues, tableContractTimes, equipTypeInfo);
                                // The daily mass pairs are resolved against the daily table's own
                                // class info, because field names can differ from the hourly
                                // table.
                                allMassFieldPairsDaily.UpsertRange(measureSchemeInfo.GetFieldPairs(xpClassInfo: measureSchemeInfo.GetXPClassInfo(session, archiveTypeDaily)).ToDictionary(c => c.SchemeParam, c => c).Where(it => GVSChanelParams.Contains(it.Key) && it.Key.CommonParam != null && it.Key.CommonParam.UnitGroup != null && it.Key.CommonParam.UnitGroup.Type == MeasureUnitGroupTypeEnum.Mass));
                            }
                        }

                        // These are the rows handed to the output loop. The history-based
                        // diagnostics also scan this same list.
                        var dbArchiveMeasureSchemes = new List<DbArchiveMeasureScheme>();
                        // For totals, only the start and end reading rows are reported. Either one
                        // can be missing.
                        if (isReturnTotalValues)
                        {
                            // RowStart and RowEnd come from the recalculation step. A missing one
                            // is left out, so a totals answer can hold two rows, one row or none.
                            if (makeViewSchemeData.RowStart != null)
                            {
                                dbArchiveMeasureSchemes.Add(makeViewSchemeData.RowStart);
                            }
                            if (makeViewSchemeData.RowEnd != null)
                            {
                                dbArchiveMeasureSchemes.Add(makeViewSchemeData.RowEnd);
                            }
                        }
                        else
                        {
                            // Rows before the view start come from the totals step-back and are
                            // not reported.
                            dbArchiveMeasureSchemes.AddRange(makeViewSchemeData.Rows.Where(c => c.Key.TimeStamp >= viewInterval.TimeStart.ToInt()));
                        }
                        // Each row becomes one ParametersDataClass entry on the point. Its values
                        // and codes are computed from that row and from the rows around it in this
                        // list.
                        foreach (var dbArchiveMeasureScheme in dbArchiveMeasureSchemes)
                        {
                            // This drops the 7 extra days loaded for history. They are still used,
                            // because the diagnostics loop over dbArchiveMeasureSchemes, which
                            // contains them.
                            if (dbArchiveMeasureScheme.Time < beginDate)
                            {
                                // Rows before the aligned begin date were loaded only as history
                                // for the 3-day and 7-day checks, so they get no output of their
                                // own.
                                continue;
                            }
                            // Keeping the source row on the output gives later code access to the
                            // raw record behind each timestamp.
                            var itbParametersData = new ParametersDataClass();
                            itbParametersData.TimeStamp = dbArchiveMeasureScheme.Time;
                            itbParametersData.SourceRow = dbArchiveMeasureScheme;
                            foreach (var itbParameterData in itbParameterDatas)
                            {
                                // The second argument asks for the totals form of the value when
                                // totals are requested.
                                var value = !request.IsReturnTotalValues ? itbParameterData.SchemeFieldPair.GetValue(dbArchiveMeasureScheme) : itbParameterData.SchemeFieldPair.GetValue(dbArchiveMeasureScheme, true);
                                // A null value leaves the parameter out of this row entirely,
                                // rather than sending an empty value.
                                if (value != null)
                                {
                                    var itbParameter = new Parameter();
                                    itbParameter.Name = itbParameterData.Name;
                                    itbParameter.HeatInputNumber = itbParameterData.HeatInputNumber;
                                    itbParameter.PipeLineNumber = itbParameterData.PipeLineNumber;
                                    itbParameter.PipeLinePurpose = itbParameterData.PipeLinePurpose;
                                    // For example, 0.6 MPa stored becomes about 6.1 kgf/cm² in the
                                    // response. Other unit groups are sent in the default units
                                    // set above.
                                    if (itbParameterData.SchemeFieldPair.SchemeParam.CommonParam?.UnitGroup?.Type == MeasureUnitGroupTypeEnum.Pressure)
                                    {
                                        // Pressure is stored in MPa but sent in kgf/cm². 1 MPa is
                                        // about 10.2 kgf/cm².
                                        value = MeasureUnitHelper.Convert((double)value, MeasureUnitTypeEnum.MPa, MeasureUnitTypeEnum.kgfcm2);
                                    }
                                    if (value is double)
                                    {
                                        // cultureInfo fixes the decimal separator, so the caller's
                                        // format does not depend on the server's culture.
                                        itbParameter.Value = ((double)value).ToString(cultureInfo);
                                    }
                                    else
                                    {
                                        // Non-double values use their own ToString, with no
                                        // culture applied.
                                        itbParameter.Value = value.ToString();
                                    }
                                    itbParametersData.Parameters.Add(itbParameter);
                                }
                            }

                            if (hasShutdown)
                            {
                                var shutdown = string.Empty;
                                if (xpOnOffRecordsMemberInfo != null)
                                {
                                    if (VspDataHelper.GetValue(dbArchiveMeasureScheme, xpOnOffRecordsMemberInfo) is MeasureSchemeOnOffRecordCollection measureSchemeOnOffRecords)
                                    {
                                        if (measureSchemeOnOffRecords.Items != null && measureSchemeOnOffRecords.Items.Length > 0)
                                        {
                                            // Each distinct kind/type pair is reported once,
                                            // separated by ";". An empty string means no shutdown
                                            // records.
                                            shutdown = string.Join(";", measureSchemeOnOffRecords.Items.Select(it => new ShutdownPeriod(it)).Select(it => $"{ it.EventKind}/{ it.EventType}").Distinct());
                                        }
                                    }
                                }
                                // Shutdown is always added when requested, even as an empty
                                // string. So a row that asked for it never counts as empty for the
                                // NSCALC "15" test.
                                itbParametersData.Parameters.Add(new Parameter() { Name = "Shutdown", Value = shutdown });
                            }
                            if (hasUnserviceability)
                            {
                                var unserviceability = false;
                                if (xpCAARecordsMemberInfo != null)
                                {
                                    if (VspDataHelper.GetValue(dbArchiveMeasureScheme, xpCAARecordsMemberInfo) is MeasureSchemeCommercialApprovalAbsenceRecordCollection caaRecords)
                                    {
                                        // The result is true whenever the value is not on duty.
                                        // While on duty, it is true only if there are records.
                                        unserviceability = caaRecords.IsOnDuty ? caaRecords.Any() : true;
                                    }
                                }
                                // The value is bool.ToString, so the response holds "True" or
                                // "False". Like Shutdown, it is always added when requested.
                                itbParametersData.Parameters.Add(new Parameter() { Name = "Unserviceability", Value = unserviceability.ToString() });
                            }
                            if (hasInvalidData && xpInvalidDataMemberInfo != null)
                            {
                                if (VspDataHelper.GetValue(dbArchiveMeasureScheme, xpInvalidDataMemberInfo) is BitNumberGroup bitNumberGroup)
                                {
                                    // Added only when the column exists and the row holds a
                                    // BitNumberGroup. Otherwise the row simply has no InvalidData
                                    // parameter.
                                    itbParametersData.Parameters.Add(new Parameter() { Name = "InvalidData", Value = bitNumberGroup.ToString("N0", null) });
                                }
                            }
                            if (hasTnv && temperatureOutside != null)
                            {
                                // Looked up by the row's exact time. The heating schedule check
                                // below uses the row's date at midnight instead.
                                var tnvValue = temperatureOutside.GetValueByTime(dbArchiveMeasureScheme.Time)?.Tnv;
                                if (tnvValue.HasValue)
                                {
                                    // Formatted with at most one decimal. For example, -12.34 is
                                    // sent as "-12.3" and 7.0 as "7".
                                    itbParametersData.Parameters.Add(new Parameter() { Name = "Tnv", Value = tnvValue.Value.ToString("0.#", cultureInfo) });
                                }
                            }
                            if (hasSourceEvents && xpSourceEventsMemberInfo != null)
                            {
                                if (VspDataHelper.GetValue(dbArchiveMeasureScheme, xpSourceEventsMemberInfo) is BitNumberGroupCollection bitNumberGroupCollection)
                                {
                                    // The device's recorded event groups are written as one
                                    // formatted string, separate from the computed NSCALC codes.
                                    itbParametersData.Parameters.Add(new Parameter() { Name = "Events", Value = bitNumberGroupCollection.ToString("N0", null) });
                                }
                            }
                            // A row with no values at all gets NSCALC "15" as a fixed code. No
                            // other events are computed for it.
                            if (itbParametersData.Parameters.Count == 0)
                            {
                                // This test runs after every other output was added. With DATAREAL
                                // alone, an empty row gets neither NSCALC nor DATAREAL.
                                if (hasEvents)
                                {
                                    var itbParameter = new Parameter() { Name = "NSCALC", Value = "15" };
                                    itbParametersData.Parameters.Add(itbParameter);
                                }
                            }
                            else if ((hasEvents || hasDataReal) && itbParametersData.Parameters.Count > 0)
                            {
                                // генерация event-ов
                                var events = new SortedSet<int>();
                                // The stored events are read only if the archive has an Events
                                // column. Without it, only the computed checks can add codes.
                                if (xpEventsMemberInfo != null)
                                {
                                    if (VspDataHelper.GetValue(dbArchiveMeasureScheme, xpEventsMemberInfo) is MeasureSchemeEventCollection measureSchemeEventsItems)
                                    {
                                        if (measureSchemeEventsItems.Events.Count > 0)
                                        {
                                            // Every stored event is tested against all conditions
                                            // below, so one event can add more than one code.
                                            foreach (var item in measureSchemeEventsItems.Events)
                                            {
                                                // Scopes that cover both hot-water systems also
                                                // count, whichever system was requested.
                                                if (item.Scope.ExistInSystemType(systemType) || item.Scope.ExistInSystemType(SchemeSystemTypeEnum.HWater_Both))
                                                {
                                                    // Several different event kinds map to the same
                                                    // code. Because events is a set, code 1 is reported
                                                    // once per row however many of these matched.
                                                    if (item.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Op &&
                                                        item.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.Pe)
                                                    {
                                                        events.Add(1);
                                                    }
                                                    if (item.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Or &&
                                                        item.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.Pe)
                                                    {
                                                        events.Add(1);
                                                    }
                                                    if (item.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Or &&
                                                        item.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.Q)
                                                    {
                                                        events.Add(1);
                                                    }
                                                    if (item.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Or &&
                                                        item.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.M)
                                                    {
                                                        events.Add(1);
                                                    }
                                                    // Steam and liquid event types are mapped by their
                                                    // exact Type value. Each gets one of the codes 2 to
                                                    // 8, with pairs of types sharing a code.
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.SaturatedSteamDnow)
                                                    {
                                                        events.Add(2);
                                                    }
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.PackedSteamDnow)
                                                    {
                                                        events.Add(2);
                                                    }
                                                    if (item.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Temperature &&
                                                        item.CommonEvent.SensorType == SensorTypeEnum.T1)
                                                    {
                                                        events.Add(3);
                                                    }
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.PackedSteamMoscow)
                                                    {
                                                        events.Add(3);
                                                    }
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.SaturatedSteamAt)
                                                    {
                                                        events.Add(4);
                                                    }
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.SaturatedSteamAtDefaultEnthalpy)
                                                    {
                                                        events.Add(5);
                                                    }
                                                    if (item.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Op &&
                                                        item.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.Enthalpy)
                                                    {
                                                        events.Add(5);
                                                    }
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.PackedSteamAtAt)
                                                    {
                                                        events.Add(6);
                                                    }
                                                    if (item.CommonEvent.EventGroupType == CommonEventGroupTypeEnum.Op &&
                                                        item.CommonEvent.MeasureParamType == CommonEventMeasureParamTypeEnum.Temperature)
                                                    {
                                                        events.Add(6);
                                                    }
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.PackedSteamAtAtDefaultEnthalpy)
                                                    {
                                                        events.Add(7);
                                                    }
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.PackedSteamAtAtMoscow)
                                                    {
                                                        events.Add(7);
                                                    }
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.LiquidAt)
                                                    {
                                                        events.Add(8);
                                                    }
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.LiquidAtDensity12bit)
                                                    {
                                                        events.Add(8);
                                                    }
                                                    // A sensor out of its measuring range adds code 17,
                                                    // which falls inside the 2 to 21 span that makes
                                                    // DATAREAL "False".
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.OutOfMeasuringRangeSensor)
                                                    {
                                                        events.Add(17);
                                                    }
                                                    // Code 26 lies outside the 2 to 21 span, so it shows
                                                    // in NSCALC but does not change DATAREAL.
                                                    if (item.CommonEvent.Type == CommonEventTypeEnum.GVS)
                                                    {
                                                        events.Add(26);
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                // The events set is sorted and holds no duplicates, so the same
                                // code found by several checks is reported once and in order.
                                if (invalidDataFieldPairs.Count > 0)
                                {
                                    // A scratch slot for each field read below. The pattern
                                    // matches on double, so a null or non-numeric value is
                                    // skipped.
                                    object value;
                                    // This is the row's archive period as a nullable double. If it
                                    // is null, the comparisons that use it are false, so they
                                    // never add an event.
                                    var archivePeriod = xpArchivePeriodMemberInfo.GetValue(dbArchiveMeasureScheme) as double?;

                                    // The range checks stop at the first value out of range. Each
                                    // group is skipped once the "not reliable" event is already
                                    // set.
                                    if (!events.Contains(Event_ValueIsNotReliable) && temperatureFieldPairs.Count > 0)
                                    {
                                        foreach (var item in temperatureFieldPairs)
                                        {
                                            // Only double values are tested. A missing temperature
                                            // never counts as out of range.
                                            value = item.Value.GetValue(dbArchiveMeasureScheme);
                                            if (value is double temperatureValue)
                                            {
                                                // Temperatures are accepted from 0 to 200 °C, both
                                                // included.
                                                if (temperatureValue < 0 || temperatureValue > 200)
                                                {
                                                    // For example, 205 °C or -1 °C adds the event, while
                                                    // exactly 200 °C does not.
                                                    events.Add(Event_ValueIsNotReliable);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!events.Contains(Event_ValueIsNotReliable) && flowFieldPairs.Count > 0)
                                    {
                                        foreach (var item in flowFieldPairs)
                                        {
                                            // Flow values are in m³/h, as set by the default units
                                            // above.
                                            value = item.Value.GetValue(dbArchiveMeasureScheme);
                                            if (value is double flowValue)
                                            {
                                                // Flow is accepted from 0 to 20 m³/h, both included.
                                                if (flowValue < 0 || flowValue > 20)
                                                {
                                                    // For example, 25 m³/h adds the event, while 20 m³/h
                                                    // does not.
                                                    events.Add(Event_ValueIsNotReliable);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!events.Contains(Event_ValueIsNotReliable) && pressureFieldPairs.Count > 0)
                                    {
                                        foreach (var item in pressureFieldPairs)
                                        {
                                            // Absolute pressures are not range-checked. Gauge
                                            // pressure is compared against the row's archive
                                            // period.
                                            if (item.Key.CommonParam != null &&
                                                item.Key.CommonParam.CommonParamGroup != null &&
                                                item.Key.CommonParam.CommonParamGroup.Type == CommonParamGroupEnum.AbsolutePressure)
                                            {
                                                continue;
                                            }
                                            value = item.Value.GetValue(dbArchiveMeasureScheme);
                                            if (value is double pressureValue)
                                            {
                                                if (pressureValue < 0 || pressureValue > archivePeriod)
                                                {
                                                    events.Add(Event_ValueIsNotReliable);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!events.Contains(Event_ValueIsNotReliable) && volumeFieldPairs.Count > 0)
                                    {
                                        foreach (var item in volumeFieldPairs)
                                        {
                                            value = item.Value.GetValue(dbArchiveMeasureScheme);
                                            if (value is double volumeValue)
                                            {
                                                // Volume, mass and energy all share one range: from
                                                // -100000 to 10000000 in their default units.
                                                if (volumeValue < -100000 || volumeValue > 10000000)
                                                {
                                                    // For example, a volume of 12000000 m³ adds the
                                                    // event, while -50000 m³ does not.
                                                    events.Add(Event_ValueIsNotReliable);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!events.Contains(Event_ValueIsNotReliable) && massFieldPairs.Count > 0)
                                    {
                                        foreach (var item in massFieldPairs)
                                        {
                                            value = item.Value.GetValue(dbArchiveMeasureScheme);
                                            if (value is double massValue)
                                            {
                                                if (massValue < -100000 || massValue > 10000000)
                                                {
                                                    // Mass uses the same range as volume. For example,
                                                    // -150000 t adds the event.
                                                    events.Add(Event_ValueIsNotReliable);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    if (!events.Contains(Event_ValueIsNotReliable) && energyFieldPairs.Count > 0)
                                    {
                                        foreach (var item in energyFieldPairs)
                                        {
                                            value = item.Value.GetValue(dbArchiveMeasureScheme);
                                            if (value is double energyValue)
                                            {
                                                if (energyValue < -100000 || energyValue > 10000000)
                                                {
                                                    // Energy uses the same range, in Gcal.
                                                    events.Add(Event_ValueIsNotReliable);
                                                    break;
                                                }
                                            }
                                        }
                                    }
                                    // The balance, flow, frozen-reading, hot-water and heat checks
                                    // below apply only to heating and hot water, and only when
                                    // both temperatures and masses were found.
                                    if (systemType == SchemeSystemTypeEnum.Heating || systemType == SchemeSystemTypeEnum.HotWater)
                                    {
                                        if (temperatureFieldPairs.Count > 0 && massFieldPairs.Count > 0)
                                        {
                                            // All of these start at 0, so a field that is missing
                                            // or has no value reads as 0. The checks below guard
                                            // against that with != 0 tests where it matters.
                                            var energy = 0d;
                                            var energyCalc = 0d;
                                            var hotWaterEnergy = 0d;
                                            var massFeed = 0d;
                                            var massReverse = 0d;
                                            var tempFeed = 0d;
                                            var tempReverse = 0d;
                                            var hwTempFeed = 0d;
                                            var hwTempReverse = 0d;
                                            var coldWaterTemp = 0d;
                                            var hwMassFeed = 0d;
                                            var hwMassReverse = 0d;

                                            // These filters read ChannelKey.ChannelType without a
                                            // null check, so a mass parameter with no channel
                                            // would throw here. The exception is caught per point.
                                            var fieldPairs = massFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedSign).ToList();
                                            // Only the first matching field pair is read. Any
                                            // further pairs with the same channel are ignored.
                                            if (fieldPairs.Count > 0)
                                            {
                                                if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                {
                                                    massFeed = dValue;
                                                }
                                            }
                                            // The return mass uses the same first-pair rule as the
                                            // feed mass.
                                            fieldPairs = massFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseSign).ToList();
                                            if (fieldPairs.Count > 0)
                                            {
                                                if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                {
                                                    massReverse = dValue;
                                                }
                                            }
                                            // The hot-water masses come from the hot-water channel
                                            // bucket. So they are read even for a heating request
                                            // on a combined scheme.
                                            fieldPairs = GVSChannelFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedTSign).ToList();
                                            if (fieldPairs.Count > 0)
                                            {
                                                if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                {
                                                    hwMassFeed = dValue;
                                                }
                                            }
                                            fieldPairs = GVSChannelFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseTSign).ToList();
                                            if (fieldPairs.Count > 0)
                                            {
                                                if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                {
                                                    hwMassReverse = dValue;
                                                }
                                            }

                                            // Open schemes compare heating circulation with
                                            // hot-water draw. For example, feed 100 t, return 60 t
                                            // and a draw of 30 t gives |40 − 30| / 100 = 10 %,
                                            // which is over 4 %. A falling heating loss together
                                            // with a rising draw is flagged separately.
                                            if (measureSchemeInfo.IsOpen && GVSChannelFieldPairs.Count > 0)
                                            {
                                                // The comparison needs a combined heating and
                                                // hot-water scheme with at least three channels.
                                                // Other open schemes skip the open-scheme checks.
                                                if (measureSchemeInfo.SystemType == (SchemeSystemTypeEnum.Heating | SchemeSystemTypeEnum.HotWater) && measureSchemeInfo.Channels.Count >= 3)
                                                {
                                                    if (massFeed != 0 && hwMassFeed != 0 && Math.Abs((massFeed - massReverse - (hwMassFeed - hwMassReverse)) / massFeed) > 0.04)
                                                    {
                                                        events.Add(Event_MassInOutIsNotCorrect);
                                                    }
                                                    // For example, heating feed 50 t, return 52 t and a
                                                    // hot-water draw of 3 t gives a loss of -2 t against
                                                    // a positive draw, so the event is added.
                                                    if (massFeed - massReverse < 0 && hwMassFeed - hwMassReverse > 0)
                                                    {
                                                        events.Add(Event_MassInOutVariable);
                                                    }
                                                }
                                            }
                                            else if (!measureSchemeInfo.IsOpen && massFeed != 0 && massReverse != 0 && (massFeed - massReverse) / massFeed > 0.04)
                                            {
                                                // For example, a closed scheme with feed 100 t and
                                                // return 95 t loses 5 %, which is above 4 %. Both
                                                // masses must be nonzero.
                                                events.Add(Event_MassInOutIsNotCorrect);
                                            }

                                            // Return more than 4 % above feed is flagged for any
                                            // scheme. For example, feed 100 t and return 105 t
                                            // gives −5 %.
                                            if (massFeed != 0 && (massFeed - massReverse) / massFeed < -0.04)
                                            {
                                                // This runs in addition to the open and closed
                                                // checks above, so a closed scheme can reach it as
                                                // well.
                                                events.Add(Event_MassInOutIsNotCorrect);
                                            }

                                            if (systemType == SchemeSystemTypeEnum.HotWater)
                                            {
                                                // The same 4 % return-above-feed rule, applied to
                                                // the hot-water channels.
                                                if (hwMassFeed != 0 && (hwMassFeed - hwMassReverse) / hwMassFeed < -0.04)
                                                {
                                                    events.Add(Event_MassInOutIsNotCorrect);
                                                }

                                                // For example, hot-water feed 100 t and return 102 t
                                                // is under 104 t, so the metrological event is
                                                // added. A return of 105 t adds the imbalance event
                                                // above instead.
                                                if (hwMassReverse > hwMassFeed && hwMassReverse < hwMassFeed * 1.04)
                                                {
                                                    events.Add(Event_MassInOutMetrolog);
                                                }
                                            }

                                            // Return above feed but within 4 % is reported as a
                                            // metrological tolerance, not as an imbalance.
                                            if (massReverse > massFeed && massReverse < massFeed * 1.04)
                                            {
                                                // For example, feed 100 t and return 103 t adds this
                                                // event. At exactly 104 t it does not, and above 104
                                                // t the imbalance event applies instead.
                                                events.Add(Event_MassInOutMetrolog);
                                            }

                                            // temperatureMissing marks a feed or return temperature
                                            // field that exists but has no value in this row. The
                                            // ΔT-below-3 check is suppressed then, so a missing
                                            // reading is not read as 0.
                                            var temperatureMissing = false;
                                            // The missing-value flag is set only for a field that
                                            // exists but has no value in this row. A field that
                                            // does not exist at all leaves it false.
                                            fieldPairs = temperatureFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Temperature && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedSign).ToList();
                                            if (fieldPairs.Count > 0)
                                            {
                                                if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                {
                                                    tempFeed = dValue;
                                                }
                                                else
                                                {
                                                    temperatureMissing = true;
                                                }
                                            }
                                            fieldPairs = temperatureFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Temperature && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseSign).ToList();
                                            if (fieldPairs.Count > 0)
                                            {
                                                if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                {
                                                    tempReverse = dValue;
                                                }
                                                else
                                                {
                                                    temperatureMissing = true;
                                                }
                                            }
                                            // The hot-water temperatures do not set
                                            // temperatureMissing. They only feed the hot-water
                                            // checks.
                                            fieldPairs = temperatureFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Temperature && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedTSign).ToList();
                                            if (fieldPairs.Count > 0)
                                            {
                                                if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                {
                                                    hwTempFeed = dValue;
                                                }
                                            }
                                            fieldPairs = temperatureFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Temperature && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseTSign).ToList();
                                            if (fieldPairs.Count > 0)
                                            {
                                                if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                {
                                                    hwTempReverse = dValue;
                                                }
                                            }
                                            // For heating, a feed/return temperature difference
                                            // under 3 °C adds code 2.
                                            if (systemType == SchemeSystemTypeEnum.Heating && !temperatureMissing && tempFeed - tempReverse < 3)
                                            {
                                                // For example, feed 70 °C and return 68 °C gives 2
                                                // °C, so code 2 is added. Code 2 also falls in the
                                                // range that makes DATAREAL "False".
                                                events.Add(2);
                                            }

                                            // The no-flow check runs outside summer, or always
                                            // when the system type has no seasons.
                                            if (!SchemeHelper.IsHaveSeasons(systemType) || !SeasonInfo.GetReportSeasons(seasons, new TimeRange(dbArchiveMeasureScheme.Time, dbArchiveMeasureScheme.Time)).HasFlag(SeasonTypeEnum.Summer))
                                            {
                                                // The no-flow event is added at most once per row.
                                                // This block is skipped if it is already set.
                                                if (!events.Contains(Event_ValueIsNotRegisterMass) && temperatureFieldPairs.Count > 0 && massFieldPairs.Count > 0)
                                                {
                                                    var zeroCount = 0;
                                                    var skipCheck = false;
                                                    // For hot water, the check is skipped when there is
                                                    // no return-circulation mass, when ΔT is under 5 °C,
                                                    // or when any measured temperature is under 30 °C. A
                                                    // temperature of 0 counts as unmeasured.
                                                    if (systemType == SchemeSystemTypeEnum.HotWater)
                                                    {
                                                        // Hot-water return mass is looked for among the
                                                        // system's own mass pairs, not in the hot-water
                                                        // channel bucket.
                                                        if (massFieldPairs.Count(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseTSign) == 0)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                        // For example, feed 55 °C and return 52 °C gives 3
                                                        // °C, which is under 5 °C, so the check is skipped.
                                                        if (tempFeed != 0 && tempFeed - tempReverse < 5)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                        else if (hwTempFeed != 0 && hwTempFeed - hwTempReverse < 5)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                        // A temperature of exactly 0 is treated as
                                                        // unmeasured and does not cause a skip. For example,
                                                        // 25 °C does cause one.
                                                        if (tempFeed != 0 && tempFeed < 30)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                        if (tempReverse != 0 && tempReverse < 30)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                        if (hwTempFeed != 0 && hwTempFeed < 30)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                        if (hwTempReverse != 0 && hwTempReverse < 30)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // There is no zero guard here. With both heating
                                                        // temperatures missing, 0 - 0 is under 5, so the
                                                        // check is always skipped in that case.
                                                        if (tempFeed - tempReverse < 5)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                        if (tempFeed != 0 && tempFeed < 30)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                        if (tempReverse != 0 && tempReverse < 30)
                                                        {
                                                            skipCheck = true;
                                                        }
                                                    }
                                                    if (!skipCheck)
                                                    {
                                                        // Only parameters whose type is exactly Mass are
                                                        // counted. Other parameters in the mass unit group
                                                        // are ignored here.
                                                        foreach (var item in massFieldPairs)
                                                        {
                                                            if (item.Key.CommonParam.Type == CommonParamEnum.Mass)
                                                            {
                                                                value = item.Value.GetValue(dbArchiveMeasureScheme);
                                                                if (value is double massValue)
                                                                {
                                                                    if (massValue == 0)
                                                                    {
                                                                        zeroCount++;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // A volume of exactly zero counts the same as a zero
                                                        // mass.
                                                        foreach (var item in volumeFieldPairs)
                                                        {
                                                            if (item.Key.CommonParam.Type == CommonParamEnum.Volume)
                                                            {
                                                                value = item.Value.GetValue(dbArchiveMeasureScheme);
                                                                if (value is double volumeValue)
                                                                {
                                                                    if (volumeValue == 0)
                                                                    {
                                                                        zeroCount++;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                        // A zero mass or volume while some temperature is
                                                        // above 30 °C means water is hot but no flow was
                                                        // registered.
                                                        if (zeroCount != 0)
                                                        {
                                                            // The temperature test scans every temperature pair
                                                            // and stops at the first one above 30 °C.
                                                            foreach (var item in temperatureFieldPairs)
                                                            {
                                                                value = item.Value.GetValue(dbArchiveMeasureScheme);
                                                                if (value is double temperatureValue)
                                                                {
                                                                    if (temperatureValue > 30)
                                                                    {
                                                                        events.Add(Event_ValueIsNotRegisterMass);
                                                                        break;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                            if (systemType == SchemeSystemTypeEnum.Heating)
                                            {
                                                // The stored value is parsed as a nullable double. A
                                                // null or non-positive limit makes the comparison
                                                // false, so no event is added.
                                                if (!measureSchemeGmins.IsNullOrDefaultValue() && measureSchemeGmins.TryGetValue(measureScheme, out customProperty))
                                                {
                                                    var gmin = StringHelper.StringToDouble(customProperty.Value);
                                                    if (archiveType.ArchiveType == ArchiveTypeEnum.Hour)
                                                    {
                                                        // Gmin and Gmax are per hour. Daily masses are
                                                        // divided by 24 before comparing when the archive is
                                                        // hourly. For example, a daily feed of 240 t
                                                        // compared with Gmin 12 gives 10 < 12, which is
                                                        // flagged.
                                                        if (gmin > 0 && gmin.Value > massFeed / 24)
                                                        {
                                                            // Code 1 is shared with the event mapping above, so
                                                            // a flow limit breach and a stored pressure or flow
                                                            // event both appear as the single code 1.
                                                            events.Add(1);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // For non-hourly archives the feed mass is compared
                                                        // unscaled. For example, Gmin 300 with a feed of 240
                                                        // t adds code 1.
                                                        if (gmin > 0 && gmin.Value > massFeed)
                                                        {
                                                            events.Add(1);
                                                        }
                                                    }
                                                }
                                                if (!measureSchemeGmaxs.IsNullOrDefaultValue() && measureSchemeGmaxs.TryGetValue(measureScheme, out customProperty))
                                                {
                                                    var gmax = StringHelper.StringToDouble(customProperty.Value);
                                                    if (archiveType.ArchiveType == ArchiveTypeEnum.Hour)
                                                    {
                                                        // For example, Gmax 8 in an hourly archive with a
                                                        // feed of 240 t gives 240 / 24 = 10, which is above
                                                        // 8, so code 1 is added.
                                                        if (gmax > 0 && gmax.Value < massFeed / 24)
                                                        {
                                                            events.Add(1);
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // For example, a daily Gmax of 200 with a feed of
                                                        // 240 t adds code 1.
                                                        if (gmax > 0 && gmax.Value < massFeed)
                                                        {
                                                            events.Add(1);
                                                        }
                                                    }
                                                }
                                            }

                                            // Cold-water temperature comes from the system-less
                                            // temperature bucket. It is used only in the heating
                                            // energy formula, where a missing value reads as 0 °C.
                                            fieldPairs = coldTemperatureFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.ColdWaterTemperature).ToList();
                                            if (fieldPairs.Count > 0)
                                            {
                                                if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                {
                                                    coldWaterTemp = dValue;
                                                }
                                            }
                                            // The energy field chosen here stays in fieldPairs.
                                            // The frozen-reading loop and the hot-water averages
                                            // reuse it below.
                                            switch (systemType)
                                            {
                                                case SchemeSystemTypeEnum.Heating:
                                                    // Open or independent schemes use total energy.
                                                    // Closed dependent schemes use the dependent energy
                                                    // parameter.
                                                    if (measureScheme.SchemeId.IsOpen || !measureScheme.SchemeId.IsDependent)
                                                    {
                                                        // Pairs without a field are left out, so
                                                        // fieldPairs.Count also shows whether a usable
                                                        // energy field exists.
                                                        fieldPairs = energyFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Energy && c1.Value != null).ToList();
                                                    }
                                                    else
                                                    {
                                                        fieldPairs = energyFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.EnergyDependent && c1.Value != null).ToList();
                                                    }
                                                    if (fieldPairs.Count > 0)
                                                    {
                                                        if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                        {
                                                            energy = dValue;
                                                        }
                                                    }
                                                    break;
                                                case SchemeSystemTypeEnum.HotWater:
                                                    // For hot water, the energy is the hot-water energy
                                                    // parameter from the same energy bucket.
                                                    fieldPairs = energyFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.HotWaterEnergy).ToList();
                                                    if (fieldPairs.Count > 0)
                                                    {
                                                        if ((value = fieldPairs.FirstOrDefault().Value.GetValue(dbArchiveMeasureScheme)) is double dValue)
                                                        {
                                                            hotWaterEnergy = dValue;
                                                        }
                                                    }
                                                    break;
                                            }

                                            // These lists are built once per row so the history
                                            // loop below does not filter again for each earlier
                                            // row.
                                            var massFeedPairs = massFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedSign).ToList();
                                            var massReversePairs = massFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseSign).ToList();
                                            // The hot-water lists here come from the system's own
                                            // mass and temperature buckets. The current values
                                            // hwMassFeed and hwMassReverse were read from the
                                            // hot-water channel bucket.
                                            var hwMassFeedPairs = massFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedTSign).ToList();
                                            var hwMassReversePairs = massFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseTSign).ToList();
                                            var tempFeedPairs = temperatureFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Temperature && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedSign).ToList();
                                            var tempReversePairs = temperatureFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Temperature && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseSign).ToList();
                                            var hwTempFeedPairs = temperatureFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Temperature && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedTSign).ToList();
                                            var hwTempReversePairs = temperatureFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Temperature && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseTSign).ToList();

                                            // These are sums of percentage changes over the
                                            // history rows. They become averages once the loop has
                                            // counted the rows.
                                            var historyRowCount = 0;
                                            var devMassFeed = 0d;
                                            var devMassReverse = 0d;
                                            var devHwMassFeed = 0d;
                                            var devHwMassReverse = 0d;
                                            var devTempFeed = 0d;
                                            var devTempReverse = 0d;
                                            var devHwTempFeed = 0d;
                                            var devHwTempReverse = 0d;
                                            var devEnergy = 0d;

                                            // This is the frozen-reading check. It averages the
                                            // percentage change from each row in the previous 3
                                            // days to the current row. An average under 0.01 %
                                            // while the value is positive means the reading is
                                            // stuck, and code 12 is added. A zero current value
                                            // makes a division give NaN or Infinity, and the
                                            // positive-value test then keeps it from counting.
                                            foreach (var row in dbArchiveMeasureSchemes)
                                            {
                                                // The window is the 3 days before the current row,
                                                // with the current row itself left out. The check at
                                                // 1490 also drops the current row and any later
                                                // ones.
                                                if (row.Time < dbArchiveMeasureScheme.Time.AddDays(-3))
                                                {
                                                    continue;
                                                }
                                                if (row.Time >= dbArchiveMeasureScheme.Time)
                                                {
                                                    continue;
                                                }
                                                var rowMassFeed = 0d;
                                                var rowMassReverse = 0d;
                                                var rowHwMassFeed = 0d;
                                                var rowHwMassReverse = 0d;
                                                var rowTempFeed = 0d;
                                                var rowTempReverse = 0d;
                                                // If a value is missing in a history row, it counts
                                                // as 0 here. That row then adds about 100 %
                                                // deviation.
                                                var rowHwTempFeed = 0d;
                                                var rowHwTempReverse = 0d;
                                                var rowEnergy = 0d;
                                                if (fieldPairs.Count > 0)
                                                {
                                                    if ((value = fieldPairs.FirstOrDefault().Value.GetValue(row)) is double dValue)
                                                    {
                                                        rowEnergy = dValue;
                                                    }
                                                    if (systemType == SchemeSystemTypeEnum.Heating)
                                                    {
                                                        // fieldPairs still holds the energy pairs chosen in
                                                        // the switch above. Their order matters.
                                                        devEnergy += Math.Abs(rowEnergy - energy) / energy * 100;
                                                    }
                                                    else if (systemType == SchemeSystemTypeEnum.HotWater)
                                                    {
                                                        devEnergy += Math.Abs(rowEnergy - hotWaterEnergy) / hotWaterEnergy * 100;
                                                    }
                                                }
                                                if (massFeedPairs.Count > 0)
                                                {
                                                    if ((value = massFeedPairs.FirstOrDefault().Value.GetValue(row)) is double dValue)
                                                    {
                                                        rowMassFeed = dValue;
                                                    }
                                                    // For example, a current feed of 10 t with history
                                                    // values 10 and 10.0005 gives 0 % and 0.005 %, an
                                                    // average of 0.0025 %, which is under 0.01 %, so
                                                    // code 12 is added.
                                                    devMassFeed += Math.Abs(rowMassFeed - massFeed) / massFeed * 100;
                                                }
                                                if (massReversePairs.Count > 0)
                                                {
                                                    if ((value = massReversePairs.FirstOrDefault().Value.GetValue(row)) is double dValue)
                                                    {
                                                        rowMassReverse = dValue;
                                                    }
                                                    devMassReverse += Math.Abs(rowMassReverse - massReverse) / massReverse * 100;
                                                }
                                                if (hwMassFeedPairs.Count > 0)
                                                {
                                                    if ((value = hwMassFeedPairs.FirstOrDefault().Value.GetValue(row)) is double dValue)
                                                    {
                                                        rowHwMassFeed = dValue;
                                                    }
                                                    devHwMassFeed += Math.Abs(rowHwMassFeed - hwMassFeed) / hwMassFeed * 100;
                                                }
                                                if (hwMassReversePairs.Count > 0)
                                                {
                                                    if ((value = hwMassReversePairs.FirstOrDefault().Value.GetValue(row)) is double dValue)
                                                    {
                                                        rowHwMassReverse = dValue;
                                                    }
                                                    devHwMassReverse += Math.Abs(rowHwMassReverse - hwMassReverse) / hwMassReverse * 100;
                                                }
                                                if (tempFeedPairs.Count > 0)
                                                {
                                                    if ((value = tempFeedPairs.FirstOrDefault().Value.GetValue(row)) is double dValue)
                                                    {
                                                        rowTempFeed = dValue;
                                                    }
                                                    devTempFeed += Math.Abs(rowTempFeed - tempFeed) / tempFeed * 100;
                                                }
                                                if (tempReversePairs.Count > 0)
                                                {
                                                    if ((value = tempReversePairs.FirstOrDefault().Value.GetValue(row)) is double dValue)
                                                    {
                                                        rowTempReverse = dValue;
                                                    }
                                                    devTempReverse += Math.Abs(rowTempReverse - tempReverse) / tempReverse * 100;
                                                }
                                                if (hwTempFeedPairs.Count > 0)
                                                {
                                                    if ((value = hwTempFeedPairs.FirstOrDefault().Value.GetValue(row)) is double dValue)
                                                    {
                                                        rowHwTempFeed = dValue;
                                                    }
                                                    devHwTempFeed += Math.Abs(rowHwTempFeed - hwTempFeed) / hwTempFeed * 100;
                                                }
                                                if (hwTempReversePairs.Count > 0)
                                                {
                                                    if ((value = hwTempReversePairs.FirstOrDefault().Value.GetValue(row)) is double dValue)
                                                    {
                                                        rowHwTempReverse = dValue;
                                                    }
                                                    devHwTempReverse += Math.Abs(rowHwTempReverse - hwTempReverse) / hwTempReverse * 100;
                                                }
                                                // Every row in the window is counted, even if none
                                                // of its fields had a value.
                                                historyRowCount++;
                                            }
                                            if (historyRowCount > 0)
                                            {
                                                // Averages are taken only when at least one history
                                                // row was found. The very first rows of a range can
                                                // therefore get code 12 only if earlier history was
                                                // loaded.
                                                devMassFeed /= historyRowCount;
                                                devMassReverse /= historyRowCount;
                                                devHwMassFeed /= historyRowCount;
                                                devHwMassReverse /= historyRowCount;
                                                devTempFeed /= historyRowCount;
                                                devTempReverse /= historyRowCount;
                                                devHwTempFeed /= historyRowCount;
                                                devHwTempReverse /= historyRowCount;
                                                devEnergy /= historyRowCount;
                                                // Most values use a 0.01 % limit. The hot-water
                                                // temperatures use the tighter 0.005 %. Hot-water
                                                // terms apply only to hot-water requests, and each
                                                // energy term only to its own system.
                                                if ((massFeed > 0 && devMassFeed < 0.01) ||
                                                    (massReverse > 0 && devMassReverse < 0.01) ||
                                                    (hwMassFeed > 0 && devHwMassFeed < 0.01 && systemType == SchemeSystemTypeEnum.HotWater) ||
                                                    (hwMassReverse > 0 && devHwMassReverse < 0.01 && systemType == SchemeSystemTypeEnum.HotWater) ||
                                                    (tempFeed > 0 && devTempFeed < 0.01) ||
                                                    (tempReverse > 0 && devTempReverse < 0.01) ||
                                                    (hwTempFeed > 0 && devHwTempFeed < 0.005 && systemType == SchemeSystemTypeEnum.HotWater) ||
                                                    (hwTempReverse > 0 && devHwTempReverse < 0.005 && systemType == SchemeSystemTypeEnum.HotWater) ||
                                                    (energy > 0 && devEnergy < 0.01 && systemType == SchemeSystemTypeEnum.Heating) ||
                                                    (hotWaterEnergy > 0 && devEnergy < 0.01 && systemType == SchemeSystemTypeEnum.HotWater))
                                                {
                                                    events.Add(12);
                                                }
                                            }

                                            // The hot-water checks below use codes from 30 upward,
                                            // which lie outside the 2 to 21 span, so they never
                                            // change DATAREAL.
                                            if (systemType == SchemeSystemTypeEnum.HotWater)
                                            {
                                                // Hot-water feed is expected to stay between 60 and
                                                // 75 °C. Above 75 °C gives 31, below 60 °C gives 30,
                                                // and 0 is treated as unmeasured.
                                                if (hwTempFeed > 75)
                                                {
                                                    // For example, 78 °C adds code 31.
                                                    events.Add(31);
                                                }
                                                if (hwTempFeed != 0 && hwTempFeed < 60)
                                                {
                                                    // For example, 55 °C adds code 30, while a missing
                                                    // value of 0 adds nothing.
                                                    events.Add(30);
                                                }
                                                // The draw and energy averages need hot-water
                                                // channel masses. Without them, codes 38 to 41 are
                                                // never added.
                                                if (GVSChannelFieldPairs.Count > 0)
                                                {
                                                    var hwMassSum = 0d;
                                                    var hwEnergySum = 0d;
                                                    var hwCount = 0;
                                                    // The draw is feed minus return on the hot-water
                                                    // channels, using the first pair of each.
                                                    var gvsFeedPairs = GVSChannelFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedTSign).ToList();
                                                    var gvsReversePairs = GVSChannelFieldPairs.Where(c1 => c1.Key.CommonParam.Type == CommonParamEnum.Mass && c1.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseTSign).ToList();
                                                    // The window is the 7 days before the current row,
                                                    // with the current row left out. It also covers the
                                                    // 7 extra days loaded ahead of beginDate.
                                                    foreach (var earlierRow in dbArchiveMeasureSchemes)
                                                    {
                                                        if (earlierRow.Time < dbArchiveMeasureScheme.Time.AddDays(-7))
                                                        {
                                                            continue;
                                                        }
                                                        if (earlierRow.Time >= dbArchiveMeasureScheme.Time)
                                                        {
                                                            continue;
                                                        }
                                                        var rowEnergy = 0d;
                                                        var rowFeed = 0d;
                                                        var rowReverse = 0d;
                                                        if (gvsFeedPairs.Count > 0)
                                                        {
                                                            if ((value = gvsFeedPairs.FirstOrDefault().Value.GetValue(earlierRow)) is double dValue)
                                                            {
                                                                rowFeed = dValue;
                                                            }
                                                        }
                                                        if (gvsReversePairs.Count > 0)
                                                        {
                                                            if ((value = gvsReversePairs.FirstOrDefault().Value.GetValue(earlierRow)) is double dValue)
                                                            {
                                                                rowReverse = dValue;
                                                            }
                                                        }
                                                        // fieldPairs here still holds the hot-water energy
                                                        // pairs chosen in the switch above, because this
                                                        // branch runs only for hot water.
                                                        if (fieldPairs.Count > 0)
                                                        {
                                                            if ((value = fieldPairs.FirstOrDefault().Value.GetValue(earlierRow)) is double dValue)
                                                            {
                                                                rowEnergy = dValue;
                                                            }
                                                        }
                                                        // A row with no value for feed or return counts it
                                                        // as 0, so it still adds to the sum and the count.
                                                        hwMassSum += rowFeed - rowReverse;
                                                        hwEnergySum += rowEnergy;
                                                        hwCount++;
                                                    }
                                                    // A current hot-water draw at least 3 times the
                                                    // 7-day average draw adds code 38. For example, a
                                                    // current draw of 9 t against an average of 3 t is
                                                    // flagged.
                                                    if (hwMassSum != 0 && hwCount != 0 && hwMassSum != 0 && (hwMassFeed - hwMassReverse) / (hwMassSum / hwCount) >= 3)
                                                    {
                                                        // For example, a current draw of 9 t against a 7-day
                                                        // average of 3 t gives a ratio of 3, which adds code
                                                        // 38. A ratio of 2.9 does not.
                                                        events.Add(38);
                                                    }
                                                    if (!measureSchemeAvgHws.IsNullOrDefaultValue() && measureSchemeAvgHws.TryGetValue(measureScheme, out customProperty))
                                                    {
                                                        var limitValue = StringHelper.StringToDouble(customProperty.Value);
                                                        var coeff = 1d;
                                                        if (archiveType.ArchiveType == ArchiveTypeEnum.Hour)
                                                        {
                                                            // For hourly archives the average energy is divided
                                                            // by 24 before it is compared with the limit.
                                                            coeff = 24;
                                                        }
                                                        // The average hot-water energy is compared with the
                                                        // configured per-hour load. For hourly archives it
                                                        // is also divided by 24.
                                                        if (limitValue.HasValue && limitValue.Value > 0 && hwEnergySum / hwCount / coeff > limitValue.Value)
                                                        {
                                                            // For example, 10 hourly rows totalling 48 Gcal
                                                            // average 4.8, which divided by 24 gives 0.2.
                                                            // Against a limit of 0.15, that adds code 40.
                                                            events.Add(40);
                                                        }
                                                    }
                                                    // This looks back 3 hours, but daily rows are about
                                                    // a day apart. In the shown code, the window can
                                                    // therefore hold few rows or none, and hwCount may
                                                    // be 0 when it is used as a divisor.
                                                    if (archiveType.ArchiveType == ArchiveTypeEnum.Day)
                                                    {
                                                        // The sum and count from the 7-day pass are reset
                                                        // here, so the limit check uses only the short
                                                        // window.
                                                        hwMassSum = 0;
                                                        hwCount = 0;
                                                        foreach (var earlierRow in dbArchiveMeasureSchemes)
                                                        {
                                                            if (earlierRow.Time < dbArchiveMeasureScheme.Time.AddHours(-3))
                                                            {
                                                                continue;
                                                            }
                                                            if (earlierRow.Time >= dbArchiveMeasureScheme.Time)
                                                            {
                                                                continue;
                                                            }
                                                            var rowFeed = 0d;
                                                            var rowReverse = 0d;
                                                            if (gvsFeedPairs.Count > 0)
                                                            {
                                                                if ((value = gvsFeedPairs.FirstOrDefault().Value.GetValue(earlierRow)) is double dValue)
                                                                {
                                                                    rowFeed = dValue;
                                                                }
                                                            }
                                                            if (gvsReversePairs.Count > 0)
                                                            {
                                                                if ((value = gvsReversePairs.FirstOrDefault().Value.GetValue(earlierRow)) is double dValue)
                                                                {
                                                                    rowReverse = dValue;
                                                                }
                                                            }
                                                            hwMassSum += rowFeed - rowReverse;
                                                            hwCount++;
                                                        }
                                                        if (!measureSchemeGHWMaxs.IsNullOrDefaultValue() && measureSchemeGHWMaxs.TryGetValue(measureScheme, out customProperty))
                                                        {
                                                            var limitValue = StringHelper.StringToDouble(customProperty.Value);
                                                            if (limitValue.HasValue && limitValue.Value > 0 && hwMassSum / hwCount > limitValue.Value)
                                                            {
                                                                // For example, a limit of 2 with three rows
                                                                // totalling 9 t gives an average of 3, which is
                                                                // above 2, so code 41 is added.
                                                                events.Add(41);
                                                            }
                                                        }
                                                    }
                                                    else if (!equipDailyTableInfo.IsNullOrDefaultValue() && !allMassFieldPairsDaily.IsNullOrDefaultValue() && allMassFieldPairsDaily.Count > 0 && !makeViewSchemeDataDaily.IsNullOrDefaultValue() && makeViewSchemeDataDaily.Rows.Count > 0)
                                                    {
                                                        ArchiveTimeStampInterval timeStampInterval = null;
                                                        var dbArchiveMeasureSchemesDaily = new List<DbArchiveMeasureScheme>();
                                                        var feedMass = 0d;
                                                        var reverseMass = 0d;
                                                        // Reset so the night average counts only the rows
                                                        // from the daily view.
                                                        hwCount = 0;
                                                        hwMassSum = 0;
                                                        // The daily pairs come from the daily class info
                                                        // resolved earlier, not from the hourly bucket.
                                                        gvsFeedPairs = allMassFieldPairsDaily.Where(c => c.Key.CommonParam.Type == CommonParamEnum.Mass && c.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.FeedTSign).ToList();
                                                        gvsReversePairs = allMassFieldPairsDaily.Where(c => c.Key.CommonParam.Type == CommonParamEnum.Mass && c.Key.ChannelKey.ChannelType == SchemeChannelTypeEnum.ReverseTSign).ToList();
                                                        var archiveTimeSpan = equipDailyTableInfo.Span;
                                                        // The night window runs from 02:00 to 04:00 of the
                                                        // row's day and is read from the daily table's rows.
                                                        timeStampInterval = new ArchiveTimeStampInterval(new ArchiveTimeStamp(archiveTimeSpan, dbArchiveMeasureScheme.Time.Date.AddHours(2)), new ArchiveTimeStamp(archiveTimeSpan, dbArchiveMeasureScheme.Time.Date.AddHours(4)));
                                                        // Rows from the daily view with time stamps between
                                                        // 02:00 and 04:00 of the current row's date, both
                                                        // bounds included.
                                                        dbArchiveMeasureSchemesDaily.AddRange(makeViewSchemeDataDaily.Rows.Where(c => c.Key.TimeStamp >= timeStampInterval.TimeStart.ToInt() && c.Key.TimeStamp <= timeStampInterval.TimeEnd.ToInt()));
                                                        foreach (var nightRow in dbArchiveMeasureSchemesDaily)
                                                        {
                                                            if (gvsFeedPairs.Count > 0)
                                                            {
                                                                if ((value = gvsFeedPairs.FirstOrDefault().Value.GetValue(nightRow)) is double dValue)
                                                                {
                                                                    // feedMass and reverseMass keep the previous row's
                                                                    // value when a row has none.
                                                                    feedMass = dValue;
                                                                }
                                                            }
                                                            if (gvsReversePairs.Count > 0)
                                                            {
                                                                if ((value = gvsReversePairs.FirstOrDefault().Value.GetValue(nightRow)) is double dValue)
                                                                {
                                                                    reverseMass = dValue;
                                                                }
                                                            }
                                                            // Each night row adds its feed minus return draw to
                                                            // the running sum.
                                                            hwMassSum += feedMass - reverseMass;
                                                            hwCount++;
                                                        }
                                                        // Night draw above 5 % of the current row's draw
                                                        // adds code 39.
                                                        if (hwCount != 0 && hwMassSum / hwCount > 0.05 * (hwMassFeed - hwMassReverse))
                                                        {
                                                            // For example, a night average of 0.6 t against a
                                                            // current draw of 10 t is above 0.5 t, so code 39 is
                                                            // added.
                                                            events.Add(39);
                                                        }
                                                    }
                                                }
                                            }
                                            else if (systemType == SchemeSystemTypeEnum.Heating)
                                            {
                                                // Expected heat in Gcal is 0.001 × (M1 × (T1 − T2) +
                                                // (M1 − M2) × (T2 − Tcw)). For example, M1 = 100 t,
                                                // M2 = 98 t, T1 = 90, T2 = 60 and Tcw = 5 gives
                                                // 3.11. A measured energy that differs from this by
                                                // more than 20 % is flagged.
                                                energyCalc = 0.001 * (massFeed * (tempFeed - tempReverse) + (massFeed - massReverse) * (tempReverse - coldWaterTemp));
                                                // Checked only when a usable energy field exists and
                                                // the expected value is nonzero. For example, a
                                                // measured 4.0 against an expected 3.11 differs by
                                                // about 29 %, so the event is added.
                                                if (fieldPairs.Count > 0 && energyCalc != 0 && Math.Abs(energy - energyCalc) / energyCalc > 0.2)
                                                {
                                                    events.Add(Event_EnergyValueIsNotCorrect);
                                                }
                                                // This stays null when the scheme has no
                                                // outside-temperature source or no value for that
                                                // date. The heat-load check below then does not run.
                                                double? outsideTemperature = null;
                                                if (temperatureOutside != null)
                                                {
                                                    // The outside temperature is taken from the row's
                                                    // date at midnight, so every hourly row of a day
                                                    // uses the daily value. It is rounded to 2 places.
                                                    var temperatureOutsideValue = temperatureOutside.GetValueByTime(dbArchiveMeasureScheme.Time.Date);
                                                    outsideTemperature = temperatureOutsideValue == null ? (double?)null : VspCommonHelper.Round(temperatureOutsideValue.Tnv, 2);
                                                }
                                                // The analysis compares the row's feed and return
                                                // temperatures with the schedule at this outside
                                                // temperature. Each result flag is a nullable bool.
                                                var tempGraphAnalysis = new TemperatureGraphAnalysisRowByDate(dbArchiveMeasureScheme.Time, outsideTemperature, tempFeed, tempReverse);
                                                if (!tempGraphProperties.IsNullOrDefaultValue())
                                                {
                                                    // Without analysis settings, Аnalyze is not called,
                                                    // and the four event flags below stay as the
                                                    // constructor left them.
                                                    tempGraphAnalysis.Аnalyze(tempGraphProperties, (TemperatureGraphAnalysisTypeEnum)measureScheme.TemperatureGraphAnalysisType, temperatureGraph);
                                                }

                                                // сравниваем с графиков температур
                                                if (tempGraphAnalysis.T1LessEvent != null)
                                                {
                                                    // Only an explicit true adds the code. Null means
                                                    // the condition was not evaluated.
                                                    if (tempGraphAnalysis.T1LessEvent == true)
                                                    {
                                                        // событие 5.33 - T1 ˂ T1гр
                                                        events.Add(33);
                                                    }
                                                }
                                                if (tempGraphAnalysis.T1MoreEvent != null)
                                                {
                                                    if (tempGraphAnalysis.T1MoreEvent == true)
                                                    {
                                                        // событие 5.32 - T1 > T1гр
                                                        events.Add(32);
                                                    }
                                                }
                                                if (tempGraphAnalysis.T2LessEvent != null)
                                                {
                                                    if (tempGraphAnalysis.T2LessEvent == true)
                                                    {
                                                        // событие 5.35 - T2 ˂ T2гр
                                                        events.Add(35);
                                                    }
                                                }
                                                if (tempGraphAnalysis.T2MoreEvent != null)
                                                {
                                                    if (tempGraphAnalysis.T2MoreEvent == true)
                                                    {
                                                        // событие 5.34 - T2 > T2гр
                                                        events.Add(34);
                                                    }
                                                }
                                                // The heat-load check needs the configured load, an
                                                // outside temperature and a load row for this
                                                // scheme.
                                                if (!measureSchemeHeats.IsNullOrDefaultValue() && outsideTemperature.HasValue && measureSchemeHeats.TryGetValue(measureScheme, out customProperty))
                                                {
                                                    // A null parsed load counts as 0 through
                                                    // GetValueOrDefault, which makes heatCalc 0 and
                                                    // skips the check.
                                                    var heat = StringHelper.StringToDouble(customProperty.Value);
                                                    // The expected heat load is scaled linearly: full
                                                    // load at −26 °C, zero at 18 °C. For example, a load
                                                    // of 1.0 at −4 °C gives 1.0 × 22 / 44 = 0.5. Energy
                                                    // from hourly rows is divided by 24 to compare. The
                                                    // check applies only below 8 °C, flagging more than
                                                    // 5 % above as 37 and more than 5 % below as 36.
                                                    var heatCalc = heat.GetValueOrDefault() * (18.0 - outsideTemperature.Value) / 44.0;
                                                    if (archiveType.ArchiveType == ArchiveTypeEnum.Hour)
                                                    {
                                                        // energy is changed in place. Nothing later in this
                                                        // row reads it.
                                                        energy /= 24;
                                                    }
                                                    // For example, an expected 0.5 with a measured 0.55
                                                    // is 10 % over, so code 37 is added. A measured 0.45
                                                    // is 10 % under, so code 36 is added. At 8 °C or
                                                    // warmer nothing is checked.
                                                    if (heatCalc != 0 && outsideTemperature.Value < 8)
                                                    {
                                                        if ((energy - heatCalc) / heatCalc > 0.05)
                                                        {
                                                            events.Add(37);
                                                        }
                                                        else if ((energy - heatCalc) / heatCalc < -0.05)
                                                        {
                                                            events.Add(36);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // Operating hours are checked for every system type that has
                                    // an hours field, not only for heating and hot water.
                                    if (hoursFieldPair.HasValue)
                                    {
                                        if (hoursFieldPair.Value.Value != null)
                                        {
                                            value = hoursFieldPair.Value.Value.GetValue(dbArchiveMeasureScheme);
                                            if (value is double hours)
                                            {
                                                // Operating hours below the archive period mean the
                                                // meter did not work for the whole period.
                                                if (hours < archivePeriod)
                                                {
                                                    // For example, 22 operating hours in a 24-hour
                                                    // period adds the event. A null archive period makes
                                                    // the comparison false, so no event is added.
                                                    events.Add(Event_TimeWorkIsNotFull);
                                                }
                                            }
                                        }
                                    }
                                }
                                // For example, the set {33, 1, 12} is sent as "1,12,33". A row
                                // with an empty set gets no NSCALC at all.
                                if (hasEvents && events.Count > 0)
                                {
                                    var parameter = new Parameter();
                                    parameter.Name = "NSCALC";
                                    parameter.Value = StringHelper.Concat(events.Select(it => it.ToString()).ToList(), ",", false);
                                    itbParametersData.Parameters.Add(parameter);
                                }
                                if (hasDataReal)
                                {
                                    var parameter = new Parameter();
                                    parameter.Name = "DATAREAL";
                                    // Data is reported as real only when no event code between 2
                                    // and 21 is present.
                                    parameter.Value = (!events.Any(it => it >= 2 && it <= 21)).ToString();
                                    itbParametersData.Parameters.Add(parameter);
                                }
                            }
                            // The row is added even when it holds no parameters, so its timestamp
                            // alone still reaches the caller.
                            meteringPoint.Parameters.Add(itbParametersData);
                        }
                    }
                    catch (Exception ex)
                    {
                        // A failure affects only this metering point. Its entry stays in the
                        // response with whatever was added before the failure.
                        Program.Log.Write(VspLogMessageType.Error, $"GetData { ex.Message }");
                        // The point's code and factory number are logged on a separate line, so
                        // the failing point can be found in the log.
                        Program.Log.Write(VspLogMessageType.Error, $"{ itb.Key.MeteringPointCode } { itb.Key.FactoryNumber }");
                    }
                }
            }

            // The response always comes back to the caller. Errors show up only in the log and as
            // entries without data.
            return response;

        }

    }
}
