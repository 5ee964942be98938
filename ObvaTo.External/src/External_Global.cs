/*
 * Defines the shared model for exchanging data with external systems: connection settings, a saved
 * set of named connections, and the work and work-item containers that one transfer run carries.
 * VspExternalGlobal holds a single VspExternalConfiguration, created in its static constructor.
 * Load fills that configuration's Connections dictionary from an XML file in the common config
 * folder, and Save writes it back; both return false instead of throwing. Each connection element
 * is turned into an object by VspContent.FromXml and cast to ExternalConnectionSettings. The Name
 * attribute on that element also becomes the dictionary key. ExternalWork bundles the settings,
 * source and destination connections, selected objects, options, and progress and cancel providers
 * for one run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Xml.Linq;
using ObvaTo.Data;
using ObvaTo.External.GenericExcel;
using ObvaTo.External.AlritroExcel;
using ObvaTo.External.GallezaDispatcher;
using ObvaTo.External.ObvaTo3;
using ObvaTo.External.ObvaTo4;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.External
{
    #region ExternalWorkItem

    public class ExternalWorkItem
    {
        #region Properties

        public ExternalWorkItemTypeEnum Type { get; set; }

        public ErrorEnum Error { get; set; }

        public string Name { get; set; }

        public ExternalDataObject Object { get; set; }

        public List<ExternalDataObject> Objects { get; set; }

        #endregion

        #region ctor

        /// <summary>
        /// Error starts at Ok and Objects starts as an empty list, while Name and Object stay null
        /// until a caller sets them.
        /// </summary>
        public ExternalWorkItem(ExternalWorkItemTypeEnum type)
        {
            Type = type;

            Error = ErrorEnum.Ok;

            Objects = new List<ExternalDataObject>();
        }

        #endregion
    }

    #endregion

    #region ExternalWorkOptions

    public class ExternalWorkOptions
    {
        #region Properties

        public PollDataTypeEnum Data { get; set; }

        public PollDataTimeBase TimeDepth { get; set; }
        public bool ReplaceMeasureSchemeById { get; set; }

        #endregion
    }

    #endregion

    #region VspExternalGlobal 

    public static class VspExternalGlobal
    {
        #region Const

        /// <summary>
        /// These are content identifiers. The ObvaTo4 one is used by the VspContentIdent attribute
        /// on ExternalConnectionSettingsObvaTo4.
        /// </summary>
        public const string ConnectionGenericExcel = "Connection:GenericExcel";
        public const string ConnectionAlritroExcel = "Connection:AlritroExcel";
        public const string ConnectionObvaTo4 = "Connection:ObvaTo4";
        public const string ConnectionObvaTo3 = "Connection:ObvaTo3";
        public const string ConnectionGallezaVd = "Connection:GallezaDispatcher";
        /// <summary>
        /// Identifier strings for the kinds of external objects.
        /// </summary>
        public const string ExternalSystemNode = "SystemNode";
        public const string ExternalModem = "Modem";
        public const string ExternalModemPool = "ModemPool";
        public const string ExternalLoRaServer = "LoraServer";
        public const string ExternalSipAccount = "SipAccount";
        public const string ExternalGroupConnection = "GroupConnection";
        public const string ExternalEquip = "Equip";
        public const string ExternalEquipType = "EquipType";
        public const string ExternalEquipTable = "Equip.Table";
        public const string ExternalEquipList = "EquipList";
        public const string ExternalEquipAssign = "EquipAssign";
        public const string ExternalEquipAssignField = "EquipAssignField";
        public const string ExternalAddress = "Address";
        public const string ExternalNode = "Node";
        public const string ExternalScheme = "Scheme";
        public const string ExternalMeasureScheme = "MeasureScheme";
        public const string ExternalMeasureSchemeGroup = "MeasureSchemeGroup";
        public const string ExternalMeasureSchemeList = "MeasureSchemeList";
        public const string ExternalMeasureSchemeParam = "MeasureSchemeParam";
        public const string ExternalNodeEquip = "NodeEquip";
        public const string ExternalBalanceGroup = "BalanceGroup";
        public const string ExternalBalanceGroupItem = "BalanceGroupItem";

        #endregion

        #region Static

        /// <summary>
        /// Runs once, before VspExternalGlobal is first used. Configuration therefore exists from
        /// then on but stays empty until Load is called on it.
        /// </summary>
        static VspExternalGlobal()
        {
            Configuration = new VspExternalConfiguration();
        }

        public static VspExternalConfiguration Configuration { get; private set; }

        /// <summary>
        /// Registers the five connection-settings types and nineteen object types with VspContent.
        /// </summary>
        public static void RegisterClasses()
        {
            VspContent.RegisterContent(typeof(ExternalConnectionSettingsObvaTo4));
            VspContent.RegisterContent(typeof(ExternalConnectionSettingsObvaTo3));
            VspContent.RegisterContent(typeof(ExternalConnectionSettingsGallezaDispatcher));
            VspContent.RegisterContent(typeof(ExternalConnectionSettingsAlritroExcel));
            VspContent.RegisterContent(typeof(ExternalConnectionSettingsGenericExcel));
            VspContent.RegisterContent(typeof(ExternalSystemNode));
            VspContent.RegisterContent(typeof(ExternalModem));
            VspContent.RegisterContent(typeof(ExternalModemPool));
            VspContent.RegisterContent(typeof(ExternalLoRaServer));
            VspContent.RegisterContent(typeof(ExternalSipAccount));
            VspContent.RegisterContent(typeof(ExternalGroupConnection));
            VspContent.RegisterContent(typeof(ExternalEquip));
            VspContent.RegisterContent(typeof(ExternalEquipAssign));
            VspContent.RegisterContent(typeof(ExternalEquipAssignField));
            VspContent.RegisterContent(typeof(ExternalEquipTable));
            VspContent.RegisterContent(typeof(ExternalEquipList));
            VspContent.RegisterContent(typeof(ExternalAddress));
            VspContent.RegisterContent(typeof(ExternalNode));
            VspContent.RegisterContent(typeof(ExternalScheme));
            VspContent.RegisterContent(typeof(ExternalMeasureScheme));
            VspContent.RegisterContent(typeof(ExternalMeasureSchemeList));
            VspContent.RegisterContent(typeof(ExternalMeasureSchemeParam));
            VspContent.RegisterContent(typeof(ExternalBalanceGroup));
            VspContent.RegisterContent(typeof(ExternalBalanceGroupItem));
        }

        #endregion
    }

    #endregion

    #region VspExternalConfiguration

    public class VspExternalConfiguration
    {
        #region Const

        /// <summary>
        /// Load rejects any file whose root element has a different name.
        /// </summary>
        private const string RootName = "VspExternalConfiguration";
        private const string FileName = "VspExternalConfiguration.cfg";

        #endregion

        #region Properties

        /// <summary>
        /// Load overwrites this only when the attribute is present, so a value already in memory
        /// survives a file that lacks it.
        /// </summary>
        public string LastConnectionName { get; set; }

        public Dictionary<string, ExternalConnectionSettings> Connections { get; private set; }

        #endregion

        #region ctor

        /// <summary>
        /// Only code in this assembly can create an instance, and the static constructor of
        /// VspExternalGlobal does so.
        /// </summary>
        internal VspExternalConfiguration()
        {
            Connections = new Dictionary<string, ExternalConnectionSettings>();
        }

        #endregion

        #region Методы

        /// <summary>
        /// Returns true only when the file exists, its root is named RootName, and every Connection
        /// element is read without an exception. Any exception, such as a failed cast or a repeated
        /// Name that makes Add throw, gives false.
        /// </summary>
        public bool Load()
        {
            try
            {
                var filePath = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Config, VspPathStoreEnum.Common), FileName);

                if (!File.Exists(filePath))
                {
                    return false;
                }

                var root = XElement.Load(filePath);

                if (root.Name != RootName)
                {
                    return false;
                }

                // The dictionary is cleared only after the root check passes, so a missing or
                // foreign file leaves the current connections intact. A failure later in the loop
                // leaves behind the entries read before it.
                this.Connections.Clear();

                {
                    var xElemConnections = root.Element("Connections");

                    if (xElemConnections != null)
                    {
                        var xAttr = xElemConnections.Attribute("LastConnectionName");

                        if (xAttr != null)
                        {
                            this.LastConnectionName = xAttr.Value;
                        }

                        foreach (var xElemConnection in xElemConnections.Elements("Connection"))
                        {
                            // The as cast gives null for content that is not connection settings.
                            // Reading vspContent.Name on the next line then throws, which the
                            // catch turns into false.
                            var vspContent = VspContent.FromXml(xElemConnection) as ExternalConnectionSettings;
                            this.Connections.Add(vspContent.Name, vspContent);
                        }
                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the whole configuration to the same path that Load reads, replacing the file. Any
        /// exception gives false.
        /// </summary>
        public bool Save()
        {
            try
            {
                XElement root = new XElement(RootName);

                // With no connections, the file holds only an empty root, so LastConnectionName is
                // not stored either. A later Load then keeps whatever value is in memory.
                if (Connections.Count > 0)
                {
                    var xConnections = new XElement("Connections");

                    if (!StringHelper.IsNullOrWhiteSpace(LastConnectionName))
                    {
                        xConnections.Add(new XAttribute("LastConnectionName", LastConnectionName));
                    }

                    // Each entry's XML comes from its own ToXml. The dictionary key is not written
                    // separately, because Load rebuilds it from the Name attribute.
                    foreach (var adapter in Connections)
                    {
                        var xAdapter = adapter.Value.ToXml();
                        xConnections.Add(xAdapter);
                    }

                    root.Add(xConnections);
                }

                root.Save(VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Config, VspPathStoreEnum.Common), FileName));

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion
    }
    #endregion

    #region ExternalConnectionSettings

    /// <summary>
    /// Base class for per-system connection settings. Type is set by the subclass constructor and
    /// cannot change afterwards.
    /// </summary>
    public abstract class ExternalConnectionSettings : VspContent
    {
        #region Properties

        public string Name { get; set; }

        public ExternalConnectionTypeEnum Type { get; private set; }

        public ExternalConnectionModeEnum Mode { get; set; }

        #endregion

        #region ctor

        protected ExternalConnectionSettings(ExternalConnectionTypeEnum type)
        {
            this.Type = type;
        }

        #endregion

        #region 'object' override

        /// <summary>
        /// Returns Name, which is null until it is set or read from XML.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }

        #endregion

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XAttribute("Name", Name));
        }

        protected override void OnFromXml(XElement xObject)
        {
            // Requires a Name attribute. Without one, Value is read on null and throws, which Load
            // turns into false.
            Name = xObject.Attribute("Name").Value;
        }
    }
    #endregion

    #region ExternalWork

    public class ExternalWork
    {
        #region Properties

        public ExternalWorkTypeEnum Type { get; set; }

        public ExternalConnectionSettings ConnectionSettings { get; set; }

        public ExternalConnectionBase ConnectionSource { get; set; }

        public ExternalConnectionBase ConnectionDestination { get; set; }

        public ExternalData ExternalData { get; set; }

        /// <summary>
        /// Null until assigned, because the constructor creates only the two item lists and
        /// Options.
        /// </summary>
        public HashSet<ExternalDataObject> SelectedObjects { get; set; }

        public ExternalWorkOptions Options { get; set; }

        /// <summary>
        /// Both lists start empty; outside code can add to them but cannot replace them.
        /// </summary>
        public List<ExternalWorkItem> AllWorkItems { get; private set; }

        public List<ExternalWorkItem> CurrentWorkItems { get; private set; }

        public int? SystemNodeId { get; set; }

        public VspClient Client { get; set; }

        #region Provides

        public ISetProgress SetProgressProvider { get; set; }

        public ICancel CancelProvider { get; set; }

        /// <summary>
        /// Falls back to CancellationToken.None when no CancelProvider is set, so a run started
        /// that way cannot be cancelled through this token.
        /// </summary>
        internal CancellationToken CancellationToken => CancelProvider?.CancellationToken ?? CancellationToken.None;

        #endregion

        #endregion

        #region ctor

        public ExternalWork()
        {
            AllWorkItems = new List<ExternalWorkItem>();
            CurrentWorkItems = new List<ExternalWorkItem>();
            this.Options = new ExternalWorkOptions();
        }

        #endregion
    }

    #endregion
}
