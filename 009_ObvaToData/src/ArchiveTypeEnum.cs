using System.ComponentModel;

namespace ObvaTo.Data
{
	/// <summary>
	/// None has no Description; Hour through Year are 1 to 4 and shift if a member is inserted
	/// before them.
	/// </summary>
	public enum ArchiveTypeEnum
	{
		None,
		[Description("Часовой архив")]
		Hour,
		[Description("Суточный архив")]
		Day,
		[Description("Месячный архив")]
		Month,
		[Description("Годовой архив")]
		Year
	}
}
