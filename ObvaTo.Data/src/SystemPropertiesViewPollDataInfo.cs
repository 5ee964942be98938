/*
 * Exposes poll data info view settings stored under View.PollDataInfo through
 * IPollDataInfoViewProperties. The static Load and Save of PollDataInfoViewProperties receive this
 * scope itself rather than returning a value. When no matching key exists, PollDataInfoView is
 * reset to the defaults.
 */
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class SystemPropertiesViewPollDataInfo : SystemPropertiesScope, IPollDataInfoViewProperties
    {
        public PollDataInfoViewProperties PollDataInfoView { get; set; }

        public SystemPropertiesViewPollDataInfo() : base("View.PollDataInfo", true)
        {
            PollDataInfoView = PollDataInfoViewProperties.Default;
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // Load gets this object and its result is not assigned here, so only the empty case
            // sets PollDataInfoView directly in this method.
            if (properties.Any(c => c.Key.StartsWith("View.PollDataInfo")))
                PollDataInfoViewProperties.Load(this, ref properties);
            else
                PollDataInfoView = PollDataInfoViewProperties.Default;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is not cleared before Save writes into it.
            PollDataInfoViewProperties.Save(this, ref properties);
            return true;
        }

        public static SystemPropertiesViewPollDataInfo FromDb(Session session)
        {
            var scope = new SystemPropertiesViewPollDataInfo();
            scope.Load(session);
            return scope;
        }

        public static SystemPropertiesViewPollDataInfo FromScope(SystemPropertiesScope systemPropertiesScope)
        {
            SystemPropertiesViewPollDataInfo scope = new SystemPropertiesViewPollDataInfo();
            scope.Load(systemPropertiesScope);
            return scope;
        }
    }
}
