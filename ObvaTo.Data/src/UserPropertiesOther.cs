/*
 * Holds a user's DefaultSystemNode under the "Other.DefaultSystemNode" key. OnSave writes the key
 * only for a value above zero, so zero or a negative value stores nothing and loads back as zero.
 * The list overload of FromDb loads many users with one query and calls OnLoad for each user
 * directly, bypassing Load.
 */
namespace ObvaTo.Data {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Xpo;
    using ObvaTo.Data.SpDef;

    public class UserPropertiesOther : UserPropertiesScope {
        public const string Prefix = "Other";
        public int DefaultSystemNode { get; set; }

        private UserPropertiesOther(DbUser user) : base(user, Prefix, true) {
        }

        protected override void OnLoad(Dictionary<string, string> properties) {
            if (properties.TryGetValue("Other.DefaultSystemNode", out var defaultSystemNodeStr)) {
                if (!StringHelper.IsNullOrWhiteSpace(defaultSystemNodeStr)) {
                    // A blank value leaves the node at zero. A non-numeric value makes int.Parse
                    // throw FormatException.
                    DefaultSystemNode = int.Parse(defaultSystemNodeStr);
                }
            }
        }

        protected override bool OnSave(Dictionary<string, string> properties) {
            properties.Clear();
            if (DefaultSystemNode > 0) {
                properties["Other.DefaultSystemNode"] = DefaultSystemNode.ToString();
            }
            return true;
        }

        public static UserPropertiesOther FromDb(Session session, DbUser user) {
            var result = new UserPropertiesOther(user);
            result.Load(session);
            return result;
        }

        public static UserPropertiesOther FromScope(UserPropertiesScope userPropertiesScope) {
            var result = new UserPropertiesOther(userPropertiesScope.User);
            result.Load(userPropertiesScope);
            return result;
        }

        public static Dictionary<DbUser, UserPropertiesOther> FromDb(Session session, List<DbUser> users) {
            // The literal matches Prefix. Rows are filtered only by name start and by the given
            // users.
            const string prefix = "Other";
            // Rows are grouped by user after being read into memory, giving one group per user
            // that has rows.
            var properties = session.Query<DbUserProperty>().Where(it => it.Name.StartsWith(prefix) && users.Contains(it.UserId)).ToArray().GroupBy(it => it.UserId).ToDictionary(it => it.Key);
            var result = new Dictionary<DbUser, UserPropertiesOther>(users.Count);
            foreach (var dbUser in users) {
                // Every listed user gets an entry, even without stored rows. A user listed twice
                // overwrites its own entry instead of throwing.
                var props = result[dbUser] = new UserPropertiesOther(dbUser);
                if (properties.TryGetValue(dbUser, out var itemProperties)) {
                    // Two rows with the same name for one user would make this ToDictionary throw
                    // ArgumentException.
                    props.OnLoad(itemProperties.ToDictionary(it => it.Name, it => it.Value));
                }
            }
            return result;
        }
    }
}
