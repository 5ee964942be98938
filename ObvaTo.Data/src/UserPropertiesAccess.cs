/*
 * Per-user access flags stored as "Access" string properties, all false on a new instance. OnLoad
 * parses each flag that is present, and OnSave writes only the flags that are true, so a missing
 * key and false mean the same. The list overload of FromDb fetches the flags of many users in one
 * query and fills each instance by calling OnLoad directly.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    using DevExpress.Xpo;
    using SpDef;

    public class UserPropertiesAccess : UserPropertiesScope
    {
        public const string Prefix = "Access";
        /// <summary>
        /// Ограничивать доступ к приборам. По умолчанию false.
        /// </summary>
        public bool LimitEquips { get; set; }
        /// <summary>
        /// Ограничивать доступ к схемам измерений. По умолчанию false.
        /// </summary>
        public bool LimitMeasureSchemes { get; set; }
        /// <summary>
        /// Ограничивать доступ к отчетам. По умолчанию false.
        /// </summary>
        public bool LimitReports { get; set; }
        /// <summary>
        /// Включить в выборку связанные с объектом приборы у схем. По умолчанию false.
        /// </summary>
        public bool IncludeRelatedEquips { get; set; }
        /// <summary>
        /// Включить в выборку связанные с объектом схемы у приборов. По умолчанию false.
        /// </summary>
        public bool IncludeRelatedMeasureSchemes { get; set; }

        private UserPropertiesAccess(DbUser user)
            : base(user, Prefix, true)
        { }

        protected override void OnLoad(Dictionary<string, string> properties)
        {
            string str;

            // A missing or blank key keeps the current value. Any text other than true or false
            // (in any letter case) makes bool.Parse throw.
            if (properties.TryGetValue(@"Access.LimitEquips", out str) && !StringHelper.IsNullOrWhiteSpace(str))
                LimitEquips = bool.Parse(str);

            if (properties.TryGetValue(@"Access.LimitMeasureSchemes", out str) && !StringHelper.IsNullOrWhiteSpace(str))
                LimitMeasureSchemes = bool.Parse(str);

            if (properties.TryGetValue(@"Access.LimitReports", out str) && !StringHelper.IsNullOrWhiteSpace(str))
                LimitReports = bool.Parse(str);

            if (properties.TryGetValue(@"Access.IncludeRelatedEquips", out str) && !StringHelper.IsNullOrWhiteSpace(str))
                IncludeRelatedEquips = bool.Parse(str);

            if (properties.TryGetValue(@"Access.IncludeRelatedMeasureSchemes", out str) && !StringHelper.IsNullOrWhiteSpace(str))
                IncludeRelatedMeasureSchemes = bool.Parse(str);
        }

        protected override bool OnSave(Dictionary<string, string> properties)
        {
            // When every flag is false, the dictionary ends up empty.
            properties.Clear();

            if (LimitEquips)
                properties["Access.LimitEquips"] = LimitEquips.ToString();
            if (LimitMeasureSchemes)
                properties["Access.LimitMeasureSchemes"] = LimitMeasureSchemes.ToString();
            if (LimitReports)
                properties["Access.LimitReports"] = LimitReports.ToString();
            if (IncludeRelatedEquips)
                properties["Access.IncludeRelatedEquips"] = IncludeRelatedEquips.ToString();
            if (IncludeRelatedMeasureSchemes)
                properties["Access.IncludeRelatedMeasureSchemes"] = IncludeRelatedMeasureSchemes.ToString();

            return true;
        }

        /// <summary>
        /// Loads a single user's flags by calling the base Load with the session.
        /// </summary>
        public static UserPropertiesAccess FromDb(Session session, DbUser user)
        {
            UserPropertiesAccess props = new UserPropertiesAccess(user);
            props.Load(session);
            return props;
        }

        public static UserPropertiesAccess FromScope(UserPropertiesScope userPropertiesScope)
        {
            UserPropertiesAccess props = new UserPropertiesAccess(userPropertiesScope.User);
            props.Load(userPropertiesScope);
            return props;
        }

        /// <summary>
        /// The result has one entry per listed user, and users with no stored rows keep all flags
        /// false. A duplicate user in the list overwrites the same entry instead of throwing.
        /// </summary>
        public static Dictionary<DbUser, UserPropertiesAccess> FromDb(Session session, List<DbUser> users)
        {
            // One query fetches the rows of any listed user whose name starts with "Access".
            // ToArray runs the query, and the rows are then grouped by user in memory.
            Dictionary<DbUser, IGrouping<DbUser, DbUserProperty>> userPropertiesScopes =
                session.Query<DbUserProperty>().Where(it => it.Name.StartsWith(Prefix) && users.Contains(it.UserId)).ToArray().GroupBy(it => it.UserId)
                .ToDictionary(it => it.Key, it => it);

            Dictionary<DbUser, UserPropertiesAccess> result = new Dictionary<DbUser, UserPropertiesAccess>(users.Count);
            foreach (DbUser user in users)
            {
                var userProps = result[user] = new UserPropertiesAccess(user); // Добавляем всех пользователей, даже если у них нет свойств

                IGrouping<DbUser, DbUserProperty> userNodeProperties;
                if(userPropertiesScopes.TryGetValue(user, out userNodeProperties))
                    userProps.OnLoad(userNodeProperties.ToDictionary(it => it.Name, it => it.Value));
            }

            return result;
        }
    }
}
