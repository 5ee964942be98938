/*
 * Validates, creates and loads the settings of a group connection that is identified by an IMEI
 * and can use phones, a COM port and a SIP account. Validate runs every check and writes messages
 * into a JObject keyed by field name, and a later check can overwrite an earlier message for the
 * same key. Create builds defaults for the modem type, with 9600 speed and no SIP account chosen.
 * Get copies the stored fields and resolves the port list, the selected port and the available SIP
 * accounts for the group's system node.
 */
using Newtonsoft.Json.Linq;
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
    /// Group identified by a 15-digit IMEI; phones are optional without a call, and the COM
    /// settings are required only for the modem type.
    /// </summary>
    public class iRZ_ATM : GroupConnectionType
    {
        internal iRZ_ATM(ObvaTo.Services.Clients.VspClient vspClient) : base(ConnectionGroupTypeEnum.iRZ_ATM, vspClient)
        { }

        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var error = new JObject();

            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                error["adapter"] = "Не задан IMEI адаптера.";
            }
            else if (props.Adapter.Length > 15)
            {
                error["adapter"] = "Неверное количество символов в IMEI адаптера.";
            }
            else if (!Regex.Match(props.Adapter, @"\d{15}$").Success)
            {
                error["adapter"] = "Неверно задан IMEI адаптера.";
            }

            // This check sits outside the format chain, so it runs even for a blank or malformed
            // value. When it matches, its message replaces the earlier adapter message.
            if (ValidateAdapter 
                && ConnectionTypeHelper.ExistsAdapterConnection(session, iRZ, null, props.Id, props.Adapter, null))
            {
                error["adapter"] = "IMEI адаптера должен быть уникальным.";
            }

            // When both numbers are blank and a call is expected, both phone keys get the same
            // message.
            if (StringHelper.IsNullOrWhiteSpace(props.Phone) 
                && StringHelper.IsNullOrWhiteSpace(props.Phone2)
                && props.Type != IRZ_ATM_WithoutCall)
            {
                error["phone"] = "Требуется указать хотя бы один номер телефона.";
                error["phone2"] = "Требуется указать хотя бы один номер телефона.";
            }

            // Blank numbers are skipped. A filled number that fails _phoneMask replaces any
            // "required" message on its key.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) 
                && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                error["phone"] = "Неверно задан телефон 1.";
            }

            if (!StringHelper.IsNullOrWhiteSpace(props.Phone2) 
                && !Regex.Match(props.Phone2, _phoneMask).Success)
            {
                error["phone2"] = "Неверно задан телефон 2.";
            }

            // The port and speed are required only for this modem type. A missing speed is
            // accepted when HasAutoSpeed is true.
            if (props.Type == IRZ_ATM)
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

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var port = base.Create(systemNodeId);

            // ComPort is null when Ports is empty. Sip starts unset while the choices come from
            // GetSips for the node.
            port.Ports = Ports;
            port.ComPort = Ports.FirstOrDefault();
            port.Sips = GetSips(systemNodeId);
            port.Type = IRZ_ATM;
            port.TimeOut = 30;
            port.ComSpeed = 9600;
            port.Sip = null;

            return port;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var port = base.Get(group);

            port.Ports = GetPorts(group);
            port.ComPort = GetPort(group);
            port.Sips = GetSips(group.SystemNodeId.Id);
            port.TimeOut = group.TimeOut;
            port.Adapter = group.AdapterId;
            port.Phone = group.PhoneNumber;
            port.Phone2 = group.PhoneNumber2;
            port.ComSpeed = group.ComSpeed;
            // Sip is null when the group has no linked SIP account.
            port.Sip = group.SipAccountId?.Id;
            port.Properties = (DbGroupConnectionPropertyEnum)group.Properties;

            return port;
        }
    }
}
