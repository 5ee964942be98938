using System;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
  /// <summary>
  /// (Обёртка). Описывает мнемосхему прибора в дереве приборов и в списке мнемосхем просмотра.
  /// </summary>
  internal struct ObjectEquipSymbolScheme
  {
    public ObjectEquipSymbolScheme(DbSymbolScheme symbolScheme, DbEquip equip)
    {
      SymbolScheme = symbolScheme;
      Equip = equip;
    }

    /// <summary>
    /// Прибор.
    /// </summary>
    public DbEquip Equip { get; set; }

    /// <summary>
    /// Мнемосхема.
    /// </summary>
    public DbSymbolScheme SymbolScheme { get; set; }

    public override int GetHashCode()
    {
      Int32 hashCode = 0;
      if (Equip != null)
        hashCode ^= Equip.GetHashCode();
      if (SymbolScheme != null)
        hashCode ^= SymbolScheme.GetHashCode();
      return hashCode;
    }

    public override string ToString()
    {
      return (SymbolScheme == null) ? "Неизвестная мнемосхема" : SymbolScheme.Name;
    }
  }
}
