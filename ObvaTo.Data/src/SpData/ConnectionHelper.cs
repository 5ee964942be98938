/*
 * Builds XPO data access for one fixed connection string. Connect installs a process-wide default
 * data layer. The GetConnectionProvider and GetDataLayer overloads return separate objects, and
 * the caller manages them. The two type lists stay private and are handed out only as copies. The
 * thread-safe branch of Connect feeds both lists into its metadata dictionary before it builds the
 * layer.
 */
using System;

namespace ObvaTo.Data.SpData
{
    public static class ConnectionHelper
    {
        public const string ConnectionString = "XpoProvider=MSSqlServer;data source=dbserver.example;user id=app_user;password=<password>;initial catalog=SourceObvaToDef;Persist Security Info=true";

        /// <summary>
        /// Empty. GetPersistentTypes therefore returns an empty array, and the thread-safe Connect
        /// requests no table schema.
        /// </summary>
        private static Type[] persistentTypes = new Type[0];
        private static Type[] nonPersistentTypes = new Type[] {
            typeof(DbBaseArchive),
            typeof(DbBaseArchivePresent),
            typeof(DbTable_CurVal_ParamsBase),
            typeof(DbArchiveMeasureScheme),
            typeof(DbTable_LoRa_MessageBase)
        };

        /// <summary>
        /// Returns a fresh copy on each call, so a caller that edits the array cannot change the
        /// lists Connect uses.
        /// </summary>
        public static Type[] GetPersistentTypes()
        {
            Type[] result = new Type[persistentTypes.Length];
            Array.Copy(persistentTypes, result, persistentTypes.Length);
            return result;
        }
        public static Type[] GetNonPersistentTypes()
        {
            Type[] result = new Type[nonPersistentTypes.Length];
            Array.Copy(nonPersistentTypes, result, nonPersistentTypes.Length);
            return result;
        }
        /// <summary>
        /// Replaces XpoDefault.DataLayer for the whole process, so call it before any work that
        /// uses the default session. Only the threadSafe branch builds its own dictionary and
        /// registers the non-persistent types in it. The other branch leaves that to
        /// XpoDefault.GetDataLayer. autoCreateOption goes to XPO unchanged and decides whether
        /// schema may be created.
        /// </summary>
        public static void Connect(DevExpress.Xpo.DB.AutoCreateOption autoCreateOption, bool threadSafe = false)
        {
            if (threadSafe)
            {
                DevExpress.Xpo.DB.IDataStore ds = DevExpress.Xpo.XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption);
                DevExpress.Xpo.Metadata.ReflectionDictionary dict = new DevExpress.Xpo.Metadata.ReflectionDictionary();
                dict.GetDataStoreSchema(persistentTypes);
                dict.CollectClassInfos(nonPersistentTypes);
                DevExpress.Xpo.XpoDefault.DataLayer = new DevExpress.Xpo.ThreadSafeDataLayer(dict, ds);
            }
            else
            {
                DevExpress.Xpo.XpoDefault.DataLayer = DevExpress.Xpo.XpoDefault.GetDataLayer(ConnectionString, autoCreateOption);
            }
            // Cleared after the layer is swapped, so the next default session is created on the
            // new layer.
            DevExpress.Xpo.XpoDefault.Session = null;
        }
        public static DevExpress.Xpo.DB.IDataStore GetConnectionProvider(DevExpress.Xpo.DB.AutoCreateOption autoCreateOption)
        {
            return DevExpress.Xpo.XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption);
        }
        /// <summary>
        /// The out array lists the objects the caller must dispose when it disconnects.
        /// </summary>
        public static DevExpress.Xpo.DB.IDataStore GetConnectionProvider(DevExpress.Xpo.DB.AutoCreateOption autoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect)
        {
            return DevExpress.Xpo.XpoDefault.GetConnectionProvider(ConnectionString, autoCreateOption, out objectsToDisposeOnDisconnect);
        }
        public static DevExpress.Xpo.IDataLayer GetDataLayer(DevExpress.Xpo.DB.AutoCreateOption autoCreateOption)
        {
            return DevExpress.Xpo.XpoDefault.GetDataLayer(ConnectionString, autoCreateOption);
        }
    }
}
