/*
 * Returns no heat flows for any input, so the Q and power algorithm codes resolve to 0.
 */
using System.Collections.Generic;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class TmkN1Helper : TmkNBaseHelper
    {
        protected override List<int> FillHeatFlows(string scheme, int channelNumber)
        {
            return new List<int>();
        }
    }
}
