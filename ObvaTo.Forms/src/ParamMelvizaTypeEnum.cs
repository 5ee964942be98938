using ObvaTo.Common;
using ObvaTo.Data;
using ObvaTo.Services;
using DevExpress.Xpo;
using DevExpress.XtraGrid.Columns;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Kind of value a diagram element shows, from a single current reading up to archive lists.
  /// </summary>
  public enum ParamMelvizaTypeEnum
  {
    /// <summary>
    /// Zero is the default of an unset field, so None is what an uninitialised value reads as.
    /// </summary>
    None = 0, 
    /// <summary>
    /// Текущее зачение в формате  "102,123 *С (12:10:10:11:11 11.06.2016)"
    /// </summary>
    Current = 1, 
    /// <summary>
    /// Массив текущих значений
    /// Всаписок вида 12:12:52   11.11.2012   553, 12:11:52   11.11.2012   551
    /// </summary>
    CurrentArray = 2, 
    /// <summary>
    /// Списпок значений архива текущего часа (123,12;123,13;134,12)
    /// </summary>
    CurrentArch = 3,
    /// <summary>
    /// Списпок значений архива
    /// </summary>
    Arch = 4, 
    /// <summary>
    /// Адаптер
    /// </summary>
    Adapter = 5,
   
  }
}
