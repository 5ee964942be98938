/*
 * Holds server settings in typed sub-objects and round-trips them through an XML file in the
 * directory that VspGlobal names for server config. The constructor sets defaults, and Load
 * overwrites only the values present in the file. Save writes most sections in full but leaves out
 * blank strings and transport settings whose HasDifferent is false. Both methods report any
 * failure as false instead of throwing. A caller typically constructs the object, calls Load,
 * edits values or calls SetDataSource, then calls Save.
 */
namespace ObvaTo;

using System;
using System.IO;
using System.Xml.Linq;

public class VspServerConfiguration
{
    private const string RootName = "VspServerConfiguration";
    private const string FileName = "VspServerConfiguration.cfg";

    public Version Version { get; private set; }

    public SystemNodeConfiguration SystemNode { get; private set; }

    public DataSourceConfiguration DataSource { get; private set; }

    public NetworkConfiguration Network { get; private set; }

    public VspServerConfigurationProperties Settings { get; private set; }

    public OpcServiceProxyConfiguration OpcServiceProxy { get; private set; }

    #region Конструкторы

    #region private

    /// <summary>
    ///     Constructor.
    /// </summary>
    public VspServerConfiguration()
    {
        // Version starts at 1.0 and is replaced only when the file carries a Version attribute.
        Version = new Version(1, 0);
        SystemNode = new SystemNodeConfiguration();
        DataSource = new DataSourceConfiguration();
        Network = new NetworkConfiguration();
        Settings = new VspServerConfigurationProperties();

        OpcServiceProxy = new OpcServiceProxyConfiguration();
    }

    #endregion private

    #endregion Конструкторы

    #region Методы класса

    #region Работа с файлом

    #region Загрузка

