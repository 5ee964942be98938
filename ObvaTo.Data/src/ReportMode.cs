/*
 * This enum is internal to its assembly. UNKNOWN is 0, so a ReportMode field that is never set
 * reads as UNKNOWN.
 */
namespace ObvaTo.Data
{
  internal enum ReportMode
  {
    UNKNOWN = 0,
    SO = 1,
    GVS = 2,
    TE = 3
  }
}
