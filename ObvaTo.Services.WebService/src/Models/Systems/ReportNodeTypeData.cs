/*
 * Per node-type report options: four switches for losses, correction, averaging to period and
 * contract, plus decimal idle and working time values whose units this type leaves open.
 */
using Newtonsoft.Json;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class ReportNodeTypeData
    {
        public bool EnableLosses { get; set; }
        public bool EnableCorrection { get; set; }
        public bool EnableAvgToPeriod { get; set; }
        public bool EnableContract { get; set; }
        public decimal TimeIdleForCorrection { get; set; }
        public decimal TimeIdleForAvgToPeriod { get; set; }
        public decimal TimeWork { get; set; }
    }
}
