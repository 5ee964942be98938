/*
 * Equipment type that adds nothing to EquipBase except a constructor.
 */
using ObvaTo.Data.Transport;
using ObvaTo.Services;

namespace ObvaTo.Drivers
{
	public class LoRaEquip : EquipBase
	{
		/// <summary>
		/// Passes the driver and definition on, with null as the third base argument.
		/// </summary>
		public LoRaEquip(Driver driver, EquipDef equipDef) : base(driver, equipDef, null) { }
	}
}
