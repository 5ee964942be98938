using ObvaTo.Guardant;

namespace ObvaTo.Services.DataService
{
	/// <summary>Информация о лицензии.  </summary>
	internal class LicenseBag
	{
		/// <summary>Информация о лицензии.  </summary>
		internal VspLicense License { get; set; }

		/// <summary>Время когда последний раз проверялась лицензия методом VspLicenseHasChanged.  </summary>
		internal uint? LastChangedTime { get; set; }
	}
}
