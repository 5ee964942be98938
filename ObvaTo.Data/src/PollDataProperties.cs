/*
 * Loads and saves poll settings split into three sections: data collection, collection control and
 * auto request. Each section has its own Enabled flag and an optional Properties object. Parse
 * turns the flat name-value dictionary read by LoadData into this object, ToValues does the
 * reverse, and ToDb reconciles that dictionary with the stored records. A device section whose
 * Properties is null stores only a UseSystem flag instead of its values. Period bag keys are built
 * from property names, so renaming those properties changes the stored key names.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Настройки сбора данных: разделы, включаемые по отдельности.
    /// Хранятся строками "PollDataProperties.Раздел.Имя" в свойствах прибора (DbEquipProperty)
    /// или, для системы (прибор null), в системных свойствах (DbSystemProperty).
    /// У прибора Properties раздела null - действуют системные настройки раздела.
    /// </summary>
    public class PollDataProperties
    {
        /// <summary>
        /// Every stored key starts with this prefix and a dot, e.g.
        /// PollDataProperties.Control.RetryCount, and LoadData selects records by it.
        /// </summary>
        private const string Prefix = nameof(PollDataProperties);

        /// <summary>
        /// Периодичность чтения настроек прибора, если она не задана.
        /// </summary>
        public static readonly PollDataPeriod DefaultPeriodEquipSettings = new PollDataPeriod(PollDataPeriodTypeEnum.EveryDay, 1);

        /// <summary>
        /// Раздел "сбор данных".
        /// </summary>
        public class DataPropertiesBag
        {
            public bool Enabled { get; set; }
            public DataProperties Properties { get; set; }
        }

        /// <summary>
        /// Раздел "контроль сбора данных".
        /// </summary>
        public class ControlPropertiesBag
        {
            public bool Enabled { get; set; }
            public ControlProperties Properties { get; set; }
        }

        /// <summary>
        /// Раздел "автовызов".
        /// </summary>
        public class AutoRequestPropertiesBag
        {
            public bool Enabled { get; set; }
            public AutoRequestProperties Properties { get; set; }
        }

        /// <summary>
        /// Что и за какой период собирать.
        /// </summary>
        public class DataProperties
        {
            public const PollDataTypeEnum none = PollDataTypeEnum.None;

            /// <summary>
            /// These defaults apply when a stored value is missing: day and month archives plus
            /// device events, 33 days of depth, and a poll window covering the whole day from
            /// 00:00:00 to 23:59:59.
            /// </summary>
            public PollDataTypeEnum Data { get; set; } = PollDataTypeEnum.ArchiveDay | PollDataTypeEnum.ArchiveMonth | PollDataTypeEnum.EquipEvents;
            public PollDataTimeBase ArchiveDepth { get; set; } = new PollDataTimeDepth(new TimeSpan(33, 0, 0, 0));
            /// <summary>Время суток, в которое разрешен опрос.</summary>
            public TimeSpanRange AllowPollRange { get; set; } = new TimeSpanRange(TimeSpan.Zero, new TimeSpan(23, 59, 59));
            public bool AllowFillDataFar { get; set; }
            public bool AutoEnableControl { get; set; }
            /// <summary>
            /// This default holds a reference to the single static DefaultPeriodEquipSettings
            /// instance.
            /// </summary>
            public PollDataPeriod PeriodEquipSettings { get; set; } = DefaultPeriodEquipSettings;
        }

        /// <summary>
        /// Контроль: периоды пополнения данных по видам и повторы при отсутствии связи.
        /// </summary>
        public class ControlProperties
        {
            public TimeSpan WaitingTime { get; set; }
            public TimeSpan RetryTime { get; set; } = TimeSpan.FromHours(1);
            public int RetryCount { get; set; } = 3;
            public bool AutoDisableControl { get; set; }
            public PollDataPeriodBag PeriodArchive { get; set; } = NewPeriodBag();
            public PollDataPeriodBag PeriodSetParams { get; set; } = NewPeriodBag();
            public PollDataPeriodBag PeriodEquipEvents { get; set; } = NewPeriodBag();
            public PollDataPeriodBag PeriodEquipCustomizing { get; set; } = NewPeriodBag();
            public PollDataPeriodBag PeriodSetDataColdWater { get; set; } = NewPeriodBag();
            public PollDataPeriodBag PeriodColdWater { get; set; } = NewPeriodBag();
            public PollDataPeriodBag PeriodEquipDatabaseParams { get; set; } = NewPeriodBag();
            public PollDataPeriodBag PeriodTimeSync { get; set; } = NewPeriodBag();
            public PollDataPeriodBag PeriodJournalEvent { get; set; } = NewPeriodBag();

            /// <summary>
            /// Each call builds a new bag, so the period properties never share an instance. Parse
            /// changes bags in place, so a shared instance would carry one period's values into
            /// another.
            /// </summary>
            private static PollDataPeriodBag NewPeriodBag() => new PollDataPeriodBag(new PollDataPeriod(PollDataPeriodTypeEnum.EveryDay, 1), TimeSpan.FromHours(1));

            /// <summary>
            /// Период вида данных (часовые, суточные и месячные архивы - общий PeriodArchive).
            /// </summary>
            public PollDataPeriodBag this[PollDataTypeEnum pollDataType]
            {
                get
                {
                    // Hour, day and month archives share the one PeriodArchive bag. Any value not
                    // listed, including a combined flag value that equals no listed member, throws
                    // ArgumentOutOfRangeException.
                    switch (pollDataType)
                    {
                        case PollDataTypeEnum.ArchiveHour:
                        case PollDataTypeEnum.ArchiveDay:
                        case PollDataTypeEnum.ArchiveMonth: return PeriodArchive;
                        case PollDataTypeEnum.SetParams: return PeriodSetParams;
                        case PollDataTypeEnum.EquipEvents: return PeriodEquipEvents;
                        case PollDataTypeEnum.EquipCustomizing: return PeriodEquipCustomizing;
                        case PollDataTypeEnum.SetDataColdWater: return PeriodSetDataColdWater;
                        case PollDataTypeEnum.ColdWater: return PeriodColdWater;
                        case PollDataTypeEnum.EquipDatabaseParams: return PeriodEquipDatabaseParams;
                        case PollDataTypeEnum.TimeSync: return PeriodTimeSync;
                        case PollDataTypeEnum.JournalEvent: return PeriodJournalEvent;
                        default: throw new ArgumentOutOfRangeException(nameof(pollDataType));
                    }
                }
            }

            /// <summary>
            /// Pairs each bag with its property name. Parse and ToValues loop over this list to
            /// build keys such as PollDataProperties.Control.PeriodTimeSync.Period, so a bag left
            /// out here is neither loaded nor saved.
            /// </summary>
            internal IEnumerable<(string Name, PollDataPeriodBag Bag)> PeriodBags => new[]
            {
                (nameof(PeriodArchive), PeriodArchive), (nameof(PeriodSetParams), PeriodSetParams), (nameof(PeriodEquipEvents), PeriodEquipEvents),
                (nameof(PeriodEquipCustomizing), PeriodEquipCustomizing), (nameof(PeriodSetDataColdWater), PeriodSetDataColdWater), (nameof(PeriodColdWater), PeriodColdWater),
                (nameof(PeriodEquipDatabaseParams), PeriodEquipDatabaseParams), (nameof(PeriodTimeSync), PeriodTimeSync), (nameof(PeriodJournalEvent), PeriodJournalEvent),
            };
        }

        /// <summary>
        /// Настройки автовызова (собственных значений нет).
        /// </summary>
        public class AutoRequestProperties
        {
        }

        /// <summary>
        /// The three sections always exist; only their Properties can be null.
        /// </summary>
        public DataPropertiesBag PollData { get; } = new DataPropertiesBag();
        public ControlPropertiesBag Control { get; } = new ControlPropertiesBag();
        public AutoRequestPropertiesBag AutoRequest { get; } = new AutoRequestPropertiesBag();

        #region Загрузка и сохранение

        /// <summary>
        /// Системные настройки.
        /// </summary>
        public static PollDataProperties FromDb(Session session) => FromDb(session, (DbEquip)null);

        /// <summary>
        /// Настройки прибора; equip null - системные настройки.
        /// </summary>
        public static PollDataProperties FromDb(Session session, DbEquip equip)
        {
            // Stored names become dictionary keys; a null equip reads the system records and
            // parses them with system defaults.
            return Parse(LoadData(session, equip).ToDictionary(it => it.Name, it => it.Value), equip == null);
        }

        public static Dictionary<int, PollDataProperties> FromDb(Session session, IEnumerable<DbEquip> equips)
        {
            var equipIds = equips.Select(it => it.Id).ToList();
            // All device records with the prefix are fetched, then filtered in memory by the
            // requested ids and grouped per device into name-value dictionaries.
            var stored = session.Query<DbEquipProperty>().Where(it => it.Name.StartsWith(Prefix + ".")).ToArray()
                .Where(it => it.EquipId != null && equipIds.Contains(it.EquipId.Id))
                .GroupBy(it => it.EquipId.Id)
                .ToDictionary(it => it.Key, it => it.ToDictionary(p => p.Name, p => p.Value));
            // Every requested id gets an entry, even one without stored values. Such an id is
            // parsed from an empty dictionary, which gives enabled sections that follow the system
            // settings. Duplicate ids are removed first, since ToDictionary would throw on them.
            return equipIds.Distinct().ToDictionary(id => id, id => Parse(stored.TryGetValue(id, out var values) ? values : new Dictionary<string, string>(), false));
        }

        /// <summary>
        /// Записывает настройки прибора (equip null - системные) в сессию; ключи, которых больше нет, удаляются.
        /// </summary>
        public void ToDb(Session session, DbEquip equip)
        {
            var values = ToValues(equip == null);
            // Reconciles in three steps: a stored record whose key has a new value is updated only
            // when the text differs, a record whose key is gone is deleted, and the keys left over
            // are created as new records.
            foreach (var property in LoadData(session, equip).ToList())
            {
                if (values.TryGetValue(property.Name, out var value))
                {
                    if (property.Value != value)
                        property.Value = value;
                    // Removing the handled key leaves in values only the keys that have no stored
                    // record yet.
                    values.Remove(property.Name);
                }
                else
                    property.Delete();
            }
            foreach (var item in values)
            {
                // System settings go to DbSystemProperty, and device settings go to
                // DbEquipProperty linked to the device. The new objects are created in the session
                // and are not referenced again here.
                if (equip == null)
                    new DbSystemProperty(session) { Name = item.Key, Value = item.Value };
                else
                    new DbEquipProperty(session) { EquipId = equip, Name = item.Key, Value = item.Value };
            }
        }

        private static IEnumerable<IBaseProperty> LoadData(Session session, DbEquip equip)
        {
            // Both queries are materialized with ToArray, so callers can delete records while
            // looping over the result.
            if (equip == null)
                return session.Query<DbSystemProperty>().Where(it => it.Name.StartsWith(Prefix + ".")).ToArray();
            return session.Query<DbEquipProperty>().Where(it => it.EquipId == equip && it.Name.StartsWith(Prefix + ".")).ToArray();
        }

        /// <summary>
        /// Без сохраненных значений система ничего не опрашивает (разделы выключены), а прибор следует системе
        /// (разделы включены, Properties null).
        /// </summary>
        private static PollDataProperties Parse(Dictionary<string, string> values, bool system)
        {
            // A missing key and a blank or whitespace value both read as null, so they fall back
            // to defaults.
            string Get(string name) => values.TryGetValue(Prefix + "." + name, out var value) && !string.IsNullOrWhiteSpace(value) ? value : null;
            // Values are parsed with bool.Parse, which matches the True or False text that
            // ToValues writes; any other text throws FormatException.
            bool GetBool(string name, bool defaultValue) => Get(name) is string s ? bool.Parse(s) : defaultValue;
            // TimeSpan values use the invariant c format, the same one ToValues writes, e.g. one
            // hour is 01:00:00 and one day two hours is 1.02:00:00.
            TimeSpan? GetTime(string name) => Get(name) is string s ? TimeSpan.ParseExact(s, "c", CultureInfo.InvariantCulture) : null;

            var result = new PollDataProperties();
            result.PollData.Enabled = GetBool("PollData.Enabled", !system);
            result.Control.Enabled = GetBool("Control.Enabled", !system);
            result.AutoRequest.Enabled = GetBool("AutoRequest.Enabled", !system);

            // The system always gets its own values. A device gets them only when UseSystem is
            // stored as False; otherwise Properties stays null and the system section applies.
            if (system || !GetBool("PollData.UseSystem", true))
            {
                var data = result.PollData.Properties = new DataProperties();
                // The data kinds are stored as the integer value of the flags.
                if (Get("PollData.Data") is string s)
                    data.Data = (PollDataTypeEnum)int.Parse(s, CultureInfo.InvariantCulture);
                if (Get("PollData.ArchiveDepth") is string depth)
                    data.ArchiveDepth = PollDataTimeBase.Parse(depth);
                var start = GetTime("PollData.AllowPollRange.Start");
                var end = GetTime("PollData.AllowPollRange.End");
                // The poll window is replaced only when both ends are stored; one end alone keeps
                // the full-day default.
                if (start.HasValue && end.HasValue)
                    data.AllowPollRange = new TimeSpanRange(start.Value, end.Value);
                data.AllowFillDataFar = GetBool("PollData.AllowFillDataFar", false);
                data.AutoEnableControl = GetBool("PollData.AutoEnableControl", false);
                // When TryParse yields null, the shared default period is used.
                data.PeriodEquipSettings = PollDataPeriod.TryParse(Get("PollData.PeriodEquipSettings")) ?? DefaultPeriodEquipSettings;
            }

            if (system || !GetBool("Control.UseSystem", true))
            {
                var control = result.Control.Properties = new ControlProperties();
                // Each missing value keeps the default from the new ControlProperties, e.g. one
                // hour for RetryTime and 3 for RetryCount.
                control.WaitingTime = GetTime("Control.WaitingTime") ?? control.WaitingTime;
                control.RetryTime = GetTime("Control.RetryTime") ?? control.RetryTime;
                if (Get("Control.RetryCount") is string s)
                    control.RetryCount = int.Parse(s, CultureInfo.InvariantCulture);
                control.AutoDisableControl = GetBool("Control.AutoDisableControl", false);
                // Period bags are read by name from keys like Control.PeriodArchive.Period and
                // Control.PeriodArchive.RetryTime, and the bag objects are changed in place.
                foreach (var (name, bag) in control.PeriodBags)
                {
                    if (PollDataPeriod.TryParse(Get("Control." + name + ".Period")) is PollDataPeriod period)
                        bag.Period = period;
                    bag.RetryTime = GetTime("Control." + name + ".RetryTime") ?? bag.RetryTime;
                }
            }

            // AutoRequestProperties has no values, so only whether it is present is decided.
            if (system || !GetBool("AutoRequest.UseSystem", true))
                result.AutoRequest.Properties = new AutoRequestProperties();

            return result;
        }

        private Dictionary<string, string> ToValues(bool system)
        {
            var values = new Dictionary<string, string>();
            // TimeSpan values use the c format that GetTime parses. Everything else goes through
            // invariant Convert.ToString, so booleans become True or False and integers become
            // plain digits.
            void Set(string name, object value) => values[Prefix + "." + name] = value is TimeSpan time ? time.ToString("c", CultureInfo.InvariantCulture) : Convert.ToString(value, CultureInfo.InvariantCulture);

            Set("PollData.Enabled", PollData.Enabled);
            Set("Control.Enabled", Control.Enabled);
            Set("AutoRequest.Enabled", AutoRequest.Enabled);
            // UseSystem is written only for a device, and it is True when that section has no
            // Properties of its own.
            if (!system)
            {
                Set("PollData.UseSystem", PollData.Properties == null);
                Set("Control.UseSystem", Control.Properties == null);
                Set("AutoRequest.UseSystem", AutoRequest.Properties == null);
            }

            // The system always writes section values, taking defaults from a fresh instance when
            // Properties is null. A device with null Properties writes none, so ToDb deletes its
            // old section keys.
            var data = PollData.Properties ?? (system ? new DataProperties() : null);
            if (data != null)
            {
                Set("PollData.Data", (int)data.Data);
                Set("PollData.ArchiveDepth", data.ArchiveDepth.ToString());
                Set("PollData.AllowPollRange.Start", data.AllowPollRange.Start);
                Set("PollData.AllowPollRange.End", data.AllowPollRange.End);
                Set("PollData.AllowFillDataFar", data.AllowFillDataFar);
                Set("PollData.AutoEnableControl", data.AutoEnableControl);
                Set("PollData.PeriodEquipSettings", data.PeriodEquipSettings.ToString());
            }

            var control = Control.Properties ?? (system ? new ControlProperties() : null);
            if (control != null)
            {
                Set("Control.WaitingTime", control.WaitingTime);
                Set("Control.RetryTime", control.RetryTime);
                Set("Control.RetryCount", control.RetryCount);
                Set("Control.AutoDisableControl", control.AutoDisableControl);
                // Writes two keys per bag in PeriodBags order, eighteen keys in all.
                foreach (var (name, bag) in control.PeriodBags)
                {
                    Set("Control." + name + ".Period", bag.Period.ToString());
                    Set("Control." + name + ".RetryTime", bag.RetryTime);
                }
            }
            return values;
        }

        #endregion
    }
}
