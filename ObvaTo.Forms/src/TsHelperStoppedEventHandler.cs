/*
 * Handler signature that receives the sender and a TsHelperStoppedEventArgs.
 */
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Services
{
  public delegate void TsHelperStoppedEventHandler(object sender,TsHelperStoppedEventArgs args);


}
