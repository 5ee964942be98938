/*
 * Shared names for the custom success and error headers, Russian validation message templates that
 * use placeholders {1} and {2}, and the custom status codes 550 to 552.
 */
namespace ObvaTo.Services.WebService.Constants
{
	public static class GallezaWebContants
	{
		public const string VSPErrorHeader = "X-VSP-Error";
		public const string VSPOkHeader = "X-VSP-Ok";

		public const string RangeErrorMessage = "Значение должно быть между {1} и {2}";
		public const string NotEmptyErrorMessage = "Это поле не может быть пустым";

		public const int Error = 550;
		public const int ValidationError = 551;
		public const int UserRightError = 552;
	}
}
