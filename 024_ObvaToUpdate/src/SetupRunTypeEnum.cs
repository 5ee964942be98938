namespace ObvaTo.Update
{
  /// <summary>
  /// Whether setup installs or removes.
  /// </summary>
  public enum SetupRunTypeEnum
  {
    Unknown,
    Setup,
    Uninstall
  }
}
