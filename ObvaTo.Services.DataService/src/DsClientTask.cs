/*
 * Holds the state of one equipment within a client poll request: its request, the equipment tasks
 * it subscribes to, progress and final error. An error of -1 marks a task with no result yet.
 */
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Services.DataService
{
    internal class DsClientTask : IDsEquipTaskSubscription
    {
        internal DsClientContent ClientContent { get; private set; }
        internal TaskStateEnum State { get; set; }
        internal ErrorEnum Error { get; private set; }

        internal DsPollDataRequestEquip Request { get; private set; }

        internal VspContentResponse Response { get; set; }

        internal int? Percent { get; set; }
        internal bool IsStatusChanged { get; set; }

        public List<DsEquipTask> EquipTasks { get; private set; }

        internal DsClientTask(DsClientContent clientContent, DsPollDataRequestEquip request)
        {
            EquipTasks = new List<DsEquipTask>();
            ClientContent = clientContent;
            State = TaskStateEnum.NotStarted;
            Error = (ErrorEnum)(-1);

            Request = request;
        }

        /// <summary>
        /// Completed is what the result stages check, and every Complete call sets it together with
        /// the error.
        /// </summary>
        internal void Complete(ErrorEnum error)
        {
            State = TaskStateEnum.Completed;
            Error = error;
        }
    }
}
