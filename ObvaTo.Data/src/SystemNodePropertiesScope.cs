/*
 * Base scope for properties stored as DbSystemNodeProperty rows of one system node. It fetches the
 * node's rows, filtered by name prefix when the scope is not blank, and creates new rows already
 * linked to the node.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class SystemNodePropertiesScope : PropertiesScope
    {
        public DbSystemNode SystemNode { get; private set; }

        public SystemNodePropertiesScope(DbSystemNode systemNode, string scope, bool removeNotExistProperties)
            : base(scope, removeNotExistProperties)
        {
            // A null node is rejected here, because every query and every new row depends on it.
            if (systemNode == null)
                throw new ArgumentNullException("systemNode");

            SystemNode = systemNode;
        }

        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // A node that is still new in this session yields an empty list without a query.
            if (session.IsNewObject(SystemNode))
                return new List<IBaseProperty>();

            if (!StringHelper.IsNullOrWhiteSpace(Scope))
                return session.Query<DbSystemNodeProperty>().Where(c => c.SystemNodeId == SystemNode && c.Name.StartsWith(Scope))
                    .ToList().OfType<IBaseProperty>().ToList();
            else
                return session.Query<DbSystemNodeProperty>().Where(c => c.SystemNodeId == SystemNode)
                    .ToList().OfType<IBaseProperty>().ToList();
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            return new DbSystemNodeProperty(session)
            {
                SystemNodeId = SystemNode
            };
        }
    }
}
