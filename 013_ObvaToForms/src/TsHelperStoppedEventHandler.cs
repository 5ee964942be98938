using System.Windows.Forms;
using ObvaTo.Common;
using ObvaTo.Data;
using ObvaTo.Drivers;
using ObvaTo.Services;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Callback raised when the polling helper stops.
  /// </summary>
  public delegate void TsHelperStoppedEventHandler(object sender,TsHelperStoppedEventArgs args);


}
