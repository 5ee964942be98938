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
		All = Sources | Consumers
	}
}
