/*
 * Builds the list of connection-group types for a system node, along with the choices those types
 * offer: devices, ports, SIP accounts and redirect endpoints. The constructor creates a fixed
 * catalogue of type objects and passes option flags into each one. ConnectionGroupTypes filters
 * that catalogue the first time it is read, using the options and a database setting. Init must be
 * called with a node id to load devices and fill Ports, Sips and EndPoints, and it then hands the
 * same list instances to every catalogued type. Database reads happen only while the client is
 * open, through a unit of work disposed at the end of its scope.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObvaTo.Api.Models.GroupConnection;
using ObvaTo.Api.Models.GroupConnection.Types;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Services.GroupConnection
{
    public class GroupConnectionTypeService : BaseService
    {
        /// <summary>
        /// The constructor reads these flags to configure each type, and ConnectionGroupTypes reads
        /// them to filter. After construction, a change affects only the filter, and only if made
        /// before that property is first read.
        /// </summary>
        public GroupConnectionTypeServiceOptions Options { get; set; }

        /// <summary>
        /// Returns the catalogue entries that pass the filter, in catalogue order. The list is
        /// built on first access and reused afterwards, even if it came out empty because the
        /// client was not open at that moment.
        /// </summary>
        public List<Api.Models.GroupConnection.GroupConnectionType> ConnectionGroupTypes
        {
            get
            {
                if (_types == null)
                {
                    _types = new List<Api.Models.GroupConnection.GroupConnectionType>();
                    if (VspClient is not null && VspClient.IsOpened)
                    {
                        using var uow = VspClient.CreateUnitOfWork(true);
                        // Loaded once per build so the debug-state check below can use the
                        // database flag that allows debug equipment. A null result just means that
                        // flag is not applied.
                        var cp = CommonProperties.FromDb(uow);
                        // Pairs each catalogue entry with its group definition, found by Type. An
                        // entry is kept only if the definition exists and has connection types. It
                        // also needs at least one released connection type, or a debug one while
                        // debug is allowed. For each option that is set, some connection type must
                        // offer group, search or archive-reader use. For example, an entry whose
                        // only connection type is Debug and lacks UseInGroup is dropped when
                        // IsDebug and AllowDebugEquips are both false, or when MustBeInGroup is
                        // set.
                        _types.AddRange(_allTypes.Select(r => (r, t: ConnectionTypeHelper.FindConnectionGroupType(r.Type))).Where(r =>
                            r.t != null &&
                            r.t.ConnectionTypes.Count != 0 &&
                            r.t.ConnectionTypes.Any(c => c.State == UsageStateEnum.Release ||
                                (c.State == UsageStateEnum.Debug && (VspGlobal.IsDebug || (cp != null && cp.AllowDebugEquips)))) &&
                            (!Options.MustBeInGroup || r.t.ConnectionTypes.Any(c => (c.Capability & ConnectionTypeCapabilityEnum.UseInGroup) != 0)) &&
                            (!Options.MustBeInSearch || r.t.ConnectionTypes.Any(c => (c.Capability & ConnectionTypeCapabilityEnum.UseInSearch) != 0)) &&
                            (!Options.MustBeInArchiveReader || r.t.ConnectionTypes.Any(c => ConnectionTypeHelper.IsArchiveReaderType(c.Type)))).Select(r => r.r));
                    }
                }
                return _types;
            }
        }

        /// <summary>
        /// Stays null until Init gets a non-null device list from the client.
        /// </summary>
        public List<DeviceDescription> Devices { get; private set; }

        /// <summary>
        /// Filled by Init. The same instance is handed to every catalogued type, so any entry added
        /// here appears for all of them.
        /// </summary>
        public List<Port> Ports { get; private set; } = new List<Port>();

        /// <summary>
        /// Starts with an entry whose Id is null, standing for no particular account. Init appends
        /// the node's accounts after it.
        /// </summary>
        public List<SipAccount> Sips { get; private set; } = new List<SipAccount>() {
            new SipAccount() { Id = null, Name = "Любой SIP-аккаунт"},
        };

        /// <summary>
        /// Starts with an Id-null default entry with Image -1. Init then appends the node's
        /// redirect endpoints, each with Image 0.
        /// </summary>
        public List<EndPoint> EndPoints { get; private set; } = new List<EndPoint>() {
            new EndPoint() { Name = "(по умолчанию)", Id = null, Image = -1},
        };

        /// <summary>
        /// The full catalogue, built in the constructor and never filtered in place, so both
        /// ConnectionGroupTypes and Init see every entry.
        /// </summary>
        List<Api.Models.GroupConnection.GroupConnectionType> _allTypes;

        /// <summary>
        /// Cache behind ConnectionGroupTypes; null means the list has not been built yet.
        /// </summary>
        List<Api.Models.GroupConnection.GroupConnectionType> _types;

        /// <summary>
        /// Options is assigned first because each initializer below reads its flags. HasAutoSpeed
        /// and AllowSelectFirstPort go only to the types that take them. None gets no option, and
        /// Usb gets only AllowSelectFirstPort. Several types share the same Image value.
        /// </summary>
        public GroupConnectionTypeService(VspClient client, StatusInfo statusInfo, GroupConnectionTypeServiceOptions options) : base(client, statusInfo)
        {
            Options = options;
            _allTypes = new List<Api.Models.GroupConnection.GroupConnectionType>() {
                new None(client) { Image = 0 },
                new ComPort(client) { Image = 1, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new Usb(client) { Image = 21, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new Modem(client) { Image = 2, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new Radio(client) { Image = 3, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new OptoPortIEC1107(client) { Image = 4, ValidateAdapter = Options.ValidateAdapter },
                new ASDV(client) { Image = 5, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new ASSV(client) { Image = 5, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new ASEV(client) { Image = 5, ValidateAdapter = Options.ValidateAdapter },
                new SPD(client) { Image = 5, ValidateAdapter = Options.ValidateAdapter },
                new LoRa(client) { Image = 19, ValidateAdapter = Options.ValidateAdapter },
                new TELEOFIS_WRX(client) { Image = 8, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new Esco_GPRS(client) { Image = 9, ValidateAdapter = Options.ValidateAdapter },
                new Internet_TFTP(client) { Image = 6, ValidateAdapter = Options.ValidateAdapter },
                new IOT_Vega_Server(client) { Image = 7, ValidateAdapter = Options.ValidateAdapter },
                new Eldis210x_GPRS(client) { Image = 10, ValidateAdapter = Options.ValidateAdapter },
                new GPRS(client) { Image = 5, ValidateAdapter = Options.ValidateAdapter },
                new Bars02Multiport_GPRS(client) { Image = 11, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new Usr_Gprs232_730(client) { Image = 12, ValidateAdapter = Options.ValidateAdapter },
                new iRZ_ATM(client) { Image = 13, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new BitCordSprutNet(client) { Image = 14, ValidateAdapter = Options.ValidateAdapter },
                new PulsarGPRS(client) { Image = 15, ValidateAdapter = Options.ValidateAdapter },
                new Robustel(client) { Image = 16, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new Ebyte(client) { Image = 17, ValidateAdapter = Options.ValidateAdapter },
                new Lers_Lite(client) { Image = 18, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new Lers_Plus(client) { Image = 18, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new Karat902(client) { Image = 20, ValidateAdapter = Options.ValidateAdapter, HasAutoSpeed = Options.HasAutoSpeed, AllowSelectFirstPort = Options.AllowSelectFirstPort },
                new Eldis1203_GPRS(client) { Image = 10, ValidateAdapter = Options.ValidateAdapter },
                new Eldis310x_GPRS(client) { Image = 10, ValidateAdapter = Options.ValidateAdapter },
            };
        }

        /// <summary>
        /// Set by Init; null until Init runs.
        /// </summary>
        public int? SystemNodeId { get; private set; }

        /// <summary>
        /// Loads the node's choices and wires them into every catalogued type. It appends to Ports,
        /// Sips and EndPoints rather than replacing them, so a second call adds its entries after
        /// those from the first.
        /// </summary>
        public void Init(int systemNodeId)
        {
            SystemNodeId = systemNodeId;

            // CancellationToken.None means this call cannot be cancelled from here.
            var devices = VspClient.GetDevices(systemNodeId, CancellationToken.None);
            if (devices != null)
            {
                Devices = new List<DeviceDescription>();
                Devices.AddRange(devices);
            }

            // Devices is passed as it stands. On a first call whose device query returned null, it
            // is null. On a later call with a null result, it still holds the earlier list.
            SerialPortContext portContext = SerialPortHelper.GetSerialPorts(Devices, null,
                viewOptions: new SerialPortViewOptions
                {
                    AllowSelectFirstPort = true,
                    AllowUseNotExistPort1 = true,
                    AllowUseNotExistSelectedPort = true
                });
            Ports.AddRange(portContext.SerialPorts.Select(r => new Port()
            {
                Type = PortType.Com,
                Name = r.ToString()
            }));

            // This entry sits between the serial ports and the database entries. The resulting
            // order is COM ports, any modem, standalone modems, pools, then pooled modems.
            Ports.Add(new Port() { Name = VspCommonHelper.GetDescription(PortType.AnyModem), Type = PortType.AnyModem });

            // Without an open client, Ports holds only the serial ports and the any-modem entry,
            // and Sips and EndPoints keep only their default entries.
            if (VspClient is not null && VspClient.IsOpened)
            {
                using var uow = VspClient.CreateUnitOfWork(true);
                // Modems outside any pool. ToArray runs the query before the projection, so each
                // name is built in memory as the modem name, a dash, then the COM port.
                Ports.AddRange(uow.Query<DbModem>()
                    .Where(r => r.SystemNodeId.Id == systemNodeId && r.ModemPoolId == null)
                    .ToArray()
                    .Select(r => new Port()
                    {
                        Id = r.Id,
                        Name = r.Name + " - " + r.ComPortName,
                        Type = PortType.Modem
                    }));

                Ports.AddRange(uow.Query<DbModemPool>()
                    .Where(c => c.SystemNodeId.Id == systemNodeId)
                    .ToArray()
                    .Select(r => new Port()
                    {
                        Id = r.Id,
                        Name = r.Name,
                        Type = PortType.Pool
                    }));

                // Pooled modems are named after their pool rather than their own name, reading the
                // pool's Name through the ModemPoolId reference.
                Ports.AddRange(uow.Query<DbModem>()
                    .Where(r => r.SystemNodeId.Id == systemNodeId && r.ModemPoolId != null)
                    .ToArray()
                    .Select(r => new Port()
                    {
                        Id = r.Id,
                        Name = r.ModemPoolId.Name + " - " + r.ComPortName,
                        Type = PortType.Modem
                    }));

                // Node accounts follow the null-Id default entry.
                Sips.AddRange(uow.Query<DbSipAccount>()
                    .Where(r => r.SystemNodeId.Id == systemNodeId)
                    .ToArray()
                    .Select(r => new SipAccount()
                    {
                        Id = r.Id,
                        Name = r.Name
                    }));

                EndPoints.AddRange(uow.Query<DbRedirectEndpoint>()
                    .Where(r => r.SystemNodeId.Id == systemNodeId)
                    .ToArray()
                    .Select(r => new EndPoint()
                    {
                        Name = r.Name,
                        Id = r.Id,
                        Image = 0
                    }));
            }

            // Every type, not just the filtered ones, gets references to these same lists, so
            // later additions show up in all of them. Devices may be null here.
            foreach (var item in _allTypes)
            {
                item.Devices = Devices;
                item.Ports = Ports;
                item.Sips = Sips;
                item.EndPoints = EndPoints;
            }
        }
    }
}
