/*
 * Describes the Esco GPRS connection group type. It validates the adapter identifier and optional
 * phone, sets defaults for a new group, and reads stored fields back. Its adapter rules match the
 * other adapter-based types, but allow any length up to 11 digits. A duplicate adapter is looked
 * up within the EscoGPRS adapter group.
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
    /// Тип группы связи "Опрос на порту" - Эско GPRS.
    ///</summary>
    public class Esco_GPRS : GroupConnectionType
    {
        internal Esco_GPRS(VspClient vspClient)
            : base(ConnectionGroupTypeEnum.Esco_GPRS, vspClient)
        {
        }

        /// <summary>
        /// The adapter must be one to 11 digits. A 12-character value fails the length rule. A
        /// value such as "12a" passes the length rule but fails the digits-only pattern. Only the
        /// first failing adapter rule is recorded.
        /// </summary>
        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var errors = new JObject();

            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                errors["adapter"] = "Не задан идентификатор адаптера.";
            }
            else if (props.Adapter.Length > 11)
            {
                errors["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            }
            else if (!Regex.Match(props.Adapter, @"^\d+$").Success)
            {
                errors["adapter"] = "Неверно задан идентификатор адаптера.";
            }
            else if (ValidateAdapter)
            {
                // Uniqueness is checked only after the format passes and when ValidateAdapter is
                // set.
                if (ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.EscoGPRS, null, props.Id, props.Adapter, null))
                    errors["adapter"] = "Идентификатор адаптера должен быть уникальным.";
            }

            // A blank phone is allowed. Only a non-blank phone is matched against the mask.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                errors["phone"] = "Неверно задан телефон.";
            }

            return errors;
        }


        /// <summary>
        /// The connection type here is GPRS_Esco, while the validation lookup uses the EscoGPRS
        /// adapter group.
        /// </summary>
        public override GroupConnectionProps Create(int systemNodeId)
        {
            var props = base.Create(systemNodeId);
            props.Type = ConnectionTypeEnum.GPRS_Esco;
            props.TimeOut = 30;
            return props;
        }


        /// <summary>
        /// Copies the property flags, adapter, timeout and phone over the base values.
        /// </summary>
        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var props = base.Get(group);

            props.Properties = (DbGroupConnectionPropertyEnum)group.Properties;
            props.Adapter = group.AdapterId;
            props.TimeOut = group.TimeOut;
            props.Phone = group.PhoneNumber;

            return props;
        }
    }
}
