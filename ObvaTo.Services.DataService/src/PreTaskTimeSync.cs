/*
 * Carries the poll data type flags for a time-sync task and fixes its task type to TimeSync.
 */
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpData;
using ObvaTo.Services.DataService;

namespace ObvaTo.Services.DataService
{
    class PreTaskTimeSync : PreTaskBase
    {
        internal PollDataTypeEnum PollDataType { get; set; }

        internal PreTaskTimeSync() : base(DsEquipTaskTypeEnum.TimeSync)
        {
        }
    }
}
