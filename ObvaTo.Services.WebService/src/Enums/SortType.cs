/*
 * Sort directions, each labeled with a Russian description for display.
 */
using System.ComponentModel;

namespace ObvaTo.Services.WebService.Enums
{
	public enum SortType
	{
		[Description("По возрастанию")]
		Asc,

		[Description("По убыванию")]
		Desc
	}
}
