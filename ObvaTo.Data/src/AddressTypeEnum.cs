/*
 * Address levels; City through Group (1–5) carry Russian display names via Description, while None
 * does not.
 */
using System.ComponentModel;

namespace ObvaTo.Data
{
	public enum AddressTypeEnum
	{
		None,
		[Description("Город")]
		City,
		[Description("Район")]
		District,
		[Description("Улица")]
		Street,
		[Description("Дом")]
		House,
		[Description("Группа")]
		Group,
		// Members used by other parts
		Country = 6, NodeAddress, Region, Undefined, Village, org,
	}
}
