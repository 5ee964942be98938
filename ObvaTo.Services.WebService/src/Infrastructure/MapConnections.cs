/*
 * Keeps one VspClientСontainer per user key and forwards its events to every SignalR connection
 * that user has open. MapConnections holds a locked dictionary from user key to MapConnection. Add
 * creates the entry on first sight and registers the connection id, and the Remove overloads drop
 * ids and dispose the client once a user's last id is gone. Each MapConnection attaches lambdas to
 * the client's events in its constructor, and each lambda takes a read lock on the id set and
 * pushes a hub message to every id in turn. Wherever both locks are held here, the dictionary lock
 * is taken first and the id set second.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using Microsoft.AspNetCore.SignalR;
using ObvaTo.Services.WebService.AppEventArgs;
using Newtonsoft.Json;
using ObvaTo.Data.SpDef;
using Newtonsoft.Json.Linq;
using System.Linq;
using ObvaTo.Services.WebService.Models;
using ObvaTo.Services.WebService.JsonConverters;
using Newtonsoft.Json.Serialization;

namespace ObvaTo.Services.WebService.Infrastructure
{
    /// <summary>
    /// Binds one user's client container to the set of SignalR connection ids that receive its
    /// events; the set is shared with MapConnections, which adds and removes ids under its write
    /// lock.
    /// </summary>
    public sealed class MapConnection
    {
        /// <summary>
        /// Hub context used to address single clients by connection id; it comes from the
        /// MapConnections that creates this object.
        /// </summary>
        private readonly IHubContext<ServiceHub> HubContext;
        public VspClientСontainer VspClient { get; }
        /// <summary>
        /// Connection ids for this user, guarded by a named lock; readers hold a read ticket while
        /// iterating, so Add and Remove cannot change the set mid-loop. The set starts empty, and
        /// the first id is added by MapConnections.Add right after construction.
        /// </summary>
        public LockObject<HashSet<string>> SignalRConnections { get; } = new LockObject<HashSet<string>>(nameof(SignalRConnections), new HashSet<string>());
        /// <summary>
        /// Camel-case settings used when re-serializing the event JSON for the "si" and
        /// "deleteObject" messages.
        /// </summary>
        private JsonSerializerSettings SerializerSettings { get; }

        /// <summary>
        /// The key is the user key from MapConnections and is passed with the first connection id
        /// and password to the container. Handlers are attached here, so events raised before the
        /// first id is added find an empty set and reach nobody.
        /// </summary>
        public MapConnection(IHubContext<ServiceHub> hubContext, string key, string connectionId, string password)
        {
            HubContext = hubContext;
            VspClient = new VspClientСontainer(connectionId, key, password);
            SerializerSettings = new JsonSerializerSettings()
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            };

            // Each handler below follows the same pattern: take a read ticket on the id set, then
            // send one message per id and block on Wait. Sends therefore happen one after another
            // while the lock is held, and a failed send surfaces as an exception that ends the
            // loop for the remaining ids.
            VspClient.SI += new EventHandler<SIEventArgs>((o, e) =>
            {
                VspClientСontainer container = (VspClientСontainer)o;
                using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
                {
                    foreach (string connection in sigr.Object)
                        HubContext.Clients.Client(connection).SendCoreAsync("si", new object[] { JsonConvert.SerializeObject(e.Json, SerializerSettings) }).Wait();
                }
            });
            // The payload is the whole container serialized through VspClientJsonConverter into a
            // JObject, not the event arguments.
            VspClient.OpenStateChange += new EventHandler<OpenStateChaneEventArgs>((o, e) =>
            {
                VspClientСontainer container = (VspClientСontainer)o;
                using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
                {
                    foreach (string connection in sigr.Object)
                        HubContext.Clients.Client(connection).SendCoreAsync("vspStateChange", new object[] { JObject.FromObject(VspClient, new JsonSerializer() { Converters = { new VspClientJsonConverter() } }) }).Wait();
                }
            });
            // Pushes changed objects only for the types tested below; any other type yields no
            // message. A DbGroupConnection is handled by whether it is alone and how many equips
            // it holds.
            VspClient.ObjectChanged += new EventHandler<ObjectUpdateEventArgs>((o, e) =>
            {
                VspClientСontainer container = (VspClientСontainer)o;
                using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
                {
                    foreach (string connection in sigr.Object)
                    {
                        // The type is read inside the loop, so the same decision is repeated for
                        // each connection id.
                        Type type = e.Object.GetType();
                        if (type == typeof(DbGroupConnection))
                        {
                            DbGroupConnection groupConnection = (DbGroupConnection)e.Object;
                            // For an alone group with exactly one equip, clients get a delete for
                            // the group followed by an update for its single equip. An alone group
                            // with zero or several equips sends nothing.
                            if (groupConnection.IsAlone)
                            {
                                if (groupConnection.Equips.Count == 1)
                                {
                                    // The delete payload carries the group's id and class type.
                                    // When SystemNodeId is set, it also carries a parent item with
                                    // that node's id and class type; when SystemNodeId is null,
                                    // the parent is null. DbObjectDeleteConverter shapes this
                                    // item.
                                    HubContext.Clients.Client(connection).SendCoreAsync("deleteObject", new object[] { JsonConvert.SerializeObject(new Item<Type>()
                                    {
                                        Id = groupConnection.Id,
                                        Type = groupConnection.ClassInfo.ClassType,
                                        Parent = groupConnection.SystemNodeId == null ? null : new Item<Type>()
                                        {
                                            Id = groupConnection.SystemNodeId.Id,
                                            Type = groupConnection.SystemNodeId.ClassInfo.ClassType
                                        }
                                    }, new DbObjectDeleteConverter()) }).Wait();
                                    // The loop runs exactly once here, because Count was checked
                                    // to be 1.
                                    foreach (DbEquip equip in groupConnection.Equips)
                                        HubContext.Clients.Client(connection).SendCoreAsync("updateObject",
                                            new object[] { JsonConvert.SerializeObject(equip, new DbObjectSiAddConverter(container.StatusInfo)) }).Wait();
                                }
                            }
                            else
                            {
                                // A group that is not alone is sent as an update itself, with
                                // status info from the container added by DbObjectSiAddConverter.
                                // If it holds a single equip, that equip is also sent, so the
                                // client gets two updates.
                                HubContext.Clients.Client(connection).SendCoreAsync("updateObject",
                                    new object[] { JsonConvert.SerializeObject(groupConnection, new DbObjectSiAddConverter(container.StatusInfo)) }).Wait();
                                // With zero equips or more than one, only the group update goes
                                // out.
                                if(groupConnection.Equips.Count == 1)
                                {
                                    foreach (DbEquip equip in groupConnection.Equips)
                                        HubContext.Clients.Client(connection).SendCoreAsync("updateObject",
                                            new object[] { JsonConvert.SerializeObject(equip, new DbObjectSiAddConverter(container.StatusInfo)) }).Wait();
                                }
                            }
                        }
                        else if (type == typeof(DbEquipList) || type == typeof(DbSystemNode) || type == typeof(DbEquip) || type == typeof(DbReport) || type == typeof(DbUser)
                            || type == typeof(DbUserGroupItem) || type == typeof(DbReportTask) || type == typeof(DbBalanceGroup) || type == typeof(DbMeasureSchemeGroup) || type == typeof(DbMeasureSchemeList)
                            || type == typeof(DbNode) || type == typeof(DbAddress) || type == typeof(DbMeasureScheme) || type == typeof(DbSet) || type == typeof(DbSetEquip) || type == typeof(DbUserGroup)
                            || type == typeof(DbCustomProperty) || type == typeof(DbEquipReport) || type == typeof(DbMeasureSchemeReport) || type == typeof(DbSymbolScheme) || type == typeof(DbEquipType)
                            || type == typeof(DbTemperatureOutside) || type == typeof(DbTemperatureGraph))
                        {
                            // Exact type equality is tested, so subclasses of the listed types are
                            // not forwarded.
                            HubContext.Clients.Client(connection).SendCoreAsync("updateObject", new object[] { JsonConvert.SerializeObject(e.Object, new DbObjectSiAddConverter(container.StatusInfo)) }).Wait();
                        }
                    }
                }


            });
            // The deletion JSON from the event is re-serialized with camel-case names and sent as
            // is; deletes have no type filtering.
            VspClient.ObjectDeleted += new EventHandler<ObjectDeleteEventArgs>((o, e) =>
            {
                VspClientСontainer container = (VspClientСontainer)o;
                using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
                {
                    foreach (string connection in sigr.Object)
                        HubContext.Clients.Client(connection).SendCoreAsync("deleteObject", new object[] { JsonConvert.SerializeObject(e.Json, SerializerSettings) }).Wait();
                }
            });
            // Sends the full name taken from the container's current user, not from the event
            // arguments.
            VspClient.NotAuthentificated += new EventHandler<EventArgs>((o, e) => 
            {
                VspClientСontainer container = (VspClientСontainer)o;
                using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
                {
                    foreach (string connection in sigr.Object)
                        HubContext.Clients.Client(connection).SendCoreAsync("onNotAuthentificated", new object[] { container.User.FullName }).Wait();
                }
            });
            VspClient.UserChanged += new EventHandler<UserUpdateEventArgs>((o, e) => 
            {
                VspClientСontainer container = (VspClientСontainer)o;
                using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
                {
                    foreach (string connection in sigr.Object)
                        HubContext.Clients.Client(connection).SendCoreAsync("onNotAuthentificated", new object[] { e.User.FullName }).Wait();
                }
            });
        }
        /// <summary>
        /// Returns a copy of the ids taken under a read lock, so callers can enumerate or keep it
        /// after the lock is released; later Add or Remove calls do not change the copy.
        /// </summary>
        public string[] Connections
        {
            get
            {
                using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
                    return sigr.Object.ToArray();
            }
        }

        private void VspClient_SI(object o, SIEventArgs e)
        {
            VspClientСontainer container = (VspClientСontainer)o;
            using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
            {
                foreach (string connection in sigr.Object)
                    HubContext.Clients.Client(connection).SendCoreAsync("si", new object[] { JsonConvert.SerializeObject(e.Json, SerializerSettings) }).Wait();
            }
        }
        private void VspClient_OpenStateChange(object o, OpenStateChaneEventArgs e)
        {
            VspClientСontainer container = (VspClientСontainer)o;
            using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
            {
                foreach (string connection in sigr.Object)
                    HubContext.Clients.Client(connection).SendCoreAsync("vspStateChange", new object[] { JObject.FromObject(VspClient, new JsonSerializer() { Converters = { new VspClientJsonConverter() } })}).Wait();
            }
        }
        private void VspClient_ObjectFormed(object o, ObjectUpdateEventArgs e)
        {
            VspClientСontainer container = (VspClientСontainer)o;
            using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
            {
                foreach (string connection in sigr.Object)
                {
                    Type type = e.Object.GetType();
                    if (type == typeof(DbGroupConnection))
                    {
                        DbGroupConnection groupConnection = (DbGroupConnection)e.Object;
                        if (groupConnection.IsAlone)
                        {
                            if (groupConnection.Equips.Count == 1)
                            {
                                HubContext.Clients.Client(connection).SendCoreAsync("deleteObject", new object[] { JsonConvert.SerializeObject(new Item<Type>()
                                {
                                    Id = groupConnection.Id,
                                    Type = groupConnection.ClassInfo.ClassType,
                                    Parent = groupConnection.SystemNodeId == null ? null : new Item<Type>()
                                    {
                                        Id = groupConnection.SystemNodeId.Id,
                                        Type = groupConnection.SystemNodeId.ClassInfo.ClassType
                                    }
                                }, new DbObjectDeleteConverter()) }).Wait();
                                foreach (DbEquip equip in groupConnection.Equips)
                                    HubContext.Clients.Client(connection).SendCoreAsync("updateObject",
                                        new object[] { JsonConvert.SerializeObject(equip, new DbObjectSiAddConverter(container.StatusInfo)) }).Wait();
                            }
                        }
                        else
                        {
                            HubContext.Clients.Client(connection).SendCoreAsync("updateObject",
                                new object[] { JsonConvert.SerializeObject(groupConnection, new DbObjectSiAddConverter(container.StatusInfo)) }).Wait();
                            if (groupConnection.Equips.Count == 1)
                            {
                                foreach (DbEquip equip in groupConnection.Equips)
                                    HubContext.Clients.Client(connection).SendCoreAsync("updateObject",
                                        new object[] { JsonConvert.SerializeObject(equip, new DbObjectSiAddConverter(container.StatusInfo)) }).Wait();
                            }
                        }
                    }
                    else if(type == typeof(DbEquipList) || type == typeof(DbSystemNode) || type == typeof(DbEquip) || type == typeof(DbReport) || type == typeof(DbUser)
                        || type == typeof(DbUserGroupItem) || type == typeof(DbReportTask) || type == typeof(DbBalanceGroup) || type == typeof(DbMeasureSchemeGroup) || type == typeof(DbMeasureSchemeList)
                        || type == typeof(DbNode) || type == typeof(DbAddress) || type == typeof(DbMeasureScheme) || type == typeof(DbSet) || type == typeof(DbSetEquip) || type == typeof(DbUserGroup)
                        || type == typeof(DbCustomProperty) || type == typeof(DbEquipReport) || type == typeof(DbMeasureSchemeReport) || type == typeof(DbSymbolScheme) || type == typeof(DbEquipType)
                        || type == typeof(DbTemperatureOutside) || type == typeof(DbTemperatureGraph))
                    {
                        HubContext.Clients.Client(connection).SendCoreAsync("updateObject", new object[] { JsonConvert.SerializeObject(e.Object, new DbObjectSiAddConverter(container.StatusInfo)) }).Wait();
                    }
                }
            }
        }
        private void VspClient_ObjectDeleted(object o, ObjectDeleteEventArgs e)
        {
            VspClientСontainer container = (VspClientСontainer)o;
            using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
            {
                foreach (string connection in sigr.Object)
                    HubContext.Clients.Client(connection).SendCoreAsync("deleteObject", new object[] { JsonConvert.SerializeObject(e.Json, SerializerSettings) }).Wait();
            }
        }
        private void VspClient_NotAuthentificated(object o, EventArgs e)
        {
            VspClientСontainer container = (VspClientСontainer)o;
            using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
            {
                foreach (string connection in sigr.Object)
                    HubContext.Clients.Client(connection).SendCoreAsync("onNotAuthentificated", new object[] { container.User.FullName }).Wait();
            }
        }
        private void VspClient_UserChanged(object o, UserUpdateEventArgs e)
        {
            VspClientСontainer container = (VspClientСontainer)o;
            using (LockTicket<HashSet<string>> sigr = SignalRConnections.Read())
            {
                foreach (string connection in sigr.Object)
                    HubContext.Clients.Client(connection).SendCoreAsync("onNotAuthentificated", new object[] { e.User.FullName }).Wait();
            }
        }
    }
    /// <summary>
    /// Registry of per-user MapConnection objects keyed by user key; every access goes through a
    /// reader or writer ticket on the dictionary.
    /// </summary>
    public sealed class MapConnections
    {
        private IHubContext<ServiceHub> HubContext;
        /// <summary>
        /// Dictionary from user key to its MapConnection. Keys compare with the default ordinal
        /// string comparer, so keys that differ only in case are separate users.
        /// </summary>
        private readonly LockObject<Dictionary<string, MapConnection>> Connections = new LockObject<Dictionary<string, MapConnection>>(nameof(Connections), new Dictionary<string, MapConnection>());

        public MapConnections() { }
        public MapConnections(IHubContext<ServiceHub> hubContext)
        {
            HubContext = hubContext;
        }

        /// <summary>
        /// Returns null for an unknown user rather than throwing; a null user still throws
        /// ArgumentNullException from TryGetValue.
        /// </summary>
        public MapConnection this[string user]
        { 
            get
            {
                using (LockTicket<Dictionary<string, MapConnection>> lt = Connections.Read())
                    return lt.Object.TryGetValue(user, out MapConnection connection) ? connection : null;
            }
        }
        /// <summary>
        /// Counts users, not connection ids; a user with three open connections counts once.
        /// </summary>
        public int Count
        {
            get
            {
                using (LockTicket<Dictionary<string, MapConnection>> lt = Connections.Read())
                    return lt.Object.Count;
            }
        }
        /// <summary>
        /// Creates a MapConnection only for a new user. For later calls with the same user,
        /// connectionId is only added to the set and password is not used, so the container keeps
        /// the values from the first call. Returns the existing or new entry.
        /// </summary>
        public MapConnection Add(string user, string connectionId, string password)
        {
            using (LockTicket<Dictionary<string, MapConnection>> lt = Connections.Write())
            {
                // The check and the insert happen under the same write lock, so two concurrent
                // calls for one new user cannot both create a container.
                if (!lt.Object.TryGetValue(user, out MapConnection connection))
                {
                    connection = new MapConnection(HubContext, user, connectionId, password);
                    lt.Object.Add(user, connection);
                }
                // The id set is locked inside the dictionary lock. A duplicate id is absorbed by
                // the HashSet, so calling Add twice with one id leaves one entry, and a single
                // later Remove clears it.
                using (LockTicket<HashSet<string>> sigr = connection.SignalRConnections.Write())
                {
                    sigr.Object.Add(connectionId);
                }
                return connection;
            }
        }
        /// <summary>
        /// Drops a user however many connections remain and hands back the ids it had at removal.
        /// Returns false with null ids when the user is unknown.
        /// </summary>
        public bool Remove(string user, out string[] connectionIds)
        {
            using (LockTicket<Dictionary<string, MapConnection>> lt = Connections.Write())
            {
                if (lt.Object.TryGetValue(user, out MapConnection connection))
                {
                    // Connections takes a read lock on the id set while the dictionary write lock
                    // is held, the same dictionary-then-set order as Add.
                    connectionIds = connection.Connections;
                    // The container is disposed before the entry is removed; both steps run under
                    // the write lock, so lookups made afterwards no longer find this key.
                    connection.VspClient.Dispose();
                    lt.Object.Remove(user);
                    return true;
                }
                connectionIds = null;
                return false;
            }
        }
        /// <summary>
        /// Detaches one connection id and tears a user down only when that was its last id.
        /// Example: user A holds {c1, c2}; Remove("A", "c1") leaves {c2} and keeps A, and a
        /// following Remove("A", "c2") empties the set, disposes A's container and removes A.
        /// </summary>
        public void Remove(string user, string connectionId)
        {
            using (LockTicket<Dictionary<string, MapConnection>> lt = Connections.Write())
            {
                // Without a user, the id is removed from every user that holds it. Example: A has
                // {c1, c2} and B has {c1}; Remove("", "c1") leaves A with {c2} and removes B
                // entirely.
                if (user.IsNullOrEmpty())
                {
                    // Iterates a ToArray snapshot, because removing a key from the dictionary
                    // while enumerating it directly would throw InvalidOperationException.
                    foreach (KeyValuePair<string, MapConnection> kv in lt.Object.ToArray())
                    {
                        using (LockTicket<HashSet<string>> sigr = kv.Value.SignalRConnections.Write())
                        {
                            // A user is torn down only when this call actually removed the id and
                            // the set is now empty; a user whose set lacked the id is left alone,
                            // even if its set is empty.
                            if (sigr.Object.Remove(connectionId) && sigr.Object.Count == 0)
                            {
                                kv.Value.VspClient.Dispose();
                                lt.Object.Remove(kv.Key);
                            }
                        }
                    }
                }
                else
                {
                    // An unknown user is ignored silently.
                    if (!lt.Object.TryGetValue(user, out MapConnection connection))
                        return;
                    using (LockTicket<HashSet<string>> sigr = connection.SignalRConnections.Write())
                    {
                        if(sigr.Object.Remove(connectionId) && sigr.Object.Count == 0)
                        {
                            connection.VspClient.Dispose();
                            lt.Object.Remove(user);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns a copied array of the user's ids, or an empty array for an unknown user. Callers
        /// need no null check, unlike Remove, which yields null ids when the user is missing.
        /// </summary>
        public string[] GetConnections(string user)
        {
            using (LockTicket<Dictionary<string, MapConnection>> lt = Connections.Read())
            {
                if (lt.Object.TryGetValue(user, out MapConnection connection))
                    return connection.Connections;
            }

            // Reached only after the read ticket is disposed; the shared empty array instance is
            // returned.
            return Array.Empty<string>();
        }
    }
}