    public bool Load()
    {
        return Load(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.ServerConfig));
    }

    #region private

    /// <summary>
    /// Returns false with nothing changed when the file is missing or the root name differs. An
    /// exception later on also returns false but leaves the values already read in place.
    /// </summary>
    protected bool Load(string path)
    {
        try
        {
            var filePath = VspUtils.NormalizePath(path, true) + FileName;
            if (!File.Exists(filePath))
            {
                return false;
            }

            var xRoot = XElement.Load(filePath);
            if (xRoot.Name != RootName)
            {
                return false;
            }

            XElement? x;
            XAttribute? xAttribute;

            // The attribute must parse as a Version, such as "1.0". Malformed text throws and ends
            // the load with false.
            if ((xAttribute = xRoot.Attribute("Version")) != null)
            {
                Version = new Version(xAttribute.Value);
            }

            var xSettings = xRoot.Element("Settings");
            if (xSettings != null)
            {
                var xTransport = xSettings.Element("Transport");
                if (xTransport != null)
                {
                    var xModem = xTransport.Element("Modem");
                    if (xModem != null)
                    {
                        if ((x = xModem.Element("AfterCloseSerialDelay")) != null)
                        {
                            // int.Parse throws on non-numeric text, which makes the whole load
                            // return false.
                            Settings.Transport.Modem.AfterCloseSerialDelay.Value = int.Parse(x.Value);
                        }
                    }
                }
            }

            // DataSource and Network are required: if either is absent, reading from null throws
            // and the load returns false. Settings, SystemNode and OPC are optional.
            var xDataSource = xRoot.Element("DataSource")!;
            if ((x = xDataSource.Element("Provider")) != null)
            {
                DataSource.Provider = x.Value;
            }

            if ((x = xDataSource.Element("Server")) != null)
            {
                DataSource.Server = x.Value;
            }

            if ((x = xDataSource.Element("Port")) != null)
            {
                DataSource.Port = int.Parse(x.Value);
            }

            if ((x = xDataSource.Element("UseSSL")) != null)
            {
                // bool.Parse accepts "true" or "false" in any case, which matches the lowercase
                // text Save writes.
                DataSource.UseSSL = bool.Parse(x.Value);
            }

            if ((x = xDataSource.Element("Database")) != null)
            {
                DataSource.Database = x.Value;
            }

            if ((x = xDataSource.Element("User")) != null)
            {
                DataSource.User = x.Value;
            }

            // PasswordNoCrypt wins and is taken as plain text. Password goes through the same
            // helper Save uses with the flag reversed. Outside a container a password that does
            // not decrypt is read as null; in a container it fails the load.
            if ((x = xDataSource.Element("PasswordNoCrypt")) != null)
            {
                DataSource.Password = x.Value;
            }
            else if ((x = xDataSource.Element("Password")) != null)
            {
                DataSource.Password =
                    CryptHelper.CryptStringToStringUTF8(x.Value, true, !VspGlobal.InContainer, null);
            }

            if ((x = xDataSource.Element("Schema")) != null)
            {
                DataSource.Schema = x.Value;
            }

            var xSystemNode = xRoot.Element("SystemNode");
            if (xSystemNode != null)
            {
                if ((x = xSystemNode.Element("Id")) != null)
                {
                    SystemNode.Id = int.Parse(x.Value);
                }
            }

            var xNetwork = xRoot.Element("Network")!;
            if ((x = xNetwork.Element("ApplicationServicePort")) != null)
            {
                Network.ApplicationServicePort = int.Parse(x.Value);
            }

            if ((x = xNetwork.Element("DataServicePort")) != null)
            {
                Network.DataServicePort = int.Parse(x.Value);
            }

            if ((x = xNetwork.Element("TransportServicePort")) != null)
            {
                Network.TransportServicePort = int.Parse(x.Value);
            }

            if ((x = xNetwork.Element("TransportServiceAssvPort")) != null)
            {
                Network.TransportServiceAssvPort = int.Parse(x.Value);
            }

            if ((x = xNetwork.Element("OpcServicePort")) != null)
            {
                Network.OpcServicePort = int.Parse(x.Value);
            }

            if ((x = xNetwork.Element("OpcServiceClientPort")) != null)
            {
                Network.OpcServiceClientPort = int.Parse(x.Value);
            }

            if ((x = xNetwork.Element("LoRaUplinkPort")) != null)
            {
                Network.LoRaUplinkPort = int.Parse(x.Value);
            }

            var xOpc = xRoot.Element("OPC");
            if (xOpc != null)
            {
                var xOpcServiceProxy = xOpc.Element("OpcServiceProxy");
                if (xOpcServiceProxy != null)
                {
                    var xOpcService = xOpcServiceProxy.Element("OpcService");
                    // The node id changes only when the SystemNodeId attribute is present.
                    if (xOpcService != null && xOpcService.Attribute("SystemNodeId") != null)
                    {
                        OpcServiceProxy.OpcService.SystemNodeId =
                            int.Parse(xOpcService.Attribute("SystemNodeId")!.Value);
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

    #endregion private

    #endregion Загрузка

    #region Сохранение

    public bool Save()
    {
        return Save(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.ServerConfig));
    }

    #region private

    /// <summary>
    /// Creates the directory if needed and replaces any existing file of the same name.
    /// </summary>
    protected bool Save(string path)
    {
        try
        {
            if (!Directory.Exists(path))
            {
                Directory.CreateDirectory(path);
            }

            var filePath = VspUtils.NormalizePath(path, true) + FileName;

            var xRoot = new XElement(RootName);
            xRoot.Add(new XAttribute("Version", Version.ToString()));

            var xSettings = new XElement("Settings");
            // Transport and Modem elements are written only when their settings differ, so a
            // default modem delay leaves no trace in the file.
            if (Settings.Transport.HasDifferent)
            {
                var xTransport = new XElement("Transport");
                if (Settings.Transport.Modem.HasDifferent)
                {
                    var xModem = new XElement("Modem");
                    if (Settings.Transport.Modem.AfterCloseSerialDelay.HasDifferent)
                    {
                        xModem.Add(new XElement("AfterCloseSerialDelay",
                            Settings.Transport.Modem.AfterCloseSerialDelay.Value.ToString()));
                    }

                    xTransport.Add(xModem);
                }

                xSettings.Add(xTransport);
            }

            // An empty Settings element is left out, which Load accepts because Settings is
            // optional there.
            if (xSettings.HasElements)
            {
                xRoot.Add(xSettings);
            }

            var xDataSource = new XElement("DataSource");
            if (!StringHelper.IsNullOrWhiteSpace(DataSource.Provider))
            {
                xDataSource.Add(new XElement("Provider", DataSource.Provider));
            }

            if (!StringHelper.IsNullOrWhiteSpace(DataSource.Server))
            {
                xDataSource.Add(new XElement("Server", DataSource.Server));
            }

            // Port is written only when it has a value, so a missing Port in the file keeps the
            // default on the next load.
            if (DataSource.Port.HasValue)
            {
                xDataSource.Add(new XElement("Port", DataSource.Port));
            }

            // UseSSL is always written, as "true" or "false".
            xDataSource.Add(new XElement("UseSSL", DataSource.UseSSL));

            if (!StringHelper.IsNullOrWhiteSpace(DataSource.Database))
            {
                xDataSource.Add(new XElement("Database", DataSource.Database));
            }

            if (!StringHelper.IsNullOrWhiteSpace(DataSource.User))
            {
                xDataSource.Add(new XElement("User", DataSource.User));
            }

            // Only the encrypted Password element is ever written. A file that used
            // PasswordNoCrypt comes back from a Save with the password encrypted, and a
            // whitespace-only password is dropped.
            if (!StringHelper.IsNullOrWhiteSpace(DataSource.Password))
            {
                xDataSource.Add(new XElement("Password",
                    CryptHelper.CryptStringToStringUTF8(DataSource.Password, false, !VspGlobal.InContainer, null)));
            }

            if (!StringHelper.IsNullOrWhiteSpace(DataSource.Schema))
            {
                xDataSource.Add(new XElement("Schema", DataSource.Schema));
            }

            xRoot.Add(xDataSource);

            // SystemNode, every Network port and the OPC node id are written every time, so a
            // saved file always has the sections Load requires.
            var xSystemNode = new XElement("SystemNode");
            xSystemNode.Add(new XElement("Id", SystemNode.Id));
            xRoot.Add(xSystemNode);

            var xNetwork = new XElement("Network");
            xNetwork.Add(new XElement("ApplicationServicePort", Network.ApplicationServicePort));
            xNetwork.Add(new XElement("DataServicePort", Network.DataServicePort));
            xNetwork.Add(new XElement("TransportServicePort", Network.TransportServicePort));
            xNetwork.Add(new XElement("TransportServiceAssvPort", Network.TransportServiceAssvPort));
            xNetwork.Add(new XElement("OpcServicePort", Network.OpcServicePort));
            xNetwork.Add(new XElement("OpcServiceClientPort", Network.OpcServiceClientPort));
            xNetwork.Add(new XElement("LoRaUplinkPort", Network.LoRaUplinkPort));
            xRoot.Add(xNetwork);

            var xOpc = new XElement("OPC");
            var xOpcServiceProxy = new XElement("OpcServiceProxy");
            xOpcServiceProxy.Add(new XElement("OpcService",
                new XAttribute("SystemNodeId", OpcServiceProxy.OpcService.SystemNodeId)));
            xOpc.Add(xOpcServiceProxy);
            xRoot.Add(xOpc);

            xRoot.Save(filePath);
            return true;
        }
        catch
        {
            return false;
        }
    }

    #endregion private

    #endregion Сохранение

    #endregion Работа с файлом

    #region Методы

    /// <summary>
    /// Stores the caller's object itself rather than a copy, so later changes to it show up here.
    /// Null throws ArgumentNullException.
    /// </summary>
    public void SetDataSource(DataSourceConfiguration dataSource)
    {
        if (dataSource == null)
        {
            throw new ArgumentNullException(nameof(dataSource));
        }

        DataSource = dataSource;
    }

    #endregion Методы

    #endregion Методы класса
}
