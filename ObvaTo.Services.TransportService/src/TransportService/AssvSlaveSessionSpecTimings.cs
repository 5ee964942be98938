using System;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Times of an ASSV adapter's return to its settings session: how long it may try to come back
    /// (MaxTimeTryGoBack, s), when the session was closed (ClosingTime) and the time left to it.
    /// </summary>
    internal class AssvSlaveSessionSpecTimings
    {
        internal bool IsTryGoBack { get; set; }
        internal bool? IsTryGoBackBegun { get; set; }
        internal TimeSpan? ClosingTime { get; set; }
        internal int MaxTimeTryGoBack { get; set; }
        internal float? LeftTimeToTryGoBack { get; private set; }

        internal void SetLeftTimeToTryGoBack(float seconds)
        {
            LeftTimeToTryGoBack = seconds;
        }
    }
}
