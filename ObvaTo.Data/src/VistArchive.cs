/*
 * Holds a set of archive settings in public fields that the constructor fills in, leaving
 * numberDot and failValue null when they are not passed.
 */
namespace ObvaTo.Data
{
    using System;

    public class VistArchive
    {
        public int? heatsystem;
        public int? chanel;
        /// <summary>
        /// Unlike the other fields, type is a non-nullable System.TypeCode, so every caller must
        /// supply it.
        /// </summary>
        public TypeCode type;
        public int? numberDot;
        public int? failValue;
        public VistArchive(int? heatsystem, int? chanel, TypeCode type, int? numberDot = null, int? failValue = null)
        {
            this.heatsystem = heatsystem;
            this.chanel = chanel;
            this.type = type;
            this.numberDot = numberDot;
            this.failValue = failValue;
        }
    }
}
