/*
 * Holds the SimNumber setting of a group connection, stored as the property "Ts.SimNumber" under
 * the "Ts" scope. Instances come only from the static factories. The single-item factories load
 * through the base Load, either from a session or from an existing scope. The batch FromDb fetches
 * the "Ts"-prefixed properties of many connections in one query and feeds each connection's values
 * straight to OnLoad. OnLoad parses the stored integer into the enum, and OnSave replaces the
 * outgoing property set with that one value.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class GroupConnectionPropertiesTs : GroupConnectionPropertiesScope
    {
        public const string Prefix = "Ts";

        public SimNumberEnum SimNumber { get; set; }
        
        /// <summary>
        /// The constructor is private, so callers must use FromDb or FromScope, and each of those
        /// fills the instance after creating it.
        /// </summary>
        private GroupConnectionPropertiesTs(DbGroupConnection groupConnection) : 
            base(groupConnection, Prefix, removeNotExistProperties: true)
        {}

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // A missing or blank value leaves SimNumber at the enum's default. Text that is not an
            // integer makes int.Parse throw.
            if (properties.TryGetValue($"{Prefix}.SimNumber", out var simStr) && !StringHelper.IsNullOrWhiteSpace(simStr)) 
            {
                SimNumber = (SimNumberEnum)int.Parse(simStr);
            }
        }
        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Clearing first means only SimNumber is written, and any other keys in the dictionary
            // are dropped.
            properties.Clear();
            properties[$"{Prefix}.SimNumber"] = ((int)SimNumber).ToString();
            return true;
        }

        public static GroupConnectionPropertiesTs FromDb(Session session, int groupConnectionId)
        {
            return FromDb(
                session,
                session.GetObjectByKey<DbGroupConnection>(groupConnectionId));
        }
        public static GroupConnectionPropertiesTs FromDb(Session session, DbGroupConnection GroupConnection)
        {
            var result = new GroupConnectionPropertiesTs(GroupConnection);
            result.Load(session);
            return result;
        }
        public static GroupConnectionPropertiesTs FromScope(GroupConnectionPropertiesScope GroupConnectionPropertiesScope)
        {
            var result = new GroupConnectionPropertiesTs(GroupConnectionPropertiesScope.GroupConnection);
            result.Load(GroupConnectionPropertiesScope);
            return result;
        }
        public static Dictionary<int, GroupConnectionPropertiesTs> FromDb(Session session, IEnumerable<DbGroupConnection> groupConnections)
        {
            // One query covers every connection. The Contains call becomes a set condition on
            // GroupConnectionId, and the rows are grouped into a map from connection to its
            // properties by name.
            var propertiesByChannel = session
                .Query<DbGroupConnectionProperty>()
                .Where(it => it.Name.StartsWith(Prefix) && groupConnections.Contains((DbGroupConnection)it.GroupConnectionId))
                .ToArray()
                .GroupBy(it => it.GroupConnectionId)
                .ToDictionary(
                    it => it.Key,
                    it => it.ToDictionary(it2 => it2.Name, it2 => (IBaseProperty)it2));

            Dictionary<int, GroupConnectionPropertiesTs> result = new Dictionary<int, GroupConnectionPropertiesTs>();
            foreach (var it in groupConnections)
            {
                // A connection with no stored "Ts" rows still gets a default instance, so each
                // input connection appears in the result under its Id.
                if (propertiesByChannel.TryGetValue(it, out var properties))
                {
                    var groupConnectionPropertiesTs = new GroupConnectionPropertiesTs(it);
                    // This calls OnLoad directly with a name-to-value map and does not go through
                    // the base Load. For example, the row "Ts.SimNumber" = "2" yields SimNumber =
                    // (SimNumberEnum)2.
                    groupConnectionPropertiesTs.OnLoad(properties.ToDictionary(c => c.Key, c => c.Value.Value));
                    // Results are keyed by Id, so a connection listed twice in the input
                    // overwrites its own entry.
                    result[it.Id] = groupConnectionPropertiesTs;
                }
                else
                {
                    result[it.Id] = new GroupConnectionPropertiesTs(it);
                }
            }

            return result;
        }
    }
}
