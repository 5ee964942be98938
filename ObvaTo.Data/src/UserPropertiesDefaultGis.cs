/*
 * Keeps a user's default map id and connection name under keys such as "DefaultGis.MapId". Zero
 * and an empty string mean no default is set. Instances are built only through FromDb, which loads
 * from a session, or FromScope, which copies from another scope of the same user. The base class
 * drives OnLoad and OnSave.
 */
using System;
using System.Collections.Generic;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class UserPropertiesDefaultGis : UserPropertiesScope
    {
        #region FIELDS
        public const string Prefix = "DefaultGis";

        public int MapId { get; set; }
        public String ConnectionName { get; set; }
        #endregion FIELDS

        #region CONTRUCTORS
        UserPropertiesDefaultGis(DbUser user)
            : base(user, Prefix, true)
        {
            ConnectionName = string.Empty;
            MapId = 0;
        }
        #endregion CONTRUCTORS

        #region METHODS
        protected override void OnLoad(Dictionary<string, string> properties)
        {
            // Blank stored values are ignored, so the constructor defaults of 0 and an empty
            // string survive. A non-numeric map id makes int.Parse throw.
            if (properties.TryGetValue($"{Prefix}.{nameof(MapId)}", out string value) && !value.IsNullOrWhiteSpace())
                MapId = int.Parse(value);
            if (properties.TryGetValue($"{Prefix}.{nameof(ConnectionName)}", out value) && !value.IsNullOrWhiteSpace())
                ConnectionName = value;
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // The dictionary is cleared, and unset values are then left out entirely. A map id of
            // 0 writes no key, and loading that dictionary again gives 0 back through the default.
            properties.Clear();
            if (MapId != 0)
                properties[$"{Prefix}.{nameof(MapId)}"] = MapId.ToString();
            if (!ConnectionName.IsNullOrWhiteSpace())
                properties[$"{Prefix}.{nameof(ConnectionName)}"] = ConnectionName.ToString();
            return true;
        }

        public static UserPropertiesDefaultGis FromDb(Session session, DbUser user)
        {
            var typedPropertiesScope = new UserPropertiesDefaultGis(user);
            typedPropertiesScope.Load(session);
            return typedPropertiesScope;
        }

        public static UserPropertiesDefaultGis FromScope(UserPropertiesScope userPropertiesScope)
        {
            var typedPropertiesScope = new UserPropertiesDefaultGis(userPropertiesScope.User);
            typedPropertiesScope.Load(userPropertiesScope);
            return typedPropertiesScope;
        }
        #endregion METHODS
    }
}
