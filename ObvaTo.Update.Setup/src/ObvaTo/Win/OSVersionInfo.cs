using System;

namespace ObvaTo.Win
{
    /// <summary>
    /// Разрядность операционной системы.
    /// </summary>
    public static class OSVersionInfo
    {
        public enum SoftwareArchitecture
        {
            Unknown,
            IA32_bit,
            IA64_bit
        }

        public static SoftwareArchitecture OSBits
        {
            get { return Environment.Is64BitOperatingSystem ? SoftwareArchitecture.IA64_bit : SoftwareArchitecture.IA32_bit; }
        }
    }
}
