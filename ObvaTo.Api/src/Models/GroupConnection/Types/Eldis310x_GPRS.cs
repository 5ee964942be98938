/*
 * Validates, creates and loads Eldis 310x GPRS connection groups on top of the base
 * GroupConnectionType results. Validate returns a JObject keyed by field name, which stays empty
 * when the props pass. Create and Get start from the base result and set only type, timeout,
 * adapter, phones and property flags; this type has no serial port, speed or SIP fields.
 */
using System.Text.RegularExpressions;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    /// <summary>
    /// Connection group for Eldis 310x GPRS adapters, with up to two optional phones.
    /// </summary>
    public class Eldis310x_GPRS : GroupConnectionType
    {
        internal Eldis310x_GPRS(VspClient vspClient) :
            base(ConnectionGroupTypeEnum.Eldis310x_GPRS, vspClient)
        {

        }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();
            
            // Same 15-digit rule as Eldis1203_GPRS, but uniqueness is checked within the
            // Eldis310x_GPRS adapter group, so the same ID may appear in both.
            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
                result["adapter"] = "Не задан идентификатор адаптера.";
            else if (props.Adapter.Length != 15)
                result["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            else if (!Regex.Match(props.Adapter, "^\\d+$").Success)
                result["adapter"] = "Неверно задан идентификатор адаптера.";
            else if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.EldisGPRS, null, props.Id, props.Adapter, null))
                result["adapter"] = "Идентификатор адаптера должен быть уникальным.";

            // Both phones are optional; each is checked against the mask only when non-blank.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
                result["phone"] = "Неверно задан телефон.";

            // Phone2 has its own key and message, so a bad Phone and a bad Phone2 are both
            // reported in one pass.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone2) && !Regex.Match(props.Phone2, _phoneMask).Success)
                result["phone2"] = "Неверно задан телефон 2.";

            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            GroupConnectionProps result = base.Create(systemNodeId);
            // Type is fixed to Eldis310x_GPRS, and the 30-second timeout replaces whatever
            // base.Create set.
            result.Type = ConnectionTypeEnum.Eldis310x_GPRS;
            result.TimeOut= 30;

            return result;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            GroupConnectionProps result = base.Get(group);
            // The stored integer is cast straight to the flags enum, so unknown bits pass through
            // unchanged.
            result.Properties = (DbGroupConnectionPropertyEnum)group.Properties;
            result.Adapter = group.AdapterId;
            result.TimeOut= group.TimeOut;
            result.Phone = group.PhoneNumber;
            // Unlike Eldis1203_GPRS, the second phone is loaded too, matching the Phone2 check in
            // Validate.
            result.Phone2 = group.PhoneNumber2;
            
            return result;
        }
    }
}
