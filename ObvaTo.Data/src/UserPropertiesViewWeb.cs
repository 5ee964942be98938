/*
 * Wraps a user's web view settings under the "View.Web" prefix. OnLoad passes the dictionary to
 * ViewWebProperties.Load when any key has that prefix and otherwise sets ViewWeb to null. OnSave
 * clears the dictionary and calls ViewWebProperties.Save only for a non-null ViewWeb, so null and
 * "nothing stored" round-trip to each other.
 */
namespace ObvaTo.Data {
    using System.Collections.Generic;
    using System.Linq;
    using ObvaTo.Data.SpDef;
    using DevExpress.Xpo;


    public class UserPropertiesViewWeb : UserPropertiesScope, IViewWebProperties {
        public ViewWebProperties ViewWeb { get; set; }

        private UserPropertiesViewWeb(DbUser dbUser) : base(dbUser, "View.Web", true) {
        }

        protected override void OnLoad(Dictionary<string, string> properties) {
            // Any key beginning with "View.Web" counts, so a single stored key is enough to
            // trigger loading.
            if (properties.Any(c => c.Key.StartsWith("View.Web"))) {
                ViewWebProperties.Load(this, ref properties);
            } else {
                ViewWeb = null;
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties) {
            properties.Clear();
            // Setting ViewWeb to null before saving removes every web view key from the saved
            // dictionary.
            if (ViewWeb != null) {
                ViewWebProperties.Save(this, ref properties);
            }
            return true;
        }

        public static UserPropertiesViewWeb FromDb(Session session, DbUser dbUser) {
            var result = new UserPropertiesViewWeb(dbUser);
            result.Load(session);
            return result;
        }

        /// <summary>
        /// Copies the "View.Web" keys of any user scope, such as another web view scope.
        /// </summary>
        public static UserPropertiesViewWeb FromScope(UserPropertiesScope userPropertiesScope) {
            var result = new UserPropertiesViewWeb(userPropertiesScope.User);
            result.Load(userPropertiesScope);
            return result;
        }
    }
}
