/*
 * Exposes web view settings stored under View.Web through IViewWebProperties, falling back to
 * ViewWebProperties.Default when no such key is stored. The static Load and Save of
 * ViewWebProperties receive this scope itself rather than returning a value.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class SystemPropertiesViewWeb : SystemPropertiesScope, IViewWebProperties
    {
        public ViewWebProperties ViewWeb { get; set; }

        public SystemPropertiesViewWeb() : base("View.Web", true)
        {
            ViewWeb = ViewWebProperties.Default;
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // Any key starting with View.Web counts as stored data; otherwise ViewWeb is reset to
            // the defaults.
            if (properties.Any(c => c.Key.StartsWith("View.Web")))
                ViewWebProperties.Load(this, ref properties);
            else
                ViewWeb = ViewWebProperties.Default;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is not cleared first; ViewWebProperties.Save decides which keys it
            // writes.
            ViewWebProperties.Save(this, ref properties);
            return true;
        }

        public static SystemPropertiesViewWeb FromDb(Session session)
        {
            var scope = new SystemPropertiesViewWeb();
            scope.Load(session);
            return scope;
        }

        public static SystemPropertiesViewWeb FromScope(SystemPropertiesScope systemPropertiesScope)
        {
            var scope = new SystemPropertiesViewWeb();
            scope.Load(systemPropertiesScope);
            return scope;
        }
    }
}
