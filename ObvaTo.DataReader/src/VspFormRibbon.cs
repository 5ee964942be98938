using DevExpress.XtraBars.Ribbon;

namespace ObvaTo.Forms
{
  /// <summary>
  /// Окно с лентой: окно системы (VspForm) с лентой и строкой состояния, как RibbonForm.
  /// </summary>
  public class VspFormRibbon : VspForm
  {
    public RibbonControl Ribbon { get; set; }

    public RibbonStatusBar StatusBar { get; set; }
  }
}
