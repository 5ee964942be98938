/*
 * Keeps a per-equipment retry counter and the time of the last retry, stored as named properties
 * of that equipment in the database. FromDb builds the objects in bulk or for one equipment, and
 * Parse turns the stored strings into typed values. ToDb writes them back as strings in the same
 * text format. Every property name is the class name, a dot and a field name, and this shared
 * prefix lets one query pick out all of these properties. Equipment with no stored properties gets
 * a count of 0 and no time.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services.DataService
{
    /// <summary>
    /// Статистика управления циклом опроса
    /// </summary>
    public class PollDataControlStatistic
    {
        /// <summary>
        /// Префикс строк
        /// </summary>
        private const string Prefix = nameof(PollDataControlStatistic);

        /// <summary>
        /// Идентификатор СУ
        /// </summary>
        public int EquipId { get; private set; }

        /// <summary>
        /// Счётчик попыток связи
        /// </summary>
        public int RetryCount { get; set; }

        /// <summary>
        /// Время последней попытки связи
        /// </summary>
        public DateTimeOffset? RetryLastTime { get; set; }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="equipId"></param>
        private PollDataControlStatistic(int equipId)
        {
            // The constructor is private, so instances come only from FromDb, which always ties
            // them to an equipment id.
            EquipId = equipId;

            RetryCount = 0;
            RetryLastTime = null;
        }

        /// <summary>
        /// Загрузка из БД
        /// </summary>
        /// <param name="session"></param>
        /// <param name="equips"></param>
        /// <returns></returns>
        public static Dictionary<int, PollDataControlStatistic> FromDb(Session session, IEnumerable<DbEquip> equips)
        {
            Dictionary<int, PollDataControlStatistic> ret = new Dictionary<int, PollDataControlStatistic>();

            // Filters on the prefix and on the given equipment, then groups by equipment and keys
            // by property name; two properties with the same name on one equipment would make the
            // inner ToDictionary throw.
            Dictionary<DbEquip, Dictionary<string, DbEquipProperty>> dbEquipPropertyDict = session.Query<DbEquipProperty>()
                .Where(it => it.Name.StartsWith(Prefix) && equips.Contains(it.EquipId))
                .ToArray()
                .GroupBy(it => it.EquipId)
                .ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.Name));

            foreach (DbEquip equip in equips)
            {
                // Equipment with no matching properties is absent from the grouping and falls to
                // the default branch instead of being parsed.
                if (dbEquipPropertyDict.TryGetValue(equip, out var dbEquipProps))
                {
                    ret[equip.Id] = Parse(dbEquipProps, equip);
                }
                else
                {
                    ret[equip.Id] = new PollDataControlStatistic(equip.Id);
                }
            }

            return ret;
        }

        /// <summary>
        /// Загрузка из БД
        /// </summary>
        /// <param name="session"></param>
        /// <param name="equip"></param>
        /// <returns></returns>
        public static PollDataControlStatistic FromDb(Session session, DbEquip equip)
        {
            return Parse(LoadData(session, equip), equip);
        }

        /// <summary>
        /// Парсинг
        /// </summary>
        /// <param name="dbEquipProperties"></param>
        /// <param name="equip"></param>
        /// <returns></returns>
        private static PollDataControlStatistic Parse(Dictionary<string, DbEquipProperty> dbEquipProperties, DbEquip equip)
        {
            PollDataControlStatistic ret = new PollDataControlStatistic(equip.Id);

            // int.Parse throws on a non-numeric stored value, and the whole load fails with it.
            if (dbEquipProperties.TryGetValue($@"{Prefix}.RetryCount", out var dbEquipProperty))
            {
                ret.RetryCount = int.Parse(dbEquipProperty.Value);
            }
            // An empty or whitespace value is the form ToDb writes for a null time, so it is read
            // back as null rather than parsed.
            if (dbEquipProperties.TryGetValue($@"{Prefix}.RetryLastTime", out dbEquipProperty) && !dbEquipProperty.Value.IsNullOrWhiteSpace())
            {
                // The format must match ToDb exactly: day.month.year, 24-hour time, the literal
                // text UTC and then the offset, such as +03:00.
                ret.RetryLastTime = DateTimeOffset.ParseExact(dbEquipProperty.Value, @"dd.MM.yyyy HH:mm:ss ""UTC""zzz", CultureInfo.InvariantCulture);
            }

            return ret;
        }

        /// <summary>
        /// Загрузка из БД
        /// </summary>
        /// <param name="session"></param>
        /// <param name="equip"></param>
        /// <returns></returns>
        private static Dictionary<string, DbEquipProperty> LoadData(Session session, DbEquip equip)
        {
            // Keys by property name, so an equipment with two properties of the same name makes
            // this throw.
            Dictionary<string, DbEquipProperty> ret = session.Query<DbEquipProperty>()
                .Where(it => it.Name.StartsWith(Prefix) && it.EquipId == equip)
                .ToDictionary(it => it.Name);

            return ret;
        }

        /// <summary>
        /// Выгрузка в БД
        /// </summary>
        /// <param name="session"></param>
        public void ToDb(Session session)
        {
            // Finds the equipment row again by its stored id, because the instance keeps only the
            // id.
            DbEquip equip = session.GetObjectByKey<DbEquip>(EquipId);
            var dbEquipProperties = LoadData(session, equip);

            Dictionary<string, string> propDict = new Dictionary<string, string>
            {
                [$@"{Prefix}.RetryCount"] = RetryCount.ToString(),
                [$@"{Prefix}.RetryLastTime"] = RetryLastTime?.ToString(@"dd.MM.yyyy HH:mm:ss ""UTC""zzz", CultureInfo.InvariantCulture) ?? string.Empty,
            };

            foreach (var (key, value) in propDict)
            {
                // A missing property is created in the session and named here; nothing is
                // committed in this method, so saving is up to the caller that owns the session.
                if (!dbEquipProperties.TryGetValue(key, out DbEquipProperty dbEquipProperty))
                {
                    dbEquipProperty = new DbEquipProperty(session);
                    dbEquipProperty.EquipId = equip;
                    dbEquipProperty.Name = key;
                }

                // The value is assigned only when it differs, so unchanged properties are left as
                // they are.
                if (dbEquipProperty.Value != value)
                {
                    dbEquipProperty.Value = value;
                }
            }
        }
    }
}
