/*
 * Limit settings for two temperatures, T1 and T2, each with an upper and a lower check. Every
 * check is an on/off flag, a double threshold and a second boolean whose meaning this type does
 * not state.
 */
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class TemperatureGraphData
    {
        public bool T1more { get; set; }
        public double T1moreValue { get; set; }
        public bool T1moreType { get; set; }
        
        public bool T1less { get; set; }
        public double T1lessValue { get; set; }
        public bool T1lessType { get; set; }

        public bool T2more { get; set; }
        public double T2moreValue { get; set; }
        public bool T2moreType { get; set; }
        
        public bool T2less { get; set; }
        public double T2lessValue { get; set; }
        public bool T2lessType { get; set; }
    }
}
