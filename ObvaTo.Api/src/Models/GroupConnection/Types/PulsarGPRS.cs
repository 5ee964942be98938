/*
 * Validates, creates and loads a group connection that is identified by an adapter string, with an
 * optional phone number. Validate records at most one adapter message and at most one phone
 * message in a JObject, which stays empty when the input is valid. Create sets the UDP client type
 * and a 30-second timeout after the base defaults. Get copies the adapter, timeout, phone and
 * property flags from the stored group.
 */
using Newtonsoft.Json.Linq;
using System.Text.RegularExpressions;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using static ObvaTo.Data.ConnectionAdapterGroupEnum;
using static ObvaTo.Data.ConnectionTypeEnum;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    public class PulsarGPRS : GroupConnectionType
    {
        internal PulsarGPRS(ObvaTo.Services.Clients.VspClient vspClient) : base(ConnectionGroupTypeEnum.PulsarGPRS, vspClient)
        { }

        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var error = new JObject();

            // The first failing adapter check is the only one reported. The duplicate lookup needs
            // a well-formed value and ValidateAdapter.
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
            else if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.PulsarGPRS, null, props.Id, props.Adapter, null))
            {
                error["adapter"] = "Идентификатор адаптера должен быть уникальным.";
            }

            // A blank phone is allowed. Any other value must match _phoneMask.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                error["phone"] = "Неверно задан телефон.";
            }

            return error;
        }

        public override GroupConnectionProps Create(int systemNodeId)
        {
            var port = base.Create(systemNodeId);

            port.Type = PulsarGPRSUdpClient;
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
