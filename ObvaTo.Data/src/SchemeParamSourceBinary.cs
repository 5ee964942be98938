/*
 * Applies Plus or Minus to two sources row by row, and lists the fields of both.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace ObvaTo.Data
{
  public class SchemeParamSourceBinary : SchemeParamSourceBase
  {
    public VspFunctionTypeBinaryEnum Type { get; private set; }

    public SchemeParamSourceBase Source1 { get; private set; }

    public SchemeParamSourceBase Source2 { get; private set; }

    public SchemeParamSourceBinary(VspFunctionTypeBinaryEnum type, SchemeParamSourceBase source1, SchemeParamSourceBase source2)
    {
      this.Type = type;
      this.Source1 = source1;
      this.Source2 = source2;
    }

    public override object GetValue(object row, bool isTotal)
    {
      // Totals are never computed here, so the result is DBNull whenever isTotal is true.
      if (isTotal)
      {
        return DBNull.Value;
      }

      // Both sources are evaluated before the DBNull check, so an exception from the second still
      // occurs even when the first is DBNull.
      var value1 = Source1.GetValue(row, isTotal);
      var value2 = Source2.GetValue(row, isTotal);

      if (value1 == DBNull.Value || value2 == DBNull.Value)
      {
        return DBNull.Value;
      }

      switch (Type)
      {
        case VspFunctionTypeBinaryEnum.Plus:
          return Convert.ToDouble(value1) + Convert.ToDouble(value2);

        case VspFunctionTypeBinaryEnum.Minus:
          return Convert.ToDouble(value1) - Convert.ToDouble(value2);

        default:
          throw new Exception("Неизвестный тип");
      }
    }

    public override string ToString()
    {
      // An unknown Type throws here as well as in GetValue.
      switch (Type)
      {
        case VspFunctionTypeBinaryEnum.Plus:
          return string.Format("{0} + {1}", Source1.ToString(), Source2.ToString());

        case VspFunctionTypeBinaryEnum.Minus:
          return string.Format("{0} - {1}", Source1.ToString(), Source2.ToString());

        default:
          throw new Exception("Неизвестный тип");
      }
    }

    protected override void OnFillFields(List<string> fields)
    {
      fields.AddRange(Source1.GetFields());
      fields.AddRange(Source2.GetFields());
    }
  }
}
