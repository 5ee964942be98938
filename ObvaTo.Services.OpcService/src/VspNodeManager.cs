/*
 * Publishes equipment data from an XPO database as an OPC UA address space and passes client reads
 * and writes through to device transports. The tree has five levels: system node, group
 * connection, equipment, equipment-set pair, and set parameter. CreateAddressSpace builds it from
 * the session. DataEventToCollections keeps it current as database change events arrive; both go
 * through UpdateObject and UpdateObjectNode, which create any missing ancestors, while RemoveNode
 * prunes folders that end up empty. Subscriptions, reads and writes become VspNodeTask entries in
 * ActiveTasks, grouped by group-connection id. Process turns finished device tasks into variable
 * values and starts new polls or writes. All of this shared state is guarded by the base class
 * Lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using Opc.Ua;
using Opc.Ua.Server;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using DevExpress.Xpo.Helpers;
using System.Collections;

namespace ObvaTo.Services.OpcService
{
    /// <summary>
    /// Node manager built on CustomNodeManager2 that also implements ITsOpcEquipTaskSubscription.
    /// Process passes this instance to transport.AcceptTask as the subscriber and removes it from
    /// EquipTask.Subscriptions once the task's result has been taken.
    /// </summary>
    class VspNodeManager : CustomNodeManager2, ITsOpcEquipTaskSubscription
    {
        /// <summary>
        /// Owning server. It supplies the XPO Session used for every query and the
        /// SubscriptionClasses set that decides which database change events alter nodes.
        /// </summary>
        VspOpcServer OpcServer;
        /// <summary>
        /// Namespace index for every node id this manager creates. It is assigned in
        /// CreateAddressSpace and read by New, GetNodeId and LoadData.
        /// </summary>
        ushort m_dataNamespaceIndex;
        ushort m_typesNamespaceIndex;
        /// <summary>
        /// Counter behind New. It starts one below Configuration.NextUnusedId, so the first
        /// generated numeric id equals NextUnusedId (for example, 1000 gives 999 here and 1000 from
        /// the first New).
        /// </summary>
        long m_lastUsedId;
        /// <summary>
        /// Standard Objects folder, taken from the diagnostics node manager. The Equips folder is
        /// created beneath it.
        /// </summary>
        NodeState nodeObjects;
        /// <summary>
        /// Root folder of the tree. GetParentObjectNode returns it as the parent of every
        /// DbSystemNode.
        /// </summary>
        BaseObjectState nodeEquips;
        /// <summary>
        /// Fastest sampling interval requested so far, in milliseconds. Int32.MaxValue means
        /// nothing is being sampled. StartSampling only ever lowers it and StopSampling resets it.
        /// </summary>
        int m_minimumSamplingInterval;

        /// <summary>
        /// Only NextUnusedId and MinimumSamplingInterval are read from this configuration in this
        /// class.
        /// </summary>
        VspNodeManagerConfiguration Configuration { get; set; }
        /// <summary>
        /// Active tasks, one list per group-connection id. A list is created on demand by GetTasks
        /// and dropped by RemoveTask once it is empty, so Process can poll one group connection at
        /// a time.
        /// </summary>
        Dictionary<int, List<VspNodeTask>> ActiveTasks { get; set; }

        /// <summary>
        /// When true, RemoveEmptyNode removes group-connection and equipment folders that are left
        /// with no children.
        /// </summary>
        bool RemoveEmptyNodes = true;

        public VspNodeManager(VspOpcServer opcServer, IServerInternal server, ApplicationConfiguration configuration)
            : base(server, configuration, new string[] 
            {
            })
        {
            // Stored before anything else because every database query and event filter goes
            // through it.
            OpcServer = opcServer;
            // Types URI first, data URI second. CreateAddressSpace resolves both to server indexes
            // with GetIndexOrAppend.
            NamespaceUris = new List<string>()
            {
                "http://instruments.example/Sp/Opc/Types/",
                "http://instruments.example/Sp/Opc/Data/",
            };
            Configuration = new VspNodeManagerConfiguration();
            // Starts the id counter one below the configured next id; New pre-increments it.
            m_lastUsedId = Configuration.NextUnusedId - 1;
            // No sampling has been requested yet.
            m_minimumSamplingInterval = Int32.MaxValue;

            ActiveTasks = new Dictionary<int, List<VspNodeTask>>();
        }

        /// <summary>
        /// Pushes one harvested result into its variable. The update runs under Lock so it cannot
        /// interleave with Process or with address-space changes.
        /// </summary>
        public void OnDataChange(UpdateValueArgs args)
        {
            lock (Lock)
            {
                args.Variable.Value = args.Value;
                // Only parameter nodes whose EngineeringUnits property exists get units. The units
                // come from the measure unit of the result, which Process may have converted.
                if (args.Variable.EngineeringUnits != null)
                {
                    var euInfo = VspOpcHelper.GetEUInformation(args.MeasureUnit);
                    // The units property is reassigned only when the != comparison reports a
                    // difference.
                    if (args.Variable.EngineeringUnits.Value != euInfo)
                        args.Variable.EngineeringUnits.Value = euInfo;
                }
                args.Variable.StatusCode = args.StatusCode;
                args.Variable.Timestamp = args.Timestamp;

                // Reports the accumulated value, status and timestamp changes to monitored items
                // and resets the change masks.
                args.Variable.ClearChangeMasks(SystemContext, false);
            }
        }

        /// <summary>
        /// Changes only quality and timestamp and leaves the value alone. Process uses this to
        /// downgrade a variable between polls.
        /// </summary>
        public void OnDataChange(OpcNodeEquipSetParam variable, StatusCode statusCode, DateTime timestamp)
        {
            lock (Lock)
            {
                variable.StatusCode = statusCode;
                variable.Timestamp = timestamp;

                variable.ClearChangeMasks(SystemContext, false);
            }
        }

        // Returns a unique handle for the node.
        public override NodeId New(ISystemContext context, NodeState node)
        {
            // IncrementIdentifier advances the shared counter and returns the new value. That
            // value is cast to uint and placed in the data namespace.
            var newId = (uint)Utils.IncrementIdentifier(ref m_lastUsedId);
            return new NodeId(newId, m_dataNamespaceIndex);
        }

        /// <summary>
        /// Creates the address space from the database
        /// </summary>
        public override void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
            // The log is optional, so each write is guarded by a null check.
            if (Program.Log != null)
                Program.Log.Write(VspLogMessageType.Debug, $"VspNodeManager: Load nodes started");
            lock (Lock)
            {
                // Both namespaces are resolved before LoadData because GetNodeId and the Equips
                // folder id depend on m_dataNamespaceIndex.
                m_typesNamespaceIndex = Server.NamespaceUris.GetIndexOrAppend("http://instruments.example/Sp/Opc/Types/");
                m_dataNamespaceIndex = Server.NamespaceUris.GetIndexOrAppend("http://instruments.example/Sp/Opc/Data/");
                LoadData(externalReferences);
            }
            if (Program.Log != null)
                Program.Log.Write(VspLogMessageType.Debug, $"VspNodeManager: Load nodes completed");
        }

        /// <summary>
        /// Returns the predefined node unchanged.
        /// </summary>
        protected override NodeState AddBehaviourToPredefinedNode(ISystemContext context, NodeState predefinedNode)
        {
            BaseObjectState passiveNode = predefinedNode as BaseObjectState;

            if (passiveNode == null)
            {
                return predefinedNode;
            }

            return predefinedNode;
        }

        #region NodeManager handle attrib changed

        /// <summary>
        /// Selects the monitored items this manager samples itself. The item must watch the Value
        /// attribute of an OpcNodeEquipSetParam whose parent is an OpcNodeEquipSet. Anything else
        /// returns false, so the handlers below do nothing for it.
        /// </summary>
        private bool SystemScanRequired(MonitoredNode2 monitoredNode, IDataChangeMonitoredItem2 monitoredItem)
        {
            if (monitoredItem == null)
            {
                return false;
            }
            // only monitor set parameter variables.
            OpcNodeEquipSetParam variable = monitoredNode.Node as OpcNodeEquipSetParam;
            if (variable == null)
            {
                return false;
            }
            if (monitoredItem.AttributeId == Attributes.Value &&
                variable.Parent is OpcNodeEquipSet)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles a monitored item creation request.
        /// </summary>
        protected override void OnMonitoredItemCreated(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
            // all notifications handled through sampling.
            if (SystemScanRequired(handle.MonitoredNode, monitoredItem) &&
                monitoredItem.MonitoringMode != MonitoringMode.Disabled)
            {
                // The items that reach this point were already checked by SystemScanRequired.
                OpcNodeEquipSetParam variable = handle.Node as OpcNodeEquipSetParam;
                // No write value is passed, so this only registers the item in its task and may
                // lower the global sampling interval to the item's interval.
                StartMonitoringValue(variable, monitoredItem, null);
            }
        }

        /// <summary>
        /// Handles a monitored item modification.
        /// </summary>
        protected override void OnMonitoredItemModified(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
            // all notifications handled through sampling.
            if (SystemScanRequired(handle.MonitoredNode, monitoredItem))
            {
                // A modification that leaves the item disabled has no effect here; turning
                // monitoring off is handled in OnMonitoringModeChanged.
                if (monitoredItem.MonitoringMode != MonitoringMode.Disabled)
                {
                    OpcNodeEquipSetParam variable = handle.Node as OpcNodeEquipSetParam;
                    // Stopping and then starting again picks up a changed sampling interval. A
                    // task with a queued write or a running device task is kept and only
                    // re-registered, so that work is not dropped.
                    lock (Lock)
                    {
                        var nodeTask = FindTask(variable);
                        if (nodeTask == null || (nodeTask.WriteValues.Count == 0 && nodeTask.EquipTask == null))
                            StopMonitoringValue(variable, monitoredItem);
                        // If the task was kept, StartMonitoringValue replaces the item by its id
                        // in MonitoredItems and passes the new interval to StartSampling.
                        StartMonitoringValue(variable, monitoredItem, null);
                    }
                }
            }
        }

        /// <summary>
        /// Handles a monitored item deletion.
        /// </summary>
        protected override void OnMonitoredItemDeleted(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
            // all notifications handled through sampling.
            if (SystemScanRequired(handle.MonitoredNode, monitoredItem))
            {
                OpcNodeEquipSetParam variable = handle.Node as OpcNodeEquipSetParam;
                // The task itself is removed only when it has no monitored items left and no
                // one-off read is pending.
                StopMonitoringValue(variable, monitoredItem);
            }
        }


        /// <summary>
        /// Handles a monitoring mode change.
        /// </summary>
        protected override void OnMonitoringModeChanged(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem, MonitoringMode previousMode, MonitoringMode monitoringMode)
        {
            if (SystemScanRequired(handle.MonitoredNode, monitoredItem))
            {
                OpcNodeEquipSetParam variable = handle.Node as OpcNodeEquipSetParam;
                // Moving from an active mode to Disabled detaches the item.
                if (previousMode != MonitoringMode.Disabled && monitoredItem.MonitoringMode == MonitoringMode.Disabled)
                {
                    StopMonitoringValue(variable, monitoredItem);
                }
                // Moving from Disabled to an active mode attaches it again. A change between
                // Reporting and Sampling triggers neither branch.
                if (previousMode == MonitoringMode.Disabled && monitoredItem.MonitoringMode != MonitoringMode.Disabled)
                {
                    StartMonitoringValue(variable, monitoredItem, null);
                }
            }
        }
        #endregion

        /// <summary>
        /// Builds the initial tree. It creates the Equips folder, preloads the entity tables, then
        /// walks system nodes, their group connections and the equipment that has OPC-enabled sets.
        /// </summary>
        void LoadData(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
            nodeObjects = this.Server.DiagnosticsNodeManager.Find(ObjectIds.ObjectsFolder);
            nodeEquips = new BaseObjectState(nodeObjects);
            // Uses a fixed string id, unlike every other node, whose id comes from GetNodeId.
            nodeEquips.NodeId = new NodeId("Equips", m_dataNamespaceIndex);
            nodeEquips.BrowseName = "Equips";
            nodeEquips.DisplayName = "Приборы";
            nodeEquips.TypeDefinitionId = ObjectTypeIds.FolderType;
            // Inverse Organizes reference to the Objects folder. AddReverseReferences at the end
            // records the matching forward reference in externalReferences, so the folder appears
            // when the Objects folder is browsed.
            nodeEquips.AddReference(ReferenceTypeIds.Organizes, true, ObjectIds.ObjectsFolder);
            AddPredefinedNode(SystemContext, nodeEquips);

            // ToArray forces each query to run. Only the system nodes are kept; the other four
            // result sets are discarded after loading. The loaded classes have instances in the
            // session, which the identity-map check in DataEventToCollections tests.
            var dbSystemNodes = OpcServer.Session.Query<DbSystemNode>().ToArray();
            OpcServer.Session.Query<DbEquipType>().ToArray();
            OpcServer.Session.Query<DbGroupConnection>().ToArray();
            OpcServer.Session.Query<DbEquip>().ToArray();
            OpcServer.Session.Query<DbSet>().ToArray();
            
            // Every system node gets a node, even one with no group connections below it.
            foreach (var dbSystemNode in dbSystemNodes)
            {
                UpdateObject(dbSystemNode);

                var groupConnections = OpcServer.Session.Query<DbGroupConnection>().Where(it => it.SystemNodeId.Id == dbSystemNode.Id).ToArray();
                foreach (var groupConnection in groupConnections)
                {
                    // Maps each equipment of the group connection to its equipment sets whose
                    // Set.IsOpcAllowed is true. An equipment with an empty list gets no node.
                    var sets = OpcServer.Session.Query<DbEquip>().Where(it => it.GroupConnectionId.Id == groupConnection.Id).ToDictionary(k => k, v => v.GetEquipSets().Where(c => c.Set.IsOpcAllowed).ToList());
                    // A group connection with no OPC-enabled sets on any of its equipment is
                    // skipped entirely.
                    if (sets.Any(c => c.Value.Count > 0))
                    {
                        // Placement rule used throughout: a group connection gets its own folder
                        // unless IsAlone is true and exactly one of its equipment has no parent
                        // equipment. For example, IsAlone with one root equipment puts that
                        // equipment directly under the system node, while IsAlone with two root
                        // equipment creates the folder. GetParentObjectNode applies the same rule.
                        if (!groupConnection.IsAlone || sets.Keys.Count(it => it.EquipId == null) != 1)
                        {
                            UpdateObject(groupConnection);
                        }
                        foreach (var items in sets)
                        {
                            if (items.Value.Count > 0)
                            {
                                // Creates the equipment node together with its set nodes and their
                                // parameter nodes.
                                UpdateObject(items.Key);
                            }
                        }
                    }
                    
                }

            }

            AddReverseReferences(externalReferences);
        }

        /// <summary>
        /// Applies database change notifications. args maps each class to the removed or updated
        /// objects, keyed by id. A class is looked at when the session already holds instances of
        /// it or when it is a subscription class. Only subscription classes get past the first
        /// check in OnRemoveDbObject or OnUpdateDbObject.
        /// </summary>
        public void DataEventToCollections(object sender, DataEventToCollectionsEventArgs args)
        {
            ICollection collection;
            bool isSubscriptionClass;
            foreach (var item in args.ObjectsToRemove)
            {
                collection = SessionIdentityMap.GetMap(OpcServer.Session, item.Key) as ICollection;
                isSubscriptionClass = OpcServer.SubscriptionClasses.Contains(item.Key);
                // When GetMap returns null, the ?. operator yields null and the comparison is
                // false.
                if ((collection?.Count > 0) || isSubscriptionClass)
                    foreach (var item2 in item.Value)
                    {
                        // Removal entries that carry no object are skipped.
                        if (item2.Value.Object != null)
                            OnRemoveDbObject(new DataEventObjectInfo(item2.Value.Object, item2.Value.Properties), isSubscriptionClass);
                    }
            }
            foreach (var item in args.ObjectsToUpdate)
            {
                collection = SessionIdentityMap.GetMap(OpcServer.Session, item.Key) as ICollection;
                isSubscriptionClass = OpcServer.SubscriptionClasses.Contains(item.Key);
                if ((collection?.Count > 0) || isSubscriptionClass)
                    foreach (var obj in OpcServer.Session.GetObjectsByKey(item.Key, item.Value.Keys, true).Cast<object>().ToArray())
                    {
                        if (obj != null)
                        {
                            // The object's key, cast to int, looks up its entry in item.Value to
                            // get the changed property info.
                            var fakeid = (int)item.Key.GetId(obj);
                            OnUpdateDbObject(new DataEventObjectInfo(obj, item.Value[fakeid].Properties), isSubscriptionClass);
                        }
                    }
            }
        }

        /// <summary>
        /// Removes the nodes of a deleted subscription-class object. Equipment sets and set
        /// parameters can be spread over many nodes, so their nodes are found by scanning
        /// PredefinedNodes rather than by a single id.
        /// </summary>
        protected void OnRemoveDbObject(DataEventObjectInfo objectInfo, bool isSubscriptionClass)
        {
            if (!isSubscriptionClass)
                return;
            if (objectInfo.Object.GetType() == typeof(DbEquip))
            {
                // RemoveNode deletes the equipment's subtree first and then prunes empty
                // ancestors.
                RemoveObjectNode(objectInfo.Object);

                // After removing equipment from an IsAlone group connection, the placement rule is
                // re-checked against the equipment still in the database. For example, if roots A
                // and B shared a group-connection folder and B is deleted, A becomes the only
                // root. UpdateObjectNode then moves A under the system node and prunes the
                // group-connection folder that is now empty.
                if (((DbEquip)objectInfo.Object).GroupConnectionId.IsAlone)
                {
                    var equips = OpcServer.Session.Query<DbEquip>().Where(c => c.GroupConnectionId == ((DbEquip)objectInfo.Object).GroupConnectionId).ToArray();
                    if (equips.Count(it => it.EquipId == null) == 1)
                    {
                        foreach (var item in equips)
                        {
                            UpdateObjectNode(item);
                        }
                        return;
                    }
                }
            }
            else if (objectInfo.Object.GetType() == typeof(DbSet))
            {
                var dbSet = (DbSet)objectInfo.Object;
                // Removes every node for this set across all equipment. ToArray takes a snapshot
                // first because RemoveNode changes PredefinedNodes.
                foreach (var node in PredefinedNodes.Values.OfType<OpcNodeEquipSet>().Where(c => c.Set.Id == dbSet.Id).ToArray())
                    RemoveNode(node);
            }
            else if (objectInfo.Object.GetType() == typeof(DbSetParam))
            {
                var dbSetParam = (DbSetParam)objectInfo.Object;
                // Same approach for a deleted set parameter: one node per equipment that carries
                // it.
                foreach (var node in PredefinedNodes.Values.OfType<OpcNodeEquipSetParam>().Where(c => c.SetParam.Id == dbSetParam.Id).ToArray())
                    RemoveNode(node);
            }
            else
            {
                // System nodes and group connections are found directly by the id GetNodeId
                // builds.
                RemoveObjectNode(objectInfo.Object);
            }
        }

        /// <summary>
        /// Rebuilds or refreshes nodes after an update to a subscription-class object. Each branch
        /// re-applies placement, because a changed link can move nodes between parents.
        /// </summary>
        protected void OnUpdateDbObject(DataEventObjectInfo objectInfo, bool isSubscriptionClass)
        {
            if (!isSubscriptionClass)
                return;
            if (objectInfo.Object.GetType() == typeof(DbSystemNode))
            {
                UpdateObject(objectInfo.Object);
                return;
            }
            else if (objectInfo.Object.GetType() == typeof(DbGroupConnection))
            {
                var groupConnection = (DbGroupConnection)objectInfo.Object;
                var equips = OpcServer.Session.Query<DbEquip>().Where(c => c.GroupConnectionId == groupConnection).ToArray();

                // A group-connection change can switch its equipment between sitting in the folder
                // and sitting directly under the system node, so the folder decision and every
                // equipment are re-evaluated.
                if (!groupConnection.IsAlone || equips.Count(it => it.EquipId == null) != 1)
                {
                    UpdateObject(groupConnection);
                }
                foreach (var item in equips)
                {
                    // UpdateObject on equipment that has no OPC-enabled sets does nothing, so any
                    // existing node for that equipment is left as it is.
                    UpdateObject(item);
                }
                return;
            }
            else if (objectInfo.Object.GetType() == typeof(DbEquip))
            {
                // Updated equipment may have moved between group connections or changed its parent
                // equipment, so its whole group connection is re-evaluated.
                var groupConnection = ((DbEquip)objectInfo.Object).GroupConnectionId;
                var equips = OpcServer.Session.Query<DbEquip>().Where(c => c.GroupConnectionId == groupConnection).ToArray();

                if (!groupConnection.IsAlone || equips.Count(it => it.EquipId == null) != 1)
                {
                    UpdateObject(groupConnection);
                }
                foreach (var item in equips)
                {
                    UpdateObject(item);
                }
                return;
            }
            else if (objectInfo.Object.GetType() == typeof(DbSet))
            {
                var dbSet = (DbSet)objectInfo.Object;

                // Works out which equipment carries the set now. Nodes for equipment no longer
                // covered are removed, then each current pairing is created or refreshed. A
                // pairing whose set is no longer OPC-enabled is removed by UpdateObject.
                var equipSets = GetEquipSetsBySet(dbSet);
                var nodes = PredefinedNodes.Values.OfType<OpcNodeEquipSet>().Where(c => c.Set.Id == dbSet.Id).ToArray();
                if (nodes.Length != 0)
                {
                    // NodeId compares by value, so the ids rebuilt from GetNodeId match the ids of
                    // existing nodes.
                    var nodeIds = equipSets.Select(c => GetNodeId(c)).ToHashSet();
                    foreach (var node in nodes)
                    {
                        if (!nodeIds.Contains(node.NodeId))
                            RemoveNode(node);
                    }

                }
                foreach(var item in equipSets)
                    UpdateObject(item);
            }
            else if (objectInfo.Object.GetType() == typeof(DbSetParam))
            {
                var dbSetParam = (DbSetParam)objectInfo.Object;
                // Refreshes only parameter nodes that already exist under the matching set node. A
                // set parameter that has no node yet is not created here.
                foreach (var equipSetWrap in GetEquipSetsBySet(dbSetParam.SetId))
                {
                    NodeState node;
                    if (!PredefinedNodes.TryGetValue(GetNodeId(equipSetWrap), out node))
                        continue;
                    if (!(node is OpcNodeEquipSet nodeEquipSet))
                        continue;
                    var equipSetParamWrap = dbSetParam.GetEquipSetParam(equipSetWrap);
                    if (equipSetParamWrap == null)
                        continue;
                    var nodeEquipSetParam = FindObjectNode(equipSetParamWrap) as OpcNodeEquipSetParam;
                    if (nodeEquipSetParam == null)
                        continue;
                    // Skips a parameter node found through the fallback search that hangs under a
                    // different set node.
                    if (nodeEquipSetParam.Parent != nodeEquipSet)
                        continue;
                    UpdateObjectNode(equipSetParamWrap);
                }
            }
        }

        /// <summary>
        /// Resolves the equipment a set applies to. An AvailableForAll set with an equipment type
        /// covers every equipment of that type. Any other set covers only equipment linked through
        /// DbSetEquip rows. An AvailableForAll set without a type takes the second branch, where
        /// the check at the link loop rejects every link and the result is empty.
        /// </summary>
        HashSet<WrapEquipSet> GetEquipSetsBySet(DbSet dbSet)
        {
            HashSet<WrapEquipSet> equipSets = new HashSet<WrapEquipSet>();
            if (dbSet.AvailableForAll && dbSet.EquipTypeId != null)
            {
                foreach (var equip in OpcServer.Session.Query<DbEquip>().Where(it => it.EquipTypeId == dbSet.EquipTypeId).ToArray())
                {
                    equipSets.Add(new WrapEquipSet(equip, dbSet));
                }
            }
            else
            {
                foreach (var setEquip in OpcServer.Session.Query<DbSetEquip>().Where(it => it.SetId == dbSet).ToArray())
                {
                    if (!setEquip.SetId.AvailableForAll)
                        equipSets.Add(new WrapEquipSet(setEquip.EquipId, dbSet));
                }
            }
            return equipSets;
        }

        /// <summary>
        /// Recursive builder. Equipment expands into its OPC-enabled sets, and each set expands
        /// into its parameters. It returns the node for dbObject, or null when nothing was created
        /// or the node was removed.
        /// </summary>
        BaseInstanceState UpdateObject(object dbObject)
        {
            BaseInstanceState node = null;

            if (dbObject is DbSystemNode)
            {
                node = UpdateObjectNode(dbObject);
            }
            else if (dbObject is DbGroupConnection)
            {
                node = UpdateObjectNode(dbObject);
            }
            else if (dbObject is DbEquip dbEquip)
            {
                var setsEquip = dbEquip.GetEquipSets().Where(c => c.Set.IsOpcAllowed).ToList();
                // Equipment with no OPC-enabled set gets no node, and none of its existing nodes
                // are touched.
                if (setsEquip.Count > 0)
                {
                    node = UpdateObjectNode(dbEquip);
                    foreach (var set in setsEquip.Where(c => c.Set.IsOpcAllowed))
                        UpdateObject(set);
                }
            }
            else if (dbObject is WrapEquipSet dbEquipSet)
            {
                if (!dbEquipSet.Set.IsOpcAllowed)
                {
                    // A set that is no longer OPC-enabled loses its node and that node's
                    // parameters.
                    RemoveObjectNode(dbEquipSet);
                }
                else
                {
                    node = UpdateObjectNode(dbEquipSet);

                    // Parameters are created or refreshed through UpdateObjectNode, which also
                    // creates the set node if it is missing.
                    var setsParam = dbEquipSet.GetEquipSetParams();
                    if (setsParam.Count > 0)
                    {
                        foreach (var param in setsParam)
                            UpdateObjectNode(param);
                    }
                }
            }
            return node;
        }

        /// <summary>
        /// Creates or refreshes the node for obj. The parent is resolved first, which can create
        /// the whole chain of ancestors, and the method returns null when no parent can be found. A
        /// new node is filled in by OnUpdateObjectNode before AddPredefinedNode registers it, so
        /// its child units property already has its id.
        /// </summary>
        BaseInstanceState UpdateObjectNode(object obj)
        {
            var nodeParent = GetParentObjectNode(obj);
            if (nodeParent == null)
                return null;

            var node = FindObjectNode(obj);

            if (node == null)
            {
                node = CreateNode(obj, null);
                nodeParent.AddChild(node);
                OnUpdateObjectNode(node, obj);
                AddPredefinedNode(SystemContext, node);
            }
            else
            {
                bool isNew = false;
                // The id can change for a parameter whose set uses OpcNodeIdStyle 2, because that
                // id is built from names. For example, renaming the equipment changes it. The node
                // is unregistered, given the new id and registered again.
                if (node.NodeId != GetNodeId(obj))
                {
                    RemoveNode(node);
                    node.NodeId = GetNodeId(obj);
                    nodeParent.AddChild(node);
                    isNew = true;
                }
                // Moves the node when the placement rule now puts it under a different parent. The
                // old parent is then pruned if it is empty and removable.
                if (node.Parent != nodeParent)
                {
                    if (node.Parent is BaseInstanceState oldParent)
                    {
                        oldParent.RemoveChild(node);
                        RemoveEmptyNode(oldParent);
                    }
                    nodeParent.AddChild(node);
                }
                OnUpdateObjectNode(node, obj);
                if (isNew)
                    AddPredefinedNode(SystemContext, node);
            }
            return node;
        }

        /// <summary>
        /// Looks a node up by its current id. For set parameters it falls back to matching
        /// equipment id and set-parameter id, so a node still registered under an old name-based id
        /// is found and can be re-keyed by UpdateObjectNode.
        /// </summary>
        BaseInstanceState FindObjectNode(object obj)
        {
            if (obj is WrapEquipSetParam objEquipSetParam)
            {
                BaseInstanceState node;
                if ((node = FindNodeById(GetNodeId(obj))) != null)
                    return node;
                return (BaseInstanceState)PredefinedNodes.Values.FirstOrDefault<NodeState>(c =>
                {
                    var node = c as OpcNodeEquipSetParam;
                    return
                        node != null
                        &&
                        node.Equip.Id == objEquipSetParam.Equip.Id
                        &&
                        node.SetParam.Id == objEquipSetParam.SetParam.Id;
                });
            }
            return FindNodeById(GetNodeId(obj));
        }

        BaseInstanceState FindNodeById(NodeId nodeId)
        {
            // Yields null when the id is unknown or the node is not a BaseInstanceState.
            return FindPredefinedNode(nodeId, null) as BaseInstanceState;
        }

        List<BaseInstanceState> GetChilds(BaseInstanceState node)
        {
            var childs = new List<BaseInstanceState>();
            // The list receives all children, including the EngineeringUnits property of parameter
            // nodes.
            node.GetChildren(SystemContext, childs);
            return childs;
        }

        void RemoveObjectNode(object obj)
        {
            var node = FindObjectNode(obj);
            if (node != null)
            {
                RemoveNode(node);
            }
        }

        /// <summary>
        /// Removes a node and, depth first, all of its children, then prunes the parent if that
        /// leaves it empty.
        /// </summary>
        void RemoveNode(BaseInstanceState node)
        {
            List<LocalReference> references = new List<LocalReference>();
            var parentNode = node.Parent as BaseInstanceState;

            BaseInstanceState[] childs;
            // Takes the children into an array before recursing, because each removal changes the
            // node.
            childs = GetChilds(node).ToArray();

            foreach (var child in childs)
            {
                RemoveNode(child);
            }
            RemovePredefinedNode(SystemContext, node, references);
            if (parentNode != null)
            {
                RemoveEmptyNode(parentNode);
            }
        }

        /// <summary>
        /// Climbs from node toward the root, removing each node that has no children and that
        /// OnRemoveEmptyNode allows. It stops at the first node that still has children or must be
        /// kept.
        /// </summary>
        void RemoveEmptyNode(BaseInstanceState node)
        {
            if (RemoveEmptyNodes)
            {
                BaseInstanceState parentNode;
                while (node != null && GetChilds(node).Count == 0 && OnRemoveEmptyNode(node))
                {
                    parentNode = node.Parent as BaseInstanceState;
                    RemoveNode(node);
                    node = parentNode;
                }
            }
        }

        /// <summary>
        /// Only group-connection and equipment folders are pruned. System nodes, set nodes and the
        /// Equips folder stay even when empty.
        /// </summary>
        protected bool OnRemoveEmptyNode(BaseInstanceState node)
        {
            if (node is OpcNodeGroupConnection || node is OpcNodeEquip)
                return true;
            return false;
        }

        /// <summary>
        /// Builds the string node id for each supported object and returns null for anything else.
        /// For example, equipment 5 gives "Equip(5)" and equipment 5 with set 7 gives
        /// "EquipSet(E=5;S=7)".
        /// </summary>
        NodeId GetNodeId(object obj)
        {
            NodeId nodeId = null;
            if (obj is DbSystemNode)
            {
                nodeId = new NodeId($"SystemNode({((DbSystemNode)obj).Id})", m_dataNamespaceIndex);
            }
            else if (obj is DbGroupConnection)
            {
                nodeId = new NodeId($"GroupConnection({((DbGroupConnection)obj).Id})", m_dataNamespaceIndex);
            }
            else if (obj is DbEquip)
            {
                nodeId = new NodeId($"Equip({((DbEquip)obj).Id})", m_dataNamespaceIndex);
            }
            else if (obj is WrapEquipSet)
            {
                nodeId = new NodeId($"EquipSet(E={((WrapEquipSet)obj).Equip.Id};S={((WrapEquipSet)obj).Set.Id})", m_dataNamespaceIndex);
            }
            else if (obj is WrapEquipSetParam obEquipSetParam)
            {
                // Style 2 builds a readable path from names instead of ids. For example, system
                // node 3, equipment "Pump1", set "Main" and parameter "Temp" give
                // SN[3].E['Pump1'].S['Main'].SP['Temp'].
                if (obEquipSetParam.SetParam.SetId.OpcNodeIdStyle == 2)
                {
                    string nameBuilder = $"SN[{obEquipSetParam.Equip.GroupConnectionId.SystemNodeId.Id}]";
                    // When EqualCompareIC reports that the equipment name matches its type name,
                    // the type name and serial number are used together instead.
                    if (!obEquipSetParam.Equip.Name.EqualCompareIC(obEquipSetParam.Equip.EquipTypeId.Name))
                    {
                        nameBuilder += $".E['{obEquipSetParam.Equip.Name}']";
                    }
                    else
                    {
                        nameBuilder += $".E['{obEquipSetParam.Equip.EquipTypeId.Name}'+'{obEquipSetParam.Equip.SerialNumber}']";
                    }
                    nameBuilder += $".S['{obEquipSetParam.SetParam.SetId.Name}']";
                    // Parameters without their own name fall back to the type-parameter name under
                    // the TP tag.
                    if (!obEquipSetParam.SetParam.Name.IsNullOrWhiteSpace())
                    {
                        nameBuilder += $".SP['{obEquipSetParam.SetParam.Name}']";
                    }
                    else
                    {
                        nameBuilder += $".TP['{obEquipSetParam.SetParam.EquipTypeParamId.Name}']";
                    }
                    nodeId = new NodeId(nameBuilder, m_dataNamespaceIndex);
                }
                else
                {
                    // Any other style uses ids, for example "EquipSetParam(E=5;SP=9)".
                    nodeId = new NodeId($"EquipSetParam(E={obEquipSetParam.Equip.Id};SP={obEquipSetParam.SetParam.Id})", m_dataNamespaceIndex);
                }
            }
            return nodeId;
        }

        /// <summary>
        /// Creates an empty node of the class matching obj. UpdateObjectNode always passes a null
        /// parent and attaches the node afterwards with AddChild.
        /// </summary>
        BaseInstanceState CreateNode(object obj, NodeState parentNode)
        {
            BaseInstanceState node;
            if (obj is DbSystemNode)
            {
                node = new OpcNodeSystemNode(parentNode);
            }
            else if (obj is DbGroupConnection)
            {
                node = new OpcNodeGroupConnection(parentNode);
            }
            else if (obj is DbEquip)
            {
                node = new OpcNodeEquip(parentNode);
            }
            else if (obj is WrapEquipSet)
            {
                node = new OpcNodeEquipSet(parentNode);
            }
            else if (obj is WrapEquipSetParam)
            {
                node = new OpcNodeEquipSetParam(parentNode);
            }
            else
            {
                // Any other object type is rejected.
                throw new ArgumentException("obj");
            }
            node.NodeId = GetNodeId(obj);
            return node;
        }

        /// <summary>
        /// Finds the parent node for obj and creates missing ancestors through UpdateObjectNode,
        /// which resolves their own parents in turn. Creating a single parameter node can therefore
        /// build the whole path from the system node down.
        /// </summary>
        BaseInstanceState GetParentObjectNode(object obj)
        {
            BaseInstanceState nodeParent = null;

            if (obj is DbSystemNode)
            {
                nodeParent = nodeEquips;
            }
            else if (obj is DbGroupConnection)
            {
                var groupConnection = (DbGroupConnection)obj;
                if ((nodeParent = FindObjectNode(groupConnection.SystemNodeId)) == null)
                    nodeParent = UpdateObjectNode(groupConnection.SystemNodeId);
            }
            else if (obj is DbEquip)
            {
                var equip = (DbEquip)obj;
                // Child equipment hangs under its parent equipment's node.
                if (equip.EquipId != null)
                {
                    if ((nodeParent = FindObjectNode(equip.EquipId)) == null)
                        nodeParent = UpdateObjectNode(equip.EquipId);
                }
                else
                {
                    var groupConnection = equip.GroupConnectionId;
                    // Each equipment of the group connection is reloaded from the database before
                    // counting, so the placement decision uses current EquipId values.
                    var equips = OpcServer.Session.Query<DbEquip>().Where(c => c.GroupConnectionId == groupConnection).ToArray();
                    foreach (var it in equips)
                        OpcServer.Session.Reload(it);

                    // Same placement rule as LoadData. The folder is used unless this is an
                    // IsAlone group connection with exactly one root equipment, which goes under
                    // the system node.
                    if (!groupConnection.IsAlone || equips.Count(it => it.EquipId == null) != 1)
                    {
                        if ((nodeParent = FindObjectNode(groupConnection)) == null)
                            nodeParent = UpdateObjectNode(groupConnection);
                    }
                    else 
                    {
                        if ((nodeParent = FindObjectNode(groupConnection.SystemNodeId)) == null)
                            nodeParent = UpdateObjectNode(groupConnection.SystemNodeId);
                    }
                }
            }
            else if (obj is WrapEquipSet)
            {
                var equip = (WrapEquipSet)obj;
                nodeParent = FindObjectNode(equip.Equip);
                if (nodeParent == null)
                    nodeParent = UpdateObjectNode(equip.Equip);
            }
            else if (obj is WrapEquipSetParam)
            {
                var paramEquip = (WrapEquipSetParam)obj;

                // A parameter's parent is the set node for its equipment and the set the parameter
                // belongs to.
                var setEquip = new WrapEquipSet(paramEquip.Equip, paramEquip.SetParam.SetId);

                nodeParent = FindObjectNode(setEquip);
                if (nodeParent == null)
                    nodeParent = UpdateObjectNode(setEquip);
            }
            return nodeParent;
        }

        /// <summary>
        /// Copies database values onto the node: links to the entities, names, and for parameters
        /// the measure unit, data type, access and handlers.
        /// </summary>
        void OnUpdateObjectNode(BaseInstanceState node, object obj)
        {
            if (obj is DbSystemNode)
            {
                var dbSystemNode = (DbSystemNode)obj;
                var systemNode = (OpcNodeSystemNode)node;
                systemNode.SystemNode = dbSystemNode;
                systemNode.BrowseName = dbSystemNode.Name;
                systemNode.DisplayName = dbSystemNode.Name;
            }
            else if (obj is DbGroupConnection)
            {
                var dbGroupConnection = (DbGroupConnection)obj;
                var groupConnection = (OpcNodeGroupConnection)node;
                groupConnection.GroupConnection = dbGroupConnection;
                groupConnection.BrowseName = dbGroupConnection.Name;
                groupConnection.DisplayName = dbGroupConnection.Name;
            }
            else if (obj is DbEquip)
            {
                var dbEquip = (DbEquip)obj;
                var equip = (OpcNodeEquip)node;
                equip.Equip = dbEquip;
                // Equipment nodes use FullName for both browse and display names.
                equip.BrowseName = dbEquip.FullName;
                equip.DisplayName = dbEquip.FullName;
            }
            else if (obj is WrapEquipSet)
            {
                var dbEquipSet = (WrapEquipSet)obj;
                var equipSet = (OpcNodeEquipSet)node;
                equipSet.Equip = dbEquipSet.Equip;
                equipSet.Set = dbEquipSet.Set;
                equipSet.BrowseName = dbEquipSet.Set.Name;
                equipSet.DisplayName = dbEquipSet.Set.Name;
            }
            else if (obj is WrapEquipSetParam)
            {
                var dbEquipSetParam = (WrapEquipSetParam)obj;
                var equipSetParam = (OpcNodeEquipSetParam)node;

                MeasureUnitInfo nMeasureUnit;
                // Measure-unit resolution starts from the type parameter's unit. If that unit is a
                // replaceable kind and a unit group is given, the group's default view unit takes
                // its place.
                if ((nMeasureUnit = MeasureUnitHelper.FindMeasureUnit(dbEquipSetParam.SetParam.EquipTypeParamId.MeasureUnitCode, false)) != null)
                {
                    if (MeasureUnitHelper.IsForReplace(nMeasureUnit.Type))
                    { 
                        if (dbEquipSetParam.SetParam.EquipTypeParamId.MeasureUnitGroup.HasValue)
                        {
                            var groupMeasureUnit = MeasureUnitHelper.FindMeasureUnitGroup(dbEquipSetParam.SetParam.EquipTypeParamId.MeasureUnitGroup.Value, false);
                            if (groupMeasureUnit != null)
                                nMeasureUnit = MeasureUnitHelper.GetDefaultMeasureUnitForView(groupMeasureUnit);
                        }
                    }
                    // A set-level unit overrides when the current unit is still replaceable or
                    // belongs to the same group. A set unit from an unrelated group is ignored.
                    if (dbEquipSetParam.SetParam.MeasureUnit.HasValue)
                    {
                        var setMeasureUnit = MeasureUnitHelper.FindMeasureUnit(dbEquipSetParam.SetParam.MeasureUnit.Value, false);
                        if (setMeasureUnit != null)
                        {
                            if (MeasureUnitHelper.IsForReplace(nMeasureUnit.Type))
                            {
                                nMeasureUnit = setMeasureUnit;
                            }
                            else if (MeasureUnitHelper.IsSameGroup(nMeasureUnit, setMeasureUnit))
                            {
                                nMeasureUnit = setMeasureUnit;
                            }
                        }
                    }
                }
                // Falls back to the Undefined unit when no unit was found.
                if (nMeasureUnit == null)
                    nMeasureUnit = MeasureUnitHelper.FindMeasureUnit(MeasureUnitTypeEnum.Undefined, false);

                DataTypeInfo nDataType = null;
                // The data type must be one the chosen unit supports. The order tried is the set's
                // own type, then the unit's default for the type parameter's type, then String.
                var dataTypesMeasureUnit = MeasureUnitHelper.GetDataTypesByMeasureUnit(nMeasureUnit);
                if (dbEquipSetParam.SetParam.DataType.HasValue)
                {
                    var setDataType = DataTypeInfo.FindDataType(dbEquipSetParam.SetParam.DataType.Value, false);
                    if (setDataType != null && dataTypesMeasureUnit.Contains(setDataType))
                    {
                        nDataType = setDataType;
                    }
                }
                if (nDataType == null)
                {
                    var typeDataType = MeasureUnitHelper.GetDataTypeDefaultByMeasureUnit(nMeasureUnit, DataTypeInfo.FindDataType(dbEquipSetParam.SetParam.EquipTypeParamId.DataType.GetValueOrDefault(), false));
                    if (typeDataType != null && dataTypesMeasureUnit.Contains(typeDataType))
                    {
                        nDataType = typeDataType;
                    }
                }
                if (nDataType == null)
                    nDataType = DataTypeInfo.String;

                equipSetParam.Equip = dbEquipSetParam.Equip;
                equipSetParam.SetParam = dbEquipSetParam.SetParam;
                // An empty or whitespace set-parameter name falls back to the type-parameter name,
                // matching the style-2 node id.
                equipSetParam.BrowseName = dbEquipSetParam.SetParam.Name.IsNullOrWhiteSpace() ? dbEquipSetParam.SetParam.EquipTypeParamId.Name : dbEquipSetParam.SetParam.Name;
                equipSetParam.DisplayName = dbEquipSetParam.SetParam.Name.IsNullOrWhiteSpace() ? dbEquipSetParam.SetParam.EquipTypeParamId.Name : dbEquipSetParam.SetParam.Name;
                // Clients may both read and write the current value.
                equipSetParam.AccessLevel = AccessLevels.CurrentReadOrWrite;
                equipSetParam.UserAccessLevel = AccessLevels.CurrentReadOrWrite;
                equipSetParam.ValueRank = ValueRanks.Scalar;
                equipSetParam.NeedMeasureUnit = nMeasureUnit;
                equipSetParam.NeedDataType = nDataType;
                equipSetParam.DataType = VspOpcHelper.GetOpcDataType(nDataType);
                // A read schedules a one-off device read, and a write queues a device write; both
                // go through StartMonitoringValue.
                equipSetParam.OnSimpleReadValue = OnSetParamSimpleReadValue;
                equipSetParam.OnWriteValue = OnSetParamWriteValue;

                // The existing units property is reused on refresh, so repeated updates do not add
                // duplicate children.
                var elementUnits = equipSetParam.EngineeringUnits ?? new PropertyState<EUInformation>(equipSetParam);
                elementUnits.ReferenceTypeId = ReferenceTypeIds.HasProperty;
                // The units id extends the parent's string id, for example
                // "EquipSetParam(E=5;SP=9).Units". Because it is rebuilt each time, it follows the
                // parent when the parent is re-keyed.
                elementUnits.NodeId = new NodeId((string)equipSetParam.NodeId.Identifier + ".Units", equipSetParam.NodeId.NamespaceIndex);
                elementUnits.TypeDefinitionId = VariableTypeIds.PropertyType;
                elementUnits.DataType = DataTypeIds.EUInformation;
                elementUnits.ValueRank = ValueRanks.Scalar;
                elementUnits.BrowseName = BrowseNames.EngineeringUnits;
                elementUnits.DisplayName = "Единицы измерения";
                // Initial units come from NeedMeasureUnit. OnDataChange later replaces them with
                // the unit of each result.
                elementUnits.Value = VspOpcHelper.GetEUInformation(equipSetParam.NeedMeasureUnit);
                equipSetParam.EngineeringUnits = elementUnits;
            }
        }

        /// <summary>
        /// Returns the task list for a group connection and creates and stores an empty list when
        /// there is none. Even a lookup through this method therefore adds an entry.
        /// </summary>
        List<VspNodeTask> GetTasks(int groupConnectionId)
        {
            lock (Lock)
            {
                List<VspNodeTask> tasks;
                if (!ActiveTasks.TryGetValue(groupConnectionId, out tasks))
                {
                    tasks = new List<VspNodeTask>();
                    ActiveTasks.Add(groupConnectionId, tasks);
                }
                return tasks;
            }
        }
        /// <summary>
        /// Read-only lookup that does not create anything. It takes no lock itself; every caller in
        /// this class already holds Lock. Tasks are matched by node reference.
        /// </summary>
        VspNodeTask FindTask(OpcNodeEquipSetParam nodeSetParam)
        {
            List<VspNodeTask> nodeTasks;
            if (ActiveTasks.TryGetValue(nodeSetParam.Equip.GroupConnectionId.Id, out nodeTasks))
            {
                return nodeTasks.FirstOrDefault(c => c.Variable == nodeSetParam);
            }
            return null;
        }
        /// <summary>
        /// Tasks are grouped by the group connection of the variable's equipment, which is the key
        /// Process polls by.
        /// </summary>
        void AddTask(VspNodeTask task)
        {
            lock (Lock)
            {
                GetTasks(task.Variable.Equip.GroupConnectionId.Id).Add(task);
            }
        }
        /// <summary>
        /// Drops the group's list once its last task is gone, so ActiveTasks.Count reaches zero and
        /// sampling can stop.
        /// </summary>
        void RemoveTask(VspNodeTask task)
        {
            lock (Lock)
            {
                var nodeTasks = GetTasks(task.Variable.Equip.GroupConnectionId.Id);
                nodeTasks.Remove(task);
                if (nodeTasks.Count == 0)
                    ActiveTasks.Remove(task.Variable.Equip.GroupConnectionId.Id);
            }
        }

        /// <summary>
        /// Detaches every monitored item that belongs to the closing session. ToList takes a
        /// snapshot because StopMonitoringValue can remove tasks while the loop runs.
        /// </summary>
        internal void StopSession(Opc.Ua.Server.Session session)
        {
            lock (Lock)
            {
                foreach (var task in ActiveTasks.SelectMany(c => c.Value).ToList())
                {
                    var items = task.MonitoredItems.Values.Where(c => c.Session == session).ToArray();
                    if (items.Length != 0)
                    {
                        foreach (var item in items)
                        {
                            StopMonitoringValue(task.Variable, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same as StopSession, but matches items by subscription id.
        /// </summary>
        internal void StopSubscription(Opc.Ua.Server.Subscription subscription)
        {
            lock (Lock)
            {
                foreach (var task in ActiveTasks.SelectMany(c => c.Value).ToList())
                {
                    var items = task.MonitoredItems.Values.Where(c => c.SubscriptionId == subscription.Id).ToArray();
                    if (items.Length != 0)
                    {
                        foreach (var item in items)
                        {
                            StopMonitoringValue(task.Variable, item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the variable's task if it is missing, then records one of three requests. A
        /// monitored item registers continuous sampling. A null item with a null write asks for one
        /// read. A non-null writeValue is queued for the device.
        /// </summary>
        public void StartMonitoringValue(OpcNodeEquipSetParam nodeSetParam, MonitoredItem monitoredItem, MeasureValue writeValue)
        {
            lock (Lock)
            {
                // look up the task.
                var nodeTask = FindTask(nodeSetParam);
                if (nodeTask == null)
                {
                    if (Program.Log != null)
                        Program.Log.Write(VspLogMessageType.Debug, $"NodeId={nodeSetParam.NodeId.ToString()}, добавлена подписка");
                    nodeTask = new VspNodeTask(nodeSetParam);
                    AddTask(nodeTask);
                }

                // queue the value to write.
                if (writeValue != null)
                {
                    // Writes are de-duplicated by their string form, so writing the same value
                    // twice while the first is still queued keeps a single entry.
                    var val = writeValue.ToString();
                    if (!nodeTask.WriteValues.Any(c => c.ToString() == val))
                        nodeTask.WriteValues.Add(writeValue);
                }
                if (monitoredItem != null)
                {
                    nodeTask.MonitoredItems[monitoredItem.Id] = monitoredItem;
                    // Registering an item can lower the global sampling interval to this item's
                    // interval.
                    StartSampling(monitoredItem.SamplingInterval);
                }
                else
                {
                    // Only the first read before the result arrives triggers sampling.
                    // StartSampling(0) is clamped to the configured minimum.
                    if (!nodeTask.IsWaitOnceRead)
                    {
                        nodeTask.IsWaitOnceRead = true;
                        StartSampling(0);
                    }
                }
            }
        }

        /// <summary>
        /// Reverses StartMonitoringValue. A null item clears the pending one-off read flag. The
        /// task is removed only when no read is pending and no monitored items are left.
        /// </summary>
        public void StopMonitoringValue(OpcNodeEquipSetParam nodeSetParam, MonitoredItem monitoredItem)
        {
            lock (Lock)
            {
                // look up the task.
                var nodeTask = FindTask(nodeSetParam);
                if (nodeTask != null)
                {
                    // remove the monitored item.
                    if (monitoredItem != null)
                    {
                        nodeTask.MonitoredItems.Remove(monitoredItem.Id);
                    }
                    else
                    {
                        nodeTask.IsWaitOnceRead = false;
                    }

                    // A task still waiting for a one-off read is kept even with no items, so
                    // Process can deliver the result.
                    if (!nodeTask.IsWaitOnceRead)
                    {
                        // remove the task if no more monitored items.
                        if (nodeTask.MonitoredItems.Count == 0)
                        {
                            RemoveTask(nodeTask);
                            if (Program.Log != null)
                                Program.Log.Write(VspLogMessageType.Debug, $"NodeId={nodeSetParam.NodeId.ToString()}, снята подписка");
                        }

                        // stop sampling if no more nodes being monitored.
                        if (ActiveTasks.Count == 0)
                        {
                            StopSampling();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resets the interval to idle and signals ProcessEventOpc so the waiting processing loop
        /// sees the change.
        /// </summary>
        internal void StopSampling()
        {
            lock (Lock)
            {
                m_minimumSamplingInterval = Int32.MaxValue;
                if (Program.Log != null)
                    Program.Log.Write(VspLogMessageType.Debug, $"Stop sampling");
                Program.ServiceCore.ProcessEventOpc.Set();
            }
        }

        /// <summary>
        /// Lowers the global interval only when the request is faster and clamps it to the
        /// configured minimum. For example, with 1000 active, a request of 250 gives 250, or 500 if
        /// MinimumSamplingInterval is 500. A request of 2000 changes nothing and sends no signal.
        /// The int cast truncates, so 100.7 becomes 100.
        /// </summary>
        internal void StartSampling(double samplingInterval)
        {
            lock (Lock)
            {
                // check if already sampling at an equal or faster interval.
                if (m_minimumSamplingInterval > samplingInterval)
                {
                    m_minimumSamplingInterval = (int)samplingInterval;

                    // don't sample too fast.
                    if (m_minimumSamplingInterval < Configuration.MinimumSamplingInterval)
                    {
                        m_minimumSamplingInterval = Configuration.MinimumSamplingInterval;
                    }

                    // wake up the processing thread.
                    if (Program.Log != null)
                        Program.Log.Write(VspLogMessageType.Debug, $"Start sampling - {m_minimumSamplingInterval} ms");
                    Program.ServiceCore.ProcessEventOpc.Set();
                }
            }
        }

        /// <summary>
        /// Runs in two locked phases. The first takes results from finished device tasks, updates
        /// the variables and drops tasks no one needs any more. The second starts new device tasks,
        /// at most one batch in flight per group connection.
        /// </summary>
        internal void Process()
        {
            lock (Lock)
            {
                var records = new List<UpdateValueArgs>();
                foreach (var variablePair in ActiveTasks)
                {
                    foreach (var variable in variablePair.Value)
                    {
                        // Only tasks the transport reports as Done are taken; others stay attached
                        // until a later pass.
                        if (variable.EquipTask != null && variable.EquipTask.State == TaskStateEnum.Done)
                        {
                            var rec = new UpdateValueArgs();
                            rec.Task = variable;
                            rec.Variable = variable.Variable;

                            // Uses the device response time when it is newer than the variable's
                            // current timestamp, and the current UTC time otherwise, so timestamps
                            // never move backwards.
                            if (variable.EquipTask.ResponseTime != null && variable.Variable.Timestamp < variable.EquipTask.ResponseTime.Value.ToUniversalTime().DateTime)
                            {
                                rec.Timestamp = variable.EquipTask.ResponseTime.Value.ToUniversalTime().DateTime;
                            }
                            else
                            {
                                rec.Timestamp = DateTime.UtcNow;
                            }

                            MeasureValue value;
                            if (variable.EquipTask.Error == ErrorEnum.Ok)
                            {
                                // Stores the unit the device reported. Writes are accepted only
                                // once this is known.
                                variable.Variable.EquipMeasureUnit = variable.EquipTask.MeasureUnit;
                                if ((value = MeasureValue.Parse(variable.EquipTask.Value, variable.EquipTask.MeasureUnit, null)).Error == ErrorEnum.Ok)
                                {
                                    // A replaceable target unit takes on the device's unit; any
                                    // other target unit is converted to.
                                    if (MeasureUnitHelper.IsForReplace(variable.Variable.NeedMeasureUnit.Type))
                                    {
                                        variable.Variable.NeedMeasureUnit = variable.EquipTask.MeasureUnit;
                                    }
                                    
                                    // Converts to the node's unit first, then to its data type. An
                                    // error from either step makes the value Bad below.
                                    value = value.ConvertMeasureUnit(variable.Variable.NeedMeasureUnit);
                                    value = value.ConvertDataType(variable.Variable.NeedDataType);
                                }
                            }
                            else
                            {
                                // Device errors become Bad with a null value.
                                value = MeasureValue.FromError(variable.EquipTask.Error);
                            }

                            if (value.Error == ErrorEnum.Ok)
                            {
                                rec.Value = value.Value;
                                rec.MeasureUnit = value.MeasureUnit;
                                rec.StatusCode = StatusCodes.Good;
                            }
                            else
                            {
                                rec.Value = null;
                                rec.MeasureUnit = null;
                                rec.StatusCode = StatusCodes.Bad;
                            }

                            records.Add(rec);
                            // Stops listening to the finished task and clears it, so the second
                            // phase can issue a new one for this variable.
                            variable.EquipTask.Subscriptions.Remove(this);
                            variable.EquipTask = null;
                        }
                    }
                }
                foreach (var record in records)
                {
                    if (Program.Log != null)
                        Program.Log.Write(VspLogMessageType.Debug, $"Update values");

                    var equip = record.Variable.Parent as OpcNodeEquipSet;
                    // Stamps the set node with the tick of the last completed task. The
                    // poll-period check in the second phase measures from this stamp.
                    if (equip != null && (equip.LastUpdateAtTask == null || equip.LastUpdateAtTask < VspCommonHelper.GetTickCount()))
                        equip.LastUpdateAtTask = VspCommonHelper.GetTickCount();

                    OnDataChange(record);
                }
                // With the read delivered, the pending flag is cleared. Tasks with no monitored
                // items, such as finished one-off reads or writes, are removed.
                foreach (var record in records)
                {
                    record.Task.IsWaitOnceRead = false;
                    if (!record.Task.IsWaitOnceRead)
                    {
                        // remove the task if no more monitored items.
                        if (record.Task.MonitoredItems.Count == 0)
                        {
                            RemoveTask(record.Task);
                            if (Program.Log != null)
                                Program.Log.Write(VspLogMessageType.Debug, $"NodeId={record.Variable.NodeId.ToString()}, снята подписка");
                        }
                    }
                }
            }
            lock (Lock)
            {
                foreach (var variablePair in ActiveTasks)
                {
                    if (variablePair.Value.Count > 0)
                    {
                        // Idle tasks with queued writes take priority. When a group has any, no
                        // regular reads are scheduled for it in this pass.
                        var activePolls = variablePair.Value.Where(c => c.EquipTask == null && c.WriteValues.Count > 0).ToList();
                        if (activePolls.Count == 0)
                        {
                            // Reads are scheduled only when some task is subscribed or waiting for
                            // a one-off read.
                            if (variablePair.Value.Any(c => c.MonitoredItems.Count > 0 || c.IsWaitOnceRead))
                            {
                                // Polls only when none of the group's tasks has a device task
                                // outstanding, so one batch runs per group connection at a time.
                                if (variablePair.Value.All(c => c.EquipTask == null))
                                {
                                    foreach (var variable in variablePair.Value)
                                    {
                                        PollDataPeriod pollPeriod;
                                        var equip = variable.Variable.Parent as OpcNodeEquipSet;
                                        if (equip != null)
                                        {
                                            // A variable is polled when its set has never been
                                            // updated, when OpcPollPeriod does not parse, or when
                                            // at least pollPeriod.Value * 1000 has passed by
                                            // GetTickCountDiff. For example, a parsed period of 10
                                            // waits 10000.
                                            if (equip.LastUpdateAtTask == null)
                                                activePolls.Add(variable);
                                            else if ((pollPeriod = PollDataPeriod.TryParse(equip.Set.OpcPollPeriod)) == null)
                                                activePolls.Add(variable);
                                            else if (VspCommonHelper.GetTickCountDiff(equip.LastUpdateAtTask.Value) >= pollPeriod.Value * 1000)
                                                activePolls.Add(variable);
                                            else if (StatusCode.IsGood(variable.Variable.StatusCode) && equip.Set.OpcQualityBetweenPoll != 3)
                                            {
                                                if (VspCommonHelper.GetTickCountDiff(equip.LastUpdateAtTask.Value) >= 2 * 1000)
                                                {
                                                    var statusCode = new StatusCode(equip.Set.OpcQualityBetweenPoll == 2 ? 0x80BF0000u : StatusCodes.UncertainNoCommunicationLastUsableValue);
                                                    OnDataChange(variable.Variable, statusCode, DateTime.UtcNow);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A variable whose parent is not a set node is polled
                                            // every pass.
                                            activePolls.Add(variable);
                                        }
                                    }
                                }
                            }
                        }
                        if (activePolls.Count != 0)
                        {
                            // Resolves the group connection by id, then the transport serving its
                            // system node. Without either, nothing is issued.
                            var systemNode = Program.ServiceCore.GetGroupConnection(variablePair.Key);
                            if (systemNode != null)
                            {
                                var transport = Program.ServiceCore.GetTransportService(systemNode.SystemNodeId);
                                if (transport != null)
                                {
                                    bool wasSet = false;
                                    foreach (var variable in activePolls)
                                    {
                                        // Each request is keyed by set-parameter id plus the first
                                        // queued write value as a string, or by a null value for a
                                        // plain read.
                                        var value1 = variable.WriteValues.Count > 0 ? variable.WriteValues[0] : null;
                                        TransportTask search = new TransportTask(variable.Variable.SetParam.Id, value1?.ToString());
                                        var equipTask = transport.FindEquipTask(variable.Variable.Equip.Id, search);
                                        // When an identical request is already Done, nothing is
                                        // accepted this pass.
                                        if (equipTask == null || equipTask.State != TaskStateEnum.Done)
                                        {
                                            equipTask = transport.AcceptTask(variable.Variable.Equip.Id, search, this);
                                            // equipTask не равно null только в случае если данный слушатель первый подписался на этот task
                                            if (equipTask != null)
                                            {
                                                // A queued write is taken off the queue only when
                                                // its task is accepted; otherwise it is retried on a
                                                // later pass.
                                                if (value1 != null)
                                                    variable.WriteValues.Remove(value1);
                                                variable.EquipTask = equipTask;
                                                if (!wasSet)
                                                    wasSet = true;
                                            }
                                        }
                                    }
                                    // Signals the transport event once per group batch, not once
                                    // per variable.
                                    if (wasSet)
                                        Program.ServiceCore.ProcessEventTransport.Set();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called when a client reads a parameter value.
        /// </summary>
        private ServiceResult OnSetParamSimpleReadValue(
            ISystemContext context,
            NodeState node,
            ref object value)
        {
            // Returns the cached value straight away and schedules a one-off device read, so a
            // later read sees fresher data.
            var variable = node as OpcNodeEquipSetParam;
            if (node == null)
            {
                return StatusCodes.BadTypeMismatch;
            }

            StartMonitoringValue(variable, null, null);

            return ServiceResult.Good;
        }

        /// <summary>
        /// Called when a client writes a parameter value.
        /// </summary>
        private ServiceResult OnSetParamWriteValue(
            ISystemContext context,
            NodeState node,
            NumericRange indexRange,
            QualifiedName dataEncoding,
            ref object value,
            ref StatusCode statusCode,
            ref DateTime timestamp)
        {
            var variable = node as OpcNodeEquipSetParam;
            if (variable == null)
            {
                return StatusCodes.BadTypeMismatch;
            }

            // Writes are refused until a successful read has recorded the device's unit in
            // EquipMeasureUnit.
            if (value == null || variable.EquipMeasureUnit == null)
            {
                return StatusCodes.BadTypeMismatch;
            }
            // Reads the client value as the node's data type and unit, then converts it into the
            // device's unit. A failed conversion is reported as BadTypeMismatch.
            var write = MeasureValue.FromValue(value, variable.NeedDataType, variable.NeedMeasureUnit);

            write = write.ConvertMeasureUnit(variable.EquipMeasureUnit);

            if (write.Error != ErrorEnum.Ok)
            {
                return StatusCodes.BadTypeMismatch;
            }

            // The write is queued for Process. The client gets back the current cached value,
            // status and timestamp with GoodCompletesAsynchronously.
            StartMonitoringValue(variable, null, write);
            value = variable.Value;
            statusCode = variable.StatusCode;
            timestamp = variable.Timestamp;
            return StatusCodes.GoodCompletesAsynchronously;
        }
    }
}
