// Stand-in for the OPC UA SDK (not the vendor's code): server start/stop sequence, node managers, sessions and monitored items; no network stack.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Opc.Ua.Server
{
    public class Session
    {
        public NodeId Id { get; } = new NodeId(Guid.NewGuid().ToString());
    }

    public enum SessionEventReason { Created, Activated, Impersonating, Closing }

    public delegate void SessionEventHandler(Session session, SessionEventReason reason);

    public class ImpersonateEventArgs : EventArgs
    {
        public ImpersonateEventArgs(UserIdentityToken newIdentity) => NewIdentity = newIdentity;

        public UserIdentityToken NewIdentity { get; }
        public IUserIdentity Identity { get; set; }
    }

    public delegate void ImpersonateEventHandler(Session session, ImpersonateEventArgs args);

    public class SessionManager
    {
        /// <summary>
        /// This stub has no sessions, so neither event is ever raised. The SDK raises
        /// ImpersonateUser while a session is being activated and SessionClosing when a session
        /// closes.
        /// </summary>
        public event ImpersonateEventHandler ImpersonateUser;
        public event SessionEventHandler SessionClosing;
    }

    public class Subscription
    {
        public uint Id { get; set; }
    }

    public delegate void SubscriptionEventHandler(Subscription subscription, bool deleted);

    public class SubscriptionManager
    {
        /// <summary>
        /// Never raised here, because this stub creates no subscriptions. The SDK raises it when a
        /// client's subscription is deleted.
        /// </summary>
        public event SubscriptionEventHandler SubscriptionDeleted;
    }

    public interface IDataChangeMonitoredItem2
    {
        uint AttributeId { get; }
    }

    public class MonitoredItem : IDataChangeMonitoredItem2
    {
        public uint Id { get; set; }
        public uint AttributeId { get; set; }
        public MonitoringMode MonitoringMode { get; set; }
        public double SamplingInterval { get; set; }
        public Session Session { get; set; }
        public uint SubscriptionId { get; set; }
    }

    public class MonitoredNode2
    {
        public NodeState Node { get; set; }
    }

    public class NodeHandle
    {
        public NodeState Node { get; set; }
        public MonitoredNode2 MonitoredNode { get; set; }
    }

    public class ServerSystemContext : ISystemContext
    {
    }

    public class LocalReference
    {
        public LocalReference(NodeId sourceId, NodeId referenceTypeId, bool isInverse, NodeId targetId)
        {
            SourceId = sourceId;
            ReferenceTypeId = referenceTypeId;
            IsInverse = isInverse;
            TargetId = targetId;
        }

        public NodeId SourceId { get; }
        public NodeId ReferenceTypeId { get; }
        public bool IsInverse { get; }
        public NodeId TargetId { get; }
    }

    public class ServerProperties
    {
        public string ManufacturerName { get; set; }
        public string ProductName { get; set; }
        public string ProductUri { get; set; }
        public string SoftwareVersion { get; set; }
        public string BuildNumber { get; set; }
        public DateTime BuildDate { get; set; }
    }

    public interface INodeManager
    {
        void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences);
    }

    /// <summary>The standard nodes that other node managers hang their nodes under (here: the Objects folder).</summary>
    public class DiagnosticsNodeManager
    {
        private readonly Dictionary<NodeId, NodeState> nodes = new Dictionary<NodeId, NodeState>();

        internal DiagnosticsNodeManager()
        {
            var objects = new BaseObjectState(null) { NodeId = ObjectIds.ObjectsFolder, BrowseName = "Objects", DisplayName = "Objects", TypeDefinitionId = ObjectTypeIds.FolderType };
            nodes.Add(objects.NodeId, objects);
        }

        /// <summary>
        /// Only the Objects folder is held, so any other standard node id gives null. The SDK's
        /// diagnostics node manager holds the whole standard address space.
        /// </summary>
        public NodeState Find(NodeId nodeId) => nodes.TryGetValue(nodeId, out var node) ? node : null;
    }

    public interface IServerInternal
    {
        NamespaceTable NamespaceUris { get; }
        DiagnosticsNodeManager DiagnosticsNodeManager { get; }
        SessionManager SessionManager { get; }
        SubscriptionManager SubscriptionManager { get; }
        ServerProperties ServerProperties { get; }
    }

    internal class ServerInternalData : IServerInternal
    {
        public NamespaceTable NamespaceUris { get; } = new NamespaceTable();
        public DiagnosticsNodeManager DiagnosticsNodeManager { get; } = new DiagnosticsNodeManager();
        public SessionManager SessionManager { get; } = new SessionManager();
        public SubscriptionManager SubscriptionManager { get; } = new SubscriptionManager();
        public ServerProperties ServerProperties { get; set; }
    }

    public class MasterNodeManager
    {
        public MasterNodeManager(IServerInternal server, ApplicationConfiguration configuration, string dynamicNamespaceUri, params INodeManager[] additionalManagers)
        {
            // The server, configuration and dynamicNamespaceUri are ignored, and only the
            // additional managers are kept. The SDK's constructor also sets up its own core node
            // managers ahead of these.
            NodeManagers = additionalManagers ?? Array.Empty<INodeManager>();
        }

        public IReadOnlyList<INodeManager> NodeManagers { get; }

        /// <summary>Lets each node manager build its address space; references they name for nodes of other managers are collected here.</summary>
        public void Startup()
        {
            // The references collected in externalReferences are dropped once every manager has
            // built its address space. The SDK goes on to pass them to each manager's
            // AddReferences, so the inverse references reach their target nodes.
            var externalReferences = new Dictionary<NodeId, IList<IReference>>();
            foreach (var manager in NodeManagers)
                manager.CreateAddressSpace(externalReferences);
        }
    }

    /// <summary>A node manager that keeps its nodes in memory (PredefinedNodes).</summary>
    public class CustomNodeManager2 : INodeManager, IDisposable
    {
        protected CustomNodeManager2(IServerInternal server, ApplicationConfiguration configuration, params string[] namespaceUris)
        {
            Server = server;
            NamespaceUris = namespaceUris;
        }

        public object Lock { get; } = new object();
        public IServerInternal Server { get; }
        public ServerSystemContext SystemContext { get; } = new ServerSystemContext();
        public IEnumerable<string> NamespaceUris { get; protected set; }
        protected Dictionary<NodeId, NodeState> PredefinedNodes { get; } = new Dictionary<NodeId, NodeState>();

        public virtual NodeId New(ISystemContext context, NodeState node) => node.NodeId;

        public virtual void CreateAddressSpace(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
        }

        protected virtual NodeState AddBehaviourToPredefinedNode(ISystemContext context, NodeState predefinedNode) => predefinedNode;

        /// <summary>
        /// This stub has no monitored items, so none of these four hooks is ever called. The SDK
        /// calls them when a client creates, modifies or deletes a monitored item, or changes its
        /// monitoring mode.
        /// </summary>
        protected virtual void OnMonitoredItemCreated(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
        }

        protected virtual void OnMonitoredItemModified(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
        }

        protected virtual void OnMonitoredItemDeleted(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem)
        {
        }

        protected virtual void OnMonitoringModeChanged(ServerSystemContext context, NodeHandle handle, MonitoredItem monitoredItem, MonitoringMode previousMode, MonitoringMode monitoringMode)
        {
        }

        /// <summary>Registers the node and its children (each with a node id: New gives one to those without).</summary>
        protected void AddPredefinedNode(ISystemContext context, NodeState node)
        {
            node.NodeId ??= New(context, node);
            var active = AddBehaviourToPredefinedNode(context, node);
            PredefinedNodes[active.NodeId] = active;
            var children = new List<BaseInstanceState>();
            active.GetChildren(context, children);
            foreach (var child in children)
                AddPredefinedNode(context, child);
        }

        /// <summary>Unregisters the node and its children and takes it off its parent; the references of the node are returned.</summary>
        protected void RemovePredefinedNode(ISystemContext context, NodeState node, List<LocalReference> referencesToRemove)
        {
            var children = new List<BaseInstanceState>();
            node.GetChildren(context, children);
            foreach (var child in children)
                RemovePredefinedNode(context, child, referencesToRemove);
            if (node.NodeId != null && PredefinedNodes.TryGetValue(node.NodeId, out var registered) && registered == node)
                PredefinedNodes.Remove(node.NodeId);
            foreach (var reference in node.References)
                referencesToRemove.Add(new LocalReference(node.NodeId, reference.ReferenceTypeId, reference.IsInverse, reference.TargetId));
            (node as BaseInstanceState)?.Parent?.RemoveChild((BaseInstanceState)node);
        }

        protected NodeState FindPredefinedNode(NodeId nodeId, Type expectedType)
        {
            if (nodeId == null || !PredefinedNodes.TryGetValue(nodeId, out var node))
                return null;
            return expectedType == null || expectedType.IsInstanceOfType(node) ? node : null;
        }

        /// <summary>Hands the inverse side of references to nodes outside this manager to their owners (through externalReferences).</summary>
        protected void AddReverseReferences(IDictionary<NodeId, IList<IReference>> externalReferences)
        {
            foreach (var node in PredefinedNodes.Values)
                foreach (var reference in node.References.Where(r => r.IsInverse && !PredefinedNodes.ContainsKey(r.TargetId)))
                {
                    if (!externalReferences.TryGetValue(reference.TargetId, out var list))
                        externalReferences[reference.TargetId] = list = new List<IReference>();
                    list.Add(reference);
                }
        }

        public void Dispose()
        {
        }
    }

    /// <summary>Start/stop sequence of a server: properties, node managers and their address spaces, events to the subclass.</summary>
    public class StandardServer : IDisposable
    {
        private ServerInternalData serverInternal;

        public IServerInternal ServerInternal => serverInternal;
        public CertificateValidator CertificateValidator { get; private set; }
        public MasterNodeManager MasterNodeManager { get; private set; }

        public void Start(ApplicationConfiguration configuration) => StartApplication(configuration);

        /// <summary>
        /// No endpoints or transport listeners are opened here. The SDK's start also binds the
        /// configured endpoints, so clients can connect.
        /// </summary>
        protected virtual void StartApplication(ApplicationConfiguration configuration)
        {
            CertificateValidator = configuration.CertificateValidator;
            OnServerStarting(configuration);
            serverInternal = new ServerInternalData();
            serverInternal.ServerProperties = LoadServerProperties();
            MasterNodeManager = CreateMasterNodeManager(serverInternal, configuration);
            MasterNodeManager.Startup();
            OnNodeManagerStarted(serverInternal);
            OnServerStarted(serverInternal);
        }

        public virtual void Stop()
        {
            if (serverInternal == null)
                return;
            OnServerStopping();
            // Stopping here only raises OnServerStopping and disposes the node managers. The SDK
            // also closes the open sessions, subscriptions and listeners.
            foreach (var manager in MasterNodeManager.NodeManagers.OfType<IDisposable>())
                manager.Dispose();
            serverInternal = null;
        }

        protected virtual void OnServerStarting(ApplicationConfiguration configuration)
        {
        }

        protected virtual void OnServerStarted(IServerInternal server)
        {
        }

        protected virtual void OnServerStopping()
        {
        }

        protected virtual void OnNodeManagerStarted(IServerInternal server)
        {
        }

        protected virtual MasterNodeManager CreateMasterNodeManager(IServerInternal server, ApplicationConfiguration configuration) => new MasterNodeManager(server, configuration, null);

        protected virtual ServerProperties LoadServerProperties() => new ServerProperties();

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>A server that may also connect out to clients; the stand-in offers no connections at all.</summary>
    public class ReverseConnectServer : StandardServer
    {
    }
}
