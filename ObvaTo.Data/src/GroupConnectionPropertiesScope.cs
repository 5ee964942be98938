/*
 * Ties the generic property-scope logic to one DbGroupConnection. It reads that connection's
 * DbGroupConnectionProperty rows by name prefix and creates new rows already linked to it;
 * subclasses such as the redirect settings add the typed parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class GroupConnectionPropertiesScope : PropertiesScope
    {
        public DbGroupConnection GroupConnection { get; private set; }

        public GroupConnectionPropertiesScope(DbGroupConnection groupConnection, string scope, bool removeNotExistProperties)
            : base(scope, removeNotExistProperties)
        {
            if (groupConnection == null)
                throw new ArgumentNullException("groupConnection");

            GroupConnection = groupConnection;
        }

        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // An unsaved connection cannot have stored rows, so an empty list is returned without
            // querying.
            if (session.IsNewObject(GroupConnection))
                return new List<IBaseProperty>();
            if (!StringHelper.IsNullOrWhiteSpace(Scope))
                return session.Query<DbGroupConnectionProperty>().Where(c => c.GroupConnectionId == GroupConnection && c.Name.StartsWith(Scope)).ToList().OfType<IBaseProperty>().ToList();
            return session.Query<DbGroupConnectionProperty>().Where(c => c.GroupConnectionId == GroupConnection).ToList().OfType<IBaseProperty>().ToList();
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            // Only the owner link is set here; the base Save assigns Name and Value.
            return new DbGroupConnectionProperty(session) { GroupConnectionId = GroupConnection };
        }
    }
}
