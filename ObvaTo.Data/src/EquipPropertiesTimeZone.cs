/*
 * Keeps a time-zone index for one piece of equipment under the single key
 * EquipTimeZone.TimeZoneIndex, with -1 standing for no index. OnLoad parses the stored text and
 * OnSave writes it back. The factories build instances from a session, from another scope, or for
 * a batch of equipments with one query.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class EquipPropertiesTimeZone : EquipPropertiesScope
    {
        public const string Prefix = "EquipTimeZone";

        public int TimeZoneIndex { get; set; }

        private EquipPropertiesTimeZone(DbEquip equip)
            : base(equip, Prefix, removeNotExistProperties: true)
        {
            TimeZoneIndex = -1;
        }

        private string GetPropertyName(string paramName)
        {
            return Prefix + "." + paramName;
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // A missing key, or text that int.TryParse rejects such as "abc" or an empty value,
            // falls through to -1 instead of throwing, which also overwrites any earlier value.
            if (properties.TryGetValue(GetPropertyName(nameof(TimeZoneIndex)), out string? strTimeZoneIndex))
            {
                if (int.TryParse(strTimeZoneIndex, out int timeZoneIndex))
                {
                    TimeZoneIndex = timeZoneIndex;
                    return;
                }
            }

            TimeZoneIndex = -1;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();
            // Written unconditionally, so the dictionary holds the key even when the index is -1.
            properties[GetPropertyName(nameof(TimeZoneIndex))] = TimeZoneIndex.ToString();
            return true;
        }

        public static EquipPropertiesTimeZone FromDb(Session session, DbEquip equip)
        {
            EquipPropertiesTimeZone props = new EquipPropertiesTimeZone(equip);
            props.Load(session);
            return props;
        }

        public static Dictionary<int, EquipPropertiesTimeZone> FromDb(Session session, IEnumerable<DbEquip> equips)
        {
            var result = new Dictionary<int, EquipPropertiesTimeZone>();

            // One query reads every property whose name starts with the prefix for the given
            // equipments and groups them into a name-to-value map per equipment.
            var propertiesDict = new XPQuery<DbEquipProperty>(session)
                .Where(it => it.Name.StartsWith(Prefix) && equips.Contains(it.EquipId))
                .ToArray()
                .GroupBy(it => it.EquipId)
                .ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.Name, it2 => it2.Value));

            foreach (var equip in equips)
            {
                // Every requested equipment gets an entry keyed by its Id; one with no stored
                // time-zone properties keeps the constructor's -1.
                var properties = new EquipPropertiesTimeZone(equip);

                if (propertiesDict.TryGetValue(equip, out var propertiesValues))
                {
                    properties.OnLoad(propertiesValues);
                }

                result[equip.Id] = properties;
            }

            return result;
        }

        public static EquipPropertiesTimeZone FromScope(EquipPropertiesScope equipPropertiesScope)
        {
            EquipPropertiesTimeZone props = new EquipPropertiesTimeZone(equipPropertiesScope.Equip);
            props.Load(equipPropertiesScope);
            return props;
        }
    }
}
