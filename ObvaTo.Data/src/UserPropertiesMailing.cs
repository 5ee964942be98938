/*
 * Holds a user's report e-mail limits under the "Mailing" prefix, with defaults of true, 30 files
 * and 10485760. OnLoad overrides only the keys that are present. Values are parsed with bool.Parse
 * and int.Parse, so a malformed value throws FormatException. OnSave stores keys only when
 * UseSystemProperties is false, so saving with true stores nothing and the next load returns the
 * defaults.
 */
namespace ObvaTo.Data {
    using System.Collections.Generic;
    using ObvaTo.Data.SpDef;
    using DevExpress.Xpo;


    public class UserPropertiesMailing : UserPropertiesScope {
        public const string Prefix = "Mailing";
        public bool UseSystemProperties { get; set; } = true;
        public int ReportEmailMaxFilesCount { get; set; } = 30;
        public int ReportEmailMaxFilesSize { get; set; } = 10 * 1024 * 1024;

        /// <summary>
        /// The constructor is private, so instances come only from FromDb or FromScope.
        /// </summary>
        private UserPropertiesMailing(DbUser user) : base(user, Prefix, true) { }

        protected override void OnLoad(Dictionary<string, string> properties) {
            if (properties.TryGetValue("Mailing.Report.Email.UseSystemProperties", out var useSystem)) {
                UseSystemProperties = bool.Parse(useSystem);
            }
            if (properties.TryGetValue("Mailing.Report.Email.MaxFilesCount", out var maxFilesCount)) {
                ReportEmailMaxFilesCount = int.Parse(maxFilesCount);
            }
            if (properties.TryGetValue("Mailing.Report.Email.MaxFilesSize", out var maxFilesSize)) {
                ReportEmailMaxFilesSize = int.Parse(maxFilesSize);
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties) {
            properties.Clear();
            // When the system properties are used, no keys are written and the custom limits are
            // dropped from storage.
            if (!UseSystemProperties) {
                properties["Mailing.Report.Email.UseSystemProperties"] = UseSystemProperties.ToString();
                properties["Mailing.Report.Email.MaxFilesCount"] = ReportEmailMaxFilesCount.ToString();
                properties["Mailing.Report.Email.MaxFilesSize"] = ReportEmailMaxFilesSize.ToString();
            }
            return true;
        }

        public static UserPropertiesMailing FromDb(Session session, DbUser user) {
            var result = new UserPropertiesMailing(user);
            result.Load(session);
            return result;
        }

        public static UserPropertiesMailing FromScope(UserPropertiesScope userPropertiesScope) {
            var result = new UserPropertiesMailing(userPropertiesScope.User);
            result.Load(userPropertiesScope);
            return result;
        }
    }
}
