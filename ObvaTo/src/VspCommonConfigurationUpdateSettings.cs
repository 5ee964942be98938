/*
 * Holds update options: updates start enabled, and the availability level starts at the enum's
 * zero value.
 */
namespace ObvaTo
{
    public class VspCommonConfigurationUpdateSettings
    {
        public bool Enabled { get; set; } = true;

        public AvailabilityLevelEnum AvailabilityLevel { get; set; }

        internal VspCommonConfigurationUpdateSettings()
        {

        }
    }
}
