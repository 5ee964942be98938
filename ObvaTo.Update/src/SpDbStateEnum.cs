namespace ObvaTo.Update
{
  /// <summary>
  /// Состояние БД (SystemProperty "Db.State"); CheckDatabaseVersion считает любое значение, кроме Ok, обновлением.
  /// </summary>
  public enum SpDbStateEnum
  {
    Ok = 0,
    NeedUpdate = 1,
  }
}
