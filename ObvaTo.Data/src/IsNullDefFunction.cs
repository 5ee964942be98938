/*
 * Defines the IsNullDef function for DevExpress criteria expressions. With exactly two operands it
 * returns the first one, or the second when the first is null. Its result type is reported as the
 * first operand's type, and any operand types are accepted when there are two.
 */
using DevExpress.Data.Filtering;
using System;

namespace ObvaTo.Data
{
    public class IsNullDefFunction : ICustomFunctionOperatorBrowsable
    {
        public int MinOperandCount => 2;

        public int MaxOperandCount => 2;

        public string Description => "IsNullDef(value, default)\r\nВозвращает value, если оно задано, иначе возвращает default.";

        public FunctionCategory Category => FunctionCategory.Math;

        public string Name => "IsNullDef";

        public object Evaluate(params object[] operands)
        {
            if (operands.Length == 2) {
                return operands[0] == null ? operands[1] : operands[0];
            }
            // Any other operand count yields null rather than an error.
            return null;
        }

        public bool IsValidOperandCount(int count)
        {
            return count == 2;
        }

        public bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            if (operandCount != 2) {
                return false;
            }

            return true;
        }

        public Type ResultType(params Type[] operands)
        {
            if (operands.Length == 0) {
                return null;
            }

            return operands[0];
        }
    }
}
