/*
 * Driver that behaves exactly like Tem104MDriver except that its archive records are 88 bytes
 * long.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер ТЭМ-104М1.
    /// </summary>
    public class Tem104M1Driver : Tem104MDriver
    {
		public Tem104M1Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
		{
		}

		#region Overrides
		protected override int SizeOfArchiveRecord => 88;

        #endregion
    }
}
