/*
 * Whether a table is not cached (None, 0, the default), cached, or cached per group.
 */
namespace ObvaTo.Data
{
	public enum CachedTableBehavior
	{
		None = 0,
		Cache,
		CacheByGroup
	}
}
