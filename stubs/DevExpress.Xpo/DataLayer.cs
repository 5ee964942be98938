// Stand-in for DevExpress XPO (not the vendor's code): data layers between sessions and a data store, and the XpoDefault settings.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpo.DB;
using DevExpress.Xpo.Helpers;
using DevExpress.Xpo.Metadata;
using DevExpress.Xpo.Metadata.Helpers;

namespace DevExpress.Xpo
{
    public interface IDataLayer : IDisposable, IXPDictionaryProvider
    {
        AutoCreateOption AutoCreateOption { get; }
        IDataStore ConnectionProvider { get; }
        ModificationResult ModifyData(params ModificationStatement[] dmlStatements);
        SelectedData SelectData(params SelectStatement[] selects);
        UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables);
        UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params XPClassInfo[] types);
    }

    public class SimpleDataLayer : BaseDataLayer
    {
        public SimpleDataLayer(IDataStore provider) : base(null, provider) { }
        public SimpleDataLayer(XPDictionary dictionary, IDataStore provider) : base(dictionary, provider) { }
        public SimpleDataLayer(XPDictionary dictionary, IDataStore provider, params IDisposable[] disposeOnDisconnect) : base(dictionary, provider, disposeOnDisconnect) { }
    }

    /// <summary>
    /// The real library documents SimpleDataLayer as meant for use from one thread and
    /// ThreadSafeDataLayer as the one that serves several threads at once. In this stub both route
    /// every call through the same lock in BaseDataLayer, so they behave alike. The only difference
    /// is that this class's assembly constructor fills the dictionary from those assemblies.
    /// </summary>
    public class ThreadSafeDataLayer : BaseDataLayer
    {
        public ThreadSafeDataLayer(IDataStore provider) : base(null, provider) { }
        public ThreadSafeDataLayer(XPDictionary dictionary, IDataStore provider) : base(dictionary, provider) { }
        public ThreadSafeDataLayer(XPDictionary dictionary, IDataStore provider, params System.Reflection.Assembly[] persistentObjectsAssemblies) : base(dictionary, provider)
        {
            Dictionary.CollectClassInfos(persistentObjectsAssemblies);
        }
    }

    /// <summary>Process-wide defaults: the dictionary, the data layer, and the provider factory by connection string.</summary>
    public static class XpoDefault
    {
        static XPDictionary dictionary;
        static IDataLayer dataLayer;

        /// <summary>Lists longer than this are split (by the session) or moved to a helper table (by the SQL generator of the application).</summary>
        public static int MaxInSize { get; set; } = 256;
        public static bool TrackPropertiesModifications { get; set; }
        public static string ConnectionString { get; set; }
        public static Session Session { get; set; }

        public static XPDictionary Dictionary
        {
            get => dictionary ?? (dictionary = new ReflectionDictionary());
            set => dictionary = value;
        }

        public static IDataLayer DataLayer
        {
            get
            {
                if (dataLayer == null && !string.IsNullOrEmpty(ConnectionString)) dataLayer = GetDataLayer(ConnectionString, AutoCreateOption.DatabaseAndSchema);
                return dataLayer;
            }
            set => dataLayer = value;
        }

        internal static Session GetSession() => Session ?? (Session = new Session());

        /// <summary>Registers the providers this assembly knows (done on first use anyway).</summary>
        public static void RegisterBonusProviders() { }

        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption defaultAutoCreateOption) =>
            GetConnectionProvider(connectionString, defaultAutoCreateOption, out _);
        public static IDataStore GetConnectionProvider(string connectionString, AutoCreateOption defaultAutoCreateOption, out IDisposable[] objectsToDisposeOnDisconnect) =>
            DataStoreBase.Create(connectionString, defaultAutoCreateOption, out objectsToDisposeOnDisconnect);
        public static IDataStore GetConnectionProvider(IDbConnection connection, AutoCreateOption autoCreateOption) => DataStoreBase.Create(connection, autoCreateOption);

        public static IDataLayer GetDataLayer(string connectionString, AutoCreateOption defaultAutoCreateOption) =>
            GetDataLayer(connectionString, Dictionary, defaultAutoCreateOption);
        public static IDataLayer GetDataLayer(string connectionString, XPDictionary dictionary, AutoCreateOption defaultAutoCreateOption)
        {
            var provider = GetConnectionProvider(connectionString, defaultAutoCreateOption, out var toDispose);
            return new SimpleDataLayer(dictionary, provider, toDispose);
        }
        public static IDataLayer GetDataLayer(IDbConnection connection, AutoCreateOption defaultAutoCreateOption) =>
            new SimpleDataLayer(Dictionary, GetConnectionProvider(connection, defaultAutoCreateOption));
    }
}

namespace DevExpress.Xpo.Helpers
{
    /// <summary>
    /// Passes statements to the data store under one lock; when its AutoCreateOption allows,
    /// it creates the table of a class before the class is first read or written.
    /// </summary>
    public abstract class BaseDataLayer : IDataLayer, ICommandChannel
    {
        readonly object syncRoot = new object();
        readonly HashSet<XPClassInfo> checkedClasses = new HashSet<XPClassInfo>();
        readonly IDisposable[] disposeOnDisconnect;

        protected BaseDataLayer(XPDictionary dictionary, IDataStore provider, params IDisposable[] disposeOnDisconnect)
        {
            Dictionary = dictionary ?? XpoDefault.Dictionary;
            ConnectionProvider = provider;
            this.disposeOnDisconnect = disposeOnDisconnect;
        }

        public XPDictionary Dictionary { get; private set; }
        public IDataStore ConnectionProvider { get; private set; }
        public virtual AutoCreateOption AutoCreateOption => ConnectionProvider?.AutoCreateOption ?? AutoCreateOption.SchemaAlreadyExists;

        public ModificationResult ModifyData(params ModificationStatement[] dmlStatements)
        {
            lock (syncRoot) return ConnectionProvider.ModifyData(dmlStatements);
        }
        public SelectedData SelectData(params SelectStatement[] selects)
        {
            lock (syncRoot) return ConnectionProvider.SelectData(selects);
        }
        public UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params DBTable[] tables)
        {
            lock (syncRoot) return ConnectionProvider.UpdateSchema(dontCreateIfFirstTableNotExist, tables);
        }

        public UpdateSchemaResult UpdateSchema(bool dontCreateIfFirstTableNotExist, params XPClassInfo[] types) =>
            UpdateSchema(dontCreateIfFirstTableNotExist, types.Where(t => t.IsPersistent).Select(t => t.Table).ToArray());

        /// <summary>Passes commands (SQL text, explicit transactions) to a data store that takes them.</summary>
        public object Do(string command, object args) =>
            ConnectionProvider is ICommandChannel channel ? channel.Do(command, args) : throw new NotSupportedException("The data store does not take commands");

        internal void EnsureSchema(XPClassInfo[] classes)
        {
            var option = AutoCreateOption;
            if (option != AutoCreateOption.DatabaseAndSchema && option != AutoCreateOption.SchemaOnly) return;
            lock (syncRoot)
            {
                var tables = classes.Where(c => c.IsPersistent && checkedClasses.Add(c)).Select(c => c.Table).ToArray();
                if (tables.Length > 0) ConnectionProvider.UpdateSchema(false, tables);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (!disposing) return;
            if (disposeOnDisconnect != null) foreach (var d in disposeOnDisconnect) d?.Dispose();
            Dictionary = null;
        }
    }
}
