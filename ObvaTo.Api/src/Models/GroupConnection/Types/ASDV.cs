/*
 * Describes the ASDV connection group, which talks over a COM port only. Create fills defaults for
 * a new group, Get turns a stored DbGroupConnection into props for editing, and Validate checks
 * props before saving. Validate returns a JObject keyed by field name with one message per failed
 * field, so an empty object means every check passed.
 */
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    public class ASDV : GroupConnectionType
    {
        internal ASDV(VspClient vspClient) :
            base(ConnectionGroupTypeEnum.ASDV, vspClient)
        {

        }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();
            
            if (props.ComPort == null)
                result["comPort"] = "Не задан порт опроса.";

            if (!HasAutoSpeed && !props.ComSpeed.HasValue)
                result["comSpeed"] = "Не задана скорость.";

            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            GroupConnectionProps result = base.Create(systemNodeId);
            // Only ports of type Com are offered. ComPort below then takes the first of them, or
            // null when there is none, which Validate reports as a missing port.
            result.Ports = Ports.Where(r => r.Type == PortType.Com);
            result.Type = ConnectionTypeEnum.AsdvRs;
            result.ComPort = result.Ports.FirstOrDefault();
            result.ComSpeed = 115200;

            return result;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            SerialPortContext serialPortViews = SerialPortHelper.GetSerialPorts(Devices, group.ComPortName, new SerialPortViewOptions
            {
                AllowSelectFirstPort = AllowSelectFirstPort,
                AllowUseNotExistPort1 = true,
                AllowUseNotExistSelectedPort = true
            });

            GroupConnectionProps result = base.Get(group);
            result.Ports = serialPortViews.SerialPorts.Select(r => new Port
            {
                Type = PortType.Com,
                Name = r.ToString()
            });
            // The port is matched by comparing names with the selected port's text. ComPort ends
            // as null when nothing is selected or no listed port has that name.
            result.ComPort = result.Ports.FirstOrDefault(r => r.Name == serialPortViews.Selected?.ToString());
            result.ComSpeed = group.ComSpeed;

            return result;
        }
    }
}
