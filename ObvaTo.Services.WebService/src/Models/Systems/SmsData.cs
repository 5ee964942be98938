/*
 * SMS sending settings: a phone number, a system node id, a port speed, a per-message part count,
 * a switch for sending notification text, and the port object.
 */
using ObvaTo.Api.Services.Ports;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class SmsData
    {
        public string Phone { get; set; }
        public int SystemNodeId { get; set; }
        public ComPortSpeedEnum PortSpeed { get; set; }
        public int MessageSmsPartCount { get; set; }
        public bool NotificationTextSend { get; set; }
        public Port Port { get; set; }
    }
}
