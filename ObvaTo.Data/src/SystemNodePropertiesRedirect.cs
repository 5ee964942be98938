/*
 * Holds two optional redirect endpoint ids for a system node, stored under
 * "Redirect.Known.RedirectEndpointId" and "Redirect.Unknown.RedirectEndpointId". OnLoad parses
 * whichever keys are present, and OnSave writes only the ids that have a value.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class SystemNodePropertiesRedirect : SystemNodePropertiesScope
    {
        public const string Prefix = "Redirect";

        /// <summary>
        /// Null means no id is stored, which is the state of a fresh instance.
        /// </summary>
        public int? RedirectEndpointIdKnown { get; set; }
        public int? RedirectEndpointIdUnknown { get; set; }

        private SystemNodePropertiesRedirect(DbSystemNode systemNode)
            : base(systemNode, Prefix, true)
        {}

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string str;

            // A missing or blank key leaves the property as it was. Non-numeric text makes
            // int.Parse throw a FormatException.
            if (properties.TryGetValue("Redirect.Known.RedirectEndpointId", out str) && !StringHelper.IsNullOrWhiteSpace(str))
                RedirectEndpointIdKnown = int.Parse(str);
            if (properties.TryGetValue("Redirect.Unknown.RedirectEndpointId", out str) && !StringHelper.IsNullOrWhiteSpace(str))
                RedirectEndpointIdUnknown = int.Parse(str);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Clearing first means a null id produces no key. For example, Known = 5 with Unknown
            // = null saves only "Redirect.Known.RedirectEndpointId" = "5".
            properties.Clear();
            if (RedirectEndpointIdKnown.HasValue)
                properties["Redirect.Known.RedirectEndpointId"] = RedirectEndpointIdKnown.Value.ToString();
            if (RedirectEndpointIdUnknown.HasValue)
                properties["Redirect.Unknown.RedirectEndpointId"] = RedirectEndpointIdUnknown.Value.ToString();
            return true;
        }

        /// <summary>
        /// Creates an instance for the node and fills it by calling the base Load with the session.
        /// </summary>
        public static SystemNodePropertiesRedirect FromDb(Session session, DbSystemNode systemNode)
        {
            var props = new SystemNodePropertiesRedirect(systemNode);
            props.Load(session);
            return props;
        }

        /// <summary>
        /// Загружает свойства из похожего объекта
        /// </summary>
        /// <param name="systemNodePropertiesScope">Объект, из которого будут загружаться свойства</param>
        /// <returns>Новый объект со свойствами, для Redirect</returns>
        public static SystemNodePropertiesRedirect FromScope(SystemNodePropertiesScope systemNodePropertiesScope)
        {
            var props = new SystemNodePropertiesRedirect(systemNodePropertiesScope.SystemNode);
            props.Load(systemNodePropertiesScope);
            return props;
        }
    }
}
