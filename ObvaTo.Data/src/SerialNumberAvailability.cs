/*
 * Pairs a serial number type with Visible and Enabled flags; the shorter constructor sets both
 * flags to one value, false by default.
 */
namespace ObvaTo.Data
{
  public class SerialNumberAvailability
  {
    public SerialNumberAvailability(EquipSerialNumberTypeEnum type, bool availability = false)
    {
      Type = type;
      Visible = Enabled = availability;
    }

    public SerialNumberAvailability(EquipSerialNumberTypeEnum type, bool visible, bool enabled)
    {
      Type = type;
      Visible = visible;
      Enabled = enabled;
    }

    public EquipSerialNumberTypeEnum Type { get; set; }

    public bool Visible { get; set; }

    public bool Enabled { get; set; }
  }
}
