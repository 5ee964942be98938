/*
 * Connection group type that polls the adapter through a COM port. Create offers only the COM
 * entries of Ports, preselects the first and defaults the speed to 9600. Get rebuilds the port
 * list from Devices through SerialPortHelper around the stored ComPortName and restores the stored
 * speed. Validate requires a port and, unless HasAutoSpeed is set, a speed.
 */
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    ///<summary>
    /// Тип группы связи "Адаптер АСЕВ-040" (опрос через COM-порт, как ASDV).
    ///</summary>
    public class ASEV : GroupConnectionType
    {
        internal ASEV(VspClient vspClient) :
            base(ConnectionGroupTypeEnum.ASEV, vspClient)
        {
        }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();

            // Keys match the camelCase JSON names of GroupConnectionProps, so each message lands
            // on its form field; an empty object means the props passed.
            if (props.ComPort == null)
                result["comPort"] = "Не задан порт опроса.";

            if (!HasAutoSpeed && !props.ComSpeed.HasValue)
                result["comSpeed"] = "Не задана скорость.";

            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            GroupConnectionProps result = base.Create(systemNodeId);
            result.Ports = Ports.Where(r => r.Type == PortType.Com);
            result.Type = ConnectionTypeEnum.ASEV;
            // Null when no COM port exists, which Validate then reports under comPort.
            result.ComPort = result.Ports.FirstOrDefault();
            result.ComSpeed = 9600;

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
            // Port names are the ToString of each serial port view, the same form used to match
            // the selected one below.
            result.Ports = serialPortViews.SerialPorts.Select(r => new Port
            {
                Type = PortType.Com,
                Name = r.ToString()
            });
            // Selected is matched by its string form against the names built above; a null
            // Selected matches nothing and leaves ComPort null.
            result.ComPort = result.Ports.FirstOrDefault(r => r.Name == serialPortViews.Selected?.ToString());
            result.ComSpeed = group.ComSpeed;

            return result;
        }
    }
}
