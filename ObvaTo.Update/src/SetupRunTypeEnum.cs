/*
 * Kind of setup run: none, setup, uninstall or update.
 */
namespace ObvaTo.Update
{
  public enum SetupRunTypeEnum
  {
    None,
    Setup,
    Uninstall,
    Update
  }
}
