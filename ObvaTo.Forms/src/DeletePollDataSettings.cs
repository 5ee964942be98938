using System;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    internal class DeletePollDataSettings
    {
        internal PollDataTypeEnum Data { get; set; }
        internal DateTime? TimeStart { get; set; }
        internal DateTime? TimeEnd { get; set; }
        internal bool ShrinkDatabase { get; set; }
    }

    internal class DeletePollDataState
    {
        internal int EquipId { get; set; }
        internal int? Percent { get; set; }
        /// <summary>
        /// Error starts as Unknown, so a state that no step has set does not read as Ok (the enum's
        /// zero value).
        /// </summary>
        internal ErrorEnum Error { get; set; } = ErrorEnum.Unknown;
    }
}
