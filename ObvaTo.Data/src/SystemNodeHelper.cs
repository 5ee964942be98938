/*
 * Reads system nodes and user-related links through DevExpress XPO queries on a given Session. It
 * also picks the node a user should see by default, using the user's own setting when positive and
 * the common setting otherwise. GetDefaultSystemNode chains the three steps: load the nodes with
 * the required components, resolve the default id, and pick by id with a fallback to the first
 * node by Name. The remaining methods return nodes, addresses and notification nodes linked to, or
 * not linked to, a user id.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static class SystemNodeHelper
    {
        public static List<DbSystemNode> GetSystemNodes(Session session, SetupComponent components = SetupComponent.None)
        {
            var list = new List<DbSystemNode>();

            // Every node in the session is loaded, and the component filter is applied in memory.
            // SetupComponent.None disables the filter.
            foreach (var it in new XPQuery<DbSystemNode>(session))
            {
                if (components == SetupComponent.None || it.HasComponents(components))
                {
                    list.Add(it);
                }
            }

            return list;
        }

        public static DbSystemNode GetSystemNodeForSelect(IEnumerable<DbSystemNode> systemNodes, int? id)
        {
            DbSystemNode dbSystemNode = null;
            // A null or non-positive id skips the lookup, since a lifted comparison with null is
            // false.
            if (id > 0)
            {
                dbSystemNode = systemNodes.FirstOrDefault(it => it.Id == id);
            }

            if (dbSystemNode == null)
            {
                // With no match, the first node by Name is returned. An empty collection gives
                // null.
                dbSystemNode = systemNodes.OrderBy(it => it.Name).FirstOrDefault();
            }

            return dbSystemNode;
        }

        public static int GetDefaultSystemNodeId(DbUser user)
        {
            var userPropertiesOther = UserPropertiesOther.FromDb(user.Session, user);
            // The user's own setting is used only when it is positive, so zero falls through to
            // the common properties.
            if (userPropertiesOther.DefaultSystemNode > 0)
            {
                return userPropertiesOther.DefaultSystemNode;
            }
            else
            {
                return CommonProperties.FromDb(user.Session).DefaultSystemNode;
            }
        }

        public static DbSystemNode GetDefaultSystemNode(DbUser user, SetupComponent components = SetupComponent.None)
        {
            return GetSystemNodeForSelect(GetSystemNodes(user.Session, components), GetDefaultSystemNodeId(user));
        }

        public static List<DbSystemNode> GetServerSystemNodes(Session session, int id)
        {
            // Both the user's links and all nodes are loaded in full, then matched in memory. The
            // result holds the nodes with no DbUserSystemNode row for this user id.
            var userSystemNode = new XPQuery<DbUserSystemNode>(session).Where(systemNode => systemNode.UserId.Id == id).ToList();
            var systemNode = new XPQuery<DbSystemNode>(session).ToList();
            var response = new List<DbSystemNode>();
            foreach (var snItem in systemNode)
            {
                var dbUserSystemNode = userSystemNode.FirstOrDefault(usn => usn.SystemNodeId.Id == snItem.Id);
                if (dbUserSystemNode == null)
                {
                    response.Add(snItem);
                }
            }

            return response;
        }

        public static List<DbSystemNode> GetServerSystemNodesSelectedList(Session session, int id)
        {
            // Same loading as GetServerSystemNodes but with the opposite test, so the two results
            // split all nodes between them.
            var userSystemNode = new XPQuery<DbUserSystemNode>(session).Where(systemNode => systemNode.UserId.Id == id).ToList();
            var systemNode = new XPQuery<DbSystemNode>(session).ToList();
            var response = new List<DbSystemNode>();
            foreach (var snItem in systemNode)
            {
                var dbUserSystemNode = userSystemNode.FirstOrDefault(usn => usn.SystemNodeId.Id == snItem.Id);
                if (dbUserSystemNode != null)
                {
                    response.Add(snItem);
                }
            }

            return response;
        }

        public static List<int?> GetUserAddressSelectedList(Session session, int id)
        {
            // Returns the address ids linked to the user, one entry per DbUserAddress row.
            var response = new XPQuery<DbUserAddress>(session).Where(userAddress => userAddress.UserId.Id == id).Select(userAddress => (int?)userAddress.AddressId.Id).ToList();
            return response;

        }

        public static List<DbSystemNode> GetServers(Session session)
        {
            var systemNode = new XPQuery<DbSystemNode>(session).ToList();
            return systemNode;
        }

        public static List<int?> GetUserNotificationSystemNodeSelectedList(Session session, int id)
        {
            // First collects the ids of the user's notifications, then the system node ids linked
            // to any of them. No Distinct is applied, so a node linked through several
            // notifications appears several times.
            var unids = new XPQuery<DbUserNotification>(session).Where(un => un.UserId.Id == id).Select(un => un.Id).ToList();
            var response = new XPQuery<DbUserNotificationSystemNode>(session).Where(unsn => unids.Contains(unsn.UserNotificationId.Id)).Select(unsn => (int?)unsn.SystemNodeId.Id).ToList();
            return response;
        }

        public static List<int?> GetUserNotificationAddressSelectedList(Session session, int id)
        {
            // Same two-step lookup as the system-node variant, returning address ids, which can
            // also repeat across notifications.
            var unids = new XPQuery<DbUserNotification>(session).Where(un => un.UserId.Id == id).Select(un => un.Id).ToList();
            var response = new XPQuery<DbUserNotificationAddress>(session).Where(unsn => unids.Contains(unsn.UserNotificationId.Id)).Select(unsn => (int?)unsn.AddressId.Id).ToList();
            return response;
        }
    }
}
