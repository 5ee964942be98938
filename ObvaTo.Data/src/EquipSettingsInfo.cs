/*
 * Holds one device's settings as string name/value pairs, together with a start time and property
 * flags, and moves them to and from XPO objects. DbEquipSetting is a timestamped header for a
 * device and DbEquipSettingValue is a name/value row under a header. The loaders pick the latest
 * header or all headers for one or many devices, copy the rows into instances through the string
 * indexer, and then pass each instance to the device type's SetDefaultEquipSettingValues.
 * SaveEquipSettings finds the header to update and decides whether changed values call for a new
 * header. It copies the old rows into any new header, upserts the changed values and writes the
 * resulting start time back to the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

using DevExpress.Data.Filtering;
using DevExpress.Xpo;

using ObvaTo.Data.SpDef;

namespace ObvaTo.Data {
    /// <summary>
    /// Only the name/value pairs are enumerated. TimeStart and Properies are XML attributes, and
    /// TempData is excluded from XML serialization.
    /// </summary>
    [Serializable]
    public class EquipSettingsInfo : IEnumerable<KeyValuePair<string, string>> {
        /// <summary>
        /// Returned by the int getters when a key is missing or its text does not parse as an int.
        /// </summary>
        public const int EmptyValue = -1;

        public const string EquipSettingVersion = "Version";
        public const string EquipSettingVersionCaption = "Версия прибора";

        public const string EquipSettingSerialNumber = "SerialNumber";
        public const string EquipSettingSerialNumberCaption = "Заводской номер прибора";

        public static readonly DateTime EquipSettingDefaultTime = new DateTime(2000, 1, 1);

        public const string EquipSettingMode = "Mode";
        /// <summary>
        /// Used as a prefix joined with a unit number. For example, 3 gives "UnitCode3", which is
        /// the same key that Units3 reads and writes.
        /// </summary>
        public const string EquipSettingUnit = "UnitCode";

        public const string EquipSettingMonthArrayStructure = "StructMonthArray";
        public const string EquipSettingDayArrayStructure = "StructDayArray";
        public const string EquipSettingHourArrayStructure = "StructHourArray";

        public const string EquipSettingArrayStructure = "ArrayStructure";

        public const string EquipSettingAutoRevers = "AutoRevers";
        public const string EquipSettingAlgorithm = "Algorithm";
        public const string EquipSettingUsingTransformationRatio = "UsingTransformationRatio";
        public const string EquipSettingUsingTransformationRatioCaption = "Использование коэффициентов трансформации";

        public const string EquipSettingExtendedVersion = "ExtendedVersion"; //Дополнительная версия прибора
        public const string EquipSettingExtendedVersionCaption = "Дополнительная версия прибора";

        public const string EquipSettingModification = "Modification"; //Модификация прибора
        public const string EquipSettingModificationCaption = "Модификация";

        public const string EquipSettingInstalledMemory = "InstalledMemory"; //Установленая память
        public const string EquipSettingInstalledMemoryCaption = "Установленная память";

        public const string EquipSettingSoftwareVersion = "SoftwareVersion"; //Версия ПО
        public const string EquipSettingSoftwareVersionCaption = "Версия программного обеспечения";

        public const string EquipSettingHardwareVersion = "HardwareVersion"; //Версия АО
        public const string EquipSettingHardwareVersionCaption = "Версия аппаратного обеспечения";

        public const string EquipSettingCoefficientOfReduction = "CoefficientOfReduction";
        public const string EquipSettingCoefficientOfReductionCaption = "Коэффициент приведения";

        public const string EquipSettingMeasuringScheme = "MeasuringScheme";
        public const string EquipSettingMeasuringSchemeCaption = "Схема измерения";

        public const string EquipSettingMeasurementUnitOfHeat = "MeasurementUnitOfHeat"; //Единица преобрезования измеренного параметра
        public const string EquipSettingMeasurementUnitOfHeatCaption = "Единица измерения тепла";

        public const string EquipSettingMeasurementUnitOfConsumption = "MeasurementUnitOfConsumption"; //Единица преобрезования измеренного параметра
        public const string EquipSettingMeasurementUnitOfConsumptionCaption = "Единица измерения расхода";

        public const string EquipSettingReportingHour = "ReportingHour"; //Отчетный час
        public const string EquipSettingReportingHourCaption = "Отчетный час";

        public const string EquipSettingReportingDay = "ReportingDay"; //Репортинговый день
        public const string EquipSettingReportingDateCaption = "Отчетный день";

        public const string EquipSettingReportingMonth = "ReportingMonth"; //Репортинговый месяц
        public const string EquipSettingReportingMonthCaption = "Отчетный месяц";

        public const string EquipSettingByteOrder = "ByteOrder";
        public const string EquipSettingByteOrderCaption = "Порядок байтов";

        public const string EquipSettingCrcSettings = "CrcSettings";
        public const string EquipSettingCrcSoftware = "CrcSoftware";
        public const string EquipSettingCrcCalibration = "CrcCalibration";

        public const string EquipSettingSystemsCount = "SystemsCount";
        public const string EquipSettingSystemsCountCaption = "Количество систем";

        /// <summary>
        /// Backing store for all settings. It uses the default string comparer, so names are
        /// matched case-sensitively, and each name holds at most one value.
        /// </summary>
        private readonly Dictionary<string, string> equipSettings = new Dictionary<string, string>();

        /// <summary>
        /// TempData is created here, and the other constructors chain through this(), so it is
        /// never null after construction.
        /// </summary>
        public EquipSettingsInfo() {
            TempData = new Dictionary<string, object>();
        }

        public EquipSettingsInfo(DateTime timeStart) : this() {
            TimeStart = timeStart;
        }

        public EquipSettingsInfo(DateTime timeStart, EquipSettingPropertyEnum properties) : this() {
            TimeStart = timeStart;
            Properies = properties;
        }

        /// <summary>
        /// Per-instance scratch data. It is not persisted by SaveEquipSettings and not copied by
        /// Clone or CopyTo.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, object> TempData { get; private set; }

        /// <summary>
        /// The private setter is used by the constructors, by the loaders (copied from the header)
        /// and by SaveEquipSettings after it saves.
        /// </summary>
        [XmlAttribute]
        public DateTime TimeStart { get; private set; }

        /// <summary>
        /// A missing name reads as null, unlike GetValue, which returns an empty string. Loaders,
        /// the Units setters and CopyTo all write through this setter, so their values pass through
        /// ToLegalXmlString with '?' before they are stored.
        /// </summary>
        public string this[string equipSettingName] {
            get {
                string val;
                if (equipSettings.TryGetValue(equipSettingName, out val))
                    return val;
                return null;
            }
            set => equipSettings[equipSettingName] = StringHelper.ToLegalXmlString(value, '?');
        }

        /// <summary>
        /// Свойства настройки прибора
        /// </summary>
        [XmlAttribute]
        public EquipSettingPropertyEnum Properies { get; private set; }

        /// <summary>
        /// True when the SkipCheck bit is set in Properies, whatever other bits are also set.
        /// </summary>
        public bool SkipCheck => Properies.HasFlag(EquipSettingPropertyEnum.SkipCheck);

        /// <summary>
        /// Maps a unit number to its "UnitCode" key. For example, this[2] parses "UnitCode2" and
        /// gives -1 if the key is absent or not numeric. The setter writes the dictionary directly,
        /// without the string indexer's conversion.
        /// </summary>
        public int this[int equipSettingUnitNumber] {
            get => GetValueOrDefault(EquipSettingUnit + equipSettingUnitNumber, EmptyValue);
            set => equipSettings[EquipSettingUnit + equipSettingUnitNumber] = value.ToString();
        }

        /// <summary>
        /// The second index is ignored. A missing key reads as an empty string because the getter
        /// uses GetValue. The setter converts the value and then stores it through the string
        /// indexer.
        /// </summary>
        public string this[int equipSettingUnitNumber, int int2] {
            get => Convert.ToString(GetValue(EquipSettingUnit + equipSettingUnitNumber));
            set => this[EquipSettingUnit + equipSettingUnitNumber] = StringHelper.ToLegalXmlString(value, '?');
        }

        public string Version {
            get => this[EquipSettingVersion];
            set => this[EquipSettingVersion] = value;
        }

        public string Mode {
            get => this[EquipSettingMode];
            set => this[EquipSettingMode] = value;
        }

        public string ArrayStructure {
            get => this[EquipSettingArrayStructure];
            set => this[EquipSettingArrayStructure] = value;
        }
        
        /// <summary>
        /// Units1 to Units10 read the same keys as the int indexer with 1 to 10, but their setters
        /// go through the string indexer.
        /// </summary>
        public int Units1 {
            get => GetValueOrDefault("UnitCode1", EmptyValue);
            set => this["UnitCode1"] = value.ToString();
        }

        public int Units2 {
            get => GetValueOrDefault("UnitCode2", EmptyValue);
            set => this["UnitCode2"] = value.ToString();
        }

        public int Units3 {
            get => GetValueOrDefault("UnitCode3", EmptyValue);
            set => this["UnitCode3"] = value.ToString();
        }

        public int Units4 {
            get => GetValueOrDefault("UnitCode4", EmptyValue);
            set => this["UnitCode4"] = value.ToString();
        }

        public int Units5 {
            get => GetValueOrDefault("UnitCode5", EmptyValue);
            set => this["UnitCode5"] = value.ToString();
        }

        public int Units6 {
            get => GetValueOrDefault("UnitCode6", EmptyValue);
            set => this["UnitCode6"] = value.ToString();
        }

        public int Units7 {
            get => GetValueOrDefault("UnitCode7", EmptyValue);
            set => this["UnitCode7"] = value.ToString();
        }

        public int Units8 {
            get => GetValueOrDefault("UnitCode8", EmptyValue);
            set => this["UnitCode8"] = value.ToString();
        }

        public int Units9 {
            get => GetValueOrDefault("UnitCode9", EmptyValue);
            set => this["UnitCode9"] = value.ToString();
        }

        public int Units10 {
            get => GetValueOrDefault("UnitCode10", EmptyValue);
            set => this["UnitCode10"] = value.ToString();
        }

        /// <summary>
        /// Gives the parsed value only when the key exists and int.TryParse accepts its text. For
        /// example, "12" gives 12, while "abc" or "1.5" gives defValue.
        /// </summary>
        public int GetValueOrDefault(string equipSettingName, int defValue) {
            if (equipSettings.TryGetValue(equipSettingName, out var val) && int.TryParse(val, out var value))
                return value;
            return defValue;
        }

        /// <summary>
        /// A missing key gives "". A stored value, even an empty one, is returned as it is.
        /// </summary>
        public string GetValue(string equipSettingName) {
            var defValue = "";

            if (equipSettings.TryGetValue(equipSettingName, out var val))
                return val;

            return defValue;
        }

        public int Count => equipSettings.Count;

        /// <summary>
        /// Both enumerators expose the backing dictionary. SaveEquipSettings relies on this to
        /// iterate over the pairs it upserts.
        /// </summary>
        IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator() {
            return equipSettings.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() {
            return equipSettings.GetEnumerator();
        }

        /// <summary>
        /// Opens and disposes its own UnitOfWork. The returned instance holds only plain strings,
        /// so it can still be used after the session closes. Passing true makes GetObjectByKey read
        /// the device from the store.
        /// </summary>
        public static EquipSettingsInfo LoadEquipSettingsLast(IDataLayer dataLayer, int equipId) {
            using (var session = new UnitOfWork(dataLayer)) {
                var dbEquip = session.GetObjectByKey<DbEquip>(equipId, true);
                return LoadEquipSettingsLastInternal(session, dbEquip);
            }
        }

        public static EquipSettingsInfo LoadEquipSettingsLast(Session session, int equipId) {
            var dbEquip = session.GetObjectByKey<DbEquip>(equipId, true);
            return LoadEquipSettingsLastInternal(session, dbEquip);
        }

        /// <summary>
        /// Reuses the session that owns the device object.
        /// </summary>
        public static EquipSettingsInfo LoadEquipSettingsLast(DbEquip dbEquip) {
            return LoadEquipSettingsLastInternal(dbEquip.Session, dbEquip);
        }

        /// <summary>
        /// Loads many devices with two queries: one for all their headers and one for the values of
        /// the latest header of each device. Results are keyed by device Id, so a device listed
        /// twice simply overwrites its own entry.
        /// </summary>
        public static Dictionary<int, EquipSettingsInfo> LoadEquipSettingsLast(Session session, IEnumerable<DbEquip> equips) {
            var result = new Dictionary<int, EquipSettingsInfo>();
            var dbEquipSettings = session.Query<DbEquipSetting>().Where(it => equips.Contains(it.EquipId)).ToArray();
            // Picks the latest header per device in memory. For example, headers starting on 1
            // January and 1 March give the 1 March one.
            var equipSettingData = dbEquipSettings.GroupBy(it => it.EquipId).ToDictionary(it => it.Key, equipSettingGroup => equipSettingGroup.OrderByDescending(equipSetting => equipSetting.TimeStart).First());
            var equipSettingValues = session.Query<DbEquipSettingValue>().Where(it => equipSettingData.Values.Contains(it.EquipSettingId)).ToArray();
            // Values are grouped by the owning device. Only values of the chosen latest headers
            // were queried, so each group belongs to exactly one header.
            var equipSettingValueData = equipSettingValues.GroupBy(it => it.EquipSettingId.EquipId).ToDictionary(it => it.Key, it => it.ToList());

            foreach (var dbEquip in equips) {
                // TryGetValue leaves the out variables null for a device without a header or
                // without values. GetEquipSettingsInternal then falls back to defaults only.
                equipSettingData.TryGetValue(dbEquip, out var dbEquipSetting);
                equipSettingValueData.TryGetValue(dbEquip, out var dbEquipSettingValues);
                result[dbEquip.Id] = GetEquipSettingsInternal(dbEquip, dbEquipSetting, dbEquipSettingValues);
            }

            return result;
        }

        /// <summary>
        /// Returns every header of each device, oldest first. A device with no headers still gets a
        /// list with one default-only instance, unlike LoadEquipSettingsInternal, which returns an
        /// empty list in that case.
        /// </summary>
        public static Dictionary<int, List<EquipSettingsInfo>> LoadEquipSettings(Session session, IEnumerable<DbEquip> equips) {
            var result = new Dictionary<int, List<EquipSettingsInfo>>();
            var dbEquipSettings = session.Query<DbEquipSetting>().Where(it => equips.Contains(it.EquipId)).ToArray();
            var equipSettingData = dbEquipSettings.GroupBy(it => it.EquipId).ToDictionary(it => it.Key, group => group.OrderBy(equipSetting => equipSetting.TimeStart).ToList());
            // One query fetches the values of all loaded headers, grouped per header rather than
            // per device.
            var equipSettingValues = session.Query<DbEquipSettingValue>().Where(it => dbEquipSettings.Contains(it.EquipSettingId)).ToArray();
            var equipSettingValueData = equipSettingValues.GroupBy(it => it.EquipSettingId).ToDictionary(it => it.Key, it => it.ToList());

            foreach (var dbEquip in equips) {
                var equipSettings = new List<EquipSettingsInfo>();

                if (equipSettingData.TryGetValue(dbEquip, out var dbEquipSettingValues)) {
                    foreach (var dbEquipSetting in dbEquipSettingValues) {
                        equipSettingValueData.TryGetValue(dbEquipSetting, out var dbEquipSettingValue);
                        equipSettings.Add(GetEquipSettingsInternal(dbEquip, dbEquipSetting, dbEquipSettingValue));
                    }
                }
                else {
                    equipSettings.Add(GetEquipSettingsInternal(dbEquip, null, null));
                }

                result[dbEquip.Id] = equipSettings;
            }

            return result;
        }

        /// <summary>
        /// Builds one instance. It copies the header's time and flags, then the stored values, and
        /// only after that calls SetDefaultEquipSettingValues, so that call sees the loaded values.
        /// A null header leaves TimeStart at default(DateTime) and Properies at 0. A null device
        /// yields an instance with nothing set.
        /// </summary>
        private static EquipSettingsInfo GetEquipSettingsInternal(DbEquip dbEquip, DbEquipSetting dbEquipSetting, List<DbEquipSettingValue> dbEquipSettingValues) {
            var equipSettings = new EquipSettingsInfo();

            if (dbEquip != null) {
                // The device type code is cast to the enum. FindEquipType may return null, and
                // each later use checks for that.
                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) dbEquip.EquipTypeId.Code);

                if (dbEquipSetting != null) {
                    equipSettings.TimeStart = dbEquipSetting.TimeStart;
                    equipSettings.Properies = (EquipSettingPropertyEnum) dbEquipSetting.Properties;

                    if (dbEquipSettingValues != null)
                        foreach (var dbEquipSettingValue in dbEquipSettingValues) {
                            equipSettings[dbEquipSettingValue.Name] = dbEquipSettingValue.Value;
                        }

                    if (equipTypeInfo != null)
                        equipTypeInfo.SetDefaultEquipSettingValues(equipSettings);
                }
                else {
                    if (equipTypeInfo != null)
                        equipTypeInfo.SetDefaultEquipSettingValues(equipSettings);
                }
            }

            return equipSettings;
        }

        /// <summary>
        /// Materializes all headers of the device and sorts them by TimeStart in memory to take the
        /// latest. Values are then queried for that header only.
        /// </summary>
        private static EquipSettingsInfo LoadEquipSettingsLastInternal(Session session, DbEquip dbEquip) {
            DbEquipSetting dbEquipSetting = null;
            List<DbEquipSettingValue> dbEquipSettingValues = null;

            if (dbEquip != null) {
                dbEquipSetting = session.Query<DbEquipSetting>().Where(c => c.EquipId.Id == dbEquip.Id).ToArray().OrderByDescending(c => c.TimeStart).FirstOrDefault();

                if (dbEquipSetting != null)
                    dbEquipSettingValues = session.Query<DbEquipSettingValue>().Where(c => c.EquipSettingId == dbEquipSetting).ToList();
            }

            return GetEquipSettingsInternal(dbEquip, dbEquipSetting, dbEquipSettingValues);
        }

        public static List<EquipSettingsInfo> LoadEquipSettings(Session session, int equipId) {
            var dbEquip = session.GetObjectByKey<DbEquip>(equipId, true);
            return LoadEquipSettingsInternal(session, dbEquip);
        }

        public static List<EquipSettingsInfo> LoadEquipSettings(DbEquip dbEquip) {
            return LoadEquipSettingsInternal(dbEquip.Session, dbEquip);
        }

        /// <summary>
        /// Returns one instance per header, oldest first, or an empty list when the device is null
        /// or has no headers. Each header finds its values by matching the group key's Id.
        /// </summary>
        public static List<EquipSettingsInfo> LoadEquipSettingsInternal(Session session, DbEquip dbEquip) {
            var result = new List<EquipSettingsInfo>();

            if (dbEquip != null) {
                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) dbEquip.EquipTypeId.Code);

                var dbEquipSettings = session.Query<DbEquipSetting>().Where(c => c.EquipId.Id == dbEquip.Id).ToList().OrderBy(c => c.TimeStart).ToList();

                if (dbEquipSettings.Count > 0) {
                    // A single query loads the values of every header of the device, grouped by
                    // header.
                    var dbEquipSettingValues = session.Query<DbEquipSettingValue>().Where(c => dbEquipSettings.Contains(c.EquipSettingId)).ToList().GroupBy(c => c.EquipSettingId).ToList();

                    foreach (var dbEquipSetting in dbEquipSettings) {
                        var equipSettings = new EquipSettingsInfo();
                        equipSettings.TimeStart = dbEquipSetting.TimeStart;
                        equipSettings.Properies = (EquipSettingPropertyEnum) dbEquipSetting.Properties;

                        var values = dbEquipSettingValues.FirstOrDefault(c => c.Key.Id == dbEquipSetting.Id);

                        if (values != null) {
                            foreach (var dbEquipSettingValue in values) {
                                equipSettings[dbEquipSettingValue.Name] = dbEquipSettingValue.Value;
                            }

                            if (equipTypeInfo != null)
                                equipTypeInfo.SetDefaultEquipSettingValues(equipSettings);
                        }
                        else {
                            if (equipTypeInfo != null)
                                equipTypeInfo.SetDefaultEquipSettingValues(equipSettings);
                        }

                        result.Add(equipSettings);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Builds instances from headers supplied by the caller, in the given order. Each header's
        /// values come from the cache dictionary, which must be non-null whenever the array is
        /// non-empty. A header missing from the cache gets only the type defaults.
        /// </summary>
        public static List<EquipSettingsInfo> LoadEquipSettingsFromArrayInternal(Session session, DbEquip dbEquip, DbEquipSetting[] dbEquipSettings, Dictionary<DbEquipSetting, DbEquipSettingValue[]> cache) {
            var result = new List<EquipSettingsInfo>();

            if (dbEquip != null) {
                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum) dbEquip.EquipTypeId.Code);

                if (dbEquipSettings?.Length > 0) {
                    var dbEquipSettingValues = session.Query<DbEquipSettingValue>().Where(c => dbEquipSettings.Contains(c.EquipSettingId)).ToList().GroupBy(c => c.EquipSettingId).ToList();

                    foreach (var dbEquipSetting in dbEquipSettings) {
                        var equipSettings = new EquipSettingsInfo();
                        equipSettings.TimeStart = dbEquipSetting.TimeStart;
                        equipSettings.Properies = (EquipSettingPropertyEnum) dbEquipSetting.Properties;

                        if (cache.TryGetValue(dbEquipSetting, out var values)) {
                            foreach (var dbEquipSettingValue in values) {
                                equipSettings[dbEquipSettingValue.Name] = dbEquipSettingValue.Value;
                            }

                            if (equipTypeInfo != null)
                                equipTypeInfo.SetDefaultEquipSettingValues(equipSettings);
                        }
                        else {
                            if (equipTypeInfo != null)
                                equipTypeInfo.SetDefaultEquipSettingValues(equipSettings);
                        }

                        result.Add(equipSettings);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs the save inside its own UnitOfWork and commits once at the end, so nothing is
        /// committed if the save throws first.
        /// </summary>
        public static void SaveEquipSettings(IDataLayer dataLayer, int equipId, EquipTypeInfo equipTypeInfo, EquipSettingsInfo equipSettingsInfo) {
            using (var session = new UnitOfWork(dataLayer)) {
                SaveEquipSettings(session, equipId, equipTypeInfo, equipSettingsInfo);

                session.CommitChanges();
            }
        }

        /// <summary>
        /// A null replacement time selects the versioning mode of the full overload.
        /// </summary>
        public static void SaveEquipSettings(UnitOfWork session, int equipId, EquipTypeInfo equipTypeInfo, EquipSettingsInfo equipSettingsInfo) {
            SaveEquipSettings(session, equipId, equipTypeInfo, equipSettingsInfo, null);
        }

        /// <summary>
        /// There are two modes. Without a time, the latest header is updated, unless a stored value
        /// conflicts with a new one, in which case a new header stamped with the data store's
        /// current time is created. With a time, the header at that moment is updated in place and
        /// its Properties are overwritten, or it is created with that time if none matches.
        /// </summary>
        public static void SaveEquipSettings(UnitOfWork session, int equipId, EquipTypeInfo equipTypeInfo, EquipSettingsInfo equipSettingsInfo, DateTime? timeStartForReplace) {
            var isNeedCreate = false;
            DbEquipSetting dbEquipSetting = null;

            if (!timeStartForReplace.HasValue) {
                // Versioning mode takes the header with the greatest TimeStart, or null when the
                // device has none yet.
                dbEquipSetting = session.Query<DbEquipSetting>().Where(c => c.EquipId.Id == equipId).OrderByDescending(c => c.TimeStart).FirstOrDefault();
            }
            else {
                var equipSettings = session.Query<DbEquipSetting>().Where(c => c.EquipId.Id == equipId).ToArray();
                dbEquipSetting = equipSettings.FirstOrDefault(c => c.TimeStart == timeStartForReplace.Value);

                if (dbEquipSetting == null) {
                    foreach (var equipSetting in equipSettings) {
                        // The fallback matches to the whole second, ignoring fractions. For
                        // example, a stored 10:15:30.250 matches a requested 10:15:30.000.
                        if (equipSetting.TimeStart.Year == timeStartForReplace.Value.Year && equipSetting.TimeStart.Month == timeStartForReplace.Value.Month && equipSetting.TimeStart.Day == timeStartForReplace.Value.Day && equipSetting.TimeStart.Hour == timeStartForReplace.Value.Hour && equipSetting.TimeStart.Minute == timeStartForReplace.Value.Minute && equipSetting.TimeStart.Second == timeStartForReplace.Value.Second) {
                            dbEquipSetting = equipSetting;

                            break;
                        }
                    }
                }
            }

            var dbEquipSettingValues = new List<DbEquipSettingValue>();

            if (dbEquipSetting != null) {
                if (timeStartForReplace.HasValue) {
                    dbEquipSetting.Properties = (int) equipSettingsInfo.Properies;
                }

                dbEquipSettingValues.AddRange(session.Query<DbEquipSettingValue>().Where(c => c.EquipSettingId == dbEquipSetting));

                foreach (var dbEquipSettingValue in dbEquipSettingValues) {
                    // A name absent from the new settings reads as null and never counts as a
                    // change. A name that is new only in equipSettingsInfo does not trigger a new
                    // header; it is added to the current header by the upsert loop.
                    if (equipSettingsInfo[dbEquipSettingValue.Name] != null && equipSettingsInfo[dbEquipSettingValue.Name] != dbEquipSettingValue.Value) {
                        if (dbEquipSettingValue.Name == EquipSettingVersion) {
                            // A different Version text does not start a new header when both texts
                            // map to the same version group. In this branch equipTypeInfo must be
                            // non-null.
                            var group1 = equipTypeInfo.GetVersionGroup(equipSettingsInfo[dbEquipSettingValue.Name]);
                            var group2 = equipTypeInfo.GetVersionGroup(dbEquipSettingValue.Value);

                            if (group1 == group2) continue;

                            // The first conflicting value is enough to decide, so the scan stops.
                            isNeedCreate = true;
                            break;
                        }
                        else {
                            isNeedCreate = true;
                            break;
                        }
                    }
                }
            }

            // In replace mode isNeedCreate is ignored, so a header is created there only when no
            // header matched the requested time.
            if (dbEquipSetting == null || (((!timeStartForReplace.HasValue) && isNeedCreate))) {
                // The current time is evaluated through the session with the Now function
                // operator, so it comes from the data store rather than the local clock.
                var timeStart = timeStartForReplace ?? (DateTime) session.Evaluate<XPObjectType>(new FunctionOperator(FunctionOperatorType.Now), null);

                var dbEquipSettingNew = new DbEquipSetting(session);
                dbEquipSettingNew.EquipId = session.GetObjectByKey<DbEquip>(equipId);
                dbEquipSettingNew.TimeStart = timeStart;

                if (timeStartForReplace.HasValue) {
                    // Properties are written only in replace mode. In versioning mode the new
                    // header keeps its initial Properties.
                    dbEquipSettingNew.Properties = (int) equipSettingsInfo.Properies;
                }

                var dbEquipSettingValuesNew = new List<DbEquipSettingValue>();

                // Carries every previous value over to the new header, so names missing from
                // equipSettingsInfo keep their old values. The old header and its rows are left
                // unchanged.
                if (dbEquipSettingValues != null)
                    foreach (var dbEquipSettingValue in dbEquipSettingValues) {
                        var dbEquipSettingValueNew = new DbEquipSettingValue(session);
                        dbEquipSettingValueNew.EquipSettingId = dbEquipSettingNew;
                        dbEquipSettingValueNew.Name = dbEquipSettingValue.Name;
                        dbEquipSettingValueNew.Value = dbEquipSettingValue.Value;
                        dbEquipSettingValuesNew.Add(dbEquipSettingValueNew);
                    }

                dbEquipSetting = dbEquipSettingNew;
                dbEquipSettingValues = dbEquipSettingValuesNew;
            }

            var changed = false;

            // Upserts each pair. It finds the row by name, creates a row under the current header
            // if none exists, and assigns the value only when it differs, recording that something
            // changed.
            foreach (var equipSettingValue in equipSettingsInfo) {
                var dbEquipSettingValue = dbEquipSettingValues.FirstOrDefault(c => c.Name == equipSettingValue.Key);

                if (dbEquipSettingValue == null) {
                    dbEquipSettingValue = new DbEquipSettingValue(session);
                    dbEquipSettingValue.EquipSettingId = dbEquipSetting;
                    dbEquipSettingValue.Name = equipSettingValue.Key;
                }

                if (dbEquipSettingValue.Value != equipSettingValue.Value) {
                    dbEquipSettingValue.Value = equipSettingValue.Value;
                    changed = true;
                }
            }

            // The header is saved explicitly only when at least one value was created or changed.
            if (changed) dbEquipSetting.Save();

            // Reports back the time of the header that was used: the existing one, the new data
            // store time, or the replacement time.
            equipSettingsInfo.TimeStart = dbEquipSetting.TimeStart;
        }

        /// <summary>
        /// Copies only the name/value pairs, straight into the dictionary without conversion.
        /// TimeStart and Properies stay at their defaults, and TempData starts empty.
        /// </summary>
        public EquipSettingsInfo Clone() {
            var equipSettings = new EquipSettingsInfo();

            foreach (var equipSetting in this.equipSettings) {
                equipSettings.equipSettings.Add(equipSetting.Key, equipSetting.Value);
            }

            return equipSettings;
        }

        public void CopyTo(EquipSettingsInfo destination, bool replaceExists) {
            // Copying an instance onto itself is skipped. With replaceExists false, names already
            // in the destination keep their values. For example, copying {A=1, B=2} onto {B=9}
            // gives {B=9, A=1}. Values go through the destination's string indexer, and TimeStart
            // and Properies are not copied.
            if (!ReferenceEquals(this.equipSettings, destination.equipSettings))
                foreach (var item in this.equipSettings) {
                    if (replaceExists || !destination.equipSettings.ContainsKey(item.Key)) {
                        destination[item.Key] = item.Value;
                    }
                }
        }
    }
}
