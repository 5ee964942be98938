/*
 * Compares equipment serial numbers so that for the Number type, strings with the same integer
 * value, such as "007" and "7", count as equal and hash alike. Other types and unparsable strings
 * fall back to ordinal string equality.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SerialNumberEqualityComparer : IEqualityComparer<string>
    {
        public EquipSerialNumberTypeEnum Type { get; set; }

        public SerialNumberEqualityComparer(EquipSerialNumberTypeEnum type)
        {
            Type = type;
        }

        public bool Equals(string x, string y)
        {
            decimal nx, ny;
            // Both sides must parse for a numeric comparison. NumberStyles.Integer allows
            // surrounding whitespace and a sign, so " +7" equals "7", while digit strings beyond
            // decimal's range fail to parse and are compared as exact text.
            if(Type == EquipSerialNumberTypeEnum.Number 
                && decimal.TryParse(x, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out nx)
                && decimal.TryParse(y, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out ny))
            {
                return decimal.Equals(nx, ny);
            }

            return string.Equals(x, y);
        }

        public int GetHashCode(string obj)
        {
            decimal nobj;
            // Uses the same parse as Equals so that values equal as numbers, such as "007" and
            // "7", give the same hash.
            if (Type == EquipSerialNumberTypeEnum.Number && decimal.TryParse(obj, System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out nobj))
            {
                return nobj.GetHashCode();
            }
            return obj.GetHashCode();
        }
    }
}
