/*
 * Lists the two update methods: Safe and WithoutReserveCopy.
 */
namespace ObvaTo.Update
{
  public enum SyncUpdateMethod
  {
    Safe,
    WithoutReserveCopy,
  }
}
