/*
 * Holds a user's notification preferences: one sound flag plus email, SMS and time-window settings
 * for the three priority levels. Each level is saved under its own key prefix, such as
 * "Notifications.Normal.AllowSendSms". OnLoad and OnSave hand each PrioritySettings its prefix,
 * and the indexer picks the settings object for a priority value. Instances come only from FromDb
 * or FromScope.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class UserPropertiesNotifications : UserPropertiesScope
    {
        #region FIELDS
        public const string Prefix = "Notifications";

        public bool AllowSound { get; set; }

        public PrioritySettings LowestPriority { get; set; } = new PrioritySettings();
        public PrioritySettings NormalPriority { get; set; } = new PrioritySettings();
        public PrioritySettings HighestPriority { get; set; } = new PrioritySettings();

        /// <summary>
        /// Only Lowest, Normal and Highest are mapped, and any other enum value returns null.
        /// </summary>
        public PrioritySettings this[NotificationPriorityEnum priority]
        {
            get
            {
                switch (priority)
                {
                    case NotificationPriorityEnum.Lowest: return LowestPriority;
                    case NotificationPriorityEnum.Normal: return NormalPriority;
                    case NotificationPriorityEnum.Highest: return HighestPriority;
                }
                return null;
            }
        }

        public class PrioritySettings
        {
            public bool AllowSendEmail { get; set; }
            public bool AllowSendSms { get; set; }
            /// <summary>
            /// The default window runs from 00:00:00 to 23:59:59, which covers the whole day.
            /// </summary>
            public TimeSpanRange AllowSendRange { get; set; } = new TimeSpanRange(new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59));

            internal void Load(string prefix, Dictionary<string, string> properties)
            {
                if (properties.TryGetValue($"{prefix}.{nameof(AllowSendEmail)}", out string value) && !value.IsNullOrWhiteSpace())
                    AllowSendEmail = bool.Parse(value);
                if (properties.TryGetValue($"{prefix}.{nameof(AllowSendSms)}", out value) && !value.IsNullOrWhiteSpace())
                    AllowSendSms = bool.Parse(value);
                // The range is kept as XML text. It is parsed with XElement.Parse and then
                // converted by TimeSpanRange.FromXml, so malformed text throws.
                if (properties.TryGetValue($"{prefix}.{nameof(AllowSendRange)}", out value) && !value.IsNullOrWhiteSpace())
                    AllowSendRange = TimeSpanRange.FromXml(XElement.Parse(value));
            }

            internal void Save(string prefix, Dictionary<string, string> properties)
            {
                // Every field is written, defaults included, so saved keys always exist for all
                // three levels.
                properties[$"{prefix}.{nameof(AllowSendEmail)}"] = AllowSendEmail.ToString();
                properties[$"{prefix}.{nameof(AllowSendSms)}"] = AllowSendSms.ToString();
                properties[$"{prefix}.{nameof(AllowSendRange)}"] = AllowSendRange.ToXml().ToString();
            }
        }
        #endregion FIELDS

        #region CONTRUCTORS
        UserPropertiesNotifications(DbUser user)
            : base(user, Prefix, true)
        {
        }
        #endregion CONTRUCTORS

        #region METHODS
        protected override void OnLoad(Dictionary<string, string> properties)
        {
            if (properties.TryGetValue($"{Prefix}.{nameof(AllowSound)}", out string value) && !value.IsNullOrWhiteSpace())
                AllowSound = bool.Parse(value);

            LowestPriority.Load($"{Prefix}.Lowest", properties);
            NormalPriority.Load($"{Prefix}.Normal", properties);
            HighestPriority.Load($"{Prefix}.Highest", properties);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is cleared, so the saved set holds only the sound flag and the nine
            // keys written by the three priority levels.
            properties.Clear();
            properties[$"{Prefix}.{nameof(AllowSound)}"] = AllowSound.ToString();
            LowestPriority.Save($"{Prefix}.Lowest", properties);
            NormalPriority.Save($"{Prefix}.Normal", properties);
            HighestPriority.Save($"{Prefix}.Highest", properties);

            return true;
        }

        public static UserPropertiesNotifications FromDb(Session session, DbUser user)
        {
            var typedPropertiesScope = new UserPropertiesNotifications(user);
            typedPropertiesScope.Load(session);
            return typedPropertiesScope;
        }

        public static UserPropertiesNotifications FromScope(UserPropertiesScope userPropertiesScope)
        {
            var typedPropertiesScope = new UserPropertiesNotifications(userPropertiesScope.User);
            typedPropertiesScope.Load(userPropertiesScope);
            return typedPropertiesScope;
        }
        #endregion METHODS
    }
}
