/*
 * Color flags for LookupIconIdFromDirectoryEx: default color, which is zero, or monochrome.
 */
namespace ObvaTo.Forms
{
	public enum LookupIconIdFromDirectoryExFlags : int
	{
		LR_DEFAULTCOLOR		= 0x00,
		LR_MONOCHROME		 = 0x01
	}
}
