/*
 * Internal kind of cached selection (all, by id, by group), with Unknown as the zero default.
 */
namespace ObvaTo.Data
{
	internal enum CachedSelectTypeEnum
	{
		Unknown = 0,
		All,
		Id,
		Group
	}
}
