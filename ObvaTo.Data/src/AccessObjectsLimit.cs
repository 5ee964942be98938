/*
 * Computes per-user visibility limits for equipment, measure schemes and reports. FormDb loads the
 * group memberships of all given users in one query. Users whose groups rate as moderator get a
 * limit object with every flag false. All other users go to UserPropertiesAccess.FromDb, and the
 * flags it returns are copied over. FromDb is the single-user form and takes the first entry of
 * the batch result, which is keyed by user Id.
 */
using DevExpress.Xpo;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Ограничения на просмотр объектов пользователем
    /// </summary>
    public class AccessObjectsLimit
    {
        public bool UseLimitEquips { get; set; }
        public bool UseLimitMeasureSchemes { get; set; }
        public bool UseLimitReports { get; set; }

        /// <summary>
        /// Returns the limit of one user by running the batch path on a one-element array, so it
        /// relies on the batch result holding an entry for that user.
        /// </summary>
        public static AccessObjectsLimit FromDb(DbUser user)
        {
            return FormDb(new[] { user }).First().Value;
        }

        public static Dictionary<int, AccessObjectsLimit> FormDb(DbUser[] users)
        {
            var ret = new Dictionary<int, AccessObjectsLimit>(users.Length);

            if (users.Length > 0)
            {
                // All users are expected to share the session of the first one, because every
                // later query runs on it; an empty array skips this block and yields an empty
                // dictionary.
                var session = users[0].Session;

                var dbUserGroupItems = session.Query<DbUserGroupItem>()
                    .Where(it => users.Contains(it.UserId)).ToArray();
                
                var userGroupItemsDict = dbUserGroupItems
                    .GroupBy(it => it.UserId, it => it.UserGroupId)
                    .ToDictionary(it => it.Key, it => it.ToArray());

                //выделим модераторов, если они не модераторы - добавим в выборку прав

                var notModeratorUsers = new List<DbUser>();

                foreach (var dbUser in users)
                {
                    // Users with no group rows are treated as non-moderators and get their limits
                    // from the properties lookup below.
                    if (userGroupItemsDict.TryGetValue(dbUser, out var dbUserGroups))
                    {
                        var max = UserRightHelper.GetMaxGroupCode(dbUserGroups.Select(it => (UserGroupEnum)it.Code));

                        if (UserRightHelper.IsModerator(max))
                        {
                            // The empty initializer leaves every Use flag false, so moderators are
                            // not restricted.
                            ret[dbUser.Id] = new AccessObjectsLimit()
                            {
                            };
                        }
                        else
                        {
                            notModeratorUsers.Add(dbUser);
                        }
                    }
                    else
                    {
                        notModeratorUsers.Add(dbUser);
                    }
                }

                var dbUserPropertiesAccesses = UserPropertiesAccess.FromDb(session, notModeratorUsers);
                foreach (var item in dbUserPropertiesAccesses)
                {
                    var userId = item.Key.Id;
                    var limit = item.Value;

                    ret[userId] = new AccessObjectsLimit()
                    {
                        UseLimitEquips = limit.LimitEquips,
                        UseLimitMeasureSchemes = limit.LimitMeasureSchemes,
                        UseLimitReports = limit.LimitReports,
                    };
                }
            }

            return ret;
        }
    }
}
