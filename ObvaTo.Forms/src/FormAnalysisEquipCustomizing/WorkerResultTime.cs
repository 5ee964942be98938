/*
 * Pairs one DateTime with a list of result items; the list starts empty and outside code can only
 * change its contents.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Forms.FormAnalysisEquipCustomizing
{
    internal class WorkerResultTime
    {
        internal DateTime Time { get; set; }
        internal List<WorkerResultTimeItem> Items { get; private set; } = new();
    }
}
