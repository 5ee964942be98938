/*
 * Wraps a user's poll-data-info view settings under the "View.PollDataInfo" prefix. OnLoad hands
 * the dictionary to PollDataInfoViewProperties.Load when any key has that prefix; otherwise it
 * sets PollDataInfoView to null. OnSave clears the dictionary and calls
 * PollDataInfoViewProperties.Save only when PollDataInfoView is set, so a null view stores no
 * keys.
 */
namespace ObvaTo.Data {
    using System.Collections.Generic;
    using System.Linq;
    using ObvaTo.Data.SpDef;
    using DevExpress.Xpo;


    public class UserPropertiesViewPollDataInfo : UserPropertiesScope, IPollDataInfoViewProperties {
        public PollDataInfoViewProperties PollDataInfoView { get; set; }

        private UserPropertiesViewPollDataInfo(DbUser dbUser) : base(dbUser, "View.PollDataInfo", true) {
        }

        protected override void OnLoad(Dictionary<string, string> properties) {
            // A null view means no settings are stored, which OnSave reproduces by writing
            // nothing.
            if (properties.Any(c => c.Key.StartsWith("View.PollDataInfo"))) {
                PollDataInfoViewProperties.Load(this, ref properties);
            } else {
                PollDataInfoView = null;
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties) {
            properties.Clear();
            if (PollDataInfoView != null) {
                PollDataInfoViewProperties.Save(this, ref properties);
            }
            return true;
        }

        public static UserPropertiesViewPollDataInfo FromDb(Session session, DbUser dbUser) {
            var result = new UserPropertiesViewPollDataInfo(dbUser);
            result.Load(session);
            return result;
        }

        /// <summary>
        /// Unlike UserPropertiesViewWeb.FromScope, this accepts only another
        /// UserPropertiesViewPollDataInfo.
        /// </summary>
        public static UserPropertiesViewPollDataInfo FromScope(UserPropertiesViewPollDataInfo userPropertiesScope) {
            var result = new UserPropertiesViewPollDataInfo(userPropertiesScope.User);
            result.Load(userPropertiesScope);
            return result;
        }
    }
}
