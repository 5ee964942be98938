/*
 * Root container for all system settings, grouping the common, poll, report, temperature graph,
 * mailing and view blocks; any block may be null, and CertServer is an optional integer.
 */
using ObvaTo.Data;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class SystemData
    {
        public int? CertServer { get; set; }
        public CommonData CommonData { get; set; }
        public PollData PollData { get; set; }
        public ReportData ReportData { get; set; }
        public TemperatureGraphData TemperatureGraphData { get; set; }
        public MailingData MailingData { get; set; }
        public ViewData ViewData { get; set; }
    }
}
