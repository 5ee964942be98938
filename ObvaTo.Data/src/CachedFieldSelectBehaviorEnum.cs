/*
 * Internal choice of which cached fields to select: none, all, or only id and groups.
 */
namespace ObvaTo.Data
{
	internal enum CachedFieldSelectBehaviorEnum
	{
		None,
		All,
		IdAndGroups
	}
}
