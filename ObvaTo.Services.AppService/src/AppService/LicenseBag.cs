/*
 * Holds the current license, which is null when absent, and an optional last-change time.
 */
using ObvaTo.Data;

namespace ObvaTo.Services.AppService
{
    class LicenseBag
    {
        internal Guardant.VspLicense License { get; set; }
        internal uint? LastChangedTime { get; set; }
    }
}
