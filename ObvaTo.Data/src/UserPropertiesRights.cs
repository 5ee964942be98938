/*
 * Per-user rights map read from "Rights.<name>" properties, where each name comes from the
 * UserRightAttribute on a UserRightEnum value. Loaded values are passed to
 * UserRightHelper.NormalizeRights, and OnSave writes every attributed entry of the map back.
 */
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class UserPropertiesRights : UserPropertiesScope
    {
        public const string Prefix = "Rights";

        public Dictionary<UserRightEnum, bool> Rights { get; private set; }

        private UserPropertiesRights(DbUser user)
            : base(user, Prefix, true)
        {
            Rights = new Dictionary<UserRightEnum, bool>();
        }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string str;

            // Distinct removes repeated enum values before ToDictionary, which would otherwise
            // throw on a duplicate key.
            foreach (var rightsItem in VspCommonHelper.GetEnumValues<UserRightEnum>().Distinct().ToDictionary(c => c, c => VspCommonHelper.GetAttribute<UserRightEnum, UserRightAttribute>(c)))
            {
                bool isAllowed;
                // Values with no attribute or a blank name are skipped. Text that bool.TryParse
                // rejects is ignored instead of thrown; for example, "yes" leaves that right
                // unset.
                if (rightsItem.Value != null && !StringHelper.IsNullOrWhiteSpace(rightsItem.Value.Name)
                    && properties.TryGetValue("Rights." + rightsItem.Value.Name, out str) && !StringHelper.IsNullOrWhiteSpace(str) && bool.TryParse(str, out isAllowed))
                    Rights[rightsItem.Key] = isAllowed;
            }

            UserRightHelper.NormalizeRights(Rights);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            properties.Clear();

            foreach (var rightsItem in Rights)
            {
                var right = VspCommonHelper.GetAttribute<UserRightEnum, UserRightAttribute>(rightsItem.Key);
                // Entries whose enum value has no UserRightAttribute are not written.
                if (right != null)
                    properties[@"Rights." + right.Name] = rightsItem.Value.ToString();
            }

            return true;
        }

        public static UserPropertiesRights FromDb(Session session, DbUser user)
        {
            UserPropertiesRights props = new UserPropertiesRights(user);
            props.Load(session);
            return props;
        }

        public static UserPropertiesRights FromScope(UserPropertiesScope userPropertiesScope)
        {
            UserPropertiesRights props = new UserPropertiesRights(userPropertiesScope.User);
            props.Load(userPropertiesScope);
            return props;
        }
    }
}
