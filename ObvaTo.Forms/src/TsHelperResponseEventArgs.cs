/*
 * Event data that pairs a helper task with its reply. The current constructor carries a
 * VspContentResponse, and the obsolete constructor carries a RequestDef instead.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Services;

namespace ObvaTo.Services
{
    public class TsHelperResponseEventArgs : EventArgs
    {
        public TsHelperTask Task { get; private set; }

        public VspContentResponse ResponseContent { get; private set; }

        public TsHelperResponseEventArgs(TsHelperTask task, VspContentResponse tsResponseContent)
        {
            Task = task;
            ResponseContent = tsResponseContent;
        }

        [Obsolete]
        public RequestDef Response { get; private set; }

        /// <summary>
        /// Leaves ResponseContent null, just as the newer constructor leaves Response null, so
        /// handlers must check which one is set.
        /// </summary>
        [Obsolete]
        public TsHelperResponseEventArgs(TsHelperTask task, RequestDef response)
        {
            Task = task;
            Response = response;
        }
    }
}
