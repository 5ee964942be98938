/*
 * Abstract driver base with helpers that turn float and double readings into text, returning an
 * empty string for NaN or infinite values.
 */
using System;

namespace ObvaTo.Drivers
{
    public abstract class LogikaDriverBase : Driver
    {
        protected LogikaDriverBase(Data.EquipTypeInfo equipTypeInfo, Protocol protocol) : base(equipTypeInfo, protocol)
        {
        }

        protected string GetStringFromFloat(float val)
        {
            if (float.IsNaN(val) || float.IsInfinity(val))
                return string.Empty;
            // "R" keeps enough digits to round-trip the value, and any comma from CultureRu
            // formatting becomes a dot, so 1,5 becomes 1.5.
            return val.ToString("R", VspGlobal.CultureRu).Replace(',', '.');
        }

        protected string GetStringFromDouble(double val)
        {
            if (double.IsNaN(val) || double.IsInfinity(val))
                return string.Empty;
            return val.ToString("R", VspGlobal.CultureRu).Replace(',', '.');
        }
    }
}
