/*
 * Describes the LERS Plus connection group, which works like the Lite group but also requires an
 * internal COM port index stored with the group. Create defaults a new group to the variant
 * without a call, with the internal port set to the Virtual entry, parity 0, one stop bit and
 * 9600. Get maps the stored row back, including the internal port, parity, stop bits and the call
 * text read from the group's SMS text properties. Validate collects per-field messages into a
 * JObject that stays empty when every check passes.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    /// <summary>
    /// Connection group for LERS Plus adapters, with an internal port, parity and stop bits, and a
    /// call text for the SMS variant.
    /// </summary>
    public class Lers_Plus : GroupConnectionType
    {
        internal Lers_Plus(VspClient vspClient) :
            base(ConnectionGroupTypeEnum.Lers_Plus, vspClient)
        {

        }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();
            
            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
                result["adapter"] = "Не задан идентификатор адаптера.";
            else if (props.Adapter.Length > 29)
                result["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            else if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.Lers_Plus, null, props.Id, props.Adapter, null))
                result["adapter"] = "Идентификатор адаптера должен быть уникальным.";

            // The internal port is required for every variant, including the one without a call.
            if (!props.InternalComPort.HasValue)
                result["internalComPort"] = "Не задан порт.";

            // The phone is required for every variant except the one without a call, and when given it must match the
            // mask.
            if (StringHelper.IsNullOrWhiteSpace(props.Phone))
            {
                if (props.Type != ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall)
                    result["phone"] = "Требуется указать номер телефона.";
            }
            else if (!Regex.Match(props.Phone, _phoneMask).Success)
                result["phone"] = "Неверно задан телефон.";

            // Port and speed are checked only for LERS_GSM_Plus and LERS_GSM_Plus_SMS. Any other
            // Type skips them, even when they are empty.
            if (props.Type == ConnectionTypeEnum.LERS_GSM_Plus || props.Type == ConnectionTypeEnum.LERS_GSM_Plus_SMS)
            {
                if (props.ComPort == null)
                    result["comPort"] = "Не задан порт опроса.";

                if (!HasAutoSpeed && !props.ComSpeed.HasValue)
                    result["comSpeed"] = "Не задана скорость.";

                // The call text is only required for the SMS variant, and only an empty value
                // fails; whitespace passes.
                if (props.Type == ConnectionTypeEnum.LERS_GSM_Plus_SMS && StringHelper.IsNullOrEmpty(props.CallText))
                    result["callText"] = "Не задан текст вызова.";
            }

            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            GroupConnectionProps result = base.Create(systemNodeId);
            result.Ports = Ports;
            // ComPort is null when no ports exist, which Validate accepts for the default variant
            // without a call.
            result.ComPort = Ports.FirstOrDefault();
            result.Sips = GetSips(systemNodeId);
            result.Type = ConnectionTypeEnum.LERS_GSM_Plus_WithoutCall;
            // InternalComPort holds the position of Virtual in the array from Enum.GetValues,
            // which lists members sorted by their underlying value, rather than the value itself.
            // If Virtual were the third value, the index stored would be 2. Get reads
            // InternalComPort back from the row as stored, so saved values follow the same index
            // scheme.
            result.InternalComPort = Array.IndexOf(Enum.GetValues(typeof(LersPlusComPortsEnum)), LersPlusComPortsEnum.Virtual);
            result.InternalParity = 0;
            result.InternalStopBits = 1;
            result.ComSpeed = 9600;
            result.Sip = null;
            result.TimeOut = 30;
            result.CallText = null;

            return result;
        }

        public override GroupConnectionProps Get(Data.SpDef.DbGroupConnection group)
        {
            GroupConnectionProps props = base.Get(group);
            props.Ports = GetPorts(group);
            props.ComPort = GetPort(group);
            props.Sips = GetSips(group.SystemNodeId.Id);
            props.TimeOut = group.TimeOut;
            props.Adapter = group.AdapterId;
            props.Phone = group.PhoneNumber;
            props.ComSpeed = group.ComSpeed;
            props.Sip = group.SipAccountId?.Id;
            props.Properties = (DbGroupConnectionPropertyEnum)group.Properties;

            props.InternalComPort = group.InternalComPort;
            props.InternalParity = group.InternalParity;
            props.InternalStopBits = group.InternalStopBits;
            GroupConnectionPropertiesSmsText smsText = GroupConnectionPropertiesSmsText.FromDb(group.Session, group);
            props.CallText = smsText.CallText;

            return props;
        }
    }
}
