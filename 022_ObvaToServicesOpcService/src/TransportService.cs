using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.OpcService
{
    /// <summary>
    /// Device tasks of OPC variables for the transport service of one system node. The polling session
    /// with the transport service (TsOpcSession) is not in the repository: an accepted task is completed
    /// with <see cref="ErrorEnum.TransportNotConnected"/>, so its variables get a bad status.
    /// </summary>
    internal class TransportService
    {
        private readonly object sync = new object();
        private readonly Dictionary<int, List<TsOpcEquipTask>> tasks = new Dictionary<int, List<TsOpcEquipTask>>();

        internal SystemNodeDef SystemNode { get; private set; }

        internal TransportServiceSettings Settings { get; private set; }

        internal TransportService(SystemNodeDef systemNode)
        {
            SystemNode = systemNode;
            Settings = new TransportServiceSettings();
        }

        internal void Start()
        {
        }

        internal void Stop()
        {
            lock (sync)
            {
                foreach (var task in tasks.Values.SelectMany(it => it))
                    task.Complete(ErrorEnum.TransportNotConnected);
                tasks.Clear();
            }
        }

        /// <summary>
        /// The task of the equipment for the same set parameter, value and kind, if there is one.
        /// </summary>
        internal TsOpcEquipTask FindEquipTask(int equipId, TransportTask search)
        {
            lock (sync)
                return tasks.TryGetValue(equipId, out var list)
                    ? list.LastOrDefault(it => it.SetParamId == search.SetParamId && it.Type == search.Type && it.Value == search.WriteValue)
                    : null;
        }

        /// <summary>
        /// Returns the task only to the first subscriber of it; a later subscriber of an unfinished task gets null.
        /// </summary>
        internal TsOpcEquipTask AcceptTask(int equipId, TransportTask search, ITsOpcEquipTaskSubscription subscription)
        {
            lock (sync)
            {
                var task = FindEquipTask(equipId, search);
                if (task != null && task.State != TaskStateEnum.Complete)
                {
                    if (!task.Subscriptions.Contains(subscription))
                        task.Subscriptions.Add(subscription);
                    return null;
                }
                if (!tasks.TryGetValue(equipId, out var list))
                    tasks[equipId] = list = new List<TsOpcEquipTask>();
                list.RemoveAll(it => it.State == TaskStateEnum.Complete);
                task = new TsOpcEquipTask(null, search);
                task.Subscriptions.Add(subscription);
                list.Add(task);
                task.Complete(ErrorEnum.TransportNotConnected);
                return task;
            }
        }
    }
}
