namespace ObvaTo
{
  /// <summary>
  /// Вид полосы прогресса; значения совпадают с System.Windows.Forms.ProgressBarStyle (ObvaTo.Forms приводит их друг к другу).
  /// </summary>
  public enum VspProgressBarStyle
  {
    Blocks = 0,
    Normal = Blocks,
    Continuous = 1,
    Marquee = 2,
  }
}
