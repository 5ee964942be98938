/*
 * Delegate for handlers that take a sender and SyncBaseEventArgs.
 */
namespace ObvaTo.Update
{
  public delegate void SyncBaseEventHandler(object sender, SyncBaseEventArgs e);
}
