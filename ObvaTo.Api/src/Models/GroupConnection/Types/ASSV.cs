using System.Text.RegularExpressions;
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.Transport;
using ObvaTo.Services.Clients;

namespace ObvaTo.Api.Models.GroupConnection.Types
{
    /// <summary>
    /// Connection group for ASSV adapters, called through a modem (CSD or GPRS), over SIP or
    /// without a call, depending on Type and Mode.
    /// </summary>
    public class ASSV : GroupConnectionType
    {
        internal ASSV(VspClient vspClient) :
            base(ConnectionGroupTypeEnum.ASSV, vspClient)
        {

        }

        /// <summary>
        /// Collects one message per field name; an empty object means the props passed. A later
        /// check on the same key overwrites an earlier message.
        /// </summary>
        public override JObject Validate(UnitOfWork session, GroupConnectionProps props)
        {
            JObject result = new JObject();
            
            // The adapter checks are an else-if chain, so only the first failing rule is reported:
            // missing, longer than 8 characters, non-digits, then duplicate.
            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
                result["adapter"] = "Не задан идентификатор адаптера.";
            else if (props.Adapter.Length > 8)
                result["adapter"] = "Неверное количество символов в идентификаторе адаптера.";
            else if (!Regex.Match(props.Adapter, "^\\d+$").Success)
                result["adapter"] = "Неверно задан идентификатор адаптера.";
            else if (ValidateAdapter && ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.AssvAsev, null, props.Id, props.Adapter, null))
                result["adapter"] = "Идентификатор адаптера должен быть уникальным.";

            // At least one phone is required except for ASSV_GPRS_WithoutCall, which needs none.
            if (StringHelper.IsNullOrWhiteSpace(props.Phone) && StringHelper.IsNullOrWhiteSpace(props.Phone2) && props.Type != ConnectionTypeEnum.ASSV_GPRS_WithoutCall)
            {
                result["phone"] = "Требуется указать хотя бы один номер телефона.";
                result["phone2"] = "Требуется указать хотя бы один номер телефона.";
            }

            // A malformed phone replaces the "at least one number" message only when that phone is
            // non-blank, so both messages never appear for the same field.
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
                result["phone"] = "Неверно задан телефон.";

            if (!StringHelper.IsNullOrWhiteSpace(props.Phone2) && !Regex.Match(props.Phone2, _phoneMask).Success)
                result["phone2"] = "Неверно задан телефон.";

            // A password is optional, but when given it must be exactly 6 characters.
            if (!StringHelper.IsNullOrWhiteSpace(props.Password) && props.Password.Length != 6)
                result["password"] = "Неверно задан пароль.";

            // Port and speed are only required for the GPRS modem variant (CSD shows it as its Type too).
            if (props.Type == ConnectionTypeEnum.ASSV_GPRS)
            {
                if (props.ComPort == null)
                    result["comPort"] = "Не задан порт опроса.";

                if (!HasAutoSpeed && !props.ComSpeed.HasValue)
                    result["comSpeed"] = "Не задана скорость.";
            }

            return result;
        }

        /// <summary>
        /// New entries default to the GPRS modem variant at 9600 with the first available port; ComPort
        /// is null when there are no ports.
        /// </summary>
        public override GroupConnectionProps Create(int systemNodeId)
        {
            GroupConnectionProps result = base.Create(systemNodeId);
            result.Ports = Ports;
            result.ComPort = Ports.FirstOrDefault();
            result.Sips = GetSips(systemNodeId);
            result.Type = ConnectionTypeEnum.ASSV_GPRS;
            result.Mode = ConnectionTypeEnum.ASSV_GPRS;
            result.ComSpeed = 9600;
            result.Sip = null;
            result.TimeOut = 30;

            // Redirect fields are only filled when the AllowRedirectEndpoints internal flag is
            // set; otherwise they keep the base defaults.
            if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints"))
            {
                result.Redirect = true;
                result.EndPoint = null;
                result.EndPoints = GetEndPoints(systemNodeId);
            }

            return result;
        }

        public override GroupConnectionProps Get(Data.SpDef.DbGroupConnection group)
        {
            GroupConnectionProps result = base.Get(group);
            // A stored ASSV_CSD is shown as ASSV_GPRS (the modem) in Type, while Mode keeps
            // ASSV_CSD, so the CSD mode survives only in Mode.
            result.Type = (ConnectionTypeEnum)(group.Type == (int)ConnectionTypeEnum.ASSV_CSD ? (int)ConnectionTypeEnum.ASSV_GPRS : group.Type);
            result.Mode = group.Type == (int)ConnectionTypeEnum.ASSV_CSD ? ConnectionTypeEnum.ASSV_CSD : ConnectionTypeEnum.ASSV_GPRS;
            result.Ports = GetPorts(group);
            result.ComPort = GetPort(group);
            result.Sips = GetSips(group.SystemNodeId.Id);
            result.TimeOut = group.TimeOut;
            result.Adapter = group.AdapterId;
            result.Password = group.AdapterPassword;
            result.Phone = group.PhoneNumber;
            result.Phone2 = group.PhoneNumber2;
            result.ComSpeed = group.ComSpeed;
            result.Sip = group.SipAccountId?.Id;
            result.Properties = (DbGroupConnectionPropertyEnum)group.Properties;

            if (VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints"))
            {
                GroupConnectionPropertiesRedirect properties = GroupConnectionPropertiesRedirect.FromDb(group.Session, group);
                result.Redirect = properties.Enabled;
                result.EndPoints = GetEndPoints(group.SystemNodeId.Id);
                // EndPoint stays null when the saved redirect endpoint is no longer among the
                // node's endpoints.
                result.EndPoint = result.EndPoints.FirstOrDefault(r => r.Id == properties.RedirectEndpointId)?.Id;
            }

            return result;
        }
    }
}
