/*
 * Negates or takes the absolute value of one source for each row, and reads the same fields as
 * that source.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ObvaTo.Data
{
  public class SchemeParamSourceUnary : SchemeParamSourceBase
  {
    public VspFunctionTypeUnaryEnum Type { get; private set; }

    public SchemeParamSourceBase Source { get; private set; }

    public SchemeParamSourceUnary(VspFunctionTypeUnaryEnum type, SchemeParamSourceBase source)
    {
      this.Type = type;
      this.Source = source;
    }

    public override object GetValue(object row, bool isTotal)
    {
      // Totals are not computed; DBNull is returned.
      if (isTotal)
      {
        return DBNull.Value;
      }

      var value = Source.GetValue(row, isTotal);

      // DBNull from the source passes through before any conversion.
      if (value == DBNull.Value)
      {
        return DBNull.Value;
      }

      switch (Type)
      {
        case VspFunctionTypeUnaryEnum.Minus:
          return -Convert.ToDouble(value);

        // The value is converted to double first, so an input of -2.5 gives 2.5 and both branches
        // return a double.
        case VspFunctionTypeUnaryEnum.Abs:
          return Math.Abs(Convert.ToDouble(value));

        default:
          throw new Exception("Неизвестный тип");
      }
    }

    public override string ToString()
    {
      switch (Type)
      {
        case VspFunctionTypeUnaryEnum.Minus:
          return string.Format("-{0}", Source.ToString());

        case VspFunctionTypeUnaryEnum.Abs:
          // Abs is shown between vertical bars, for example |a|.
          return string.Format("|{0}|", Source.ToString());

        default:
          throw new Exception("Неизвестный тип");
      }
    }

    protected override void OnFillFields(List<string> fields)
    {
      fields.AddRange(Source.GetFields());
    }
  }
}
