using System.Windows.Forms;
using ObvaTo.Common;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
   /// <summary>
   /// Operation applied to a diagram element when data arrives; SetDisabled also zeroes the shown
   /// value.
   /// </summary>
   public enum SchemaItemSetValueType
  {
    /// <summary>
    /// Установить отображаемую переменную
    /// </summary>
    SetValue = 0,
    /// <summary>
    /// Установить записываемую переменную
    /// </summary>
    SetWriteValue = 1,
    /// <summary>
    /// Установить критическую ошибку
    /// </summary>
    SetCriticalError = 2,
    /// <summary>
    /// Установить НЕкритическую ошибку
    /// </summary>
    SetNotCriticalError = 3,
    /// <summary>
    /// Запретить и обнулить отображаемую переменную
    /// </summary>
    SetDisabled = 4

  }

}
