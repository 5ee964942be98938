/*
 * Reads and writes a group connection's redirect settings, stored as "Redirect.Enabled" and
 * "Redirect.RedirectEndpoint". Instances come only from the static factories. One factory loads a
 * single connection from a session or from another scope's dictionary; the other loads many
 * connections with one query and returns them keyed by connection Id. Enabled defaults to true
 * when no value is stored.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class GroupConnectionPropertiesRedirect : GroupConnectionPropertiesScope
    {
        public const string Prefix = "Redirect";

        public bool Enabled { get; set; }
        public int? RedirectEndpointId { get; set; }

        /// <summary>
        /// The constructor is private, so objects are built only through the factories. Passing
        /// true makes a save drop stored keys under the prefix that OnSave no longer writes.
        /// </summary>
        GroupConnectionPropertiesRedirect(DbGroupConnection groupConnection) : base(groupConnection, Prefix, true)
        {
            Enabled = true;
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string s;
            if (properties.TryGetValue("Redirect.Enabled", out s))
            {
                if (!StringHelper.IsNullOrWhiteSpace(s))
                    Enabled = bool.Parse(s);
            }
            // The endpoint is read only while enabled. With "Redirect.Enabled" stored as "False",
            // any stored endpoint is ignored and RedirectEndpointId stays null.
            if (Enabled && properties.TryGetValue("Redirect.RedirectEndpoint", out s))
            {
                if (!StringHelper.IsNullOrWhiteSpace(s))
                    RedirectEndpointId = int.Parse(s);
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Starting from an empty dictionary means a disabled or endpoint-less setting leaves
            // out "Redirect.RedirectEndpoint", which the base Save then removes from storage.
            properties.Clear();
            properties["Redirect.Enabled"] = Enabled.ToString();
            if (Enabled)
            {
                if (RedirectEndpointId != null)
                    properties["Redirect.RedirectEndpoint"] = RedirectEndpointId.Value.ToString();
            }
            return true;
        }

        public static GroupConnectionPropertiesRedirect FromDb(Session session, DbGroupConnection GroupConnection)
        {
            var obj = new GroupConnectionPropertiesRedirect(GroupConnection);
            obj.Load(session);
            return obj;
        }

        public static GroupConnectionPropertiesRedirect FromScope(GroupConnectionPropertiesScope GroupConnectionPropertiesScope)
        {
            var obj = new GroupConnectionPropertiesRedirect(GroupConnectionPropertiesScope.GroupConnection);
            obj.Load(GroupConnectionPropertiesScope);
            return obj;
        }

        public static Dictionary<int, GroupConnectionPropertiesRedirect> FromDb(Session session, IEnumerable<DbGroupConnection> groupConnections)
        {
            Dictionary<int, GroupConnectionPropertiesRedirect> res = new Dictionary<int, GroupConnectionPropertiesRedirect>();
            // One query fetches every row whose name starts with the prefix for any listed
            // connection. The rows are then grouped per connection and each group is indexed by
            // name; a duplicate name within one connection makes ToDictionary throw.
            var groupConnectionPropsById = session.Query<DbGroupConnectionProperty>().Where(it => it.Name.StartsWith(Prefix) && groupConnections.Contains(it.GroupConnectionId)).ToArray().GroupBy(it => it.GroupConnectionId).ToDictionary(it => it.Key, it => it.ToDictionary(it2 => it2.Name, it2 => (IBaseProperty)it2));

            foreach (DbGroupConnection groupConnection in groupConnections)
            {
                Dictionary<string, IBaseProperty> props;
                if (groupConnectionPropsById.TryGetValue(groupConnection, out props))
                {
                    var obj = new GroupConnectionPropertiesRedirect(groupConnection);
                    // OnLoad is called directly here, so this object's Properties dictionary stays
                    // empty and only Enabled and RedirectEndpointId carry the loaded values.
                    obj.OnLoad(props.ToDictionary(c => c.Key, c => c.Value.Value));
                    res[groupConnection.Id] = obj;
                }
                else
                {
                    // A connection with no Redirect rows still gets an entry, holding the
                    // defaults: enabled, with no endpoint.
                    res[groupConnection.Id] = new GroupConnectionPropertiesRedirect(groupConnection);
                }
            }
            return res;
        }
    }
}
