/*
 * Pairs a system message record with its per-user record in one value.
 */
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
  public struct SystemMessageData
  {
    public DbSystemMessage SystemMessage { get; set; }
    public DbSystemMessageUser SystemMessageUser { get; set; }
  }
}
