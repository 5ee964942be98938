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
    // The setup wizard also names these: not yet determined, the update run of the update service, restoring components.
    Unknown = -1,
    AutoUpdate = 4,
    RestoreComponents = 5,
  }
}
