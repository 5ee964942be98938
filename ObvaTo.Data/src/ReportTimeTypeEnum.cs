namespace ObvaTo.Data
{
  /// <summary>
  /// Archive is implicitly 0 and ContractEnd is set to 3. Values 1 and 2 have no name.
  /// </summary>
  public enum ReportTimeTypeEnum
  {
    /// <summary>
    /// Zero is the default, so an unset field reads as Archive.
    /// </summary>
    Archive,
    ContractEnd = 3,
    // Members used by other parts
    Device = 4, Fact, Original, ReportUtc, Work, lastTime, requestTime,
  }
}
