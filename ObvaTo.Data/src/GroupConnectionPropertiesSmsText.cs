/*
 * Reads and writes one text setting, CallText, stored as the property "Sms.CallText" of a group
 * connection. Single instances come from FromDb or FromScope, which construct the object and then
 * call the inherited Load. The batch FromDb instead fetches the matching property rows for many
 * connections in one query and passes each connection's rows straight to OnLoad. Connections with
 * no rows still get an instance, with CallText left null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class GroupConnectionPropertiesSmsText : GroupConnectionPropertiesScope
    {
        public const string Prefix = "Sms";
        public string CallText { get; set; }

        private GroupConnectionPropertiesSmsText(DbGroupConnection groupConnection)
            : base(groupConnection, Prefix, true)
        {

        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // A missing or whitespace-only stored value leaves CallText unchanged, so a fresh
            // instance keeps null.
            if (properties.TryGetValue(Prefix + ".CallText", out var p1) && !StringHelper.IsNullOrWhiteSpace(p1)) CallText = p1;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is cleared first, so only the CallText key is handed back, even when
            // its value is null.
            properties.Clear();

            properties[Prefix + ".CallText"] = CallText;
            return true;
        }

        public static GroupConnectionPropertiesSmsText FromDb(Session session, DbGroupConnection GroupConnection)
        {
            var p = new GroupConnectionPropertiesSmsText(GroupConnection);
            p.Load(session);
            return p;
        }

        public static GroupConnectionPropertiesSmsText FromScope(GroupConnectionPropertiesScope GroupConnectionPropertiesScope)
        {
            var p = new GroupConnectionPropertiesSmsText(GroupConnectionPropertiesScope.GroupConnection);
            p.Load(GroupConnectionPropertiesScope);
            return p;
        }

        public static Dictionary<int, GroupConnectionPropertiesSmsText> FromDb(Session session, IEnumerable<DbGroupConnection> groupConnections)
        {
            var result = new Dictionary<int, GroupConnectionPropertiesSmsText>();

            // One query fetches every row whose name starts with "Sms" for the given connections.
            // After ToArray materialises the rows, they are grouped per connection and keyed by
            // name. A duplicate name within one connection makes ToDictionary throw.
            var temp = session.Query<DbGroupConnectionProperty>()
                .Where(it => it.Name.StartsWith(Prefix) && groupConnections.Contains(it.GroupConnectionId))
                .ToArray()
                .GroupBy(it => it.GroupConnectionId)
                .ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.Name, it2 => (IBaseProperty)it2));

            foreach (var GroupConnection in groupConnections)
            {
                if (temp.TryGetValue(GroupConnection, out var gcDict))
                {
                    var rep = new GroupConnectionPropertiesSmsText(GroupConnection);
                    // The rows are turned into a name-to-value map and given to OnLoad directly,
                    // without going through Load.
                    rep.OnLoad(gcDict.ToDictionary(it => it.Key, it => it.Value.Value));

                    result[GroupConnection.Id] = rep;
                }
                else
                {
                    result[GroupConnection.Id] = new GroupConnectionPropertiesSmsText(GroupConnection);
                }
            }

            return result;
        }
    }
}
