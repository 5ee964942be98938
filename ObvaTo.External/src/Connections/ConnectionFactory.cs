/*
 * Picks a concrete connection object for a settings instance by matching its exact runtime type
 * against three settings classes and passing the cast settings to that class's constructor. Null
 * settings throw ArgumentNullException.
 */
using System;

namespace Connections
{
    static class ConnectionFactory
    {
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        internal static ArchiveDataReader CreateConnection(
            ObvaTo.External.ExternalConnectionSettings settings)
        {
            if (settings == null)
                throw new ArgumentNullException(StringTable.LkLDsFplfc(0));

            // GetType is compared with ==, so only an exact type match counts, and a subclass of
            // any listed settings class falls through.
            var type_c = settings.GetType();

            if (type_c == typeof(ObvaTo.External.ObvaTo4.ExternalConnectionSettingsObvaTo4))
                return new ArchiveExchange.ArchiveExchangeConnection((ObvaTo.External.ObvaTo4.ExternalConnectionSettingsObvaTo4)settings);
            if (type_c == typeof(ObvaTo.External.ObvaTo3.ExternalConnectionSettingsObvaTo3))
                return new DataSync.Import.ExternalSettingsImporter((ObvaTo.External.ObvaTo3.ExternalConnectionSettingsObvaTo3)settings);
            if (type_c == typeof(ObvaTo.External.GallezaDispatcher.ExternalConnectionSettingsGallezaDispatcher))
                return new DispatcherConnection((ObvaTo.External.GallezaDispatcher.ExternalConnectionSettingsGallezaDispatcher)settings);

            // Any unrecognised settings type gives null rather than an exception, so callers must
            // check the result.
            return null;
        }
    }
}
