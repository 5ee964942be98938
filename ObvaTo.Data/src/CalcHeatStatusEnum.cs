/*
 * Heat calculation status codes 0–4, each with a Russian Description text for display; Error is 4.
 */
using System.ComponentModel;

namespace ObvaTo.Data
{
	public enum CalcHeatStatusEnum
	{
		[Description("Без досчетов")]
		NoCalc		= 0,

		[Description("По среднему")]
		Avg		= 1,

		[Description("По tнв")]
		AvgTnv	= 2,

		[Description("Расчетный")]
		Contract = 3,

		[Description("Ошибка")]
		Error	= 4
	}
}
