/*
 * Event data reporting that a helper task stopped, whether its request succeeded, and an optional
 * message that defaults to null.
 */
using System;
using ObvaTo.Services;

namespace ObvaTo.Services
{
    public class TsHelperStoppedEventArgs : EventArgs
    {
        public TsHelperTask Task { get; private set; }

        public bool GoodRequest { get; private set; }

        public string Message { get; private set; }
        
        public TsHelperStoppedEventArgs(TsHelperTask task, bool goodRequest, string message = null)
        {
            Task = task;
            GoodRequest = goodRequest;
            Message = message;
        }
    }
}
