using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection
{
    /// <summary>
    /// A kind of connection group (ConnectionGroupTypeEnum) on the web form: blank props for a new group,
    /// props read from a stored group, their check, and the save of props into the stored group.
    /// </summary>
    public abstract class GroupConnectionType
    {
        protected const string _phoneMask = @"^\+?\d{1,20}$";
        protected const string _netPortMask = @"^\d{1,5}$";
        protected const string _ipMask = @"^\d{1,3}(\.\d{1,3}){3}$";

        public ConnectionGroupTypeEnum Type { get; private set; }
        public int Image { get; set; }
        public bool ValidateAdapter { get; set; } = true;
        public bool HasAutoSpeed { get; set; }
        public bool AllowSelectFirstPort { get; set; }

        public List<DeviceDescription> Devices { get; set; }
        public List<Port> Ports { get; set; } = new List<Port>();
        public List<SipAccount> Sips { get; set; } = new List<SipAccount>();
        public List<EndPoint> EndPoints { get; set; } = new List<EndPoint>();

        protected VspClient VspClient { get; private set; }

        protected GroupConnectionType(ConnectionGroupTypeEnum type, VspClient vspClient)
        {
            Type = type;
            VspClient = vspClient;
        }

        public abstract JObject Validate(UnitOfWork session, GroupConnectionProps props);

        public virtual GroupConnectionProps Create(int systemNodeId)
        {
            return new GroupConnectionProps { SystemNodeId = systemNodeId };
        }

        public virtual GroupConnectionProps Get(DbGroupConnection group)
        {
            return new GroupConnectionProps
            {
                Id = group.Id,
                SystemNodeId = group.SystemNodeId.Id,
                Name = group.Name,
                Type = (ConnectionTypeEnum)group.Type
            };
        }

        /// <summary>
        /// Writes the props into the group (the inverse of Get of the types); null when there is no group.
        /// </summary>
        public virtual DbGroupConnection Save(DbGroupConnection connection, GroupConnectionProps props)
        {
            if (connection == null) return null;
            Session session = connection.Session;

            // A device's own group is named after the device (its card and the web service put the name in the
            // props); a null or default name keeps the stored one, as the connection group service does.
            if (!VspCommonHelper.IsNullOrDefaultValue(props.Name)) connection.Name = props.Name;
            connection.Type = (int)(props.Mode == ConnectionTypeEnum.ASSV_CSD ? ConnectionTypeEnum.ASSV_CSD : props.Type);
            connection.TimeOut = props.TimeOut;
            connection.Properties = (int)props.Properties;
            if (props.RxDelay.HasValue) connection.RxDelay = props.RxDelay.Value;
            if (props.ComPort != null)
            {
                connection.ComPortName = props.ComPort.Type == PortType.Com ? SerialPortHelper.GetSerialPortName(props.ComPort.Name) : null;
                connection.ModemId = props.ComPort.Type == PortType.Modem && props.ComPort.Id.HasValue ? session.GetObjectByKey<DbModem>(props.ComPort.Id.Value) : null;
                connection.ModemPoolId = props.ComPort.Type == PortType.Pool && props.ComPort.Id.HasValue ? session.GetObjectByKey<DbModemPool>(props.ComPort.Id.Value) : null;
            }
            connection.ComSpeed = props.ComSpeed;
            connection.NetworkAddress = props.NetworkAddress;
            connection.NetworkPort = props.NetworkPort;
            connection.NetworkProtocol = props.NetworkProtocol;
            connection.AdapterId = props.Adapter;
            connection.AdapterPassword = props.Password;
            connection.PhoneNumber = props.Phone;
            connection.PhoneNumber2 = props.Phone2;
            connection.SipAccountId = props.Sip.HasValue ? session.GetObjectByKey<DbSipAccount>(props.Sip.Value) : null;
            connection.LoRaServerId = props.ServerLoRa.HasValue ? session.GetObjectByKey<DbLoRaServer>(props.ServerLoRa.Value) : null;
            connection.UsbDevice = props.VspUsbDevice?.VspUsbDevice?.ToJson();
            connection.InternalComPort = props.InternalComPort;
            connection.InternalComSpeed = props.InternalComSpeed;
            connection.InternalParity = props.InternalParity;
            connection.InternalStopBits = props.InternalStopBits;

            if (props.CallText != null)
            {
                var smsText = GroupConnectionPropertiesSmsText.FromDb(session, connection);
                smsText.CallText = props.CallText;
                smsText.Save(session);
            }
            if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints"))
            {
                var redirect = GroupConnectionPropertiesRedirect.FromDb(session, connection);
                redirect.Enabled = props.Redirect;
                redirect.RedirectEndpointId = props.EndPoint;
                redirect.Save(session);
            }
            return connection;
        }

        protected IEnumerable<Port> GetPorts(DbGroupConnection group)
        {
            return Ports;
        }

        /// <summary>
        /// The port of the group: its modem, modem pool or COM port (stored by its name, listed with the list's marks);
        /// any modem when none is set.
        /// </summary>
        protected Port GetPort(DbGroupConnection group)
        {
            if (group.ModemId != null) return Ports.FirstOrDefault(r => r.Type == PortType.Modem && r.Id == group.ModemId.Id);
            if (group.ModemPoolId != null) return Ports.FirstOrDefault(r => r.Type == PortType.Pool && r.Id == group.ModemPoolId.Id);
            if (!StringHelper.IsNullOrWhiteSpace(group.ComPortName)) return Ports.FirstOrDefault(r => r.Type == PortType.Com && SerialPortHelper.GetSerialPortName(r.Name) == group.ComPortName);
            return Ports.FirstOrDefault(r => r.Type == PortType.AnyModem);
        }

        protected IEnumerable<SipAccount> GetSips(int systemNodeId)
        {
            return Sips;
        }

        protected IEnumerable<EndPoint> GetEndPoints(int systemNodeId)
        {
            return EndPoints;
        }
    }
}
