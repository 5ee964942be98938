/*
 * Describes the GPRS modem connection group type, which is identified by a TCP port on the server
 * rather than by an adapter id. Validate asks VspClient whether the port is free, and checks the
 * phone numbers and, for the modem type, the COM port and speed. Create picks the type without a
 * call as the default and fills the lists of ports and SIP accounts. Get loads the same lists and
 * values from a stored group.
 */
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    ///<summary>
    /// Тип группы связи "Опрос на порту" - GPRS-модем.
    ///</summary>
    public class GPRS : GroupConnectionType
    {
        internal GPRS(VspClient vspClient) : base(ConnectionGroupTypeEnum.GPRS, vspClient)
        {
        }

        /// <summary>
        /// Returns a JObject of field errors keyed by field name. The network port, phone and COM
        /// checks are independent of each other, so several fields can be flagged at once.
        /// </summary>
        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var errors = new JObject();
   
            // The server check runs only when a port is given; a missing port is reported as a
            // field error.
            var res = props.NetworkPort == null ? null : VspClient.CheckTcpPort(props.SystemNodeId, props.NetworkPort.Value, CancellationToken.None);

            // The chain stops at the first match, so its order decides the message. A port of 0 is
            // still sent to the server check. If that check returns nothing or reports the port
            // busy, that message is shown instead of the zero-port one. Only the first result of
            // the check is inspected.
            if (props.NetworkPort == null) errors["networkPort"] = "Не задан порт выхода на связь адаптера.";
            else if (res == null || res.Count == 0) errors["networkPort"] = "Не удалось проверить доступность портов на сервере.";
            else if (res[0].DeviceState == CommunicationDeviceStateEnum.Busy) errors["networkPort"] = $"Порт с номером {props.NetworkPort.Value} занят другим приложением.";
            else if (props.NetworkPort == 0) errors["networkPort"] = "Порт выхода на связь адаптера не может быть нулевым.";
            else if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.Gprs, null, props.Id, null, props.NetworkPort.Value))
                 errors["networkPort"] = "Порт выхода на связь адаптера должен быть уникальным.";


            // The type without a call may have no phone at all; every other GPRS type needs at least one
            // of the two numbers.
            if (StringHelper.IsNullOrWhiteSpace(props.Phone) && StringHelper.IsNullOrWhiteSpace(props.Phone2) && props.Type != ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall)
            {
                // Both phone fields get the same message so each input is flagged. The format
                // checks below skip blank values, so they never replace this message.
                errors["phone"] = "Требуется указать хотя бы один номер телефона.";
                errors["phone2"] = "Требуется указать хотя бы один номер телефона.";
            }

            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                errors["phone"] = "Неверно задан телефон 1.";
            }

            if (!StringHelper.IsNullOrWhiteSpace(props.Phone2) && !Regex.Match(props.Phone2, _phoneMask).Success)
            {
                errors["phone2"] = "Неверно задан телефон 2.";
            }

            
            // Only the modem type needs a COM port. A speed is required only when HasAutoSpeed is
            // false.
            if (props.Type == ConnectionTypeEnum.GPRS_WithoutIdentifications)
            {
                if (props.ComPort == null)
                {
                    errors["comPort"] = "Не задан порт опроса.";
                }

                if (!HasAutoSpeed && props.ComSpeed == null)
                {
                    errors["comSpeed"] = "Не задана скорость.";
                }
            }

            return errors;
        }


        public override GroupConnectionProps Create(int systemNodeId)
        {
            var props = base.Create(systemNodeId);

            // A new group proposes network port 1024. The port still has to pass the server and
            // uniqueness checks in Validate.
            props.NetworkPort = 1024;

            props.Ports = Ports;
            // FirstOrDefault leaves ComPort null when no ports exist, which Validate reports only
            // for the modem type.
            props.ComPort = props.Ports.FirstOrDefault();

            props.Sips = GetSips(systemNodeId);

            // The default type is the one without a call, so a new group passes the phone rule
            // with both numbers blank.
            props.Type = ConnectionTypeEnum.GPRS_WithoutIdentifications_WithoutCall;
            props.TimeOut = 30;
            props.ComSpeed = 9600;
            props.Sip = null;

            return props;
        }


        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var props = base.Get(group);

            // The port list, selected port and SIP list are rebuilt from the group and its system
            // node, not read from stored props.
            props.Ports = GetPorts(group);
            props.ComPort = GetPort(group);
            props.Sips = GetSips(group.SystemNodeId.Id);

            props.NetworkPort = group.NetworkPort;

            props.TimeOut = group.TimeOut;

            props.Phone = group.PhoneNumber;
            props.Phone2 = group.PhoneNumber2;

            props.ComSpeed = group.ComSpeed;
            // Sip stays null when the group has no SIP account linked.
            props.Sip = group.SipAccountId != null ? (int?)group.SipAccountId.Id : null;

            props.Properties = (DbGroupConnectionPropertyEnum)group.Properties;

            return props;
        }
    }
}
