/*
 * Keeps two valve-control flags, Enabled and Open, for one equipment item and maps them to and
 * from a string dictionary whose keys are the scope prefix plus a suffix. The two static factories
 * construct the object with its defaults, then call a base Load overload, fed from a database
 * session or from another scope, to fill it.
 */
using System.Collections.Generic;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class EquipPropertiesScopeGallezaControl : EquipPropertiesScope
    {
        public const string StaticScope = "Specified.GallezaControl.ValveControl";

        public bool Enabled { get; set; }
        public bool Open { get; set; }

        private EquipPropertiesScopeGallezaControl(SpDef.DbEquip equip)
            : base(equip, StaticScope, true)
        {
            this.Enabled = false;
            this.Open = true;
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string value;
            // If a key is missing or blank, the constructor default stays in place (Enabled false,
            // Open true). Any other value must be text that bool.Parse accepts, otherwise it
            // throws FormatException.
            if (properties.TryGetValue(Scope + ".Enabled", out value) && !value.IsNullOrWhiteSpace())
                this.Enabled = bool.Parse(value);
            if (properties.TryGetValue(Scope + ".Open", out value) && !value.IsNullOrWhiteSpace())
                this.Open = bool.Parse(value);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is cleared first, so after saving it holds exactly these two keys.
            // bool.ToString writes "True" or "False", and OnLoad can parse those back.
            properties.Clear();
            properties[Scope + ".Enabled"] = this.Enabled.ToString();
            properties[Scope + ".Open"] = this.Open.ToString();
            return true;
        }

        public static EquipPropertiesScopeGallezaControl FromDb(Session session, SpDef.DbEquip equip)
        {
            var equipPropertiesScopeGallezaControl = new EquipPropertiesScopeGallezaControl(equip);
            equipPropertiesScopeGallezaControl.Load(session);
            return equipPropertiesScopeGallezaControl;
        }

        public static EquipPropertiesScopeGallezaControl FromScope(EquipPropertiesScope equipPropertiesScope)
        {
            // Only the source scope's Equip is reused. The flag values come from whatever that
            // scope's Load supplies.
            var equipPropertiesScopeGallezaControl = new EquipPropertiesScopeGallezaControl(equipPropertiesScope.Equip);
            equipPropertiesScopeGallezaControl.Load(equipPropertiesScope);
            return equipPropertiesScopeGallezaControl;
        }
    }
}
