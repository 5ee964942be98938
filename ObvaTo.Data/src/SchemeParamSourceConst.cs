/*
 * Supplies one fixed value for every row and DBNull for totals; it reads no fields, so GetFields
 * returns an empty list.
 */
using System;

namespace ObvaTo.Data
{
  public class SchemeParamSourceConst : SchemeParamSourceBase
  {
    public object Value
    {
      get;
      set;
    }

    public SchemeParamSourceConst(object value)
    {
      this.Value = value;
    }

    public override object GetValue(object row, bool isTotal)
    {
      if (isTotal)
      {
        return DBNull.Value;
      }

      return Value;
    }

    public override string ToString()
    {
      return Value.ToString();
    }
  }
}
