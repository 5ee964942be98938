/*
 * Ties the generic property scope to one node. It loads that node's DbNodeProperty rows, narrowed
 * by a name prefix when Scope is set, and creates new rows already linked to the node.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class NodePropertiesScope : PropertiesScope
    {
        public DbNode Node { get; private set; }

        public NodePropertiesScope(DbNode dbNode, string scope, bool removeNotExistProperties) :
            base(scope, removeNotExistProperties)
        {
            // A null node throws here, so LoadFromDb and CreateNewBaseProperty always have a node.
            Node = dbNode ?? throw new ArgumentNullException(nameof(Node));
        }

        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // A node not yet saved in this session has no rows, so an empty list is returned
            // without a query.
            if (session.IsNewObject(Node)) return new List<IBaseProperty>();

            // Scope is a name prefix. A blank scope returns every property of the node.
            if (!StringHelper.IsNullOrWhiteSpace(Scope))
                return session.Query<DbNodeProperty>()
                    .Where(c => c.NodeId == Node && c.Name.StartsWith(Scope))
                    .ToList().OfType<IBaseProperty>().ToList();

            return session.Query<DbNodeProperty>()
                .Where(c => c.NodeId == Node)
                .ToList().OfType<IBaseProperty>().ToList();
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            return new DbNodeProperty(session) { NodeId = Node };
        }
    }
}
