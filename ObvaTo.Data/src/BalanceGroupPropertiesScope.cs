/*
 * Loads and creates the stored properties that belong to one balance group, for the scope handling
 * in PropertiesScope. LoadFromDb returns an empty list for a group the session has not saved yet.
 * Otherwise it queries that group's DbBalanceGroupProperty rows, narrowed by name prefix when
 * Scope is set. CreateNewBaseProperty makes a new row that is already tied to the group.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class BalanceGroupPropertiesScope: PropertiesScope
    {
        public DbBalanceGroup BalanceGroup { get; private set; }
        public BalanceGroupPropertiesScope(DbBalanceGroup dbBalanceGroup, string scope, bool removeNotExistProperties) : base(scope, removeNotExistProperties) 
        {
            // A null group throws here, so LoadFromDb and CreateNewBaseProperty can use
            // BalanceGroup without checks.
            BalanceGroup = dbBalanceGroup ?? throw new ArgumentNullException(nameof(BalanceGroup));
        }

        protected override List<IBaseProperty> LoadFromDb(Session session)
        {
            // An unsaved group cannot have stored properties, so the query is skipped.
            if (session.IsNewObject(BalanceGroup)) 
            {
                return new List<IBaseProperty>();
            }

            // The filter is a plain prefix match on Name. For a Scope of "Ts", both "Ts.A" and
            // "TsB" are loaded.
            if (!StringHelper.IsNullOrWhiteSpace(Scope))
            {
                return new XPQuery<DbBalanceGroupProperty>(session)
                    .Where(c => c.BalanceGroupId == BalanceGroup && c.Name.StartsWith(Scope))
                    .ToList()
                    .OfType<IBaseProperty>()
                    .ToList();
            }
            else
            {
                return new XPQuery<DbBalanceGroupProperty>(session)
                    .Where(c => c.BalanceGroupId == BalanceGroup)
                    .ToList()
                    .OfType<IBaseProperty>()
                    .ToList();
            }
        }

        protected override IBaseProperty CreateNewBaseProperty(Session session)
        {
            return new DbBalanceGroupProperty(session)
            {
                BalanceGroupId = BalanceGroup
            };
        }
    }
}
