/*
 * Flat set of general system settings: server mode, three system node numbers, age-based
 * auto-clearing of system messages and files, expiry and deadline checks with a day count, a time
 * zone setting, and a flag about deltas after null values.
 */
using ObvaTo.Data;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class CommonData
    {
        public ServerModeEnum ServerMode { get; set; }
        public int LicenseSystemNode { get; set; }
        public int SystemNode { get; set; }
        public int DefaultSystemNode { get; set; }
        public bool AutoClearSystemMessage { get; set; }
        public int SystemMessageAge { get; set; }
        public bool AutoClearFiles { get; set; }
        public int FileAge { get; set; }
        public bool CheckingExpired { get; set; }
        public bool CheckingDeadline { get; set; }
        public int CheckingDeadlineDays { get; set; }
        public int TimeZonesTypeSystem { get; set; }
        public bool NotMakeDeltaAfterNull { get; set; }
    }
}
