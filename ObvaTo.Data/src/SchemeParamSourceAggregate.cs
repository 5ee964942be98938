/*
 * Combines several sources with Sum, Min, Max or Avg, and takes its field list from all of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
  public class SchemeParamSourceAggregate : SchemeParamSourceBase
  {
    public VspFunctionTypeAggregateEnum Type { get; private set; }

    public List<SchemeParamSourceBase> Sources { get; private set; }

    public SchemeParamSourceAggregate(VspFunctionTypeAggregateEnum type, params SchemeParamSourceBase[] sources)
    {
      this.Type = type;
      this.Sources = sources.ToList();
    }

    public override object GetValue(object row, bool isTotal)
    {
      // With no sources the value is DBNull; with one source, that source's value, total included,
      // passes through unchanged.
      if (Sources.Count == 0)
      {
        return DBNull.Value;
      }

      if (Sources.Count == 1)
      {
        return Sources[0].GetValue(row, isTotal);
      }

      // Totals of two or more sources are not computed; DBNull is returned instead.
      if (isTotal)
      {
        return DBNull.Value;
      }

      var values = new List<double>();
      foreach (var source in Sources)
      {
        var value = source.GetValue(row, isTotal);
        // One DBNull input makes the whole result DBNull. Otherwise every value is converted to
        // double, so Avg over 1, 2 and 6 returns 3, and Sum over 2 and 3.5 returns 5.5.
        if (value == DBNull.Value)
        {
          return DBNull.Value;
        }

        values.Add(Convert.ToDouble(value));
      }

      switch (Type)
      {
        case VspFunctionTypeAggregateEnum.Sum:
          return values.Sum();

        case VspFunctionTypeAggregateEnum.Min:
          return values.Min();

        case VspFunctionTypeAggregateEnum.Max:
          return values.Max();

        case VspFunctionTypeAggregateEnum.Avg:
          return values.Average();

        default:
          throw new Exception("Неизвестный тип функции");
      }
    }

    public override string ToString()
    {
      // Produces text such as Sum(a, b) from the sources' own texts joined by a comma and space.
      return string.Format("{0}({1})", Type.ToString(), StringHelper.Concat(Sources.Select(it => it.ToString()).ToList(), ", ", false));
    }

    protected override void OnFillFields(List<string> fields)
    {
      foreach (var source in Sources)
      {
        fields.AddRange(source.GetFields());
      }
    }
  }
}
