/*
 * Two placeholder classes, each holding one public string field.
 */
namespace ObvaTo.Forms {
  public class EquipReportView {
    public string Value;

    public EquipReportView() {
    }
  }

  public class EquipMakeReports {
    public string Value;

    public EquipMakeReports() {
    }
  }
}
