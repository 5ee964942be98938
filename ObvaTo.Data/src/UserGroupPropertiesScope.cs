/*
 * Base class for property scopes tied to one user group. It requires a non-null DbUserGroup, loads
 * that group's DbUserGroupProperty rows filtered by scope prefix, and creates new rows already
 * bound to the group.
 */
namespace ObvaTo.Data {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Xpo;
    using ObvaTo.Data.SpDef;

    public class UserGroupPropertiesScope : PropertiesScope {
        public DbUserGroup UserGroup { get; private set; }

        public UserGroupPropertiesScope(DbUserGroup userGroup, string scope, bool removeNotExistProperties)
            : base(scope, removeNotExistProperties) {
            UserGroup = userGroup ?? throw new ArgumentNullException(nameof(userGroup));
        }

        protected override List<IBaseProperty> LoadFromDb(Session session) {
            // A group not yet saved can have no stored rows, so an empty list is returned without
            // querying.
            if (session.IsNewObject(UserGroup)) {
                return new List<IBaseProperty>();
            }

            // A blank Scope loads every row of the group. Otherwise a name matches when it starts
            // with Scope, so scope "Rights" also matches a name such as "RightsExtra".
            return StringHelper.IsNullOrWhiteSpace(Scope)
                ? session.Query<DbUserGroupProperty>().Where(c => c.UserGroupId == UserGroup).ToList().OfType<IBaseProperty>().ToList()
                : session.Query<DbUserGroupProperty>().Where(c => c.UserGroupId == UserGroup && c.Name.StartsWith(Scope)).ToList().OfType<IBaseProperty>().ToList();
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session) {
            return new DbUserGroupProperty(session) { UserGroupId = UserGroup };
        }
    }
}
