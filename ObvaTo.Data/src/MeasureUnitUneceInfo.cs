/*
 * Holds one UN/CEFACT measurement unit and checks in the constructor that the given unitId equals
 * the number packed from the code's characters.
 */
using System;

namespace ObvaTo.Data
{
    public class MeasureUnitUneceInfo
    {
        /// <summary>
        /// Сокращенное название единицы
        /// </summary>
        public string ShortName { get; private set; }
        /// <summary>
        /// Полное название единицы
        /// </summary>
        public string LongName { get; private set; }
        /// <summary>
        /// Код UN/CEFACT
        /// </summary>
        public string CefactCode { get; private set; }
        /// <summary>
        /// Идентификатор единицы измерения СП
        /// </summary>
        public int UnitId { get; private set; }

        public MeasureUnitUneceInfo(string shortName, string longName, string cefactCode, int unitId)
        {
            this.ShortName = shortName;
            this.LongName = longName;
            this.CefactCode = cefactCode;
            this.UnitId = unitId;

            // The constructor throws ArgumentException on a mismatch. A code longer than three
            // characters or empty packs to 0, so it only passes with unitId 0. A null code throws
            // on .Length.
            if (this.UnitId != this.GetUnitId(this.CefactCode))
                throw new ArgumentException("unitId");
        }

        private Int32 GetUnitId(string cefactCode)
        {
            if (cefactCode.Length < 1 || cefactCode.Length > 3)
                return 0;

            Int32 unit = 0;
            // Shifts each char in as a byte, first char highest. For example, "KGM" gives
            // (75<<16)|(71<<8)|77 = 4933453. A char with value 0 ends the packing early.
            for (int i = 0; i < cefactCode.Length; i++)
            {
                int val = cefactCode[i];
                if (val == 0)
                    break;
                unit <<= 8;
                unit |= val;
            }

            return unit;
        }
    }
}
