/*
 * Connection group type for a multiport GPRS adapter. Create fills a new group with all ports, the
 * node's SIP accounts, the mode without a call and default internal serial settings. Get copies
 * the stored DbGroupConnection fields back into props. Validate collects one error per field into
 * a JObject keyed by the camelCase property names. The adapter id is always required, the phone is
 * required unless the mode is Bars02Multiport_GPRS_WithoutCall, and the polling COM port and speed
 * are required only in the Bars02Multiport_GPRS mode.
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
    /// Multiport GPRS router with internal serial settings that are always required, plus COM
    /// settings that are required only in the Bars02Multiport_GPRS (modem) mode.
    /// </summary>
    public class Bars02Multiport_GPRS : GroupConnectionType
    {
        internal Bars02Multiport_GPRS(ObvaTo.Services.Clients.VspClient vspClient) : base(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, vspClient)
        { }

        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var error = new JObject();

            // The adapter checks form one chain, so at most one adapter error is reported. An
            // empty id fails first, then one over 29 characters (30 fails, 29 passes). Last, and
            // only when ValidateAdapter is set, the database is searched for another
            // Bars02MultiportGPRS connection with the same id, with props.Id passed alongside.
            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                error["adapter"] = "Не задан идентификатор адаптера.";
            }
            else if (props.Adapter.Length > 29)
            {
                error["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            }
            else if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.Bars02MultiportGPRS, null, props.Id, props.Adapter, null))
            {
                error["adapter"] = "Идентификатор адаптера должен быть уникальным.";
            }

            // Each internal serial field is checked on its own, so several of them can be reported
            // at once.
            if (!props.InternalComPort.HasValue)
            {
                error["internalComPort"] = "Не задан порт.";
            }
            if (!props.InternalComSpeed.HasValue)
            {
                error["internalComSpeed"] = "Не задана скорость.";
            }
            if (!props.InternalParity.HasValue)
            {
                error["internalParity"] = "Не задана четность.";
            }
            // Stop bits must be 1 or 2; a null value fails the HasValue test before the range
            // comparisons run.
            if (!props.InternalStopBits.HasValue || props.InternalStopBits > 2 || props.InternalStopBits < 1)
            {
                error["internalStopBits"] = "Значение должно быть 1 или 2.";
            }

            // Only the type without a call may leave the phone empty; a filled phone is checked against the
            // mask in every mode.
            if (StringHelper.IsNullOrWhiteSpace(props.Phone))
            {
                if (props.Type != Bars02Multiport_GPRS_WithoutCall)
                {
                    error["phone"] = "Требуется указать номер телефона.";
                }
            }
            else if (!Regex.Match(props.Phone, _phoneMask).Success)
            {
                error["phone"] = "Неверно задан телефон.";
            }

            // Only in this mode are the polling COM port and speed checked; in the without-call
            // mode a missing ComPort is accepted.
            if (props.Type == ConnectionTypeEnum.Bars02Multiport_GPRS)
            {
                if (props.ComPort == null)
                {
                    error["comPort"] = "Не задан порт опроса.";
                }

                // With automatic speed detection the speed may be left empty.
                if (!HasAutoSpeed)
                {
                    if (!props.ComSpeed.HasValue)
                    {
                        error["comSpeed"] = "Не задана скорость.";
                    }
                }
            }

            // Empty when every check passed.
            return error;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var port = base.Create(systemNodeId);

            // Unlike ASEV, all ports are offered here, not only the COM ones.
            port.Ports = Ports;
            // Null if there are no ports at all, which Validate reports only in the
            // Bars02Multiport_GPRS mode.
            port.ComPort = Ports.FirstOrDefault();
            port.Sips = GetSips(systemNodeId);
            // New groups default to WiFi mode, which needs no phone, with internal settings of
            // port 0, 9600, parity 0 and 1 stop bit, and these pass validation.
            port.Type = Bars02Multiport_GPRS_WithoutCall;
            port.InternalComPort = 0;
            port.InternalComSpeed = 9600;
            port.InternalParity = 0;
            port.InternalStopBits = 1;
            // The polling speed is preset even though the default mode does not check it, so
            // switching the mode to Bars02Multiport_GPRS already has a speed.
            port.ComSpeed = 9600;
            port.Sip = null;
            port.TimeOut = 30;

            return port;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var port = base.Get(group);

            // Port list and selection come from the stored group through GetPorts and GetPort, not
            // from the fixed Ports list used by Create.
            port.Ports = GetPorts(group);
            port.ComPort = GetPort(group);
            // SIP accounts are looked up for the group's own system node.
            port.Sips = GetSips(group.SystemNodeId.Id);
            port.TimeOut = group.TimeOut;
            port.Adapter = group.AdapterId;
            port.Phone = group.PhoneNumber;
            port.ComSpeed = group.ComSpeed;
            // A group without a SIP account yields a null Sip.
            port.Sip = group.SipAccountId?.Id;
            // The stored Properties value is cast straight to the enum without any check.
            port.Properties = (DbGroupConnectionPropertyEnum)group.Properties;
            port.InternalComPort = group.InternalComPort;
            port.InternalComSpeed = group.InternalComSpeed;
            port.InternalParity = group.InternalParity;
            port.InternalStopBits = group.InternalStopBits;

            return port;
        }
    }
}
