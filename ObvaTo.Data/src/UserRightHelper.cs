/*
 * Builds, once per process in the static constructor, a read-only table of every right that
 * carries a UserRightAttribute, and links each right to its parent so the rights form a tree whose
 * child lists fill as nodes are created. The other members work on plain right-to-bool maps: fixed
 * system rights per group, merging where a denial from any source wins, tree normalization,
 * visibility tied to global settings, and the rights needed to delete a set of persisted objects.
 * A user's rank is reduced to one group code by the fixed precedence Admin, Moderator, User, then
 * Unknown.
 */
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;
using DevExpress.Data.Filtering;

using System;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public static class UserRightHelper
    {
        /// <summary>
        /// Set by the static constructor before any member can run, so readers never see the null
        /// placeholder; keys are only rights that have a UserRightAttribute, and None is never
        /// among them.
        /// </summary>
        public static ReadOnlyDictionary<UserRightEnum, UserRightInfo> UserRights { get; private set; } = null!;

        static UserRightHelper()
        {
            // Working map that InitUserRight also uses as its cache; it is wrapped read-only only
            // after every right has been processed.
            var userRights = new Dictionary<UserRightEnum, UserRightInfo>();

            foreach (var userRight in VspCommonHelper.GetEnumValues<UserRightEnum>())
            {
                // None is skipped; a right may already be present because a child's recursive call
                // added it, and then InitUserRight just returns the cached entry.
                if (userRight != UserRightEnum.None)
                    InitUserRight(userRights, userRight);
            }

            UserRights = new ReadOnlyDictionary<UserRightEnum, UserRightInfo>(userRights);
        }

        private static UserRightInfo? InitUserRight(Dictionary<UserRightEnum, UserRightInfo> userRights, UserRightEnum userRightType)
        {
            // Returning the cached entry keeps each parent a single object: a parent reached from
            // two children would otherwise be built twice, and each copy would hold only some of
            // the children.
            if (userRights.TryGetValue(userRightType, out var result))
                return result;

            // A right without the attribute yields null and gets no entry; a child whose parent
            // lacks the attribute is then stored with no parent and keeps its own group.
            var userRightAttribute = VspCommonHelper.GetAttribute<UserRightEnum, UserRightAttribute>(userRightType);
            if (userRightAttribute != null)
            {
                // The parent is resolved before the child is constructed, so the child's
                // constructor can add itself to the parent's Childs list.
                var parent = userRightAttribute.Parent != UserRightEnum.None ? InitUserRight(userRights, userRightAttribute.Parent) : null;
                // A child takes its parent's already computed group, so a whole subtree shares the
                // group of its topmost ancestor whatever group the child's own attribute names.
                var group = parent != null ? parent.Group : userRightAttribute.Group;

                return userRights[userRightType] = new UserRightInfo(userRightType, userRightAttribute.Name, 
                    userRightAttribute.Description, group, parent);
            }

            return null;
        }

        public static UserGroupEnum GetMaxGroupCode(this DbUser user)
        {
            // ToArray runs the query against the session first, so each group's Code is cast to
            // UserGroupEnum in memory.
            var groups = user.Session.Query<DbUserGroupItem>().Where(it => it.UserId == user).ToArray()
                .Select(it => (UserGroupEnum)it.UserGroupId.Code);

            // A user with no group items gets Unknown.
            return groups.GetMaxGroupCode();
        }

        public static bool IsModerator(this DbUser user)
        {
            return GetMaxGroupCode(user).IsModerator();
        }

        public static bool IsModerator(this UserGroupEnum userGroup)
        {
            // Admin counts as a moderator too, so moderator-level checks pass for both top groups.
            return (userGroup == UserGroupEnum.Admin) || (userGroup == UserGroupEnum.Moderator);
        }

        public static UserGroupEnum GetMaxGroupCode(this IEnumerable<UserGroupEnum> groups)
        {
            // The highest group present wins: {User, Custom} gives User, {Moderator, User} gives
            // Moderator, and an empty set or one holding none of these three gives Unknown. The
            // sequence may be enumerated up to three times.
            return groups.Contains(UserGroupEnum.Admin) ? UserGroupEnum.Admin :
                groups.Contains(UserGroupEnum.Moderator) ? UserGroupEnum.Moderator :
                groups.Contains(UserGroupEnum.User) ? UserGroupEnum.User :
                UserGroupEnum.Unknown;
        }

        public static void AddRight(this Dictionary<UserRightEnum, bool> targetRights, UserRightEnum right, bool access)
        {
            // Combines with AND so a denial from any source sticks: existing true plus false gives
            // false, and existing false plus true stays false; a right not yet present takes the
            // new value as is.
            if (targetRights.TryGetValue(right, out var existAccess))
                targetRights[right] = existAccess && access;
            else
                targetRights[right] = access;
        }

        public static void AddRights(this Dictionary<UserRightEnum, bool> targetRights, Dictionary<UserRightEnum, bool> rights)
        {
            // targetRights is changed in place; rights is only read.
            rights.ForEach(right => AddRight(targetRights, right.Key, right.Value));
        }

        public static bool? GetAccess(this IDictionary<UserRightEnum, bool> rights, UserRightEnum userRight)
        {
            // Three states: true or false when the right is listed, and null when it is absent, so
            // callers can tell an unset right from an explicit denial.
            if (rights.TryGetValue(userRight, out var result))
                return result;

            return null;
        }

        /// <summary> Получить права пользовательской группы. </summary>
        public static Dictionary<UserRightEnum, bool> GetRights(DbUserGroup userGroup)
        {
            var userGroupCode = (UserGroupEnum)userGroup.Code;

            switch (userGroupCode)
            {
            case UserGroupEnum.Custom:
                // Custom groups read their rights from stored group properties; every other code
                // uses the fixed table from GetSystemRights.
                return UserGroupPropertiesRights.FromDb(userGroup.Session, userGroup).Rights;

            default:
                return GetSystemRights(userGroupCode);
            }
        }

        /// <summary> Получить признак возможности отображения пользовательского права для 
        /// определенного типа пользовательской группы. </summary>
        public static bool GetVisible(UserGroupEnum userGroup, UserRightEnum userRight)
        {
            // Rights not listed here are always visible; a hidden right is refused by
            // UserRightsInfo.Allow even when the map holds true.
            switch (userRight)
            {
            case UserRightEnum.UserEdit:
                // User editing is shown to moderators and admins, or to anyone while
                // VspGlobal.IsDebug is set.
                return VspGlobal.IsDebug || userGroup.IsModerator();

            case UserRightEnum.DataExport:
                return userGroup.IsModerator();

            case UserRightEnum.SchemeEdit:
                return VspGlobal.AllowSchemes;

            case UserRightEnum.RedirectEndpointEdit:
                // Shown only when the registry's internal flags contain this exact string.
                return VspGlobal.RegistrySettings.InternalFlags.Contains("AllowRedirectEndpoints");

            case UserRightEnum.LoRaServerEdit:
                return VspGlobal.AllowLoRa || VspGlobal.AllowErLoRa;

            default:
                return true;
            }
        }

        /// <summary> Значения системных прав пользовательской группы. </summary>
        public static Dictionary<UserRightEnum, bool> GetSystemRights(UserGroupEnum userGroup)
        {
            // Groups other than Admin, Moderator and User, such as Custom or Unknown, fall through
            // the switch and get an empty map, so no right is granted.
            var result = new Dictionary<UserRightEnum, bool>();

            switch (userGroup)
            {
            // Admin and Moderator get every declared UserRightEnum value set to true, None
            // included, since Enum.GetValues lists all members.
            case UserGroupEnum.Admin:
            case UserGroupEnum.Moderator:
                ((IEnumerable<UserRightEnum>)Enum.GetValues(typeof(UserRightEnum))).Cast<UserRightEnum>()
                    .ForEach(it => result[it] = true);
                break;

            case UserGroupEnum.User:
                // Plain users get exactly these thirteen rights; every other right stays absent
                // and so is not allowed.
                new [] 
                { 
                    UserRightEnum.Map, 
                    UserRightEnum.DataImport, UserRightEnum.DataRead, UserRightEnum.PollData, UserRightEnum.PollDataManual,
                    UserRightEnum.HimselfUserEdit, UserRightEnum.WebViewEdit,
                    UserRightEnum.EquipList, UserRightEnum.MeasureSchemeList, UserRightEnum.PollDataView,
                    UserRightEnum.Report, UserRightEnum.ReportFile, UserRightEnum.WebLoginAllow
                }.ForEach(it => result[it] = true);
                break;
            }

            return result;
        }

        public static UserRightEnum[] GetRightsForDeleteObjects(IEnumerable<PersistentBase> objects)
        {
            // A set, so a right needed by several object types is returned once.
            var result = new HashSet<UserRightEnum>();

            // Types are compared for exact equality, so a subclass of a listed type matches no
            // branch, and a type that matches no branch adds no right; only the first matching
            // branch runs per type.
            foreach (var type in objects.Select(it => it.GetType()).Distinct())
            {
                if (type == typeof(DbSystemNode))
                    result.Add(UserRightEnum.SystemNodeEdit);
                else if (type == typeof(DbEquip) || type == typeof(DbGroupConnection))
                    result.Add(UserRightEnum.EquipEditFull);
                else if (type == typeof(DbEquipList) || type == typeof(DbEquipListItem))
                    result.Add(UserRightEnum.EquipListEdit);
                else if (type == typeof(DbAddress) || type == typeof(DbNode) || type == typeof(DbMeasureScheme))
                    result.Add(UserRightEnum.MeasureSchemeEditFull);
                else if (type == typeof(DbMeasureSchemeList) || type == typeof(DbMeasureSchemeListItem))
                    result.Add(UserRightEnum.MeasureSchemeListEdit);
                else if (type == typeof(DbBalanceGroup) || type == typeof(DbBalanceGroupItem))
                    result.Add(UserRightEnum.BalanceGroupEdit);
                else if (type == typeof(DbMeasureScheme))
                    result.Add(UserRightEnum.MeasureSchemeEditFull);
                else if (type == typeof(DbMeasureSchemeSeason))
                    result.Add(UserRightEnum.MeasureSchemeEdit);
                else if (type == typeof(DbMeasureSchemeGroup) || type == typeof(DbMeasureSchemeGroupItem))
                    result.Add(UserRightEnum.MeasureSchemeGroupEdit);
                else if (type == typeof(DbSet) || type == typeof(DbSetParam) || type == typeof(DbSetEquip) || type == typeof(DbSymbolScheme) ||
                    type == typeof(DbSymbolSchemeEquip))
                    result.Add(UserRightEnum.SetEdit);
                else if (type == typeof(DbEquipType) || type == typeof(DbEquipTypeModification))
                    result.Add(UserRightEnum.EquipTypeEdit);
                else if (type == typeof(DbReport))
                    result.Add(UserRightEnum.ReportEdit);
                else if (type == typeof(DbScheme) || type == typeof(DbSchemeChannel))
                    result.Add(UserRightEnum.SchemeEdit);
                else if (type == typeof(DbCustomProperty) || type == typeof(DbCustomPropertyValue))
                    result.Add(UserRightEnum.CustomPropertyEdit);
                else if (type == typeof(DbConsumer))
                    result.Add(UserRightEnum.ConsumerEdit);
                else if (type == typeof(DbReportFileNameTemplate))
                    result.Add(UserRightEnum.ReportFileNameTemplateEdit);
                else if (type == typeof(DbTemperatureOutside) || type == typeof(DbTemperatureOutsideValue))
                    result.Add(UserRightEnum.TemperatureOutsideEdit);
                else if (type == typeof(DbTemperatureGraph) || type == typeof(DbTemperatureGraphValue))
                    result.Add(UserRightEnum.TemperatureGraphEdit);
            }

            // Each data source adds the edit right for its purpose; a purpose other than ColdWater
            // maps to None, and None is added to the result as well.
            objects.OfType<DbSetDataSource>().Select(it => (SetDataPurposeEnum)it.Purpose)
                .Distinct().ForEach(it => result.Add(it.GetUserRight(isEdit: true)));
            
            // Items use the purpose of their owning data source, read through SetDataSourceId, so
            // deleting only items still requires that source's edit right.
            objects.OfType<DbSetDataSourceItem>().Select(it => (SetDataPurposeEnum)it.SetDataSourceId.Purpose)
                .Distinct().ForEach(it => result.Add(it.GetUserRight(isEdit: true)));

            return result.ToArray();
        }

        /// <summary>
        /// Makes the map agree with the right tree in place: a denied right denies its whole
        /// subtree, then an allowed right allows every ancestor. For {A:false, B:true} with B a
        /// child of A, the deny pass turns B false first, so the allow pass cannot switch A back to
        /// true. Entries missing from UserRights are left untouched; descendants and ancestors
        /// absent from the map are added.
        /// </summary>
        public static void NormalizeRights(IDictionary<UserRightEnum, bool> rights)
        {
            // ToArray snapshots the entries because the loop writes into the same dictionary.
            foreach (var deny in rights.Where(it => it.Value == false).ToArray())
            {
                if (UserRights.TryGetValue(deny.Key, out var userRight))
                {
                    userRight.ChildsRecursive.ForEach(it => rights[it.Code] = false);
                }
            }

            // The snapshot is taken after the deny pass, so rights just turned false are no longer
            // counted as allowed.
            foreach (var allow in rights.Where(it => it.Value == true).ToArray())
            {
                if (UserRights.TryGetValue(allow.Key, out var userRight))
                {
                    // Walks up to the root, so allowing a grandchild also allows its parent and
                    // its grandparent.
                    for (var parent = userRight.Parent; parent != null; parent = parent.Parent)
                    {
                        rights[parent.Code] = true;
                    }
                }
            }
        }       

        /// <summary>
        /// Only ColdWater has mapped rights, and isEdit picks between its edit right and its view
        /// right; any other purpose gives None.
        /// </summary>
        public static UserRightEnum GetUserRight(this SetDataPurposeEnum purpose, bool isEdit) => purpose switch
        {
            SetDataPurposeEnum.ColdWater => isEdit ? UserRightEnum.SetDataColdWaterSourceEdit : UserRightEnum.SetDataColdWaterSource,
            _ => UserRightEnum.None,
        };
    }
}
