/*
 * Stores the system settings for sending SMS: SmsProperties entries under SMSsending.SMS, plus one
 * separate flag for notification SMS. OnSave clears the dictionary and then writes both, so the
 * pair round-trips through OnLoad.
 */
using System.Collections.Generic;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class SystemPropertiesSmsSending : SystemPropertiesScope
    {
        new public const string Prefix = "SMSsending";
        public const string SmsPrefix = Prefix + ".SMS";

        public bool NotificationSmsEnable { get; set; }

        /// <summary>
        /// The setter is private; OnLoad fills this same instance through Sms.Load.
        /// </summary>
        public SmsProperties Sms { get; private set; } = new SmsProperties();

        public SystemPropertiesSmsSending() : base(Prefix, true)
        {
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            Sms.Load(SmsPrefix, properties);

            // This key lies outside SmsPrefix, so SmsProperties never reads or writes it;
            // bool.Parse throws on text other than true or false.
            if (properties.TryGetValue("SMSsending.Notification.Sms.Enable", out var value))
                NotificationSmsEnable = bool.Parse(value);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();

            Sms.Save(SmsPrefix, properties);

            properties["SMSsending.Notification.Sms.Enable"] = NotificationSmsEnable.ToString();

            return true;
        }

        public static SystemPropertiesSmsSending FromDb(Session session)
        {
            var scope = new SystemPropertiesSmsSending();
            scope.Load(session);
            return scope;
        }
    }
}
