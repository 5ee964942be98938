/*
 * Keeps the system-wide mailing settings: two enable flags, limits on report mail attachments and
 * a nested SMTP block. They are stored as flat string keys that all begin with "Mailing". FromDb
 * builds an instance and loads it from a session, and the base class calls OnLoad and OnSave.
 * SmtpProperties reads and writes its fields either as dictionary keys under a caller-given prefix
 * or as attributes of one XML element, and both forms use the property names as key parts.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using DevExpress.Xpo;

namespace ObvaTo.Data
{
    public class SystemPropertiesMailing : SystemPropertiesScope
    {
        #region FIELDS
        public const string Prefix = "Mailing";

        /// <summary>
        /// Evaluates to "Mailing.Email", so the SMTP keys look like "Mailing.Email.Host" or
        /// "Mailing.Email.Port".
        /// </summary>
        public const string EmailPrefix = Prefix + "." + nameof(Email);

        public bool NotificationEmailEnable { get; set; }
        public bool ReportEmailEnable { get; set; }
        public SmtpProperties Email { get; private set; } = new SmtpProperties();

        public const int DefaultReportEmailMaxFilesCount = 30 * 1;
        public int ReportEmailMaxFilesCount { get; set; } = DefaultReportEmailMaxFilesCount;
        /// <summary>
        /// 10 * 1024 * 1024 gives 10,485,760. The property holds bytes, so this default is ten
        /// megabytes expressed in bytes.
        /// </summary>
        public const int DefaultReportEmailMaxFilesSize = 10 * 1024 * 1024 * 1; // MB
        public int ReportEmailMaxFilesSize { get; set; } = DefaultReportEmailMaxFilesSize; // Bytes
        #endregion FIELDS

        #region CONTRUCTORS
        public SystemPropertiesMailing()
            : base(Prefix, true)
        { }
        #endregion CONTRUCTORS

        #region METHODS
        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // Each missing key keeps the value already in the property, so a fresh instance keeps
            // the defaults of 30 files and 10,485,760 bytes. Text that cannot be parsed makes
            // bool.Parse or int.Parse throw.
            Email.Load(EmailPrefix, properties);
            if (properties.TryGetValue($"{Prefix}.Notification.Email.Enable", out string value))
                NotificationEmailEnable = bool.Parse(value);
            if (properties.TryGetValue($"{Prefix}.Report.Email.Enable", out value))
                ReportEmailEnable = bool.Parse(value);

            if (properties.TryGetValue($"{Prefix}.Report.Email.MaxFilesCount", out value))
                ReportEmailMaxFilesCount = int.Parse(value);
            if (properties.TryGetValue($"{Prefix}.Report.Email.MaxFilesSize", out value))
                ReportEmailMaxFilesSize = int.Parse(value);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is cleared first, so only the keys written below remain. Blank SMTP
            // strings are left out by Email.Save, and a later load then leaves those fields at
            // their initial null.
            properties.Clear();
            Email.Save(EmailPrefix, properties);
            properties[$"{Prefix}.Notification.Email.Enable"] = NotificationEmailEnable.ToString();
            properties[$"{Prefix}.Report.Email.Enable"] = ReportEmailEnable.ToString();
            properties[$"{Prefix}.Report.Email.MaxFilesCount"] = ReportEmailMaxFilesCount.ToString();
            properties[$"{Prefix}.Report.Email.MaxFilesSize"] = ReportEmailMaxFilesSize.ToString();
            return true;
        }

        public static SystemPropertiesMailing FromDb(Session session)
        {
            var typedPropertiesScope = new SystemPropertiesMailing();
            typedPropertiesScope.Load(session);
            return typedPropertiesScope;
        }
        #endregion METHODS
    }

    public class SmtpProperties
    {
        #region FIELDS
        /// <summary>
        /// The XML element name that FromXml requires and ToXml writes.
        /// </summary>
        public static string RootName = nameof(SmtpProperties);

        public string Host { get; set; }
        public int Port { get; set; } = 25;
        public string User { get; set; }
        public string Password { get; set; }
        public string SenderEmail { get; set; }
        public string SenderName { get; set; }
        #endregion FIELDS

        #region METHODS
        /// <summary>
        /// A missing key leaves the property unchanged, so Port stays at 25 unless a value is
        /// stored. A non-numeric port makes int.Parse throw.
        /// </summary>
        public void Load(string prefix, Dictionary<string, string> properties)
        {
            string value = null;
            if (properties.TryGetValue(prefix + "." + nameof(Host), out value))
                Host = value;
            if (properties.TryGetValue(prefix + "." + nameof(Port), out value))
                Port = int.Parse(value);
            if (properties.TryGetValue(prefix + "." + nameof(User), out value))
                User = value;
            if (properties.TryGetValue(prefix + "." + nameof(Password), out value))
                Password = value;
            if (properties.TryGetValue(prefix + "." + nameof(SenderEmail), out value))
                SenderEmail = value;
            if (properties.TryGetValue(prefix + "." + nameof(SenderName), out value))
                SenderName = value;
        }

        /// <summary>
        /// Adds entries to the given dictionary without clearing it. Null or whitespace strings are
        /// skipped, but Port is always written.
        /// </summary>
        public void Save(string prefix, Dictionary<string, string> properties)
        {
            if (!Host.IsNullOrWhiteSpace())
                properties[prefix + "." + nameof(Host)] = Host;
            properties[prefix + "." + nameof(Port)] = Port.ToString();
            if (!User.IsNullOrWhiteSpace())
                properties[prefix + "." + nameof(User)] = User;
            if (!Password.IsNullOrWhiteSpace())
                properties[prefix + "." + nameof(Password)] = Password;
            if (!SenderEmail.IsNullOrWhiteSpace())
                properties[prefix + "." + nameof(SenderEmail)] = SenderEmail;
            if (!SenderName.IsNullOrWhiteSpace())
                properties[prefix + "." + nameof(SenderName)] = SenderName;
        }

        /// <summary>
        /// Reads the same attribute names that ToXml writes, and absent attributes keep their
        /// current values.
        /// </summary>
        void InternalFromXml(XElement xObject)
        {
            if (xObject.TryGetAttributeValue(nameof(Host), out string value))
                Host = value;
            if (xObject.TryGetAttributeValue(nameof(Port), out value))
                Port = int.Parse(value);
            if (xObject.TryGetAttributeValue(nameof(User), out value))
                User = value;
            if (xObject.TryGetAttributeValue(nameof(Password), out value))
                Password = value;
            if (xObject.TryGetAttributeValue(nameof(SenderEmail), out value))
                SenderEmail = value;
            if (xObject.TryGetAttributeValue(nameof(SenderName), out value))
                SenderName = value;
        }

        public static SmtpProperties FromXml(XElement xObject)
        {
            // The string converts to an XName with no namespace, so an element of the same local
            // name inside a namespace is also rejected. The exception message carries the local
            // name that was found.
            if (xObject.Name != RootName)
                throw new ArgumentException(xObject.Name.LocalName);

            var result = new SmtpProperties();
            result.InternalFromXml(xObject);
            return result;
        }

        /// <summary>
        /// Follows the same rules as Save: Port is always written and blank strings are omitted, so
        /// FromXml on the result restores every non-blank field.
        /// </summary>
        public XElement ToXml()
        {
            var root = new XElement(RootName);
            if (!Host.IsNullOrWhiteSpace())
                root.Add(new XAttribute(nameof(Host), Host));
            root.Add(new XAttribute(nameof(Port), Port));
            if (!User.IsNullOrWhiteSpace())
                root.Add(new XAttribute(nameof(User), User));
            if (!Password.IsNullOrWhiteSpace())
                root.Add(new XAttribute(nameof(Password), Password));
            if (!SenderEmail.IsNullOrWhiteSpace())
                root.Add(new XAttribute(nameof(SenderEmail), SenderEmail));
            if (!SenderName.IsNullOrWhiteSpace())
                root.Add(new XAttribute(nameof(SenderName), SenderName));
            return root;
        }

        /// <summary>
        /// Treats the block as usable once host and sender address are both non-blank. User,
        /// password and port are not checked.
        /// </summary>
        public bool IsGood() => !Host.IsNullOrWhiteSpace() && !SenderEmail.IsNullOrWhiteSpace();
        #endregion METHODS
    }
}
