/*
 * Serves extension-service requests against the measurement database. Each entry point opens its
 * own connection provider, database and session, picks an overload by the exact runtime type of
 * the request, and disposes the session and then the database in a finally block. GetStatistic and
 * UpdateData each hold a write ticket on the same measure-scheme locker for the whole request, so
 * they never run at once; GetData and AuthUser take no lock. Before UpdateData runs a handler, it
 * checks every requested metering point for existence, equipment, access, serial number and house
 * code. It then turns exceptions into ErrorResponse codes 1 or 2.
 */
using System;
using System.Globalization;
using System.Linq;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.Common;
using ObvaTo.Services.Extension;
using ObvaTo.Services.Extension.Itb;
using ObvaTo.Services.ExtensionService;
using SpDef = ObvaTo.Data.SpDef;
using static ObvaTo.VspGlobal;

namespace ObvaTo.Services.ExtensionService.Itb
{
    public static partial class Helper
    {
        #region Constants

        private const int MaxCountRows = 5000;

        /// <summary>
        /// Контроль показаний по времени работы
        /// </summary>
        private const int Event_BadEquipTime = 16;

        /// <summary>
        /// Неверный заводской номер
        /// </summary>
        private const int Event_BadSerialNumber = 19;

        /// <summary>
        /// Время работы меньше 100%
        /// </summary>
        private const int Event_TimeWorkIsNotFull = 10;
        
        /// <summary>
        /// Показания не достоверны
        /// </summary>
        private const int Event_ValueIsNotReliable = 14;

        /// <summary>
        /// Показания не ведутся
        /// </summary>
        private const int Event_ValueIsNotRegisterMass = 18;

        /// <summary>
        /// Значение энергии не корректно
        /// </summary>
        private const int Event_EnergyValueIsNotCorrect = 24;

        /// <summary>
        /// Подмена данных по массе
        /// </summary>
        private const int Event_MassInOutVariable = 23;

        /// <summary>
        /// Данные Масса IN, Масса OUT рассчитанны по показаниям счетчика с реверсом.
        /// </summary>
        private const int Event_MassInOutMetrolog = 22;
        
        /// <summary>
        /// Масса IN, Масса OUT не корректны
        /// </summary>
        private const int Event_MassInOutIsNotCorrect = 11;
        
        #endregion

        #region Fields

        private static readonly CultureInfo cultureInfo = CultureInfo.InvariantCulture;       
        private static readonly LockObject<object> houseCodeLocker = new LockObject<object>(nameof(houseCodeLocker));
        /// <summary>
        /// Shared by GetStatistic and UpdateData, both of which take it in Write mode, so while one
        /// holds it the other waits.
        /// </summary>
        private static readonly VspLockerSlim MeasureSchemeLocker = new VspLockerSlim("galleza_itb_measure_scheme");

        #endregion

        #region Methods

        /// <summary>
        /// The lock is taken before connecting and released only after the session and database are
        /// disposed, because the using block encloses the try/finally. The exact type check rejects
        /// subclasses of StatisticRequest with ArgumentException. If no provider or database can be
        /// created, a null session is passed on; the overload then logs an error and returns an
        /// empty response.
        /// </summary>
        internal static StatisticResponse GetStatistic(StatisticRequest request, UserDef user)
        {
            VspDatabase dataBase = null;
            VspDataSessionBase session = null;
            using (LockTicket.Create(MeasureSchemeLocker, LockTypeEnum.Write))
            {
                // SchemaAlreadyExists opens the store without creating or altering tables.
                var dataStore = VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists);
                try
                {
                    if (dataStore != null)
                        dataBase = new VspDatabase(dataStore, DataLayerTypeEnum.Server, CachedTableCollection.Default);
                    if (dataBase != null)
                        session = dataBase.CreateSessionBag<Session, Session>();
                    if (request.GetType() == typeof(StatisticRequest))
                        return GetStatistic(session, request, user);
                    throw new ArgumentException("request");
                }
                finally
                {
                    // The session is created from the database, so it is disposed first.
                    session?.Dispose();
                    dataBase?.Dispose();
                }
            }
        }

        #region GetStatistic

