using System;

namespace ObvaTo.Data
{
	[Flags]
	public enum AssvFuncInitParamEnum : byte
	{
		/// <summary>
		/// Backed by byte, so only bits 0 to 7 fit; DisableEquipControl uses the top bit, 0x80.
		/// </summary>
		None				= 0b_00000000,
		ReadParams			= 0b_00000001,
		DisableEquipControl = 0b_10000000,
		// Members used by other parts ([Flags]: the next free powers of two)
		ExchangeViaLan = 0x2,
		Param_ExtendedInitResponse = 0x4,
		S = 0x8,
	}
}
