using System;

namespace ObvaTo.Data
{
  /// <summary>
  /// Rollover limit for differenced fields, given either as a numeric maximum or as a TypeCode.
  /// </summary>
  public struct TableIntegratorMaxValue
  {
    public object Value { get; private set; }
    internal TableIntegratorMaxValue(object val)
    {
      Value = val;
    }
    public override string ToString()
    {
      // Throws if Value is null, which happens for a default instance.
      return Value.ToString();
    }
    public static implicit operator TableIntegratorMaxValue(double x)
    {
      return new TableIntegratorMaxValue(x);
    }
    public static implicit operator TableIntegratorMaxValue(TypeCode x)
    {
      return new TableIntegratorMaxValue(x);
    }
  }
}
