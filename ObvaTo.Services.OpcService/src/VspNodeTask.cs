using Opc.Ua.Server;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Services.OpcService {
    /// <summary>
    /// The class represents a task for an equipment variable of the OPC UA server.
    /// </summary>
    internal class VspNodeTask {
        #region Properties

        /// <summary>
        /// The variable for read.
        /// </summary>
        internal OpcNodeEquipSetParam Variable { get; private set; }

        internal bool IsWaitOnceRead { get; set; }

        internal Dictionary<uint, MonitoredItem> MonitoredItems { get; private set; }

        /// <summary>
        /// The write values.
        /// </summary>
        internal List<MeasureValue> WriteValues { get; set; }

        internal TsOpcEquipTask EquipTask { get; set; }

        #endregion

        /// <summary>
        /// VspNodeTask constructor.
        /// </summary>
        /// <param name="variable"></param>
        internal VspNodeTask(OpcNodeEquipSetParam variable) {
            Variable = variable;
            MonitoredItems = new Dictionary<uint, MonitoredItem>();
            WriteValues = new List<MeasureValue>();
        }
    }
}
