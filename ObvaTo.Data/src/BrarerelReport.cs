/*
 * Holds one public flag, BrarerelReportEnable, which starts as true.
 */
using System.Xml.Serialization;

namespace ObvaTo.Data
{
    public class BrarerelReport
    {
        public bool BrarerelReportEnable = true;
    }
}
