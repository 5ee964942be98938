/*
 * Plain user model bundling credentials and account flags with id lists for groups, equipment,
 * points, nodes, addresses and reports. It also carries balance group entries, rights,
 * subscriptions and notification settings. Three NotificationPriority blocks hold the lowest,
 * normal and highest priority settings. NotificationPriority pairs an e-mail switch with a window
 * given as start and end hour and minute. SystemNode is an id-name pair used by the server system
 * node lists.
 */
namespace ObvaTo.Services.WebService.Models.User
{
    using DevExpress.Xpo;
    using System.Collections.Generic;
    using ObvaTo.Data;
    using ObvaTo.Services.WebService.Infrastructure.Users;
    using ObvaTo.Services.WebService.Models.UserRights;

    public class User
    {
        public int? Id { get; set; }
        public string Name { get; set; }
        public string Password { get; set; }
        public string Domain { get; set; }
        public bool SavePassword { get; set; }
        public string Desc { get; set; }
        public bool Enabled { get; set; }
        public bool SystemNodeUseSystem { get; set; }
        public int? SystemNode { get; set; }
        public bool LimitEquips { get; set; }
        public bool IncludeRelatedPoints { get; set; }
        public bool LimitPoints { get; set; }
        public bool IncludeRelatedEquips { get; set; }
        public bool LimitReports { get; set; }
        public List<int> UserGroups { get; set; }
        public List<int> Equips { get; set; }
        public List<int> EquipLists { get; set; }
        public List<int> Points { get; set; }
        public List<int> PointLists { get; set; }
        public List<int> PointGroups { get; set; }
        public List<int> Nodes { get; set; }
        /// <summary>
        /// Three separate lists of id-name pairs; nothing in this model keeps them consistent with
        /// each other or with SystemNode.
        /// </summary>
        public List<SystemNode> ServerSystemNodes { get; set; }
        public List<SystemNode> ServerSystemNodesSelected { get; set; }
        public List<SystemNode> ServerSystemNodesSelectedList { get; set; }
        public List<int> Addresses { get; set; }
        public List<int> Reports { get; set; }
        /// <summary>
        /// Balance groups are kept as BalanceGroupProp entries rather than bare ids, unlike the
        /// other lists.
        /// </summary>
        public List<BalanceGroupProp> BalanceGroups { get; set; }
        public List<UserRight> UserRights { get; set; }
        public List<Subscriptions.Subscription> Subscriptions { get; set; }
        public Notification Notification { get; set; }
        public List<int> NotificationServers { get; set; }
        public List<int> NotificationAddresses { get; set; }
        public int? NotificationIndex { get; set; }
        public Gis Gis { get; set; }
        public Mailing Mailing { get; set; }
        public Systems.ViewData View { get; set; }

        public NotificationPriority LowestPriority { get; set; }

        public NotificationPriority NormalPriority { get; set; }

        public NotificationPriority HighestPriority { get; set; }
    }

    /// <summary>
    /// Hours and minutes are plain ints with no range checks here, so their bounds depend entirely
    /// on the code that fills them.
    /// </summary>
    public class NotificationPriority
    {
        public bool Email { get; set; }

        public int FromHour { get; set; }

        public int FromMinutes { get; set; }

        public int ToHour { get; set; }

        public int ToMinutes { get; set; }
    }

    /// <summary>
    /// Minimal id and name pair for a system node.
    /// </summary>
    public class SystemNode
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
