/*
 * Wraps one parameter operation queued for a device; the constructor derives its type and priority
 * from the write value.
 */
namespace ObvaTo.Services.OpcService
{
    internal class TransportTask
    {
        internal TransportTaskTypeEnum Type { get; private set; }
        internal int SetParamId { get; private set; }
        internal string WriteValue { get; private set; }
        internal int Priority { get; private set; }
        internal TransportTask(int setParamId, string writeValue)
        {
            SetParamId = setParamId;
            // Only null means a read (priority 0, WriteValue left null); any other value, even an
            // empty string, makes a write with priority 1.
            if (writeValue != null)
            {
                WriteValue = writeValue;
                Type = TransportTaskTypeEnum.WriteParam;
                Priority = 1;
            }
            else
            {
                Type = TransportTaskTypeEnum.ReadParam;
                Priority = 0;
            }
        }
    }
}
