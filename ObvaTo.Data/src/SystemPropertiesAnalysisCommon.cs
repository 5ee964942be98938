/*
 * Stores common analysis settings under the "Analysis.Common" system scope. Reading and writing
 * are passed to an AnalysisCommonProperties instance created once in the constructor. FromDb
 * constructs the object and calls the inherited Load.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemPropertiesAnalysisCommon : SystemPropertiesScope
    {
        public AnalysisCommonProperties Value { get; private set; }

        public SystemPropertiesAnalysisCommon()
            : base("Analysis.Common", true)
        {
            Value = new AnalysisCommonProperties();
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            Value.OnLoad(properties);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The result of AnalysisCommonProperties.OnSave is returned unchanged as this scope's
            // save result.
            return Value.OnSave(properties);
        }

        public static SystemPropertiesAnalysisCommon FromDb(Session session)
        {
            var p = new SystemPropertiesAnalysisCommon();
            p.Load(session);
            return p;
        }
    }
}
