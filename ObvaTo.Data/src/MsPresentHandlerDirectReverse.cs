/*
 * Fills whichever member of the Result/Direct/Reverse field-pair triple is missing, using the
 * members that have values. When Result has no value, it becomes Direct minus the absolute
 * Reverse. When Result has a value, a missing Direct or Reverse is computed back from it. The
 * arithmetic goes through the context's unary and binary helpers, which work on Delta values only.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class MsPresentHandlerDirectReverse : MsPresentHandler<MsPresentValueObjectContext>
    {
        public MsPresentFieldPair Result { get; private set; }
        public MsPresentFieldPair Direct { get; private set; }
        public MsPresentFieldPair Reverse { get; private set; }

        public MsPresentHandlerDirectReverse(MsPresentFieldPair result, MsPresentFieldPair direct, MsPresentFieldPair reverse)
        {
            // All three pairs are required; a null argument throws NullReferenceException, so the
            // calculation below never checks for null.
            if (result == null) throw new NullReferenceException("result");
            if (direct == null) throw new NullReferenceException("direct");
            if (reverse == null) throw new NullReferenceException("reverse");
            Result = result;
            Direct = direct;
            Reverse = reverse;
        }

        public override void OnGetFields(List<MsPresentField> fields)
        {
            if (Result != null) fields.AddRange(Result.GetFields());
            if (Direct != null) fields.AddRange(Direct.GetFields());
            if (Reverse != null) fields.AddRange(Reverse.GetFields());
        }

        protected override void OnCalculateTyped(MsPresentValueObjectContext context)
        {
            if (!Result.HasAnyValue) //   если в схеме не определённо поле Результат
            {
                // Example: Direct Delta 100 and Reverse Delta -30 give Result Delta 100 - |-30| =
                // 70. Only Delta is written: the helpers leave Total null, and SetValue skips null
                // values.
                if (Direct.HasAnyValue && Reverse.HasAnyValue)
                    context.SetValue(Result, context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Direct, context.GetUnaryValue(VspFunctionTypeUnaryEnum.Abs, Reverse)));
                else if (Direct.HasAnyValue)
                    context.SetValue(Result, Direct);
                else if (Reverse.HasAnyValue)
                    context.SetValue(Result, context.GetUnaryValue(VspFunctionTypeUnaryEnum.Minus, context.GetUnaryValue(VspFunctionTypeUnaryEnum.Abs, Reverse)));
            }
            else //   если определено Результирующее поле
            {
                // Direct is rebuilt as Result plus the absolute Reverse; e.g. Result 70 and
                // Reverse -30 give Direct 100.
                if (!Direct.HasAnyValue && Reverse.HasAnyValue) //  если определено реверсное поле
                {
                    context.SetValue(Direct, context.GetBinaryValue(VspFunctionTypeBinaryEnum.Plus, Result, context.GetUnaryValue(VspFunctionTypeUnaryEnum.Abs, Reverse)));
                }
                else if (!Reverse.HasAnyValue && Direct.HasAnyValue) //  если определено прямое поле
                {
                    // Reverse is Direct minus Result; e.g. Direct 100 and Result 70 give Reverse
                    // 30.
                    context.SetValue(Reverse, context.GetBinaryValue(VspFunctionTypeBinaryEnum.Minus, Direct, Result));
                }
                else if (!Direct.HasAnyValue && !Reverse.HasAnyValue) //    если заданно только результат
                {
                    // With neither side present, both Delta and Total of Result are copied into
                    // Direct. When both sides are present, nothing is written.
                    context.SetValue(Direct, Result);
                }
            }
        }
    }
}
