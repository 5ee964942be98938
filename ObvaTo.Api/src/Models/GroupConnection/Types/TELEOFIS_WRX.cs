/*
 * Describes the Teleofis WRX connection group type. It is identified by the adapter's IMEI and can
 * also dial out by phone through a COM port. Validate checks the IMEI, the phone numbers depending
 * on the type, and the COM settings for the modem type. Create and Get fill the lists of ports and
 * SIP accounts. Get also copies stored IMEI, phones, speed, SIP account and property flags.
 */
using System.Linq;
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
    /// Тип группы связи "Опрос на порту" - Телеофис WRX.
    ///</summary>
    public class TELEOFIS_WRX : GroupConnectionType
    {
        internal TELEOFIS_WRX(VspClient vspClient)
            : base(ConnectionGroupTypeEnum.TELEOFIS_WRX, vspClient)
        {
        }

        /// <summary>
        /// Returns field errors keyed by field name. The IMEI rules stop at the first failure,
        /// while the phone and COM checks run independently.
        /// </summary>
        public override JObject Validate(DevExpress.Xpo.UnitOfWork session, GroupConnectionProps props)
        {
            var errors = new JObject();

            if (StringHelper.IsNullOrWhiteSpace(props.Adapter))
            {
                errors["adapter"] = "Не задан IMEI адаптера.";
            }
            else if (props.Adapter.Length > 15)
            {
                errors["adapter"] = "Неверное количество символов в IMEI адаптера.";
            }
            else if (!Regex.Match(props.Adapter, @"\d{15}$").Success)
            {
                errors["adapter"] = "Неверно задан IMEI адаптера.";
            }
            else if (ValidateAdapter)
            {
                // The IMEI is checked for uniqueness in the TeleofisWrx adapter group, only when
                // ValidateAdapter is set.
                if (ConnectionTypeHelper.ExistsAdapterConnection(session, ConnectionAdapterGroupEnum.TeleofisWrx, null, props.Id, props.Adapter, null))
                    errors["adapter"] = "IMEI адаптера должен быть уникальным.";
            }

            
            // The type without a call may have no phones; every other WRX type needs at least one.
            if (StringHelper.IsNullOrWhiteSpace(props.Phone) && StringHelper.IsNullOrWhiteSpace(props.Phone2) && props.Type != ConnectionTypeEnum.TELEOFIS_WRX_WithoutCall)
            {
                // Both phone inputs are flagged together. A blank value never reaches the format
                // checks that follow.
                errors["phone"] = "Требуется указать хотя бы один номер телефона.";
                errors["phone2"] = "Требуется указать хотя бы один номер телефона.";
            }

            if (!StringHelper.IsNullOrWhiteSpace(props.Phone) && !Regex.Match(props.Phone, _phoneMask).Success)
            {
                errors["phone"] = "Неверно задан телефон 1.";
            }
            
            if (!StringHelper.IsNullOrWhiteSpace(props.Phone2) && !Regex.Match(props.Phone2, _phoneMask).Success)
            {
                errors["phone2"] = "Неверно задан телефон 2.";
            }


            // Port and speed are required only for the modem type, which is also the type Create
            // picks by default.
            if (props.Type == ConnectionTypeEnum.TELEOFIS_WRX)

            {
                if (props.ComPort == null)
                {
                    errors["comPort"] = "Не задан порт опроса.";
                }

                if (!HasAutoSpeed && props.ComSpeed == null)
                {
                    errors["comSpeed"] = "Не задана скорость.";
                }
            }

            return errors;
        }


        public override GroupConnectionProps Create(int systemNodeId)
        {
            var props = base.Create(systemNodeId);

            // The port list comes from the available Ports, and the first entry becomes the
            // default selection.
            props.Ports = Ports;
            // With no ports available the default port is null, and the default modem type then
            // fails validation until a port exists.
            props.ComPort = props.Ports.FirstOrDefault();
            props.Sips = GetSips(systemNodeId);
            props.Type = ConnectionTypeEnum.TELEOFIS_WRX;
            props.TimeOut = 30;
            // The speed defaults to 9600, and no SIP account is chosen.
            props.ComSpeed = 9600;
            props.Sip = null;

            return props;
        }


        /// <summary>
        /// The port list, selected port and SIP list are rebuilt from the stored group and its
        /// system node.
        /// </summary>
        public override GroupConnectionProps Get(DbGroupConnection group)
        {
            var props = base.Get(group);

            props.Ports = GetPorts(group);
            props.ComPort = GetPort(group);
            props.Sips = GetSips(group.SystemNodeId.Id);

            props.TimeOut = group.TimeOut;
            props.Adapter = group.AdapterId;
            props.Phone = group.PhoneNumber;
            props.Phone2 = group.PhoneNumber2;

            props.ComSpeed = group.ComSpeed;
            // Sip stays null when the group has no SIP account.
            props.Sip = group.SipAccountId != null ? (int?)group.SipAccountId.Id : null;

            props.Properties = (DbGroupConnectionPropertyEnum)group.Properties;

            return props;
        }
    }
}
