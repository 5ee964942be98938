/*
 * Wraps the common view settings stored under View.Common, falling back to
 * ViewCommonProperties.Default when nothing is stored. FromDb loads from a session, and FromScope
 * loads from another scope object.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class SystemPropertiesViewCommon : SystemPropertiesScope
    {
        public ViewCommonProperties Common { get; set; }

        public SystemPropertiesViewCommon() : base("View.Common", true)
        {
            Common = ViewCommonProperties.Default;
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // Any key starting with View.Common counts as stored data; otherwise the defaults
            // replace whatever Common held.
            if (properties.Any(c => c.Key.StartsWith("View.Common")))
                Common = ViewCommonProperties.Load(ref properties);
            else
                Common = ViewCommonProperties.Default;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Unlike the SMS and account scopes, this method does not clear the dictionary;
            // Common.Save alone decides what it holds.
            Common.Save(ref properties);
            return true;
        }

        public static SystemPropertiesViewCommon FromDb(Session session)
        {
            var scope = new SystemPropertiesViewCommon();
            scope.Load(session);
            return scope;
        }

        public static SystemPropertiesViewCommon FromScope(SystemPropertiesScope systemPropertiesScope)
        {
            var viewCommon = new SystemPropertiesViewCommon();
            viewCommon.Load(systemPropertiesScope);
            return viewCommon;
        }
    }
}
