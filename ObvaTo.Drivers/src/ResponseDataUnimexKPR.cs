/*
 * Holds two internal, settable values: a short index and a DateTime.
 */
using System;

namespace ObvaTo.Drivers
{
    class ResponseDataUnimexKPR
    {
        internal short IndexOfCurrentLabel { get; set; }
        internal DateTime YoungestRecordDate { get; set; }
    }
}
