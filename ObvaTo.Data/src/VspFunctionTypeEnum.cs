/*
 * Three separate enums name aggregate, unary and binary function kinds, each numbered from zero.
 */
namespace ObvaTo.Data
{
    public enum VspFunctionTypeAggregateEnum
    {
        Sum,
        Min,
        Max,
        Avg
    }

    public enum VspFunctionTypeUnaryEnum
    {
        Minus,
        Abs
    }

    public enum VspFunctionTypeBinaryEnum
    {
        Plus,
        Minus
    }
}
