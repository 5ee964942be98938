/*
 * Holds one per-equipment setting, an impulse weight kept as text under the key
 * ExpVolumeSensorSettings.ImpulseWeight in the equipment's property store. OnLoad and OnSave
 * override the base scope's hooks to map that key to and from the property. The three factories
 * build an instance and fill it from a database session, from another scope, or straight from a
 * collection of named property values.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class EquipPropertiesExpVolumeSensorSettings : EquipPropertiesScope
    {
        public const string Prefix = "ExpVolumeSensorSettings";

        public string ImpulseWeight { get; set; }

        public EquipPropertiesExpVolumeSensorSettings(DbEquip equip) : base(equip, Prefix, removeNotExistProperties: true)
        {
            // Starts empty, so an instance whose source has no such key holds an empty string
            // rather than null.
            ImpulseWeight = "";
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            if (properties.TryGetValue(Prefix + ".ImpulseWeight", out var v1))
            {
                ImpulseWeight = v1;
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();

            // A blank or whitespace weight writes nothing, which leaves the cleared dictionary
            // empty.
            if (!StringHelper.IsNullOrWhiteSpace(ImpulseWeight))
            {
                properties[Prefix + ".ImpulseWeight"] = ImpulseWeight;
            }

            return true;
        }

        public static EquipPropertiesExpVolumeSensorSettings FromDb(Session session, DbEquip equip)
        {
            var obj = new EquipPropertiesExpVolumeSensorSettings(equip);
            obj.Load(session);
            return obj;
        }

        public static EquipPropertiesExpVolumeSensorSettings FromScope(EquipPropertiesScope equipPropertiesScope)
        {
            var obj = new EquipPropertiesExpVolumeSensorSettings(equipPropertiesScope.Equip);
            obj.Load(equipPropertiesScope);
            return obj;
        }

        public static EquipPropertiesExpVolumeSensorSettings FromPropertiesCollection(DbEquip equip,
            IEnumerable<IBaseProperty> properties)
        {
            var obj = new EquipPropertiesExpVolumeSensorSettings(equip);
            // Skips the inherited Load and feeds OnLoad directly; ToDictionary throws if two items
            // share a name.
            obj.OnLoad(properties.ToDictionary(c => c.Name, c => c.Value));
            return obj;
        }
    }
}
