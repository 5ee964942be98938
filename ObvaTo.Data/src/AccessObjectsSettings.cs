/*
 * Builds an AccessObjectsSettings snapshot of which equipment, measure-scheme-related objects and
 * reports a user or a user notification is limited to. Each FromDb overload reads its source's
 * flags and sets the UseLimit and IncludeRelated switches. Only for a limited category does it
 * query that source's link rows in the same XPO session, keeping just the referenced objects in
 * arrays. Categories that are not limited keep false flags and null arrays, so callers get no list
 * rather than an empty one.
 */
using System;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class AccessObjectsSettings
    {
        /// <summary>
        /// Each UseLimit flag turns on filtering for its category; while a flag is false, both
        /// FromDb overloads leave the matching arrays below null.
        /// </summary>
        public bool UseLimitEquips { get; set; }
        public bool UseLimitMeasureSchemes { get; set; }
        public bool UseLimitReports { get; set; }

        /// <summary>
        /// Copied from the source only when the matching limit applies; otherwise these stay false.
        /// </summary>
        public bool IncludeRelatedEquips { get; set; }
        public bool IncludeRelatedMeasureSchemes { get; set; }

        public DbEquip[] Equips { get; set; }
        public DbEquipList[] EquipLists { get; set; }
        public DbMeasureScheme[] MeasureSchemes { get; set; }
        public DbMeasureSchemeGroup[] MeasureSchemeGroups { get; set; }
        public DbMeasureSchemeList[] MeasureSchemeLists { get; set; }
        public DbNode[] Nodes { get; set; }
        /// <summary>
        /// Each pair holds a balance group and its subgroup, taken by casting the link row's
        /// integer SubGroup to BalanceSubGroupEnum.
        /// </summary>
        public Tuple<DbBalanceGroup, BalanceSubGroupEnum>[] BalanceGroups { get; set; }
        public DbReport[] Reports { get; set; }
        public DbSystemNode[] SystemNodes { get; set; }
        public DbAddress[] Addresses { get; set; }

        /// <summary>
        /// Reads the user's access setup, running every query through the user's own session.
        /// </summary>
        public static AccessObjectsSettings FromDb(DbUser user)
        {
            var uow = user.Session;
            AccessObjectsSettings res = new AccessObjectsSettings();
            // Moderators skip every query and get a fresh instance with all flags false and all
            // arrays null.
            if (!UserRightsInfo.GetUserRightsInfo(user).IsModerator())
            {
                var userAccess = UserPropertiesAccess.FromDb(uow, user);
                res.UseLimitEquips = userAccess.LimitEquips;
                res.UseLimitMeasureSchemes = userAccess.LimitMeasureSchemes;
                res.UseLimitReports = userAccess.LimitReports;
                if (userAccess.LimitEquips)
                {
                    res.IncludeRelatedEquips = userAccess.IncludeRelatedEquips;
                    // ToArray runs the link query first; the Select then reads the referenced
                    // object from each loaded row in memory. Zero link rows give an empty array,
                    // not null.
                    res.Equips = uow.Query<DbUserEquip>().Where(it => it.UserId == user).ToArray().Select(it => it.EquipId).ToArray();
                    res.EquipLists = uow.Query<DbUserEquipList>().Where(it => it.UserId == user).ToArray().Select(it => it.EquipListId).ToArray();
                    res.SystemNodes = uow.Query<DbUserSystemNode>().Where(i => i.UserId == user).ToArray().Select(i => i.SystemNodeId).ToArray();
                }
                if (userAccess.LimitMeasureSchemes)
                {
                    res.IncludeRelatedMeasureSchemes = userAccess.IncludeRelatedMeasureSchemes;
                    res.MeasureSchemes = uow.Query<DbUserMeasureScheme>().Where(it => it.UserId == user).ToArray().Select(it => it.MeasureSchemeId).ToArray();
                    res.MeasureSchemeGroups = uow.Query<DbUserMeasureSchemeGroup>().Where(it => it.UserId == user).ToArray().Select(it => it.MeasureSchemeGroupId).ToArray();
                    res.MeasureSchemeLists = uow.Query<DbUserMeasureSchemeList>().Where(it => it.UserId == user).ToArray().Select(it => it.MeasureSchemeListId).ToArray();
                    res.Nodes = uow.Query<DbUserNode>().Where(it => it.UserId == user).ToArray().Select(it => it.NodeId).ToArray();
                    res.BalanceGroups = uow.Query<DbUserBalanceGroup>().Where(it => it.UserId == user).ToArray().Select(it => new Tuple<DbBalanceGroup, BalanceSubGroupEnum>(it.BalanceGroupId, (BalanceSubGroupEnum)it.SubGroup)).ToArray();
                    res.Addresses = uow.Query<DbUserAddress>().Where(it => it.UserId == user).ToArray().Select(it => it.AddressId).ToArray();
                }
                if (userAccess.LimitReports)
                {
                    // Reports depends only on LimitReports and is filled independently of the
                    // equipment and measure-scheme limits.
                    res.Reports = uow.Query<DbUserReport>().Where(it => it.UserId == user).ToArray().Select(it => it.ReportId).ToArray();
                }
            }
            return res;
        }

        /// <summary>
        /// Builds the same settings from a notification's own link tables. SourceEquip and
        /// SourceMeasureScheme are integers compared with UserResourceAccessBoundaryEnum values
        /// rather than being read from user properties.
        /// </summary>
        public static AccessObjectsSettings FromDb(DbUserNotification userNotification)
        {
            var uow = userNotification.Session;
            var res = new AccessObjectsSettings();
            // Any value other than Total switches the limit on, but only Selected loads lists.
            // Example: Total leaves UseLimitEquips false; Selected sets it true and fills the
            // three arrays; any other value sets it true with the arrays left null.
            if (userNotification.SourceEquip != (int)UserResourceAccessBoundaryEnum.Total)
            {
                res.UseLimitEquips = true;
                if (userNotification.SourceEquip == (int)UserResourceAccessBoundaryEnum.Selected)
                {
                    res.IncludeRelatedEquips = userNotification.IncludeRelatedEquips;
                    res.Equips = uow.Query<DbUserNotificationEquip>().Where(it => it.UserNotificationId == userNotification).ToArray().Select(it => it.EquipId).ToArray();
                    res.EquipLists = uow.Query<DbUserNotificationEquipList>().Where(it => it.UserNotificationId == userNotification).ToArray().Select(it => it.EquipListId).ToArray();
                    res.SystemNodes = uow.Query<DbUserNotificationSystemNode>().Where(i => i.UserNotificationId == userNotification).ToArray().Select(i => i.SystemNodeId).ToArray();
                }
            }
            // Follows the same three-way rule as the equipment source. Selected fills all six
            // measure-scheme-side arrays, including balance groups and addresses.
            if (userNotification.SourceMeasureScheme != (int)UserResourceAccessBoundaryEnum.Total)
            {
                res.UseLimitMeasureSchemes = true;
                if (userNotification.SourceMeasureScheme == (int)UserResourceAccessBoundaryEnum.Selected)
                {
                    res.IncludeRelatedMeasureSchemes = userNotification.IncludeRelatedMeasureSchemes;
                    res.MeasureSchemes = uow.Query<DbUserNotificationMeasureScheme>().Where(it => it.UserNotificationId == userNotification).ToArray().Select(it => it.MeasureSchemeId).ToArray();
                    res.MeasureSchemeGroups = uow.Query<DbUserNotificationMeasureSchemeGroup>().Where(it => it.UserNotificationId == userNotification).ToArray().Select(it => it.MeasureSchemeGroupId).ToArray();
                    res.MeasureSchemeLists = uow.Query<DbUserNotificationMeasureSchemeList>().Where(it => it.UserNotificationId == userNotification).ToArray().Select(it => it.MeasureSchemeListId).ToArray();
                    res.Nodes = uow.Query<DbUserNotificationNode>().Where(it => it.UserNotificationId == userNotification).ToArray().Select(it => it.NodeId).ToArray();
                    res.BalanceGroups = uow.Query<DbUserNotificationBalanceGroup>().Where(it => it.UserNotificationId == userNotification).ToArray().Select(it => new Tuple<DbBalanceGroup, BalanceSubGroupEnum>(it.BalanceGroupId, (BalanceSubGroupEnum)it.SubGroup)).ToArray();
                    res.Addresses = uow.Query<DbUserNotificationAddress>().Where(it => it.UserNotificationId == userNotification).ToArray().Select(it => it.AddressId).ToArray();
                }
            }
            // Reports are always marked limited for notifications, yet Reports is never filled
            // here, so it stays null.
            res.UseLimitReports = true;
            return res;
        }
    }
}
