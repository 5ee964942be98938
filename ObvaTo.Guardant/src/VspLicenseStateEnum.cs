/*
 * Three license states, None, Protected and Active, with fixed values 0 to 2.
 */
namespace ObvaTo.Guardant
{
  public enum VspLicenseStateEnum
  {
    None = 0,
    Protected = 1,
    Active = 2
  }
}
