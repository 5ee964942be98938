/*
 * Handler signature that receives the sender and a TsHelperResponseEventArgs.
 */
namespace ObvaTo.Services
{
  public delegate void TsHelperResponseEventHandler(object sender, TsHelperResponseEventArgs args);

}