        /// <summary>
        /// Adds one MeteringPointIntervalResponse per requested point, in request order, before
        /// looking anything up. A point with no matching statistics therefore still appears,
        /// carrying its Key, ArchiveType and ResourceCode, but with Intervals not set here. Any
        /// exception is logged and the partly filled response is returned instead of being
        /// rethrown.
        /// </summary>
        private static StatisticResponse GetStatistic(VspDataSessionBase session, StatisticRequest request, UserDef user = null)
        {
            var retval = new StatisticResponse();
            try
            {
                // Thrown when the caller could not open a session; the catch below logs it and an
                // empty response is returned.
                if (session == null)
                    throw new Exception("Нет подключения к базе данных.");
                // Without a user, the empty response is returned unless the registry internal
                // flags allow unauthenticated access.
                if (user == null && !VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
                    return retval;

                foreach (var meteringPointRequest in request.MeteringPoints)
                {
                    var meteringPointIntervalResponse = new MeteringPointIntervalResponse();
                    meteringPointIntervalResponse.Key = meteringPointRequest.Key;
                    meteringPointIntervalResponse.ArchiveType = meteringPointRequest.ArchiveType;
                    meteringPointIntervalResponse.ResourceCode = meteringPointRequest.ResourceCode;
                    retval.MeteringPoints.Add(meteringPointIntervalResponse);

                    // Only the exact string "3600" selects "Hour"; every other value, null
                    // included, falls back to "Day".
                    var archiveType = string.Empty;
                    if (meteringPointRequest.ArchiveType == "3600")
                        archiveType = "Hour";
                    else
                        archiveType = "Day";


                    // Matches a property of the requested measure scheme whose name starts with
                    // the statistic prefix followed by a dot and contains the archive word. For
                    // example, with prefix P an hourly request needs a name such as "P.…Hour…". No
                    // ordering is applied, so when several properties match, the query decides
                    // which one comes first.
                    var measurePointProperty = session.SessionSpDef.Query<SpDef.DbMeasureSchemeProperty>().Where(
                            c => c.MeasureSchemeId.Id == meteringPointRequest.Key.MeteringPointCode && c.Name.StartsWith(string.Format("{0}.", MeasureSchemeTableStatistic.Prefix)) && c.Name.Contains(archiveType))
                        .FirstOrDefault();

                    if (measurePointProperty == null)
                    {
                        // A missing property is only logged at Debug level and leaves the point in
                        // the response without intervals.
                        Program.Log.Write(VspLogMessageType.Debug, $"GetStatistic. MeasureSchemeId: {meteringPointRequest.Key.MeteringPointCode}, ArchiveType: {archiveType}. Не найдена статистика.");
                        continue;
                    }

                    // If the property cannot be turned into statistics, Intervals stays as
                    // constructed.
                    var archiveStat = MeasureSchemeTableStatistic.FromMeasureSchemeProperty(measurePointProperty);
                    if (archiveStat != null)
                        meteringPointIntervalResponse.Intervals = archiveStat.Intervals;
                }                    
            }
            catch (Exception ex)
            {
                Program.Log.Write(VspLogMessageType.Error, ex.ToString());
            }
            return retval;
        }

        #endregion

        #region AuthUser

        /// <summary>
        /// An empty or default login or password returns null without opening a connection. No lock
        /// is taken, and exceptions reach the caller after disposal.
        /// </summary>
        public static UserDef AuthUser(string login, string password)
        {
            if (VspCommonHelper.IsNullOrDefaultValue(login) || VspCommonHelper.IsNullOrDefaultValue(password))
                return null;

            VspDatabase dataBase = null;
            VspDataSessionBase session = null;
            var dataStore = VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists);
            try
            {
                if (dataStore != null)
                    dataBase = new VspDatabase(dataStore, DataLayerTypeEnum.Server, CachedTableCollection.Default);
                if (dataBase != null)
                    session = dataBase.CreateSessionBag<Session, Session>();
                var user = AuthHelper.GetUserByFullName(session.SessionSpDef, login);
                // The stored password is compared with the hash of the supplied password. Any
                // mismatch, or a missing user, falls through to null.
                if (!VspCommonHelper.IsNullOrDefaultValue(user) && user.Password == CryptHelper.GetHashFromString(password))
                    return user;
            }
            finally
            {
                session?.Dispose();
                dataBase?.Dispose();
            }
            return null;
        }

        #endregion

        #region GetData

