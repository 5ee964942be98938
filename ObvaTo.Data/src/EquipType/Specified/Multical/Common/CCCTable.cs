/*
 * Holds the lines for one device type and finds a line by its code.
 */
using System.Collections.Generic;

namespace ObvaTo.Data.EquipType.Specified.Multical.Common
{
    public class CCCTable
    {
        public string DeviceType { get; }

        private readonly List<CCCTableLine> lines = new List<CCCTableLine>();

        public CCCTable(string title)
        {
            this.DeviceType = title;
        }
        public CCCTable(string DeviceType, List<CCCTableLine> lines)
        {
            this.DeviceType = DeviceType;
            this.lines.AddRange(lines);
        }

        public void AddInfo(CCCTableLine line)
        {
            lines.Add(line);
        }

        /// <summary>
        /// List.Find returns the first line added with this code, or null when no line has it.
        /// </summary>
        public CCCTableLine FindInfoByCode(string CCC_Code)
        {
            return lines.Find(l => l.Code == CCC_Code);
        }
    }
}
