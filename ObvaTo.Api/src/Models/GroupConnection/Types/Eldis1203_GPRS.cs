/*
 * Describes the Eldis1203_GPRS connection group, identified by its adapter number and an optional
 * phone, with no port or speed settings. Get copies the adapter, timeout, phone and property flags
 * from the stored row, and Validate returns a JObject of per-field messages that stays empty when
 * the input passes.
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
    public class Eldis1203_GPRS : GroupConnectionType
    {
        internal Eldis1203_GPRS(VspClient vspClient) :
            base(ConnectionGroupTypeEnum.Eldis1203_GPRS, vspClient)
        {

        }

        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();
            
            // The adapter checks form an else-if chain, so only the first failure is reported:
            // blank, then a length other than exactly 15, then any non-digit, then a duplicate.
            // For example, "12345" fails on length and never reaches the digit or uniqueness
            // checks.
            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
                result["adapter"] = "Не задан идентификатор адаптера.";
            else if (props.Adapter.Length != 15)
                result["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            else if (!Regex.Match(props.Adapter, "^\\d+$").Success)
                result["adapter"] = "Неверно задан идентификатор адаптера.";
            else if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.Eldis1203GPRS, null, props.Id, props.Adapter, null))
                result["adapter"] = "Идентификатор адаптера должен быть уникальным.";

            // The phone is optional, and only a non-blank value is checked against _phoneMask.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
                result["phone"] = "Неверно задан телефон.";
            
            return result;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            GroupConnectionProps result = base.Create(systemNodeId);
            result.Type = ConnectionTypeEnum.Eldis1203_GPRS;
            result.TimeOut= 30;

            return result;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            GroupConnectionProps result = base.Get(group);
            result.Properties = (DbGroupConnectionPropertyEnum)group.Properties;
            result.Adapter = group.AdapterId;
            result.TimeOut= group.TimeOut;
            result.Phone = group.PhoneNumber;
            
            return result;
        }
    }
}
