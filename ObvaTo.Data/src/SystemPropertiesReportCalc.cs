/*
 * Loads and saves report calculation settings for one node type as a scoped set of system
 * properties, keyed by a prefix built from the node type. Instances come only from the two factory
 * methods, which set the prefix and then load from either a database session or an already loaded
 * scope.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class SystemPropertiesReportCalc : SystemPropertiesScope
    {
        public ReportCalcInfo ReportCalc { get; set; }

        private SystemPropertiesReportCalc(string prefix) : base(prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // ReportCalc is replaced on every load, so it keeps default values unless keys under
            // Scope exist.
            ReportCalc = new ReportCalcInfo();
            if (properties.Any(c => c.Key.StartsWith(Scope)))
                ReportCalc.Load(properties, Scope);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is cleared first, so it ends up holding only the entries that
            // ReportCalc writes.
            properties.Clear();
            ReportCalc.Save(properties, Scope);
            return true;
        }

        public static SystemPropertiesReportCalc FromDb(Session session, NodeTypeEnum nodeType)
        {
            var result = new SystemPropertiesReportCalc(GetPrefix(nodeType));
            result.Load(session);
            return result;
        }

        public static SystemPropertiesReportCalc FromScope(SystemPropertiesScope systemPropertiesScope, NodeTypeEnum nodeType)
        {
            var result = new SystemPropertiesReportCalc(GetPrefix(nodeType));
            result.Load(systemPropertiesScope);
            return result;
        }

        /// <summary>
        /// For example, a node type value named X gives the prefix "ReportProperties.X.Calc".
        /// </summary>
        public static string GetPrefix(NodeTypeEnum nodeType) => $"ReportProperties.{nodeType}.Calc";
    }
}
