namespace ObvaTo.Update
{
  /// <summary>
  /// Kind of setup run requested.
  /// </summary>
  public enum SetupWorkType
  {
    Install,
    Modify,
    Update,
    Uninstall,
  }
}
