/*
 * Lists, per measuring scheme, the heat flows on channel 1 and channel 3 whose unit codes the base
 * class compares; unmatched schemes and other channels return an empty list. The table covers
 * schemes 1–27, and its channel-1 part matches TmkN13Helper's for those schemes.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class TmkN3Helper : TmkNBaseHelper
    {
        /// <summary>
        /// Example: scheme "12" yields flow 2 on channel 1 and flow 4 on channel 3, so each channel
        /// takes its code from a different unit-code setting.
        /// </summary>
        protected override List<int> FillHeatFlows(string scheme, int channelNumber)
        {
            if (channelNumber == 1)
            {
                switch (scheme)
                {
                    case "1":  return new List<int>() { 1 };
                    case "2":  return new List<int>() { 2 };
                    case "3":  return new List<int>() { 1 };
                    case "4":  return new List<int>() { 2 };
                    case "5":  return new List<int>() { 1 };
                    case "6":  return new List<int>() { 2 };
                    case "7":  return new List<int>() { 1 };
                    case "8":  return new List<int>() { 2 };
                    case "9":  return new List<int>() { 1 };
                    case "10": return new List<int>() { 1 };
                    case "11": return new List<int>() { 1 };
                    case "12": return new List<int>() { 2 };
                    case "13": return new List<int>() { 1 };
                    case "14": return new List<int>() { 2 };
                    // Schemes 15 and 16 use both flows on channel 1 but have no channel-3 entry.
                    case "15": return new List<int>() { 1, 2 };
                    case "16": return new List<int>() { 1, 2 };
                    case "17": return new List<int>() { 1 };
                    case "18": return new List<int>() { 2 };
                    case "19": return new List<int>() { 1 };
                    case "20": return new List<int>() { 2 };
                    case "21": return new List<int>() { 1, 2 };
                    case "22": return new List<int>() { 1, 2 };
                    case "23": return new List<int>() { 1, 2 };
                    case "24": return new List<int>() { 1, 2 };
                    case "25": return new List<int>() { 1, 3 };
                    case "26": return new List<int>() { 1, 3 };
                    case "27": return new List<int>() { 2, 3 };
                }
            }
            else if (channelNumber == 3)
            {
                // Schemes 1–4, 9, 15, 16 and 25–27 have no entry here; schemes 25–27 list flow 3
                // under channel 1 instead.
                switch (scheme)
                {

                    case "5": return new List<int>() { 3 };
                    case "6": return new List<int>() { 3 };
                    case "7": return new List<int>() { 3 };
                    case "8": return new List<int>() { 3 };
                    // 9
                    case "10": return new List<int>() { 3 };
                    case "11": return new List<int>() { 3 };
                    case "12": return new List<int>() { 4 };
                    case "13": return new List<int>() { 3 };
                    case "14": return new List<int>() { 4 };
                    // 15-16
                    case "17": return new List<int>() { 3 };
                    case "18": return new List<int>() { 3 };
                    case "19": return new List<int>() { 3 };
                    case "20": return new List<int>() { 3 };
                    case "21": return new List<int>() { 3 };
                    case "22": return new List<int>() { 4 };
                    // Schemes 23 and 24 both combine flows 3 and 4, so the smaller of their two
                    // unit codes is used.
                    case "23": return new List<int>() { 3, 4 };
                    case "24": return new List<int>() { 3, 4 };
                }
            }
            // Also returned for channel 2 or any channel other than 1 and 3.
            return new List<int>();
        }
    }
}
