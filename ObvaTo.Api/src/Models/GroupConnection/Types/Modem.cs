/*
 * Builds, loads and validates the settings of a dial-up modem group connection. Validate collects
 * one message per failing field into a JObject keyed by the form field name, so an empty object
 * means the props passed. Create fills defaults for a new group, and Get layers the stored group's
 * values over the props that base.Get returns.
 */
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    /// <summary>
    /// Dial-up modem over a serial port. Exactly one phone number is required.
    /// </summary>
    public class Modem : GroupConnectionType
    {
        internal Modem(VspClient misarenClient) : base(ConnectionGroupTypeEnum.Modem, misarenClient) { }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();

            if (props.ComPort == null)
            {
                result["comPort"] = "Не задан порт опроса.";
            }
            // Speed is required only when HasAutoSpeed is false; with auto speed a null ComSpeed
            // passes.
            if (!HasAutoSpeed)
            {
                if (props.ComSpeed == null)
                {
                    result["comSpeed"] = "Не задана скорость.";
                }
            }
            if (props.Phone.IsNullOrWhiteSpace())
            {
                result["phone"] = "Не задан телефон.";
            }

            // This runs after the required check and covers only a non-blank value, so each case
            // writes one message to "phone".
            if (!props.Phone.IsNullOrWhiteSpace() && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                result["phone"] = "Неверно задан телефон.";
            }

            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var result = base.Create(systemNodeId);

            result.Ports = Ports;
            // Preselects the first offered port, or null when Ports is empty, which Validate then
            // reports under "comPort".
            result.ComPort = Ports.FirstOrDefault();
            result.Type = ConnectionTypeEnum.Modem;
            result.ComSpeed = 9600;
            result.TimeOut = 30;

            return result;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            // The base props are built first and the modem fields are set on them afterwards, so
            // these values take precedence.
            var result = base.Get(group);

            result.Ports = GetPorts(group);
            result.ComPort = GetPort(group);
            result.TimeOut = group.TimeOut;
            result.Phone = group.PhoneNumber;
            result.ComSpeed = group.ComSpeed;

            return result;
        }
    }
}
