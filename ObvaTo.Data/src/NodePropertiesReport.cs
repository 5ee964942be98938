/*
 * Holds an optional report id for a node, stored as "ReportProperties.Report.ReportType". FromDb
 * and FromScope construct the object with that prefix and call the inherited Load, which fills
 * ReportId through OnLoad. OnSave writes the id only when it is set.
 */
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class NodePropertiesReport : NodePropertiesScope
    {
        public const string Prefix = "ReportProperties.Report";

        public int? ReportId { get; set; }

        private NodePropertiesReport(DbNode dbNode)
            : base(dbNode, Prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // A non-blank value is parsed with int.Parse, which throws on non-numeric text.
            // Missing or blank values leave ReportId null.
            if (properties.TryGetValue(Prefix + ".ReportType", out var p1) && !StringHelper.IsNullOrWhiteSpace(p1)) ReportId = int.Parse(p1);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // A null ReportId adds no key and leaves the dictionary untouched.
            if (ReportId != null)
            {
                properties[Prefix + ".ReportType"] = ReportId.ToString();
            }

            return true;
        }

        public static NodePropertiesReport FromDb(Session session, DbNode Node)
        {
            var result = new NodePropertiesReport(Node);
            result.Load(session);

            return result;
        }


        public static NodePropertiesReport FromScope(NodePropertiesScope typedPropertiesScope)
        {
            var result = new NodePropertiesReport(typedPropertiesScope.Node);
            result.Load(typedPropertiesScope);

            return result;
        }
    }
}
