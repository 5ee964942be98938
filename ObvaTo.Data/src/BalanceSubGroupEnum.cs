using System;

namespace ObvaTo.Data
{
    [Flags]
	public enum BalanceSubGroupEnum
	{
		None = 0,
		Sources = 0b_0001,
		Consumers = 0b_0010,
		/// <summary>
		/// All is 3, the union of both bits.
		/// </summary>
		All = Sources | Consumers,
		// Members used by other parts ([Flags]: the next free powers of two)
		Both = 4,
		Default = 8,
		Group1 = 16,
		Group2 = 32,
		One = 64,
		SubGr1Sub1 = 128,
		SubGr1Sub2 = 256,
		TCDWAT = 512,
		Zero = 1024,
	}
}
