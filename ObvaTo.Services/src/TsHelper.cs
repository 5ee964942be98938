/*
 * Runs transport tasks grouped by the system node each one names, keeping one TsHelperSystemNode
 * per node id in a dictionary that is guarded by locking the dictionary itself. Start creates
 * missing nodes, marks each task New, and hands each group to its node without waiting. Stop and
 * StopTask pass through to the nodes, while the internal Raise methods turn node callbacks into
 * the public Response and Stopped events. Dispose disposes every node and empties the dictionary.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Services
{
    /// <summary>
    /// Runs tasks against the transport services: one TsHelperSystemNode (its own client and thread) per
    /// system node of the tasks; answers come as Response, the end of each task as Stopped.
    /// </summary>
    public class TsHelper : Component
    {
        /// <summary>
        /// Keyed by system node id. A node is created by the first Start that names its id and is
        /// kept until Dispose.
        /// </summary>
        private readonly Dictionary<int, TsHelperSystemNode> systemNodes = new Dictionary<int, TsHelperSystemNode>();
        private VspClient client;

        /// <summary>
        /// The client the node connections are made from (VspClient.Default unless set).
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VspClient Client
        {
            // Setting null falls back to VspClient.Default again.
            get { return client ?? VspClient.Default; }
            set { client = value; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsRunning
        {
            // False when no node has been created yet.
            get { lock (systemNodes) return systemNodes.Values.Any(it => it.IsWork); }
        }

        public event TsHelperResponseEventHandler Response;
        public event TsHelperStoppedEventHandler Stopped;

        public TsHelper()
        {
        }

        public TsHelper(IContainer container) : this()
        {
            container.Add(this);
        }

        public void Start(TsHelperTask task) => Start(new[] { task });

        public void Start(IEnumerable<TsHelperTask> tasks)
        {
            // Example: tasks with node ids 1, 2, 1 form two groups, and node 1 gets both of its
            // tasks in one StartAsync call.
            foreach (var group in tasks.GroupBy(it => it.SystemNodeId))
            {
                TsHelperSystemNode systemNode;
                // Lookup and add happen under one lock, so concurrent Start calls for the same id
                // share a single node.
                lock (systemNodes)
                {
                    if (!systemNodes.TryGetValue(group.Key, out systemNode))
                        systemNodes.Add(group.Key, systemNode = new TsHelperSystemNode(this, group.Key));
                }
                foreach (var task in group)
                    task.State = TaskStateEnum.New;
                // The returned task is discarded, so Start returns before the node has run the
                // tasks.
                _ = systemNode.StartAsync(group.ToArray());
            }
        }

        public void Stop(bool goodRequest, string message = null)
        {
            TsHelperSystemNode[] nodes;
            // The nodes are copied under the lock and stopped outside it, so no node's Stop runs
            // while the dictionary is locked.
            lock (systemNodes) nodes = systemNodes.Values.ToArray();
            foreach (var systemNode in nodes)
                systemNode.Stop(goodRequest, message);
        }

        public Task StopAsync(bool goodRequest, string message = null) => Task.Run(() => Stop(goodRequest, message));

        public void StopTask(TsHelperTask task, bool goodRequest, string message = null)
        {
            TsHelperSystemNode systemNode;
            // A task whose node was never started has nothing to stop, and the call does nothing.
            lock (systemNodes) systemNodes.TryGetValue(task.SystemNodeId, out systemNode);
            systemNode?.StopTask(task, goodRequest, message);
        }

        internal void RaiseResponse(TsHelperTask task, VspContentResponse result) => Response?.Invoke(this, new TsHelperResponseEventArgs(task, result));

        internal void RaiseStopped(TsHelperTask task, bool goodRequest, string message) => Stopped?.Invoke(this, new TsHelperStoppedEventArgs(task, goodRequest, message));

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (systemNodes)
                {
                    foreach (var systemNode in systemNodes.Values)
                        systemNode.Dispose();
                    // Clearing the dictionary means a later Start would create fresh nodes.
                    systemNodes.Clear();
                }
            }
            base.Dispose(disposing);
        }
    }

    /// <summary>
    /// Задание управления модемом (SMS, команды адаптеру) через транспортную службу.
    /// </summary>
    public class TsHelperTaskControlModem : TsHelperTask
    {
        public RequestTypeEnum RequestType { get; set; }
        public string RecipientPhone { get; set; }
        public BaseSmsProperties Properties { get; set; }
    }

}
