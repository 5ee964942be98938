/*
 * The members get the implicit values 0, 1 and 2, and Unknown is the default. Inserting a member
 * renumbers every member after it.
 */
namespace ObvaTo.Data
{
  public enum ReportTaskStoreTypeEnum
  {
    Unknown,
    Database,
    FilePath
  }
}
