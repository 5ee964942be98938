/*
 * Motherboard strings for VspMachineId; OnToXml leaves out any that are null.
 */
namespace ObvaTo.Guardant
{
  internal class VspMachineIdMotherBoard
  {
    internal string Manufacturer { get; set; } = null;

    internal string Name { get; set; } = null;

    internal string SerialNumber { get; set; } = null;
  }
}
