/*
 * Configures XPO's data access for the whole model against one SQL Server connection string.
 * Connect chooses between a thread-safe layer and a simple one and installs it as
 * XpoDefault.DataLayer, so later sessions created without an explicit layer use it. The
 * thread-safe path builds its metadata from the persistentTypes array up front, while the plain
 * path lets XPO collect class metadata as classes are first used. The remaining methods hand out
 * providers or layers built from the same string without touching the XPO defaults.
 */
using System;

using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Metadata;

namespace ObvaTo.Data.SpDef
{
	/// <summary>
	/// Static helper with no instance state; its only shared state is the type list and the
	/// process-wide XpoDefault settings that Connect overwrites.
	/// </summary>
	public static class ConnectionHelper
	{
		/// <summary>
		/// A public const is copied into every assembly that reads it at compile time, so changing
		/// it here only affects callers once they are rebuilt.
		/// </summary>
		public const string ConnectionString = "XpoProvider=MSSqlServer;data source=localhost;integrated security=SSPI;initial catalog=ObvaTo_Site";
		/// <summary>
		/// Registry of every persistent class in this namespace. Only the thread-safe path in
		/// Connect reads it, so a persistent class left out of this array is never registered in
		/// that layer's dictionary.
		/// </summary>
		static Type[] persistentTypes = new Type[] { typeof(ObvaTo.Data.SpDef.DbEquipType), typeof(ObvaTo.Data.SpDef.DbUser), typeof(ObvaTo.Data.SpDef.DbSystemNode), typeof(ObvaTo.Data.SpDef.DbGroupConnection), typeof(ObvaTo.Data.SpDef.DbEquip), typeof(ObvaTo.Data.SpDef.DbEquipTypeParam), typeof(ObvaTo.Data.SpDef.DbSetParam), typeof(ObvaTo.Data.SpDef.DbSet), typeof(ObvaTo.Data.SpDef.DbEquipAssign), typeof(ObvaTo.Data.SpDef.DbSystemDataEvent), typeof(ObvaTo.Data.SpDef.DbEquipSetting), typeof(ObvaTo.Data.SpDef.DbEquipSettingValue), typeof(ObvaTo.Data.SpDef.DbSetEquip), typeof(ObvaTo.Data.SpDef.DbReport), typeof(ObvaTo.Data.SpDef.DbEquipAssignField), typeof(ObvaTo.Data.SpDef.DbSystemMessageUser), typeof(ObvaTo.Data.SpDef.DbSystemMessage), typeof(ObvaTo.Data.SpDef.DbSystemMessageStatus), typeof(ObvaTo.Data.SpDef.DbBackup), typeof(ObvaTo.Data.SpDef.DbSystemNodeProperty), typeof(ObvaTo.Data.SpDef.DbEquipProperty), typeof(ObvaTo.Data.SpDef.DbSystemProperty), typeof(ObvaTo.Data.SpDef.DbScheme), typeof(ObvaTo.Data.SpDef.DbSchemeChannel), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeParam), typeof(ObvaTo.Data.SpDef.DbMeasureScheme), typeof(ObvaTo.Data.SpDef.DbNode), typeof(ObvaTo.Data.SpDef.DbEquipList), typeof(ObvaTo.Data.SpDef.DbEquipListItem), typeof(ObvaTo.Data.SpDef.DbAddress), typeof(ObvaTo.Data.SpDef.DbEquipReport), typeof(ObvaTo.Data.SpDef.DbEquipSeason), typeof(ObvaTo.Data.SpDef.DbSipAccount), typeof(ObvaTo.Data.SpDef.DbReportChannel), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeProperty), typeof(ObvaTo.Data.SpDef.DbRedirectEndpoint), typeof(ObvaTo.Data.SpDef.DbGroupConnectionProperty), typeof(ObvaTo.Data.SpDef.DbUserEquip), typeof(ObvaTo.Data.SpDef.DbUserProperty), typeof(ObvaTo.Data.SpDef.DbUserEquipList), typeof(ObvaTo.Data.SpDef.DbUserMeasureScheme), typeof(ObvaTo.Data.SpDef.DbUserMeasureSchemeList), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeList), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeListItem), typeof(ObvaTo.Data.SpDef.DbCustomProperty), typeof(ObvaTo.Data.SpDef.DbEquipCustomProperty), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeCustomProperty), typeof(ObvaTo.Data.SpDef.DbCustomPropertyValue), typeof(ObvaTo.Data.SpDef.DbConsumer), typeof(ObvaTo.Data.SpDef.DbEquipTypeModification), typeof(ObvaTo.Data.SpDef.DbNodeEquip), typeof(ObvaTo.Data.SpDef.DbSymbolSchemeEquip), typeof(ObvaTo.Data.SpDef.DbSymbolScheme), typeof(ObvaTo.Data.SpDef.DbError), typeof(ObvaTo.Data.SpDef.DbMeasureUnit), typeof(ObvaTo.Data.SpDef.DbMeasureUnitGroup), typeof(ObvaTo.Data.SpDef.DbUserReport), typeof(ObvaTo.Data.SpDef.DbTableField), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeSeason), typeof(ObvaTo.Data.SpDef.DbTemperatureOutside), typeof(ObvaTo.Data.SpDef.DbTemperatureOutsideValue), typeof(ObvaTo.Data.SpDef.DbTemperatureGraph), typeof(ObvaTo.Data.SpDef.DbTemperatureGraphValue), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeReport), typeof(ObvaTo.Data.SpDef.DbReportTask), typeof(ObvaTo.Data.SpDef.DbReportTaskMeasureScheme), typeof(ObvaTo.Data.SpDef.DbReportTaskEquip), typeof(ObvaTo.Data.SpDef.DbReportTaskEquipList), typeof(ObvaTo.Data.SpDef.DbReportTaskMeasureSchemeList), typeof(ObvaTo.Data.SpDef.DbReportFile), typeof(ObvaTo.Data.SpDef.DbLoRaServer), typeof(ObvaTo.Data.SpDef.DbUserNotificationEquip), typeof(ObvaTo.Data.SpDef.DbUserNotificationEquipList), typeof(ObvaTo.Data.SpDef.DbUserNotificationMeasureScheme), typeof(ObvaTo.Data.SpDef.DbUserNotificationMeasureSchemeList), typeof(ObvaTo.Data.SpDef.DbUserNotificationMessageType), typeof(ObvaTo.Data.SpDef.DbUserNotification), typeof(ObvaTo.Data.SpDef.DbEquipFile), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeFile), typeof(ObvaTo.Data.SpDef.DbNodeFile), typeof(ObvaTo.Data.SpDef.DbBalanceGroup), typeof(ObvaTo.Data.SpDef.DbBalanceGroupItem), typeof(ObvaTo.Data.SpDef.DbUserBalanceGroup), typeof(ObvaTo.Data.SpDef.DbMapLevel), typeof(ObvaTo.Data.SpDef.DbMapMeasureScheme), typeof(ObvaTo.Data.SpDef.DbRasterMapImage), typeof(ObvaTo.Data.SpDef.DbMap), typeof(ObvaTo.Data.SpDef.DbRasterMapLayer), typeof(ObvaTo.Data.SpDef.DbMapArea), typeof(ObvaTo.Data.SpDef.DbRasterMapObject), typeof(ObvaTo.Data.SpDef.DbGISComFile), typeof(ObvaTo.Data.SpDef.DbFile), typeof(ObvaTo.Data.SpDef.DbMapNode), typeof(ObvaTo.Data.SpDef.DbUserNode), typeof(ObvaTo.Data.SpDef.DbBalanceGroupProperty), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeListProperty), typeof(ObvaTo.Data.SpDef.DbNodeProperty), typeof(ObvaTo.Data.SpDef.DbUserNotificationBalanceGroup), typeof(ObvaTo.Data.SpDef.DbUserNotificationNode), typeof(ObvaTo.Data.SpDef.DbSystemMessageCodeValue), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeEvent), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeEventMeaning), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeGroupItem), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeGroup), typeof(ObvaTo.Data.SpDef.DbReportItem), typeof(ObvaTo.Data.SpDef.DbDispatcherGraphValue), typeof(ObvaTo.Data.SpDef.DbModemPool), typeof(ObvaTo.Data.SpDef.DbUserMeasureSchemeGroup), typeof(ObvaTo.Data.SpDef.DbUserNotificationMeasureSchemeGroup), typeof(ObvaTo.Data.SpDef.DbModem), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeGroupProperty), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeAnalysisSetting), typeof(ObvaTo.Data.SpDef.DbReportTaskMailingItem), typeof(ObvaTo.Data.SpDef.DbMailingMessage), typeof(ObvaTo.Data.SpDef.DbSchemeReport), typeof(ObvaTo.Data.SpDef.DbUserGroupProperty), typeof(ObvaTo.Data.SpDef.DbUserGroup), typeof(ObvaTo.Data.SpDef.DbUserGroupItem), typeof(ObvaTo.Data.SpDef.DbUserAccessObject), typeof(ObvaTo.Data.SpDef.DbReportFileNameTemplate), typeof(ObvaTo.Data.SpDef.DbSetDataSource), typeof(ObvaTo.Data.SpDef.DbSetDataSourceItem), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeOnOffRecord), typeof(ObvaTo.Data.SpDef.DbUserSystemNode), typeof(ObvaTo.Data.SpDef.DbMeasureSchemeCommercialApprovalAbsenceRecord), typeof(ObvaTo.Data.SpDef.DbUserNotificationSystemNode), typeof(ObvaTo.Data.SpDef.DbUserAddress), typeof(ObvaTo.Data.SpDef.DbUserNotificationAddress), typeof(ObvaTo.Data.SpDef.DbUserAccountEvent) };

		/// <summary>
		/// Returns a fresh array on each call, so a caller that sorts or overwrites its result
		/// cannot change the list Connect uses.
		/// </summary>
		public static Type[] GetPersistentTypes() {
			Type[] result = new Type[persistentTypes.Length];
			Array.Copy(persistentTypes, result, persistentTypes.Length);
			return result;
		}

		/// <summary>
		/// Replaces the global data layer on every call; objects still bound to a session from an
		/// earlier call keep using that session's old layer.
		/// </summary>
		public static void Connect(AutoCreateOption autoCreateOption, bool threadSafe = false) {
			if(threadSafe) {
				// AutoCreateOption passes straight to the provider and decides whether XPO may
				// create or alter the schema when it connects.
				IDataStore dataStore = XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption);
				ReflectionDictionary dict = new ReflectionDictionary();
				// ThreadSafeDataLayer works from a dictionary that already holds all class
				// metadata, so GetDataStoreSchema registers every listed type here before the
				// layer is built.
				dict.GetDataStoreSchema(persistentTypes);
				XpoDefault.DataLayer = new ThreadSafeDataLayer(dict, dataStore);
			} else {
				// XpoDefault.GetDataLayer builds a simple, non-thread-safe layer over its own
				// dictionary, which fills in class metadata as classes are first used.
				XpoDefault.DataLayer = XpoDefault.GetDataLayer(ConnectionString, autoCreateOption);
			}
			// Dropping any default Session stops it from staying bound to a layer from before this
			// call.
			XpoDefault.Session = null;
		}
		/// <summary>
		/// Returns only the raw data store for the shared connection string; nothing global is
		/// changed, and the caller decides how to wrap it in a layer.
		/// </summary>
		public static IDataStore GetConnectionProvider(AutoCreateOption autoCreateOption) {
			return XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption);
		}
		/// <summary>
		/// XPO fills objectsToDisposeOnDisconnect with what it opened for this provider; the caller
		/// owns those objects and should dispose them once it has finished with the store.
		/// </summary>
		public static IDataStore GetConnectionProvider(AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) {
			return XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
		}
		/// <summary>
		/// Builds a new simple layer on each call, independent of XpoDefault.DataLayer, so two
		/// calls give two layers with separate metadata dictionaries.
		/// </summary>
		public static IDataLayer GetDataLayer(AutoCreateOption autoCreateOption) {
			return XpoDefault.GetDataLayer(ConnectionString, autoCreateOption);
		}
	}
}
