/*
 * Handles radio connection groups. Validate requires a polling port, requires a speed unless
 * HasAutoSpeed is set, and requires a call sign, which travels in the Phone field. Create fills
 * defaults with a 30-second timeout, and Get maps the stored PhoneNumber back into Phone.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    public class Radio : GroupConnectionType
    {
        internal Radio(VspClient misarenClient) : base(ConnectionGroupTypeEnum.Radio, misarenClient) { }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();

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
            if (props.Phone.IsNullOrWhiteSpace())
            {
                result["phone"] = "Не задан позывной.";
            }

            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var result = base.Create(systemNodeId);

            // Unlike ComPort, the inherited Ports are offered without filtering by type.
            result.Ports = Ports;
            result.ComPort = Ports.FirstOrDefault();
            result.Type = ConnectionTypeEnum.Radio;
            result.ComSpeed = 9600;
            result.TimeOut = 30;
            // The receive delay comes from the default defined on DbGroupConnection.
            result.RxDelay = DbGroupConnection.Default_RxDelay;

            return result;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var result = base.Get(group);

            result.Ports = GetPorts(group);
            result.ComPort = GetPort(group);
            result.TimeOut = group.TimeOut;
            result.Phone = group.PhoneNumber;
            result.ComSpeed = group.ComSpeed;
            // The stored RxDelay is copied as is, with no fallback to the default.
            result.RxDelay = group.RxDelay;
            return result;
        }
    }
}
