using System;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
	/// <summary>
	/// Holds the connection settings for reading device data: the device address, the protocol, and
	/// the service address.
	/// </summary>
	public class ItbSettings
	{
		/// <summary>
		/// Адрес устройства, от которого считывается информация - MeasureSchemeCode.
		/// </summary>
		public int MeasureSchemeCode;
		/// <summary>
		/// Протокол, по которому общаемся с прибором.
		/// </summary>
		public SpServerProtocolEnum Protocol;
		/// <summary>
		/// Адрес веб-сервиса для получения данных.
		/// </summary>
		public string urlService = String.Empty;
	}
}
