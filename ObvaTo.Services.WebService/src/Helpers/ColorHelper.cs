/*
 * Supplies chart colours as lowercase "#rrggbb" strings, cycling endlessly through a fixed palette
 * of twelve colours.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ObvaTo.Services.WebService.Helpers
{
    static class ColorHelper
    {
        static readonly Color[] PredefinedColors = {
           Color.Red, Color.MediumSlateBlue, Color.DarkOrange, Color.DodgerBlue, Color.Gold, Color.Turquoise, Color.Magenta, Color.MediumBlue, Color.DeepPink, Color.SpringGreen, Color.Brown, Color.LimeGreen
        };

        private static string RgbToHex(Color color)
        {
            // Each channel is written as two lowercase hex digits, so Color.Red (255, 0, 0)
            // becomes "#ff0000".
            return $"{String.Format("#{0:x2}{1:x2}{2:x2}", color.R, color.G, color.B)}";
        }

        /// <summary>
        /// Infinite iterator: callers must bound it, for example with Take, or enumeration never
        /// ends. Each new enumeration starts again at Red.
        /// </summary>
        public static IEnumerable<string> Colors() { 
            var index = 0;
            while (true)
            {
                yield return RgbToHex(PredefinedColors[index++]);
                // After the twelfth colour the index wraps to 0, so the thirteenth value repeats
                // the first.
                if (index == PredefinedColors.Length) index = 0;
            }
        }
    }
}
