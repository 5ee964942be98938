/*
 * Holds a table-integration limit as an object, which the implicit conversions fill with either a
 * double or a TypeCode. It also exposes the EquipTypeInfo overflow constants under the same names,
 * plus a few fixed limits.
 */
using System;

namespace ObvaTo.Data
{
  public struct TableIntegratorMaxValue
  {
    // Значения переполнения счетчиков (как EquipTypeInfo.ZeroValue_*); float.MaxValue - без переполнения
    public const double ZeroValue_Int32 = EquipTypeInfo.ZeroValue_Int32;
    public const double ZeroValue_UInt32 = EquipTypeInfo.ZeroValue_UInt32;
    public const double ZeroValue_10_000 = EquipTypeInfo.ZeroValue_10_000;
    public const double ZeroValue_100_000 = EquipTypeInfo.ZeroValue_100_000;
    public const double ZeroValue_1_000_000 = EquipTypeInfo.ZeroValue_1_000_000;
    public const double ZeroValue_10_000_000 = EquipTypeInfo.ZeroValue_10_000_000;
    public const double ZeroValue_100_000_000 = EquipTypeInfo.ZeroValue_100_000_000;
    public const double ZeroValue_1_000_000_000 = EquipTypeInfo.ZeroValue_1_000_000_000;
    public const double v900M = 900000000;
    /// <summary>
    /// MaxSingle and FloatValue hold the same number.
    /// </summary>
    public const double MaxSingle = float.MaxValue;
    public const double FloatValue = float.MaxValue;
    /// <summary>
    /// MaxUnsignedInt32 is the full 32-bit unsigned maximum as a double.
    /// </summary>
    public const double MaxUnsignedInt32 = UInt32.MaxValue;

    public object Value { get; private set; }
    internal TableIntegratorMaxValue(object val)
    {
      Value = val;
    }
    public override string ToString()
    {
      // Value is null for a default instance, which yields an empty string.
      return Convert.ToString(Value);
    }
    /// <summary>
    /// Because of this conversion, a plain number such as 2e9 can be passed wherever a
    /// TableIntegratorMaxValue is expected.
    /// </summary>
    public static implicit operator TableIntegratorMaxValue(double x)
    {
      return new TableIntegratorMaxValue(x);
    }
    /// <summary>
    /// A TypeCode is stored as it is in Value, so ToString returns the name of that type code.
    /// </summary>
    public static implicit operator TableIntegratorMaxValue(TypeCode x)
    {
      return new TableIntegratorMaxValue(x);
    }
  }
}
