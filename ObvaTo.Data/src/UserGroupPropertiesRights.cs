/*
 * Holds a group's user rights as a map from UserRightEnum to allow/deny, stored under
 * "Rights.<attribute name>" keys. OnLoad reads and parses the key for each attributed enum value,
 * then normalizes the map through UserRightHelper. OnSave rewrites the keys from the map. GetAllow
 * answers lookups with a caller-supplied fallback. FromDb loads from the session, and FromScope
 * loads from another group scope.
 */
namespace ObvaTo.Data {
    using System.Collections.Generic;
    using System.Linq;
    using DevExpress.Xpo;
    using ObvaTo.Data.SpDef;

    public class UserGroupPropertiesRights : UserGroupPropertiesScope {
        public const string Prefix = "Rights";
        public Dictionary<UserRightEnum, bool> Rights { get; private set; }

        public UserGroupPropertiesRights(DbUserGroup user) : base(user, Prefix, true) {
            Rights = new Dictionary<UserRightEnum, bool>();
        }

        /// <summary>
        /// Returns the stored value when the right is in the map, otherwise def. For example, a
        /// right with no stored key returns def.
        /// </summary>
        public bool GetAllow(UserRightEnum userRight, bool def) {
            return Rights.TryGetValue(userRight, out var result) ? result : def;
        }

        protected override void OnLoad(Dictionary<string, string> properties) {
            // Walks every enum value once (other names of a right give the same value); values
            // without a UserRightAttribute or with a blank Name have no stored key and are skipped.
            foreach (var kv in VspCommonHelper.GetEnumValues<UserRightEnum>().Distinct().ToDictionary(c => c, c => VspCommonHelper.GetAttribute<UserRightEnum, UserRightAttribute>(c))) {
                var userRight = kv.Key;
                var userRightAttribute = kv.Value;
                if (userRightAttribute == null || StringHelper.IsNullOrWhiteSpace(userRightAttribute.Name)) {
                    continue;
                }
                var propertyName = Prefix + "." + userRightAttribute.Name;
                // A missing key, a blank value or an unparsable value leaves any existing map
                // entry unchanged, because Rights is not cleared before loading.
                if (properties.TryGetValue(propertyName, out var valueStr)) {
                    if (StringHelper.IsNullOrWhiteSpace(valueStr)) {
                        continue;
                    }
                    // bool.TryParse ignores case, so both "True" and "true" are read, while a
                    // value such as "yes" is skipped.
                    if (bool.TryParse(valueStr, out var value)) {
                        Rights[userRight] = value;
                    }
                }
            }
            UserRightHelper.NormalizeRights(Rights);
        }

        protected override bool OnSave(Dictionary<string, string> properties) {
            properties.Clear();
            foreach (var kv in Rights) {
                // Map entries whose enum value has no UserRightAttribute are not written.
                var attribute = VspCommonHelper.GetAttribute<UserRightEnum, UserRightAttribute>(kv.Key);
                if (attribute != null) {
                    // bool.ToString produces "True" or "False", which bool.TryParse reads back in
                    // OnLoad.
                    properties[Prefix + "." + attribute.Name] = kv.Value.ToString();
                }
            }
            return true;
        }

        public static UserGroupPropertiesRights FromDb(Session session, DbUserGroup userGroup) {
            var result = new UserGroupPropertiesRights(userGroup);
            result.Load(session);
            return result;
        }

        public static UserGroupPropertiesRights FromScope(UserGroupPropertiesScope userPropertiesScope) {
            var result = new UserGroupPropertiesRights(userPropertiesScope.UserGroup);
            result.Load(userPropertiesScope);
            return result;
        }
    }
}
