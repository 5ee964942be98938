/*
 * Validates, creates and loads the settings of one kind of group connection, working on top of
 * GroupConnectionType. Validate collects one message per field into a JObject keyed by field name,
 * and the result is empty when every check passes. Each field's checks run, but the adapter checks
 * stop at the first one that fails. Create fills the defaults for a new group after the base fills
 * the shared fields. Get copies a stored DbGroupConnection into props in the same way.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using static ObvaTo.Data.ConnectionAdapterGroupEnum;
using static ObvaTo.Data.ConnectionTypeEnum;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    /// <summary>
    /// Adapter ID of up to 15 digits; phones are required except without a call, and the COM
    /// settings are required only for the modem type.
    /// </summary>
    public class BitCordSprutNet : GroupConnectionType
    {
        internal BitCordSprutNet(ObvaTo.Services.Clients.VspClient vspClient) : base(ConnectionGroupTypeEnum.BitCordSprutNet, vspClient)
        { }

        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var error = new JObject();

            // The adapter checks are an else-if chain, so only the first failure is reported. The
            // database lookup for a duplicate runs only when the value has passed the length and
            // format checks and ValidateAdapter is set.
            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                error["adapter"] = "Не задан идентификатор адаптера.";
            }
            else if (props.Adapter.Length > 15)
            {
                // Length is tested before the pattern. For example, a 16-digit value gets the
                // character-count message, not the format message.
                error["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            }
            else if (!Regex.Match(props.Adapter, "^[0-9]+$").Success)
            {
                // The anchored pattern needs at least one ASCII digit and nothing else. "12A4"
                // fails here, and so does "-123".
                error["adapter"] = "Неверно задан идентификатор адаптера.";
            }
            else if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.BitCordSprutNet, null, props.Id, props.Adapter, null))
            {
                error["adapter"] = "Идентификатор адаптера должен быть уникальным.";
            }

            // Either phone number is enough. When both are blank, the type without a call needs none.
            if (StringHelper.IsNullOrWhiteSpace(props.Phone) && StringHelper.IsNullOrWhiteSpace(props.Phone2))
            {
                // When both numbers are blank and a call is expected, only the "phone" key gets
                // the message. "phone2" stays clear.
                if (props.Type != BitCordSprutNet_GPRS_WithoutCall)
                {
                    error["phone"] = "Требуется указать номер телефона.";
                }
            }
            else
            {
                // Each number is checked on its own against _phoneMask. Because this test uses
                // IsNullOrEmpty, a whitespace-only number whose partner is filled is still run
                // through the mask.
                if (!StringHelper.IsNullOrEmpty(props.Phone)
                    && !Regex.Match(props.Phone, _phoneMask).Success)
                {
                    error["phone"] = "Неверно задан телефон 1.";
                }

                if (!StringHelper.IsNullOrEmpty(props.Phone2)
                    && !Regex.Match(props.Phone2, _phoneMask).Success)
                {
                    error["phone2"] = "Неверно задан телефон 2.";
                }
            }

            // The port and speed matter only for the modem type. When HasAutoSpeed is true, an
            // empty speed is accepted.
            if (props.Type == BitCordSprutNet_Modem)
            {
                if (props.ComPort == null)
                {
                    error["comPort"] = "Не задан порт опроса.";
                }

                if (!HasAutoSpeed)
                {
                    if (!props.ComSpeed.HasValue)
                    {
                        error["comSpeed"] = "Не задана скорость.";
                    }
                }
            }

            return error;
        }

        /// <summary>
        /// New groups start without a call, at 9600 with the first available port.
        /// </summary>
        public override GroupConnectionProps Create(int systemNodeId)
        {
            // The base sets the shared fields first, and the lines below override or add the
            // type-specific ones. ComPort is null when Ports is empty.
            var port = base.Create(systemNodeId);

            port.Ports = Ports;
            port.ComPort = Ports.FirstOrDefault();
            port.ComSpeed = 9600;
            port.Type = BitCordSprutNet_GPRS_WithoutCall;
            port.TimeOut = 30;

            return port;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var port = base.Get(group);

            // The port list and the selected port are resolved from the stored group by base
            // helpers. The remaining fields are copied as they are, and Properties is cast from
            // its stored integer form.
            port.Ports = GetPorts(group);
            port.ComPort = GetPort(group);

            port.ComSpeed = group.ComSpeed;
            port.Adapter = group.AdapterId;
            port.Phone = group.PhoneNumber;
            port.Phone2 = group.PhoneNumber2;
            port.TimeOut = group.TimeOut;
            port.Properties = (DbGroupConnectionPropertyEnum)group.Properties;

            return port;
        }
    }
}
