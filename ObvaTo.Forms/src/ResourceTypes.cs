/*
 * Win32 resource type ids for single icons and icon groups.
 */
namespace ObvaTo.Forms
{
	public enum ResourceTypes : int
	{
		RT_ICON							=	3,
		RT_GROUP_ICON					=	14
	}
}
