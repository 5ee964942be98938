/*
 * Holds the cold-water set-data options of one piece of equipment: whether temperature and
 * pressure are enabled and which source id supplies the data. These are stored as string
 * properties under the SetData.ColdWater prefix. OnLoad parses the strings into typed values and
 * OnSave writes them back. The factories create an instance and load it from a session or from
 * another scope, or load many equipments at once with a single query.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class EquipPropertiesSetDataColdWater : EquipPropertiesScope
    {
        public const string Prefix = "SetData.ColdWater";

        public bool TemperatureEnable { get; set; }

        public bool PressureEnable { get; set; }

        public int? SetDataSourceId { get; set; }

        private EquipPropertiesSetDataColdWater(DbEquip equip)
            : base(equip, Prefix, removeNotExistProperties: true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // A missing or blank value leaves the default (false or null), while a non-blank value
            // that is not a boolean or an integer makes bool.Parse or int.Parse throw.
            if (properties.TryGetValue("SetData.ColdWater.TemperatureEnable", out var v1))
            {
                if (!StringHelper.IsNullOrWhiteSpace(v1))
                {
                    TemperatureEnable = bool.Parse(v1);
                }
            }

            if (properties.TryGetValue("SetData.ColdWater.PressureEnable", out var v2))
            {
                if (!StringHelper.IsNullOrWhiteSpace(v2))
                {
                    PressureEnable = bool.Parse(v2);
                }
            }

            if (properties.TryGetValue("SetData.ColdWater.SetDataSourceId", out var v3))
            {
                if (!StringHelper.IsNullOrWhiteSpace(v3))
                {
                    SetDataSourceId = int.Parse(v3);
                }
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();

            // The source id gates the whole group: without it none of the three keys is written,
            // so both flags are dropped even when true.
            if (SetDataSourceId != null)
            {
                properties["SetData.ColdWater.TemperatureEnable"] = TemperatureEnable.ToString();
                properties["SetData.ColdWater.PressureEnable"] = PressureEnable.ToString();
                properties["SetData.ColdWater.SetDataSourceId"] = SetDataSourceId.Value.ToString();
            }

            return true;
        }

        public static Dictionary<int, EquipPropertiesSetDataColdWater> FromDb(Session session, IEnumerable<DbEquip> equips)
        {
            var result = new Dictionary<int, EquipPropertiesSetDataColdWater>();

            // One query fetches the prefixed properties of all given equipments and groups them
            // into a name-to-value map per equipment; a repeated name for one equipment makes the
            // inner ToDictionary throw.
            var propertiesDict = new XPQuery<DbEquipProperty>(session)
                .Where(it => it.Name.StartsWith(Prefix) && equips.Contains(it.EquipId))
                .ToArray()
                .GroupBy(it => it.EquipId)
                .ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.Name, it2 => it2.Value));

            foreach (var equip in equips)
            {
                // Only equipments with at least one matching property get an entry, keyed by their
                // Id, so callers must expect missing keys.
                if (propertiesDict.TryGetValue(equip, out var propertiesValues))
                {
                    var properties = new EquipPropertiesSetDataColdWater(equip);
                    properties.OnLoad(propertiesValues);
                    result[equip.Id] = properties;
                }
            }

            return result;
        }

        public static EquipPropertiesSetDataColdWater FromDb(Session session, DbEquip equip)
        {
            EquipPropertiesSetDataColdWater props = new EquipPropertiesSetDataColdWater(equip);
            props.Load(session);
            return props;
        }

        public static EquipPropertiesSetDataColdWater FromScope(EquipPropertiesScope equipPropertiesScope)
        {
            EquipPropertiesSetDataColdWater props = new EquipPropertiesSetDataColdWater(equipPropertiesScope.Equip);
            props.Load(equipPropertiesScope);
            return props;
        }
    }
}
