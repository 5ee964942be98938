/*
 * Describes the Eldis 210x GPRS connection group type. It validates a group's adapter identifier
 * and phone, fills defaults for a new group, and copies stored group fields into a props object.
 * The adapter rules form an else-if chain, so only the first failing adapter rule is reported. The
 * phone is checked on its own.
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
    /// Тип группы связи "Опрос ELDIS210X (GPRS)".
    ///</summary>
    public class Eldis210x_GPRS : GroupConnectionType
    {
        internal Eldis210x_GPRS(VspClient vspClient)
            : base(ConnectionGroupTypeEnum.Eldis210x_GPRS, vspClient)
        {
        }


        /// <summary>
        /// Collects field errors into a JObject keyed by field name, and returns an empty object
        /// when every check passes. The adapter must be exactly 15 digits. For example, a 14-digit
        /// value fails the length rule before the digit pattern is tried.
        /// </summary>
        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var errors = new JObject();

            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                errors["adapter"] = "Не задан идентификатор адаптера.";
            }
            else if (props.Adapter.Length != 15)
            {
                errors["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            }
            else if (!Regex.Match(props.Adapter, @"^\d+$").Success)
            {
                errors["adapter"] = "Неверно задан идентификатор адаптера.";
            }
            else if (ValidateAdapter)
            {
                if (ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.EldisGPRS, null, props.Id, props.Adapter, null))
                    errors["adapter"] = "Идентификатор адаптера должен быть уникальным.";
            }


            // Phone is optional, and a blank value skips the mask check.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                errors["phone"] = "Неверно задан телефон.";
            }

            return errors;
        }


        /// <summary>
        /// A new group starts with the Eldis GPRS connection type and a timeout of 30.
        /// </summary>
        public override GroupConnectionProps Create(int systemNodeId)
        {
            var props = base.Create(systemNodeId);
            props.Type = ConnectionTypeEnum.Eldis210x_GPRS;
            props.TimeOut = 30;
            return props;
        }


        /// <summary>
        /// Adds the property flags, adapter, timeout and phone from the stored group to the values
        /// the base class fills in.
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
