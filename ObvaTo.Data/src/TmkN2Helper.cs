/*
 * Gives channel 1 of schemes 1–7 flow 1, flow 2 or both, and an empty list for anything else; the
 * table is identical to TmkN12Helper's.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class TmkN2Helper : TmkNBaseHelper
    {
        protected override List<int> FillHeatFlows(string scheme, int channelNumber)
        {
            if (channelNumber == 1)
            {
                switch (scheme)
                {
                    case "1":
                        return new List<int>() { 1 };
                    case "2":
                        return new List<int>() { 2 };
                    case "3":
                        return new List<int>() { 1 };
                    case "4":
                        return new List<int>() { 2 };
                    case "5":
                        return new List<int>() { 1 };
                    case "6":
                        // Schemes 6 and 7 make the base class pick the smaller unit code of flows
                        // 1 and 2.
                        return new List<int>() { 1, 2 };
                    case "7":
                        return new List<int>() { 1, 2 };
                }
            }
            return new List<int>();
        }
    }
}