        /// <summary>
        /// Routes each of nine request types by exact type equality to its handler.
        /// MeasurePointUnserviceabilityRequest goes to GetMeasurePointUnserviceability instead of a
        /// GetData overload. Any other type throws ArgumentException. Exceptions are not caught
        /// here. Because the handler's return is evaluated inside the try, the response is built
        /// before the finally disposes the session.
        /// </summary>
        public static ResponseBase GetData(RequestBase request, UserDef user = null)
        {
            VspDatabase dataBase = null;
            VspDataSessionBase session = null;
            var dataStore = VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists);
            try
            {
                if (dataStore != null)
                    dataBase = new VspDatabase(dataStore, DataLayerTypeEnum.Server, CachedTableCollection.Default);
                if (dataBase != null)
                    session = dataBase.CreateSessionBag<Session, Session>();
                if (request.GetType() == typeof(MeasurementsRequest))
                    return GetData(session, (MeasurementsRequest)request, user);
                if (request.GetType() == typeof(NSRequest))
                    return GetData(session, (NSRequest)request, user);                
                if (request.GetType() == typeof(AllMeasurePointRequest))
                    return GetData(session, (AllMeasurePointRequest)request, user);
                if (request.GetType() == typeof(CalculatedMeasurementsRequest))
                    return GetData(session, (CalculatedMeasurementsRequest)request, user);
                if (request.GetType() == typeof(EquipSettingsListRequest))
                    return GetData(session, (EquipSettingsListRequest)request, user);
                if (request.GetType() == typeof(EquipsRequest))
                    return GetData(session, (EquipsRequest)request, user);
                if (request.GetType() == typeof(MeteringPointDefinesRequest))
                    return GetData(session, (MeteringPointDefinesRequest)request, user);
                if (request.GetType() == typeof(MeasurePointShutdownRequest))
                    return GetData(session, (MeasurePointShutdownRequest)request, user);
                if (request.GetType() == typeof(MeasurePointUnserviceabilityRequest))
                    return GetMeasurePointUnserviceability(session, (MeasurePointUnserviceabilityRequest)request, user);
                throw new ArgumentException("request");
            }
            finally
            {
                session?.Dispose();
                dataBase?.Dispose();
            }
        }

        #endregion

        #region UpdateData

        /// <summary>
        /// Steps run in a fixed order: take the lock, connect, find the house-code property,
        /// authorise, validate all points, then dispatch. Validation failures return code 1, or
        /// code 2 for access. Thrown AccessRightExeption becomes code 2 and any other exception
        /// becomes code 1, each carrying its message.
        /// </summary>
        internal static ErrorResponse UpdateData(RequestBase request, UserDef user)
        {
            VspDatabase dataBase = null;
            UnitOfWork session = null;
            using (LockTicket.Create(MeasureSchemeLocker, LockTypeEnum.Write))
            {
                var dataStore = VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(ServerConfiguration.DataSource), AutoCreateOption.SchemaAlreadyExists);
                try
                {
                    if (dataStore != null)
                        dataBase = new VspDatabase(dataStore, DataLayerTypeEnum.Server, CachedTableCollection.Default);
                    if (dataBase != null)
                        session = dataBase.CreateUnitOfWork(true);
                    if (session == null)
                        throw new Exception("Нет подключения к базе данных.");

                    // The whole update fails if this configured custom property is missing, even
                    // when every point sends HouseCode 0.
                    var houseCodeProperty =
                            session.Query<SpDef.DbCustomProperty>().Where(
                                it => it.Code == ItbConfiguration.Default.HouseCodeProperty).ToArray()
                            .FirstOrDefault();

                    if (houseCodeProperty == null)
                        throw new Exception($"Не найдено описание дополнительного параметра \"Код дома\"");

                    var dbUser = user?.ToDb(session);
                    // With the AllowNoAuthenticationExtensionService flag set, every measure
                    // scheme is allowed and the rights check is skipped, so dbUser may reach the
                    // handlers as null. Without the flag, a missing user throws
                    // AccessRightExeption, which is reported as code 2.
                    var accessObjects = VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService")
                        ? AccessObjects.All
                        : AccessObjects.FromDbUser(dbUser ?? throw new AccessRightExeption("Ошибка аутентификации"));
                    // Throws when the user lacks the ExtensionServiceUpdate right, which is
                    // handled by the catch blocks below.
                    if (!VspGlobal.RegistrySettings.InternalFlags.Contains("AllowNoAuthenticationExtensionService"))
                        UserRightsInfo.GetUserRightsInfo(dbUser).ThrowExceptionIfDeny(new[] { UserRightEnum.ExtensionServiceUpdate });

                    // A null point list means the request type is not recognised. The
                    // UserException is handled by the general catch below as code 1.
                    var requestMeteringPoints = request.GetMeteringPoints() ?? throw new UserException(@"Неизвестный запрос");
                    // Codes are made distinct so each scheme is loaded once. Codes that do not
                    // exist are simply missing from the dictionary and are reported by the loop
                    // below.
                    var meteringPointCodes = requestMeteringPoints.SelectDistinctArray(it => it.MeteringPointCode);
                    var measureSchemes = session.GetObjectsByKeys<SpDef.DbMeasureScheme>(meteringPointCodes).ToDictionary(it => it.Id);
                    // Loads house-code values only for the loaded schemes, keyed by scheme object.
                    // If one scheme has two values for this property, ToDictionary throws, and the
                    // general catch below turns that into a code 1 response.
                    var measureSchemeHouseCodes = session.Query<SpDef.DbMeasureSchemeCustomProperty>().Where(it =>
                        measureSchemes.Values.Contains(it.MeasureSchemeId) &&
                        it.CustomPropertyId == houseCodeProperty).ToDictionary(it => it.MeasureSchemeId);

                    // Stops at the first failing point and returns its error before any handler
                    // runs, so nothing is written unless every point passes. Checks run in this
                    // order, so a point that fails several checks reports the earliest one.
                    foreach (var requestMeteringPoint in requestMeteringPoints)
                    {
                        if (!measureSchemes.TryGetValue(requestMeteringPoint.MeteringPointCode, out var measureScheme))
                            return new ErrorResponse(1, $@"Точка учета MeteringPointCode: {requestMeteringPoint.MeteringPointCode} не найдена.");
                        if(measureScheme.NodeEquipId == null)
                            return new ErrorResponse(1, $@"Точка учета MeteringPointCode: {requestMeteringPoint.MeteringPointCode}. Не задан прибор.");
                        // Access failures use code 2, unlike the other checks.
                        if (!accessObjects.IsAllowedMeasureScheme(measureScheme.Id))
                            return new ErrorResponse(2, $@"Точка учета MeteringPointCode: {requestMeteringPoint.MeteringPointCode} не доступна пользователю.");
                        // The serial number of the scheme's equipment is compared with
                        // FactoryNumber using the UserSerialNumber comparison rules.
                        if (!EquipTypeInfo.EqualSerialNumbers(EquipSerialNumberTypeEnum.UserSerialNumber, measureScheme.NodeEquipId.EquipId.SerialNumber, requestMeteringPoint.FactoryNumber))
                            return new ErrorResponse(1, $"Точка учета MeteringPointCode: {requestMeteringPoint.MeteringPointCode}. Не совпадает FactoryNumber.");
                        // HouseCode 0 skips the house-code check. For example, request 125 passes
                        // against a stored "125", and also against "0125", which parses to 125. A
                        // stored "12a" fails to parse and returns the house-code error.
                        if (requestMeteringPoint.HouseCode != 0)
                        {
                            // A scheme with no stored value and a value that is not an integer
                            // give the same error.
                            if (!measureSchemeHouseCodes.TryGetValue(measureScheme, out var houseCode) ||
                                !int.TryParse(houseCode.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var meteringPointHouseCode))
                                return new ErrorResponse(1, $"Точка учета MeteringPointCode: {requestMeteringPoint.MeteringPointCode}. Ошибка получения кода дома.");
                            if(meteringPointHouseCode != requestMeteringPoint.HouseCode)
                                return new ErrorResponse(1, $"Точка учета MeteringPointCode: {requestMeteringPoint.MeteringPointCode}. Не совпадает HouseCode.");
                        }
                    }

                    // Only UpdateMeasurePoint also receives the house-code values. An unknown
                    // update type returns a code 1 response instead of throwing.
                    if (request.GetType() == typeof(UpdateMeasurePointRequest))
                        return UpdateMeasurePoint(session, (UpdateMeasurePointRequest)request, dbUser, measureSchemes, measureSchemeHouseCodes);
                    if (request.GetType() == typeof(UpdateMeasurePointShutdownRequest))
                        return UpdateMeasurePointShutdown(session, (UpdateMeasurePointShutdownRequest)request, dbUser, measureSchemes);
                    if (request.GetType() == typeof(UpdateMeasurePointUnserviceabilityRequest))
                        return UpdateMeasurePointUnserviceability(session, (UpdateMeasurePointUnserviceabilityRequest)request, dbUser, measureSchemes);
                    return new ErrorResponse(1, "Неизвестный запрос");
                }
                catch (AccessRightExeption ex)
                {
                    // Only the message is logged, not the stack trace.
                    Program.Log.Write(VspLogMessageType.Error, ex.Message);
                    return new ErrorResponse(2, ex.Message);
                }
                catch (Exception ex)
                {
                    Program.Log.Write(VspLogMessageType.Error, ex.Message);
                    return new ErrorResponse(1, ex.Message);
                }
                finally
                {
                    // Disposal happens inside the using block, so the lock is still held until the
                    // unit of work and database are released.
                    session?.Dispose();
                    dataBase?.Dispose();
                }
            }
        }

        #endregion

        #endregion
    }
}
