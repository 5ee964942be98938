/*
 * Stores bad-data analysis settings under the "Analysis.BadData" system scope. Loading and saving
 * are delegated to a BadDataProperties instance created in the constructor. FromDb builds the
 * object and calls the inherited Load.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemPropertiesAnalysisBadData : SystemPropertiesScope
    {
        public BadDataProperties Value { get; private set; }

        public SystemPropertiesAnalysisBadData()
            : base("Analysis.BadData", true)
        {
            Value = new BadDataProperties();
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            Value.OnLoad(properties);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Whatever BadDataProperties.OnSave returns becomes the save result of this scope.
            return Value.OnSave(properties);
        }

        public static SystemPropertiesAnalysisBadData FromDb(Session session)
        {
            var p = new SystemPropertiesAnalysisBadData();
            p.Load(session);
            return p;
        }
    }
}
