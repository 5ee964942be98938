/*
 * Wraps MsPresentHandlerProperies under the "MsPresentHandler" system scope and hands it the
 * dictionary plus the scope name, so it can read and write its own keys. Instances come only from
 * FromDb or FromScope, which construct the object with that scope and call the inherited Load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemPropertiesMsPresentHandler : SystemPropertiesScope
    {
        public MsPresentHandlerProperies Value { get; set; }

        private SystemPropertiesMsPresentHandler(string prefix)
            : base("MsPresentHandler", true)
        {

        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // A fresh Value is created on every load and filled only when some key starts with the
            // scope, so values from an earlier load never carry over.
            Value = new MsPresentHandlerProperies();
            if (properties.Any(c => c.Key.StartsWith(Scope)))
                Value.Load(properties, Scope);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Clearing first leaves only the keys that Value.Save writes.
            properties.Clear();

            Value.Save(properties, Scope);
            return true;
        }

        public static SystemPropertiesMsPresentHandler FromDb(Session session)
        {
            var p = new SystemPropertiesMsPresentHandler("MsPresentHandler");
            p.Load(session);
            return p;
        }

        public static SystemPropertiesMsPresentHandler FromScope(SystemPropertiesScope systemPropertiesScope)
        {
            var p = new SystemPropertiesMsPresentHandler("MsPresentHandler");
            p.Load(systemPropertiesScope);
            return p;
        }
    }
}
