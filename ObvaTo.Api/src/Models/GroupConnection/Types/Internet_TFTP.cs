/*
 * Describes the Internet TFTP connection group type, which addresses a device by IP address and
 * network port. Validate checks both fields. Create proposes the standard TFTP port. Get copies
 * the address, port and timeout from a stored group.
 */
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    ///<summary>
    /// Тип группы связи "Интернет TFTP".
    ///</summary>
    public class Internet_TFTP : GroupConnectionType
    {
        internal Internet_TFTP(VspClient vspClient)
            : base(ConnectionGroupTypeEnum.Internet_TFTP, vspClient)
        {
        }

        /// <summary>
        /// Port and address are checked separately, so both can be reported at once. The port is
        /// turned into its decimal string before it is matched against the port mask.
        /// </summary>
        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var errors = new JObject();

            if (props.NetworkPort == null)
            {
                errors["networkPort"] = "Не задан порт.";
            }
            else if (!Regex.Match(props.NetworkPort.Value.ToString(), _netPortMask).Success)
            {
                errors["networkPort"] = "Не верно задан порт";
            }

            if (StringHelper.IsNullOrWhiteSpace(props.NetworkAddress))
            {
                errors["networkAddress"] = "Не задан IP-адрес.";
            }
            else if (!Regex.Match(props.NetworkAddress, _ipMask).Success)
            {
                errors["networkAddress"] = "Неверно задан IP-адрес.";
            }

            return errors;
        }


        public override GroupConnectionProps Create(int systemNodeId)
        {
            var props = base.Create(systemNodeId);
            props.Type = ConnectionTypeEnum.Internet_TFTP;
            // Port 69 is the well-known TFTP port. The timeout defaults to 5.
            props.NetworkPort = 69;
            props.TimeOut = 5;
            return props;
        }


        /// <summary>
        /// Only the address, port and timeout are added to the base values.
        /// </summary>
        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var props = base.Get(group);

            props.NetworkAddress = group.NetworkAddress;
            props.NetworkPort = group.NetworkPort;
            props.TimeOut = group.TimeOut;

            return props;
        }
    }
}
