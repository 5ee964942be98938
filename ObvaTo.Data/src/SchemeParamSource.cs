/*
 * Reads a parameter value straight from a row by column or member name, with separate names for
 * the delta value and the total value.
 */
using System;
using System.Data;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
  public class SchemeParamSource : SchemeParamSourceBase
  {
    public string DeltaField { get; set; }

    public string TotalField { get; set; }

    public SchemeParamSource(string deltaField, string totalField)
    {
      this.DeltaField = deltaField;
      this.TotalField = totalField;
    }

    public override object GetValue(object row, bool isTotal)
    {
      var fieldName = isTotal ? TotalField : DeltaField;
      // A missing name means the value is not available in that mode, which is reported as DBNull.
      if (fieldName == null)
      {
        return DBNull.Value;
      }

      if (row is DataRow)
      {
        return ((DataRow)row)[fieldName];
      }
      else if (row is XPBaseObject)
      {
        // A null member value becomes DBNull, so callers check for one marker whatever the row
        // type.
        return ((XPBaseObject)row).GetMemberValue(fieldName) ?? DBNull.Value;
      }

      throw new ArgumentException("row");
    }

    public override string ToString()
    {
      // Shows the delta name when present, else the total name, else an empty string.
      string param;
      if (DeltaField != null)
      {
        param = DeltaField;
      }
      else if (TotalField != null)
      {
        param = TotalField;
      }
      else
      {
        param = string.Empty;
      }

      return param;
    }

    protected override void OnFillFields(System.Collections.Generic.List<string> fields)
    {
      if (DeltaField != null)
      {
        fields.Add(DeltaField);
      }

      if (TotalField != null)
      {
        fields.Add(TotalField);
      }
    }
  }
}
