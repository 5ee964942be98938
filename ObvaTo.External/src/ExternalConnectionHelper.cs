/*
 * Picks the concrete connection class from the runtime type of a settings object, so a caller
 * holding only the base settings gets a connection built around those same settings; the
 * connection is returned unopened.
 */
using System;
using System.Net.Sockets;
using ObvaTo.External.AlritroExcel;
using ObvaTo.External.GallezaDispatcher;
using ObvaTo.External.ObvaTo3;
using ObvaTo.External.ObvaTo4;
using ObvaTo.External.GenericExcel;
using ObvaTo.Data;

namespace ObvaTo.External
{
	public static class ExternalConnectionHelper
	{
		public static ExternalConnectionBase CreateConnection(ExternalConnectionSettings connectionSettings)
		{
			// A null settings object is rejected here instead of falling through to a null result.
			if (connectionSettings == null)
				throw new ArgumentNullException("connectionSettings");

			// Types are compared exactly, so a settings class derived from one of the five listed
			// types matches none of them and yields null.
			var connectionSettingsType = connectionSettings.GetType();

			var extDataObvaTo4SettingsType = typeof(ExternalConnectionSettingsObvaTo4);
			if (connectionSettingsType == extDataObvaTo4SettingsType)
				return new ExternalConnectionObvaTo4(connectionSettings as ExternalConnectionSettingsObvaTo4);

			var extDataObvaTo3SettingsType = typeof(ExternalConnectionSettingsObvaTo3);
			if (connectionSettingsType == extDataObvaTo3SettingsType)
				return new ExternalConnectionObvaTo3(connectionSettings as ExternalConnectionSettingsObvaTo3);

			var extDataGallezaDispatcherSettingsType = typeof(ExternalConnectionSettingsGallezaDispatcher);
			if (connectionSettingsType == extDataGallezaDispatcherSettingsType)
				return new ExternalConnectionGallezaDispatcher(connectionSettings as ExternalConnectionSettingsGallezaDispatcher);

			var extDataAlritroExcelSettingsType = typeof(ExternalConnectionSettingsAlritroExcel);
			if (connectionSettingsType == extDataAlritroExcelSettingsType)
				return new ExternalConnectionAlritroExcel(connectionSettings as ExternalConnectionSettingsAlritroExcel);

			var extDataGenericExcelSettingsType = typeof(ExternalConnectionSettingsGenericExcel);
			if (connectionSettingsType == extDataGenericExcelSettingsType)
				return new ExternalConnectionGenericExcel(connectionSettings as ExternalConnectionSettingsGenericExcel);

			// Null, not an exception, signals an unknown settings type, so callers must check the
			// result.
			return null;
		}
	}
}
