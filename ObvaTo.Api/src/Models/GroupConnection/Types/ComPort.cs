/*
 * Handles connection groups polled over a serial port, an RC link or as a network client. Validate
 * returns a JObject that maps form field names to error messages, and an empty object means no
 * errors. Create fills defaults for a new group, while Get rebuilds the form values from a stored
 * DbGroupConnection. Both Create and Get call the base method first and then overwrite the fields
 * this type owns.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    public class ComPort : GroupConnectionType
    {
        internal ComPort(VspClient misarenClient) : base(ConnectionGroupTypeEnum.ComPort, misarenClient) { }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();

            // ComPort and RC types need a port, and they also need a speed unless HasAutoSpeed is
            // set.
            if (props.Type == ConnectionTypeEnum.ComPort || props.Type == ConnectionTypeEnum.RC)
            {
                if (props.ComPort == null)
                {
                    result["comPort"] = "Не задан порт опроса.";
                }
                if (!HasAutoSpeed)
                {
                    if (props.ComSpeed == null)
                    {
                        result["comSpeed"] = "Не задана скорость.";
                    }
                }
            }

            // For NetworkClient, the number's decimal text is matched against _netPortMask.
            // Because of the else-if, a missing port gets only the "not set" message and is never
            // format-checked.
            if (props.Type == ConnectionTypeEnum.NetworkClient)
            {
                if (props.NetworkPort == null)
                {
                    result["networkPort"] = "Не задан порт.";
                }
                else if (!Regex.Match(props.NetworkPort.Value.ToString(), _netPortMask).Success)
                {
                    result["networkPort"] = "Не верно задан порт";
                }
                if (props.NetworkAddress.IsNullOrWhiteSpace())
                {
                    result["networkAddress"] = "Не задан IP-адрес.";
                }
                if (props.NetworkProtocol == null)
                {
                    result["networkProtocol"] = "Не задан протокол.";
                }
            }

            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var result = base.Create(systemNodeId);

            // Only the serial entries of the inherited Ports are offered. The default ComPort is
            // the first of them, or null when there are none.
            result.Ports = Ports.Where(r => r.Type == PortType.Com);
            result.Type = ConnectionTypeEnum.ComPort;
            result.ComPort = result.Ports.FirstOrDefault();
            result.ComSpeed = 9600;
            result.NetworkPort = 8080;
            result.NetworkProtocol = (int)NetworkProtocolEnum.Tcp;
            result.TimeOut = 3;

            return result;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            // Passes the stored port name to the helper, so the returned context can report it as
            // Selected.
            var context = SerialPortHelper.GetSerialPorts(Devices, group.ComPortName, new SerialPortViewOptions()
            {
                AllowSelectFirstPort = AllowSelectFirstPort,
                AllowUseNotExistPort1 = true,
                AllowUseNotExistSelectedPort = true,
            });

            var result = base.Get(group);

            result.Ports = context.SerialPorts.Select(r => new Port()
            {
                Type = PortType.Com,
                Name = r.ToString()
            });
            result.TimeOut = group.TimeOut;
            // The selection is matched by display name against context.Selected. It stays null
            // when nothing is selected or when no listed name matches.
            result.ComPort = result.Ports.FirstOrDefault(r => r.Name == context.Selected?.ToString());
            result.ComSpeed = group.ComSpeed;
            result.NetworkAddress = group.NetworkAddress;
            result.NetworkPort = group.NetworkPort;
            // Falls back to TCP when no protocol was stored, the same default that Create sets.
            result.NetworkProtocol = group.NetworkProtocol ?? (int)NetworkProtocolEnum.Tcp;

            return result;
        }
    }
}
