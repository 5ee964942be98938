/*
 * Stores one integer, the default equipment time zone index, under "EquipTimeZone.TimeZoneIndex".
 * The constructor is private, so outside code gets an instance only through FromDb, which builds
 * the object and calls the inherited Load.
 */
using System.Collections.Generic;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class SystemPropertiesEquipDefaultTimeZone : SystemPropertiesScope
    {
        private const string Prefix = "EquipTimeZone";

        public int TimeZoneIndex { get; set; }

        private SystemPropertiesEquipDefaultTimeZone()
            : base("EquipTimeZone", true)
        {

        }

        /// <summary>
        /// Builds the key as prefix, dot and name: "TimeZoneIndex" gives
        /// "EquipTimeZone.TimeZoneIndex".
        /// </summary>
        private string GetPropertyName(string paramName) => $"{Prefix}.{paramName}";

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // A missing or non-integer value resets TimeZoneIndex to 0 rather than keeping an
            // earlier value.
            if (properties.TryGetValue(GetPropertyName(nameof(TimeZoneIndex)), out var p21) && int.TryParse(p21, out var i))
            {
                TimeZoneIndex = i;
            }
            else
            {
                TimeZoneIndex = 0;
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();

            properties[GetPropertyName(nameof(TimeZoneIndex))] = TimeZoneIndex.ToString();

            return true;
        }

        public static SystemPropertiesEquipDefaultTimeZone FromDb(Session session)
        {
            var p = new SystemPropertiesEquipDefaultTimeZone();
            p.Load(session);
            return p;
        }
    }
}
