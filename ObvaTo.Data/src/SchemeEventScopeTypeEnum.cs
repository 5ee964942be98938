/*
 * No member holds 0, so a default-initialized value matches none of Scheme, SystemType or Channel.
 */
namespace ObvaTo.Data
{
  public enum SchemeEventScopeTypeEnum
  {
    Scheme = 1,
    SystemType = 2,
    Channel = 3
  }
}
