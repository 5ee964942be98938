/*
 * Describes the Karat902 connection group, which reaches an adapter by phone or without a call
 * and, for the modem variant, needs a COM port and speed. Create defaults a new group to that
 * modem variant with the first available port and 9600. Get maps the stored row back into props,
 * resolving the port list and selected port through base helpers and the SIP list for the group's
 * system node. Validate collects per-field messages into a JObject that stays empty when
 * everything passes.
 */
using System.Text.RegularExpressions;
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    public class Karat902 : GroupConnectionType
    {
        internal Karat902(VspClient vspClient) :
            base(ConnectionGroupTypeEnum.Karat902, vspClient)
        {

        }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();
            
            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
                result["adapter"] = "Не задан идентификатор адаптера.";
            
            // This is a separate if, not an else-if, so it runs even for a blank adapter. When a
            // duplicate is found, its message replaces the blank-adapter one.
            if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.Karat902, null, props.Id, props.Adapter, null))
                result["adapter"] = "Идентификатор адаптера должен быть уникальным.";

            // Phones may both be empty only for Karat902_WithoutCall.
            if (StringHelper.IsNullOrWhiteSpace(props.Phone) && StringHelper.IsNullOrWhiteSpace(props.Phone2) && props.Type != ConnectionTypeEnum.Karat902_WithoutCall)
            {
                result["phone"] = "Требуется указать хотя бы один номер телефона.";
                result["phone2"] = "Требуется указать хотя бы один номер телефона.";
            }

            // Mask checks run only on non-blank phones, so they never overwrite the both-empty
            // message set just above.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
                result["phone"] = "Неверно задан телефон 1.";

            if (!StringHelper.IsNullOrWhiteSpace(props.Phone2) && !Regex.Match(props.Phone2, _phoneMask).Success)
                result["phone2"] = "Неверно задан телефон 2.";

            // Port and speed are only required for the modem variant Karat902.
            if (props.Type == ConnectionTypeEnum.Karat902)
            {
                if (props.ComPort == null)
                    result["comPort"] = "Не задан порт опроса.";

                if (!HasAutoSpeed && !props.ComSpeed.HasValue)
                    result["comSpeed"] = "Не задана скорость.";
            }

            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            GroupConnectionProps result = base.Create(systemNodeId);
            result.Ports = Ports;
            // ComPort is null when Ports is empty, which Validate reports for the modem variant.
            result.ComPort = Ports.FirstOrDefault();
            result.Sips = GetSips(systemNodeId);
            result.Type = ConnectionTypeEnum.Karat902;
            result.TimeOut = 30;
            result.ComSpeed = 9600;
            result.Sip = null;

            return result;
        }

        public override GroupConnectionProps Get(Data.SpDef.DbGroupConnection group)
        {
            GroupConnectionProps result = base.Get(group);
            result.Ports = GetPorts(group);
            result.ComPort = GetPort(group);
            result.Sips = GetSips(group.SystemNodeId.Id);
            result.TimeOut = group.TimeOut;
            result.Adapter = group.AdapterId;
            result.Phone = group.PhoneNumber;
            result.Phone2 = group.PhoneNumber2;
            result.ComSpeed = group.ComSpeed;
            // Sip is null when the group has no SIP account.
            result.Sip = group.SipAccountId?.Id;
            result.Properties = (DbGroupConnectionPropertyEnum)group.Properties;

            return result;
        }
    }
}
