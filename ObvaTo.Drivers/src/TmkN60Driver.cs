/*
 * Reuses the TmkN90 response parsing unchanged and only supplies a different fallback software
 * version string.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class TmkN60Driver : TmkN90Driver
    {
        public TmkN60Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }

        protected override string GetDefaultSoftwareVersion()
        {
            return "TMK060 1.0 Ver 1.0";
        }
    }
}
