using System.ComponentModel;

namespace ObvaTo.Data
{
    public enum ZuluOCXVersion
    {
        /// <summary>
        /// Unknown = 0 is the default; V6 to V8 map to major versions 6 to 8.
        /// </summary>
        [Description("Неизвестно")]
        Unknown,
        [Description("6.0.X.X")]
        V6,
        [Description("7.0.X.X")]
        V7,
        [Description("8.0.X.X")]
        V8,
        // Members used by other parts (appended after the existing values; no existing value changed)
        x5x32 = 4,
        x5x64,
        x6x32,
    }

}
