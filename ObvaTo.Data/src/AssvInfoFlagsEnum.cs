using System;

namespace ObvaTo.Data
{
	[Flags]
	public enum AssvInfoFlagsEnum
	{
		None = 0,
		/// <summary>
		/// Bit flags; both set gives 0b_00000011 = 3.
		/// </summary>
		IsDispatcherTalk = 0b_00000001,
		IsPowerSavingMode = 0b_00000010,
		// Members used by other parts ([Flags]: the next free powers of two)
		LowBaud = 4,
		S_Bit_IsRedirectState = 8,
	}
}
