/*
 * Handles a group connection that is reached over a local serial port. Validate requires only a
 * selected port. Create offers just the COM-type entries of Ports, selects the first one and sets
 * a 3-second timeout. Get rebuilds the port list through SerialPortHelper from Devices and the
 * stored port name, then selects the entry that matches the helper's choice.
 */
using Newtonsoft.Json.Linq;
using System.Linq;
using static ObvaTo.Data.ConnectionTypeEnum;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    public class OptoPortIEC1107 : GroupConnectionType
    {
        internal OptoPortIEC1107(ObvaTo.Services.Clients.VspClient vspClient) : base(ConnectionGroupTypeEnum.OptoPortIEC1107, vspClient)
        { }

        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var error = new JObject();

            if (props.ComPort == null)
            {
                error["comPort"] = "Не задан порт опроса.";
            }

            return error;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var port = base.Create(systemNodeId);

            port.Ports = Ports.Where(r => r.Type == Services.Enums.PortType.Com);
            port.Type = OptoPort;
            // ComPort is null when no COM-type port is available, and Validate then reports the
            // "comPort" error.
            port.ComPort = port.Ports.FirstOrDefault();
            port.TimeOut = 3;

            return port;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            // The stored ComPortName is passed together with the option flags.
            // AllowSelectFirstPort comes from the base class.
            var context = SerialPortHelper.GetSerialPorts(Devices, group.ComPortName, new SerialPortViewOptions
            {
                AllowUseNotExistSelectedPort = true,
                AllowUseNotExistPort1 = true,
                AllowSelectFirstPort = AllowSelectFirstPort,
            });

            var port = base.Get(group);

            port.Ports = context.SerialPorts.Select(r => new Services.Ports.Port
            {
                Type = Services.Enums.PortType.Com,
                Name = r.ToString()
            });

            port.TimeOut = group.TimeOut;
            // The match is by name against the helper's Selected value. ComPort is null when
            // Selected is null or no listed name equals it.
            port.ComPort = port.Ports.FirstOrDefault(r => r.Name == context.Selected?.ToString());

            return port;
        }
    }
}
