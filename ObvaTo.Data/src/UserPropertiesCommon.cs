/*
 * Holds the user properties stored under the "Common" prefix, which is currently just a
 * description. Instances are built only through FromDb or FromScope, and both call the base Load.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class UserPropertiesCommon : UserPropertiesScope
    {
        public const string Prefix = "Common";

        public string Description;

        private UserPropertiesCommon(DbUser user)
            : base(user, Prefix, true) { Description = string.Empty; }

        /// <summary>
        /// A missing or whitespace-only value leaves the empty default in place.
        /// </summary>
        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string description;
            if (properties.TryGetValue(Prefix + ".Description", out description) && !string.IsNullOrWhiteSpace(description)) Description = description;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // Clearing first means only this scope's key is written. An empty description writes
            // no key at all, so the next load falls back to the empty default.
            properties.Clear();
            if (Description != string.Empty) properties[Prefix + ".Description"] = Description;
            return true;
        }

        public static UserPropertiesCommon FromDb(Session session, DbUser user)
        {
            var result = new UserPropertiesCommon(user);
            result.Load(session);
            return result;
        }

        /// <summary>
        /// Builds a second view over the same user and loads it from the given scope instead of
        /// from a session.
        /// </summary>
        public static UserPropertiesCommon FromScope(UserPropertiesScope userPropertiesScope)
        {
            var result = new UserPropertiesCommon(userPropertiesScope.User);
            result.Load(userPropertiesScope);
            return result;
        }
    }
}
