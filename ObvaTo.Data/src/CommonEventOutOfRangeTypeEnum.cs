/*
 * Direction of an out-of-range value: Hi is 1, Lo is 2, and Unknown is the zero default.
 */
namespace ObvaTo.Data
{
	public enum CommonEventOutOfRangeTypeEnum
	{
		Unknown	= 0x00,
		Hi		= 0x01,
		Lo		= 0x02
	}
}
