/*
 * Event source kinds, each a distinct power of two from 0x01 to 0x10, with None as 0.
 */
namespace ObvaTo.Data
{
	public enum CommonEventSourceTypeEnum
	{
		None		= 0x00,
		Equip		= 0x01,
		System		= 0x02,
		SubSystem	= 0x04,
		Channel		= 0x08,
		Param		= 0x10
	}
}
