/*
 * Validates, creates and loads a group connection that is identified by an adapter string, with an
 * optional phone number. Validate fills a JObject keyed by field name and leaves it empty when the
 * input is acceptable. Create sets the UDP client type and a 30-second timeout on top of the base
 * defaults. Get copies the adapter, timeout, phone and property flags from the stored group.
 */
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using static ObvaTo.Data.ConnectionAdapterGroupEnum;
using static ObvaTo.Data.ConnectionTypeEnum;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    public class Ebyte : GroupConnectionType
    {
        internal Ebyte(ObvaTo.Services.Clients.VspClient vspClient) : base(ConnectionGroupTypeEnum.Ebyte, vspClient)
        { }

        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var error = new JObject();

            // The checks form an else-if chain, so the first failure wins. The uniqueness query
            // runs only for a well-formed value and only when ValidateAdapter is set.
            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                error["adapter"] = "Не задан идентификатор адаптера.";
            }
            else if (props.Adapter.Length > 29)
            {
                error["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            }
            else if (!Regex.Match(props.Adapter, "^[\x00-\x7F]+$").Success)
            {
                error["adapter"] = "Неверно задан идентификатор адаптера.";
            }
            else if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.Ebyte, null, props.Id, props.Adapter, null))
            {
                error["adapter"] = "Идентификатор адаптера должен быть уникальным.";
            }

            // The phone is optional. Blank or whitespace-only input is skipped, and only a
            // non-blank value must match _phoneMask.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                error["phone"] = "Неверно задан телефон.";
            }

            return error;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var port = base.Create(systemNodeId);

            port.Type = EbyteUdpClient;
            port.TimeOut = 30;

            return port;
        }

        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var port = base.Get(group);
            port.Adapter = group.AdapterId;
            port.TimeOut = group.TimeOut;
            port.Phone = group.PhoneNumber;
            port.Properties = (DbGroupConnectionPropertyEnum)group.Properties;

            return port;
        }
    }
}
