/*
 * Describes the USR-GPRS232-730 group connection type. Create fills defaults for a new group, Get
 * copies a stored group's fields into the properties model, and Validate returns a JObject keyed
 * by field name with one message per failing field, empty when everything passes. The adapter
 * identifier is limited only by length, with no digit pattern, and must be unique among adapters
 * of the same group. Serial settings and the phone are checked independently of the adapter, so
 * several fields can be reported in one pass.
 */
using System.Net.NetworkInformation;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    ///<summary>
    /// Тип группы связи "Опрос на порту" - USR-GPRS232-730.
    ///</summary>
    public class Usr_Gprs232_730 : GroupConnectionType
    {
        internal Usr_Gprs232_730(VspClient vspClient)
            : base(ConnectionGroupTypeEnum.Usr_Gprs232_730, vspClient)
        {
        }

        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var errors = new JObject();

            // The adapter checks form one else-if chain, so at most one adapter message is set: an
            // identifier of 29 characters passes, 30 fails, and any characters are accepted.
            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                errors["adapter"] = "Не задан идентификатор адаптера.";
            }
            else if (props.Adapter.Length > 29)
            {
                errors["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            }
            else if (ValidateAdapter)
            {
                // The uniqueness query runs only when length validation has passed and
                // ValidateAdapter is enabled.
                if (ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.UsrGprs730, null, props.Id, props.Adapter, null))
                    errors["adapter"] = "Идентификатор адаптера должен быть уникальным.";
            }


            // Speed and parity are checked only for presence, not for a valid range, and each
            // writes its own key.
            if (props.InternalComSpeed == null)
            {
                errors["internalComSpeed"] = "Не задана скорость.";
            }

            if (props.InternalParity == null)
            {
                errors["internalParity"] = "Не задана четность.";
            }

            // Stop bits must be 1 or 2; null, 0 and anything above 2 all give the same message.
            if (props.InternalStopBits == null || props.InternalStopBits > 2 || props.InternalStopBits < 1)
            {
                errors["internalStopBits"] = "Значение должно быть 1 или 2.";
            }


            // The phone is optional; only a non-empty value is matched against the shared phone
            // mask.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                errors["phone"] = "Неверно задан телефон.";
            }

            return errors;
        }


        public override GroupConnectionProps Create(int systemNodeId)
        {
            var props = base.Create(systemNodeId);
            props.Type = ConnectionTypeEnum.Usr_Gprs232_730;
            // The defaults of 9600, parity 0 and 1 stop bit meet every serial rule in Validate.
            props.InternalComSpeed = 9600;
            props.InternalParity = 0;
            props.InternalStopBits = 1;
            props.TimeOut = 30;
            return props;
        }


        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var props = base.Get(group);

            props.Adapter = group.AdapterId;
            props.InternalComSpeed = group.InternalComSpeed;
            props.InternalParity = group.InternalParity;
            props.InternalStopBits = group.InternalStopBits;
            props.TimeOut = group.TimeOut;
            props.Phone = group.PhoneNumber;
            // The stored flag value is cast straight to the property enum with no range check.
            props.Properties = (DbGroupConnectionPropertyEnum)group.Properties;

            return props;
        }
    }
}
