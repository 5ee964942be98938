/*
 * Internal bit flags for taking a result from direct or cached sources; both set gives 3.
 */
using System;

namespace ObvaTo.Data
{
	[Flags]
	internal enum CachedDataCompleteBehaviorEnum
	{
		GetFromDirectResult	= 0b_00000001,
		GetFromCacheResult	= 0b_00000010
	}
}
