/*
 * Tells apart archives read from a device and archives read from a point.
 */
namespace ObvaTo.Services.WebService.Enums
{
	public enum ArchiveType
	{
		Device,
		Point
	}
}
