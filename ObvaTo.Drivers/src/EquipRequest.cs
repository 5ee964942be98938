/*
 * Groups one or more equipment tasks into a single device exchange, holding the outgoing bytes,
 * retry and timing state and the reply. It starts from one task and takes that task's equipment;
 * more tasks can be added to EquipTasks so one exchange serves several. Complete marks the request
 * done and passes one error and one shared response time to every listed task.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Drivers.ObvaTo3;

namespace ObvaTo.Drivers
{
    public class EquipRequest
    {
		private byte[] requestData;
        public EquipBase Equip { get; private set; }
        public EquipTask Task { get; private set; }
        public List<EquipTask> EquipTasks { get; set; }
        public byte[] RequestData
        {
            get => requestData;
            set
            {
                // The check compares references, not contents: assigning a new array restarts
                // retries, timestamp and no-response marker, while assigning the same array keeps
                // them.
                if (requestData != value)
                {
                    requestData = value;
                    RetryCount = 0;
                    RequestTimeStamp = null;
                    NoResponse = null;
                }
            }
        }
        public RequestMergeTypeEnum MergeType { get; set; }
        public int RetryCount { get; set; }
        public uint? RequestTimeStamp { get; set; }
        public RequestTypeEnum RequestType { get; set; }
        public EquipRequestStatusEnum Status { get; set; }
        public ErrorEnum Error { get; private set; }
        public uint? NoResponse;
        public byte[] ResponseData;
        public int Index = -1;
        public int Phase;
        public SpDataPackageInfo SpDataPackage { get; set; }

        public EquipRequest(EquipTask equipTask)
        {
            Task = equipTask;
            EquipTasks = new List<EquipTask> { equipTask };
            Equip = equipTask.Equip;
            RequestType = RequestTypeEnum.Standard;
            Status = EquipRequestStatusEnum.None;
            Error = ErrorEnum.Unknown;
        }

        public void Complete(ErrorEnum error)
        {
            Status = EquipRequestStatusEnum.Complete;
            Error = error;
            // Captured once so every task in the request gets the same response time.
            var responseTime = System.DateTimeOffset.Now;
            foreach (var equipTask in EquipTasks)
            {
                equipTask.Complete(error, responseTime);
            }
        }
    }
}
