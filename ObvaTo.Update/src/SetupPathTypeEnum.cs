/*
 * Kind of setup path: unknown, directory or file.
 */
namespace ObvaTo.Update
{
  public enum SetupPathTypeEnum
  {
    Unknown,
    Directory,
    File
  }
}
