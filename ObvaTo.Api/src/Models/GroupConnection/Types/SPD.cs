/*
 * Describes the SPD connection group type. It validates an adapter identifier of up to 8 digits
 * and an optional phone, sets a 30 timeout for new groups, and copies the adapter, phone and
 * timeout back from stored groups. The adapter rules form an else-if chain, so only the first
 * failing rule is reported.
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
    /// Тип группы связи "СПД".
    ///</summary>
    public class SPD : GroupConnectionType
    {
        internal SPD(VspClient vspClient)
            : base(ConnectionGroupTypeEnum.SPD, vspClient)
        {
        }

        /// <summary>
        /// The adapter must be one to 8 digits. For example, "123456789" fails the length rule, and
        /// "1234-5" fails the digits-only pattern.
        /// </summary>
        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var errors = new JObject();

            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                errors["adapter"] = "Не задан идентификатор адаптера.";
            }
            else if (props.Adapter.Length > 8)
            {
                errors["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            }
            else if (!Regex.Match(props.Adapter, @"^\d+$").Success)
            {
                errors["adapter"] = "Неверно задан идентификатор адаптера.";
            }
            else if (ValidateAdapter)
            {
                // A duplicate adapter is searched for in the Spd adapter group, only when
                // ValidateAdapter is set.
                if (ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.Spd, null, props.Id, props.Adapter, null))
                    errors["adapter"] = "Идентификатор адаптера должен быть уникальным.";
            }


            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                errors["phone"] = "Неверно задан телефон.";
            }

            return errors;
        }


        /// <summary>
        /// A new group gets the SPD type and timeout 30.
        /// </summary>
        public override GroupConnectionProps Create(int systemNodeId)
        {
            var props = base.Create(systemNodeId);
            props.Type = ConnectionTypeEnum.SPD;
            props.TimeOut = 30;
            return props;
        }


        /// <summary>
        /// Get reads the timeout, adapter and phone on top of the base values.
        /// </summary>
        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var props = base.Get(group);
      
            props.TimeOut = group.TimeOut;
            props.Adapter = group.AdapterId;
            props.Phone = group.PhoneNumber;

            return props;
        }
    }
}
