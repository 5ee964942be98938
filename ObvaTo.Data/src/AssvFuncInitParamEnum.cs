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
		// Another name of ReadParams: the answer holds the parameter blocks (SpDataProtocol of ObvaTo.Drivers).
		S = ReadParams,
	}
}
