/*
 * Defines the right tree node and a per-user snapshot of effective rights. UserRightInfo nodes are
 * built once by UserRightHelper; each new node adds itself to its parent's Childs, and nodes sort
 * with a parent ahead of its direct child and all others by Description. UserRightsInfo comes only
 * from GetUserRightsInfo or the static Empty value: it finds the user's top group, assembles a
 * read-only right map, and answers checks by combining UserRightHelper.GetVisible with the stored
 * value, throwing AccessRightExeption on request.
 */
using ObvaTo.Data.SpDef;
using DevExpress.Xpo;

using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class UserRightInfo : IComparer<UserRightInfo>, IComparable
    {
        public UserRightEnum Code { get; private set; }
        public string Name { get; private set; }
        public string Description { get; private set; }
        public UserRightGroupEnum Group { get; private set; }
        public UserRightInfo? Parent { get; private set; }
        /// <summary>
        /// Filled only by the children's constructors, and it is the list GetChildsRecursive walks.
        /// </summary>
        public List<UserRightInfo> Childs { get; private set; } = new List<UserRightInfo>();
       
        public UserRightInfo(UserRightEnum type, string name, string description, UserRightGroupEnum group, UserRightInfo? parent)
        {
            Code = type;
            Name = name;
            Description = description;
            Group = group;
            Parent = parent;

            // Registers this node with its parent, so the parent has to exist first.
            parent?.Childs.Add(this);
        }

        public override string ToString()
        {
            return Description;
        }

        public int CompareTo(object? obj)
        {
            // Anything that is not a UserRightInfo, null included, makes this instance sort first.
            if (!(obj is UserRightInfo other))
                return -1;

            return Compare(this, other);
        }

        public int Compare(UserRightInfo? x, UserRightInfo? y)
        {
            if (x == null && y == null)
                return 0;

            // A non-null node sorts before null.
            if (x != null && y == null)
                return -1;

            if (x == null && y != null)
                return 1;

            // Only a direct parent and child are ordered by the tree; a grandparent and grandchild
            // fall through to the Description comparison.
            if (x == y!.Parent)
                return -1;

            if (x!.Parent == y)
                return 1;

            // string.Compare here uses the current culture.
            return string.Compare(x.Description, y!.Description);
        }

        /// <summary>
        /// Each read builds a new list in depth-first order: a child comes before its own
        /// descendants, and they all come before its next sibling.
        /// </summary>
        public List<UserRightInfo> ChildsRecursive
        {
            get { return GetChildsRecursive(null); }
        }

        private List<UserRightInfo> GetChildsRecursive(List<UserRightInfo>? result)
        {
            result = result ?? new List<UserRightInfo>();

            foreach (var child in Childs)
            {
                result.Add(child);
                child.GetChildsRecursive(result);
            }

            return result;
        }
    }
    
    /// <summary> Права пользователя. </summary>
    public sealed class UserRightsInfo
    {
        public UserGroupEnum UserGroup { get; private set; }
        public ReadOnlyDictionary<UserRightEnum, bool> Rights { get; private set; } = null!;

        /// <summary>
        /// Private, so instances come only from GetUserRightsInfo or Empty, and Rights is always
        /// set.
        /// </summary>
        UserRightsInfo() { }

        /// <summary> Является ли пользователь модератором. </summary>
        public bool IsModerator()
        {
            return UserRightHelper.IsModerator(UserGroup);
        }

        /// <summary> Доступно ли пользовательское право. </summary>
        public bool Allow(UserRightEnum right)
        {
            // Visibility is checked first, so a hidden right is refused even when the map holds
            // true.
            if (!UserRightHelper.GetVisible(UserGroup, right))
                return false;

            // An absent right (null) and an explicit false both count as not allowed.
            return UserRightHelper.GetAccess(Rights, right) == true;
        }

        /// <summary> Запрещено ли пользовательское право. </summary>
        public bool Deny(UserRightEnum right)
        {
            return !Allow(right);
        }

        /// <summary> Есть ли доступ к хоть одному из перечисленных прав. </summary>
        public bool AnyAllow(params UserRightEnum[] rights)
        {
            return rights.Any(right => Allow(right));
        }
        
        /// <summary> Есть ли запрет хоть одного из перечисленных прав. </summary>
        public bool AnyDeny(params UserRightEnum[] rights)
        {
            return rights.Any(right => Deny(right));
        }

        /// <summary> Запрещено ли пользовательское право и, если запрещено, выбрасывает исключение. </summary>
        public bool Deny(UserRightEnum right, bool throwExceptionIfDeny)
        {
            var deny = Deny(right);
            // With throwExceptionIfDeny false this is just Deny(right).
            if (deny && throwExceptionIfDeny)
                throw new AccessRightExeption(right);

            return deny;
        }

        public void ThrowExceptionIfDeny(params UserRightEnum[] rights)
        {
            // Collects every denied right, so a single exception names all of them instead of only
            // the first.
            var deny = rights.Where(right => Deny(right)).ToArray();

            if (deny.Length > 0)
                throw new AccessRightExeption(deny);
        }

        public static UserRightsInfo GetUserRightsInfo(DbUser user)
        {
            var session = user.Session;

            var userGroups = session.Query<DbUserGroupItem>().Where(it => it.UserId == user)
                .ToArray().Select(it => it.UserGroupId).ToArray();

            var groupCode = UserRightHelper.GetMaxGroupCode(userGroups.Select(it => (UserGroupEnum)it.Code));

            Dictionary<UserRightEnum, bool> rights = null!;
            switch (groupCode)
            {
            // Admin and Moderator skip the stored user and group settings and the Limit flags, and
            // get every right set to true.
            case UserGroupEnum.Admin:
            case UserGroupEnum.Moderator:
                rights = UserRightHelper.GetSystemRights(groupCode);
                break;

            default:
                // Starts from the user's own stored rights, then merges each group's map through
                // AddRight, so a false from any source wins. Example: the user has no Report entry
                // and a User group gives true, so the result is true; if the user's entry is
                // false, the result stays false.
                rights = UserPropertiesRights.FromDb(session, user).Rights;

                userGroups.ForEach(userGroup => UserRightHelper.AddRights(rights, UserRightHelper.GetRights(userGroup)));

                // The Limit flags add their denials last; because AddRight combines with AND,
                // these rights end up false whatever earlier sources said.
                var properitesAccess = UserPropertiesAccess.FromDb(session, user);
                if (properitesAccess.LimitEquips)
                {
                    UserRightHelper.AddRight(rights, UserRightEnum.EquipEditFull, false);
                    UserRightHelper.AddRight(rights, UserRightEnum.DataImportDefines, false);
                }
                if (properitesAccess.LimitMeasureSchemes)
                {
                    UserRightHelper.AddRight(rights, UserRightEnum.MeasureSchemeEditFull, false);
                    UserRightHelper.AddRight(rights, UserRightEnum.DataImportDefines, false);
                }
                if (properitesAccess.LimitReports)
                {
                    UserRightHelper.AddRight(rights, UserRightEnum.ReportEdit, false);
                }
                break;
            }

            return new UserRightsInfo { UserGroup = groupCode, Rights = rights.AsReadOnly() };
        }

        public override bool Equals(object? obj)
        {
            // Rights are compared by content through EqualsTo.
            return obj is UserRightsInfo other && UserGroup == other.UserGroup && Rights.EqualsTo(other.Rights);
        }

        public override int GetHashCode()
        {
            return UserGroup.GetHashCode() ^ Rights.GetHashCode();
        }

        /// <summary>
        /// Unknown group and no rights, so Allow returns false for every right.
        /// </summary>
        public static UserRightsInfo Empty = new UserRightsInfo { UserGroup = UserGroupEnum.Unknown, Rights = new Dictionary<UserRightEnum, bool>().AsReadOnly() };
    }
}
