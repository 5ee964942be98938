/*
 * Links one measure scheme to an optional MsPresentHandlerProperies value kept in the scheme's
 * property store under the MsPresentHandler prefix. OnLoad and OnSave override the base scope's
 * hooks and hand the per-key work to the value's own Load and Save. The factories load an instance
 * from a session or from another scope.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class MeasureSchemePropertiesMsPresentHandler : MeasureSchemePropertiesScope
    {
        public MsPresentHandlerProperies? Value { get; set; }

        private MeasureSchemePropertiesMsPresentHandler(DbMeasureScheme measureScheme)
            : base(measureScheme, MsPresentHandlerProperies.Prefix, removeNotExistProperties: true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // Value is created only if some key starts with Scope; otherwise it is null, which
            // LoadFromDb treats as having no scheme-level setting and so falls back further.
            if (properties.Any(c => c.Key.StartsWith(Scope)))
            {
                Value = new MsPresentHandlerProperies();
                Value.Load(properties, Scope);
            }
            else
            {
                Value = null;
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();
            
            if (Value != null)
            {
                Value.Save(properties, Scope);
            }

            return true;
        }

        public static MeasureSchemePropertiesMsPresentHandler FromDb(Session session, DbMeasureScheme measureScheme)
        {
            var obj = new MeasureSchemePropertiesMsPresentHandler(measureScheme);
            obj.Load(session);
            return obj;
        }

        public static MeasureSchemePropertiesMsPresentHandler FromScope(MeasureSchemePropertiesScope measureSchemePropertiesScope)
        {
            var obj = new MeasureSchemePropertiesMsPresentHandler(measureSchemePropertiesScope.MeasureScheme);
            obj.Load(measureSchemePropertiesScope);
            return obj;
        }
    }
}
