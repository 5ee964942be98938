using System;

namespace ObvaTo.Data.EquipType.Specified.Multical.Common
{
    /// <summary>
    /// Immutable row of a CCC table: a code with its separator offsets and optional pulse and flow
    /// data. Which members get set depends on the constructor used. The rest keep their defaults:
    /// null, or 0 for Counter and Expense.
    /// </summary>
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
        /// Offsets-only row. Counter and Expense stay 0, and every optional value stays null.
        /// </summary>
        public CCCTableLine(string code, SeparatorOffsets separatorOffsets)
        {
            Code = code;
            SeparatorOffsets = separatorOffsets;
        }

        /// <summary>
        /// Sets ImpPerLiter but neither LiterPerImp nor Qmax.
        /// </summary>
        public CCCTableLine(string code, int counter, int expense, SeparatorOffsets separatorOffsets, double? impPerLiter, string qp, string[] type)
        {
            Code = code;
            Counter = counter;
            Expense = expense;
            SeparatorOffsets = separatorOffsets;
            ImpPerLiter = impPerLiter;
            this.qp = qp;
            Type = type;
        }

        /// <summary>
        /// Numeric-only row, so qp and Type stay null.
        /// </summary>
        public CCCTableLine(string code, int counter, int expense, SeparatorOffsets separatorOffsets, double? literPerImp, double? impPerLiter, double? qmax)
        {
            Code = code;
            Counter = counter;
            Expense = expense;
            SeparatorOffsets = separatorOffsets;
            LiterPerImp = literPerImp;
            ImpPerLiter = impPerLiter;
            Qmax = qmax;
        }

        /// <summary>
        /// Sets both pulse values but leaves Qmax null.
        /// </summary>
        public CCCTableLine(string code, int counter, int expense, SeparatorOffsets separatorOffsets, double? literPerImp, double? impPerLiter, string qp, string[] type)
        {
            Code = code;
            Counter = counter;
            Expense = expense;
            SeparatorOffsets = separatorOffsets;
            LiterPerImp = literPerImp;
            ImpPerLiter = impPerLiter;
            this.qp = qp;
            Type = type;
        }

        /// <summary>
        /// The only constructor that sets every member.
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
