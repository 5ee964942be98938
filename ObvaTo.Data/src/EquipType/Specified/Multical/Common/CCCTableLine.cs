/*
 * Holds one code's table data with get-only properties that only a constructor sets. Each
 * constructor fills a different subset and leaves the rest at 0 or null. Parameter names do not
 * match the properties they fill, so each constructor's comment gives the mapping.
 */
using System;

namespace ObvaTo.Data.EquipType.Specified.Multical.Common
{
    public class CCCTableLine
    {
        public string Code { get; }
        public int Counter { get; }
        public int Expense { get; }
        public SeparatorOffsets SeparatorOffsets { get; }
        public double? LiterPerImp { get; }
        public double? ImpPerLiter { get; }
        public string qp { get; }
        public double? Qmax { get; }
        public string[] Type { get; }

        /// <summary>
        /// Sets only Code and SeparatorOffsets, so Counter and Expense stay 0 and every nullable
        /// property stays null.
        /// </summary>
        public CCCTableLine(string CCC_Code, SeparatorOffsets CCC_Format)
        {
            Code = CCC_Code;
            SeparatorOffsets = CCC_Format;
        }

        /// <summary>
        /// Maps C2_Qmax to Counter, C2_Resolution_Rmax to Expense, X1 to ImpPerLiter and the string
        /// Y1 to qp. LiterPerImp and Qmax stay null.
        /// </summary>
        public CCCTableLine(string CCC_Code, int C2_Qmax, int C2_Resolution_Rmax, SeparatorOffsets CCC_Format, double? X1, string Y1, string[] CCC_analog = null)
        {
            Code = CCC_Code;
            Counter = C2_Qmax;
            Expense = C2_Resolution_Rmax;
            SeparatorOffsets = CCC_Format;
            ImpPerLiter = X1;
            this.qp = Y1;
            Type = CCC_analog;
        }

        /// <summary>
        /// Maps X1 to LiterPerImp, Y1 to ImpPerLiter and calculationValueForOneImpulse to Qmax. qp
        /// and Type stay null.
        /// </summary>
        public CCCTableLine(string CCC_Code, int C2_Qmax, int C2_Resolution_Rmax, SeparatorOffsets CCC_Format, double? X1, double? Y1, double? calculationValueForOneImpulse)
        {
            Code = CCC_Code;
            Counter = C2_Qmax;
            Expense = C2_Resolution_Rmax;
            SeparatorOffsets = CCC_Format;
            LiterPerImp = X1;
            ImpPerLiter = Y1;
            Qmax = calculationValueForOneImpulse;
        }

        /// <summary>
        /// Maps Q3_Qn_Dn to qp and leaves Qmax null.
        /// </summary>
        public CCCTableLine(string CCC_Code, int C2_Qmax, int C2_Resolution_Rmax, SeparatorOffsets CCC_Format, double? X1, double? Y1, string Q3_Qn_Dn, string[] CCC_analog = null)
        {
            Code = CCC_Code;
            Counter = C2_Qmax;
            Expense = C2_Resolution_Rmax;
            SeparatorOffsets = CCC_Format;
            LiterPerImp = X1;
            ImpPerLiter = Y1;
            this.qp = Q3_Qn_Dn;
            Type = CCC_analog;
        }

        /// <summary>
        /// Sets all nine properties directly, and the type array is kept by reference, not copied.
        /// </summary>
        public CCCTableLine(string code, int counter, int expense, SeparatorOffsets separatorOffsets, double? literPerImp, double? impPerLiter, string qp, double? qmax, string[] type)
        {
            Code = code;
            Counter = counter;
            Expense = expense;
            SeparatorOffsets = separatorOffsets;
            LiterPerImp = literPerImp;
            ImpPerLiter = impPerLiter;
            this.qp = qp;
            Qmax = qmax;
            Type = type;
        }
    }
}
