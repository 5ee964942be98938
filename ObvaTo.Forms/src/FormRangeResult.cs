/*
 * Pairs a range definition with an optional channel number, holding data only.
 */
using ObvaTo.Data.Transport;

namespace ObvaTo.Forms
{
    class FormRangeResult
    {
        internal RangeDef Range { get; set; }
        internal int? ChannelNumber { get; set; }
    }
}
