/*
 * Lets criteria expressions convert a value between measure units: Evaluate casts the last two
 * operands to MeasureUnitTypeEnum codes and passes all three to MeasureUnitHelper.Convert. Every
 * operand check demands exactly three operands.
 */
using System;
using DevExpress.Data.Filtering;

namespace ObvaTo.Data
{
    /// <summary>
    /// Функция критериев ConvertMU(value, fromUnit, toUnit): перевод значения между единицами
    /// измерения одной группы (коды MeasureUnitTypeEnum).
    /// </summary>
    public class ConvertMUFunction : ICustomFunctionOperatorBrowsable
    {
        public int MinOperandCount => 3;

        public int MaxOperandCount => 3;

        public string Description => "ConvertMU(value, fromUnit, toUnit)\r\nПереводит value из единицы измерения fromUnit в toUnit.";

        public FunctionCategory Category => FunctionCategory.Math;

        public string Name => "ConvertMU";

        public object Evaluate(params object[] operands)
        {
            if (operands.Length != 3 || operands[0] == null || operands[1] == null || operands[2] == null)
                return null;
            return MeasureUnitHelper.Convert(Convert.ToDouble(operands[0]), (MeasureUnitTypeEnum)Convert.ToInt32(operands[1]), (MeasureUnitTypeEnum)Convert.ToInt32(operands[2]));
        }

        public bool IsValidOperandCount(int count)
        {
            return count == 3;
        }

        public bool IsValidOperandType(int operandIndex, int operandCount, Type type)
        {
            // Any operand type is accepted here, so a wrong type surfaces only when Evaluate calls
            // Convert.
            return operandCount == 3;
        }

        public Type ResultType(params Type[] operands)
        {
            return typeof(double);
        }
    }
}
