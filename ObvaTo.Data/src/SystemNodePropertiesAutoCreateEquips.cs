/*
 * Stores a system node's settings for automatic equipment creation as string properties under the
 * AutoCreateEquips prefix: a master Enabled flag, poll-data and control enabled flags, and an
 * optional redirect endpoint id. Loading reads the nested values only when the master flag is
 * true. Saving clears the dictionary and writes nothing unless that flag is true, so a disabled
 * node leaves no keys at all.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using static ObvaTo.Data.PollDataProperties;

namespace ObvaTo.Data
{
    /// <inheritdoc />
    /// <summary>
    /// Системные свойства точки учета
    /// настроек автоматического опрашивания приборов, находящихся в ней.
    /// В подсеть сохраняется также id подсети, куда перенаправлять запросы.
    /// В конечной точке дополнительная информация не сохраняется, а применяется та, что настроена в подсети
    /// </summary>
    public class SystemNodePropertiesAutoCreateEquips : SystemNodePropertiesScope
    {
        public const string Prefix = "AutoCreateEquips";

        public bool Enabled { get; set; }
        public DataPropertiesBag PollData { get; set; }
        public ControlPropertiesBag Control { get; set; }
        /// <summary>
        /// Written only when set; null means no RedirectEndpointId key.
        /// </summary>
        public int? RedirectEndpointId { get; set; }

        private SystemNodePropertiesAutoCreateEquips(SpDef.DbSystemNode systemNode)
            : base(systemNode, Prefix, true)
        {
            // Both bags exist from construction, so OnLoad can set their Enabled flags without
            // null checks.
            PollData = new DataPropertiesBag();
            Control = new ControlPropertiesBag();
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string s;
            // A missing or blank value leaves Enabled false; bool.Parse accepts "True" or "False"
            // in any letter case and throws FormatException for anything else.
            if (properties.TryGetValue(Prefix + ".Enabled", out s) && !string.IsNullOrWhiteSpace(s))
                Enabled = bool.Parse(s);

            // When the master flag is off, stored nested values are ignored and the bags keep
            // their defaults.
            if (Enabled)
            {
                if (properties.TryGetValue(Prefix + ".PollData.Enabled", out s) && !string.IsNullOrWhiteSpace(s))
                    PollData.Enabled = bool.Parse(s);
                if (properties.TryGetValue(Prefix + ".Control.Enabled", out s) && !string.IsNullOrWhiteSpace(s))
                    Control.Enabled = bool.Parse(s);
                if (properties.TryGetValue(Prefix + ".RedirectEndpointId", out s) && !string.IsNullOrWhiteSpace(s))
                    RedirectEndpointId = int.Parse(s);
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Cleared first, so a disabled node is saved with no keys, and Enabled false is stored
            // as the absence of the key.
            properties.Clear();

            if (Enabled)
            {
                // bool.ToString gives "True" or "False", which OnLoad reads back with bool.Parse.
                properties[Prefix + ".Enabled"] = Enabled.ToString();
                properties[Prefix + ".PollData.Enabled"] = PollData.Enabled.ToString();
                properties[Prefix + ".Control.Enabled"] = Control.Enabled.ToString();
                if (RedirectEndpointId.HasValue)
                    properties[Prefix + ".RedirectEndpointId"] = RedirectEndpointId.Value.ToString();
            }

            return true;
        }

        public static SystemNodePropertiesAutoCreateEquips FromDb(Session session, SpDef.DbSystemNode systemNode)
        {
            var properties = new SystemNodePropertiesAutoCreateEquips(systemNode);
            properties.Load(session);
            return properties;
        }

        public static SystemNodePropertiesAutoCreateEquips FromScope(SystemNodePropertiesScope systemNodePropertiesScope)
        {
            var properties = new SystemNodePropertiesAutoCreateEquips(systemNodePropertiesScope.SystemNode);
            properties.Load(systemNodePropertiesScope);
            return properties;
        }
    }
}
