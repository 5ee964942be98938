using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
  /// <summary>
  /// (Обёртка). Описывает точку учета в схеме групп.
  /// </summary>
  internal struct ObjectMeasureSchemeSymbolScheme
  {
    /// <summary>
    /// Точка учета.
    /// </summary>
    public DbMeasureScheme MeasureScheme { get; set; }

    /// <summary>
    /// Мнемосхема.
    /// </summary>
    public DbSymbolScheme SymbolScheme { get; set; }

    public override int GetHashCode()
    {
      // Null parts add nothing; when both are null the hash is 0.
      Int32 hashCode = 0;
      if (MeasureScheme != null)
        hashCode ^= MeasureScheme.GetHashCode();
      if (SymbolScheme != null)
        hashCode ^= SymbolScheme.GetHashCode();
      return hashCode;
    }

    public override string ToString()
    {
      // The symbol scheme name is the display text; a missing scheme gets a fixed caption.
      return (SymbolScheme == null) ? "Неизвестная мнемосхема" : SymbolScheme.Name;
    }
  }
}

namespace ObvaTo.Forms
{
  /// <summary>
  /// (Обёртка). Описывает обособленное описание точек учета в схеме групп.
  /// </summary>
  internal struct ObjectMeasureSchemeSymbolSchemes
  {
    /// <summary>
    /// Точка учета.
    /// </summary>
    public DbMeasureScheme MeasureScheme { get; set; }

    public override string ToString()
    {
      return "Мнемосхемы";
    }
  }

  /// <summary>
  /// Аргументы события со списком приборов.
  /// </summary>
  public class ListEquipEventArgs : EventArgs
  {
    /// <summary>
    /// Id приборов.
    /// </summary>
    public System.Collections.Generic.List<Int32> EquipIds { get; private set; }

    public ListEquipEventArgs(System.Collections.Generic.List<Int32> equipIds)
    {
      EquipIds = equipIds;
    }
  }
}
