using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    /// <inheritdoc />
    /// <summary>
    /// пользовательские свойства
    /// </summary>
    public class UserPropertiesScope : PropertiesScope
    {
        public SpDef.DbUser User { get; private set; }

        /// <summary>
        /// A user is required; a null one throws ArgumentNullException before any property can be
        /// loaded or created.
        /// </summary>
        public UserPropertiesScope(SpDef.DbUser user, string scope, bool removeNotExistProperties)
            : base(scope, removeNotExistProperties)
        {
            if (user == null)
                throw new ArgumentNullException("user");
            User = user;
        }

        /// <summary>
        /// Loads and creates user-bound property records, filtering DbUserProperty rows by the
        /// owning user and, when a scope is set, by a name prefix. New records are bound to the
        /// same user.
        /// </summary>
        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // A user not yet saved has no stored rows, so an empty list is returned without
            // querying.
            if (session.IsNewObject(User))
                return new List<IBaseProperty>();
            // With a scope only names starting with it are loaded; with a blank scope every
            // property of the user is loaded.
            if (!string.IsNullOrWhiteSpace(Scope))
                return session.Query<SpDef.DbUserProperty>()
                    .Where(c => c.UserId == User && c.Name.StartsWith(Scope))
                    .ToList().OfType<IBaseProperty>().ToList();
            return session.Query<SpDef.DbUserProperty>()
                .Where(c => c.UserId == User)
                .ToList().OfType<IBaseProperty>().ToList();
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            // The new record is created in the given session and bound to this scope's user.
            return new SpDef.DbUserProperty(session) { UserId = User };
        }
    }
}
