/*
 * Validates, creates and loads cellular router connection groups. Validate collects at most one
 * message per field in a JObject and checks the adapter, phones and port in turn. Create starts a
 * new group as Robustel_GPRS, with the SIP account list for the node and no SIP account chosen.
 * Get copies the stored adapter, phones, SIP account and property flags back into the form.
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
    /// Settings for a cellular router connection. The same class also handles the Robustel_GPRS_WithoutCall type,
    /// which needs no phone number and no serial port.
    /// </summary>
    public class Robustel : GroupConnectionType
    {
        internal Robustel(VspClient misarenClient) : base(ConnectionGroupTypeEnum.Robustel, misarenClient) { }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();
            // The adapter checks run in order and only the first failure is reported. For example,
            // "0A1" passes the length limit but has 3 characters, so it gets the even-count
            // message. A valid value is 2 to 28 hex digits.
            if (props.Adapter.IsNullOrWhiteSpace())
            {
                result["adapter"] = "Не задан идентификатор адаптера.";
            }
            else if (props.Adapter.Length > 28)
            {
                result["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            }
            else if (props.Adapter.Length % 2 > 0)
            {
                result["adapter"] = "Количество символов в идентификаторе адаптера должно быть четным.";
            }
            else if (!Regex.Match(props.Adapter, @"^[a-fA-F0-9]+$").Success)
            {
                result["adapter"] = "Неверно задан идентификатор адаптера.";
            }
            else if (ValidateAdapter)
            {
                if (ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.Robustel, null, props.Id, props.Adapter, null))
                {
                    result["adapter"] = "Идентификатор адаптера должен быть уникальным.";
                }
            }

            // At least one of the two phones is required, except for Robustel_GPRS_WithoutCall. Both fields get the
            // same message so the form marks each of them.
            if (props.Phone.IsNullOrWhiteSpace() && props.Phone2.IsNullOrWhiteSpace() && props.Type != ConnectionTypeEnum.Robustel_GPRS_WithoutCall)
            {
                result["phone"] = "Требуется указать хотя бы один номер телефона.";
                result["phone2"] = "Требуется указать хотя бы один номер телефона.";
            }

            // A phone is format-checked against _phoneMask only when it is filled in, so an empty
            // second phone is accepted as long as the first one is set.
            if (!props.Phone.IsNullOrWhiteSpace())
            {
                if (!Regex.Match(props.Phone, _phoneMask).Success)
                {
                    result["phone"] = "Неверно задан телефон 1.";
                }
            }
            if (!props.Phone2.IsNullOrWhiteSpace())
            {
                if (!Regex.Match(props.Phone2, _phoneMask).Success)
                {
                    result["phone2"] = "Неверно задан телефон 2.";
                }
            }

            // The port and speed are required only for the modem type Robustel_GPRS; the other
            // types are not checked here.
            if (props.Type == ConnectionTypeEnum.Robustel_GPRS)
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

            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var result = base.Create(systemNodeId);

            result.Ports = Ports;
            result.ComPort = Ports.FirstOrDefault();
            // Sips lists the SIP accounts available to this node, and Sip is left null so that
            // none starts selected.
            result.Sips = GetSips(systemNodeId);
            result.Type = ConnectionTypeEnum.Robustel_GPRS;
            result.TimeOut = 30;
            result.ComSpeed = 9600;
            result.Sip = null;

            return result;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var result = base.Get(group);

            result.Ports = GetPorts(group);
            result.ComPort = GetPort(group);
            // The SIP list is loaded for the group's own system node.
            result.Sips = GetSips(group.SystemNodeId.Id);
            result.TimeOut = group.TimeOut;
            result.Adapter = group.AdapterId;
            result.Phone = group.PhoneNumber;
            result.Phone2 = group.PhoneNumber2;
            result.ComSpeed = group.ComSpeed;
            // The stored SIP account reference becomes its Id, or null when none is linked.
            result.Sip = group.SipAccountId == null ? (int?)null : group.SipAccountId.Id;
            // The raw stored flags are cast straight to the property enum.
            result.Properties = (DbGroupConnectionPropertyEnum)group.Properties;
            return result;
        }

    }
}
