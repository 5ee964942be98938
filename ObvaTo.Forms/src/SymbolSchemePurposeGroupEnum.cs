/*
 * Three purpose groups numbered from one, so the default zero matches none of them.
 */
using ObvaTo.Data;
using ObvaTo.Services;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Columns;

namespace ObvaTo.Forms
{
  public enum SymbolSchemePurposeGroupEnum
  {
    Equip = 1,
    EquipType = 2, 
    Group = 3
  }
}
