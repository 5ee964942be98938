/*
 * Applies one arithmetic step to a double, using Value as the operand. ConvertReverse applies the
 * opposite step, so it undoes Convert up to floating-point rounding; for example, Multiply by 1000
 * turns 2.5 into 2500 and back. None passes values through unchanged.
 */
using System;


namespace ObvaTo.Data
{
    public class ConvertInfo
    {
        public ConvertInfo(ConvertTypeEnum type, double value)
        {
            Type = type;
            Value = value;
        }

        public static readonly ConvertInfo None = new ConvertInfo(ConvertTypeEnum.None, 0);

        public ConvertTypeEnum Type { get; private set; }
        public double Value { get; private set; }

        public double Convert(double valueFrom)
        {
            switch (Type)
            {
                case ConvertTypeEnum.Multiply:
                    return valueFrom * Value;
                case ConvertTypeEnum.Divide:
                    // A zero Value gives an infinite or NaN result rather than an exception, since
                    // this is double arithmetic; Multiply in ConvertReverse has the same case.
                    return valueFrom / Value;
                case ConvertTypeEnum.Add:
                    return valueFrom + Value;
                case ConvertTypeEnum.Sub:
                    return valueFrom - Value;
                case ConvertTypeEnum.None:
                    return valueFrom;
                default:
                    // Any enum value not listed above throws.
                    throw new InvalidOperationException();
            }
        }

        public double ConvertReverse(double valueFrom)
        {
            switch (Type)
            {
                case ConvertTypeEnum.Multiply:
                    return valueFrom / Value;
                case ConvertTypeEnum.Divide:
                    return valueFrom * Value;
                case ConvertTypeEnum.Add:
                    return valueFrom - Value;
                case ConvertTypeEnum.Sub:
                    return valueFrom + Value;
                case ConvertTypeEnum.None:
                    return valueFrom;
                default:
                    throw new InvalidOperationException();
            }
        }
    }
}
