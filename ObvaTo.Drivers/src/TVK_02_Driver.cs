/*
 * Driver for the ТВК-02 meter that keeps all TVK_01_Driver behaviour and changes only the fallback
 * software version used when the configured version matches no version group.
 */
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
	#region TVK_02_Driver

	/// <summary>
	/// Драйвер теплосчетчика ТВК-02.
	/// </summary>
	public class TVK_02_Driver : TVK_01_Driver
	{
		#region Constructors

		public TVK_02_Driver(EquipTypeInfo equipTypeInfo)
			: base(equipTypeInfo)
		{
		}

		#endregion Constructors

		#region Protected methods

		protected override string GetDefaultSoftwareVersion()
		{
			return "TVK-02 1.0 Ver 1.0";
		}

		#endregion Protected methods
	}

	#endregion TVK_02_Driver
}
