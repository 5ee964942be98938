/*
 * Defines a notification rule in the UserNotification table. Each rule is named and can point to a
 * user and to a user group, and it carries a priority, two integer source settings and two flags
 * that widen its reach. The targets it covers are held in child link tables reached through the
 * collections, one collection per kind of target. Each child row points back through an
 * association of the same name; XPO loads a collection on first access and updates it when a
 * child's reference is set. Only Name is tagged NotNull, so either owner reference may be empty.
 */
using DevExpress.Xpo;

using System.Reflection;

namespace ObvaTo.Data.SpDef
{
#pragma warning disable IDE1006 // Стили именования
    [Obfuscation]
    [Persistent("UserNotification")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "Name")]
    public class DbUserNotification : XPLiteObject
    {
        private int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue("Id", ref fId, value); }
        }

        private DbUser fUserId;
        /// <summary>
        /// Non-unique index, so one user can own many rules; it serves lookups of a user's rules.
        /// </summary>
        [Indexed(Name = "iUserNotification")]
        [Association(@"DbUserNotificationReferencesDbUser")]
        public DbUser UserId
        {
            get { return fUserId; }
            set { SetPropertyValue("UserId", ref fUserId, value); }
        }

        private DbUserGroup fUserGroupId;
        /// <summary>
        /// Also non-unique, so a group can have many rules; it is independent of the user index
        /// above.
        /// </summary>
        [Indexed(Name = "iUserNotification2")]
        [Association(@"DbUserNotificationReferencesDbUserGroup")]
        public DbUserGroup UserGroupId
        {
            get { return fUserGroupId; }
            set { SetPropertyValue("UserGroupId", ref fUserGroupId, value); }
        }

        private string fName;
        /// <summary>
        /// Capped at 80 characters, shorter than the 100 characters XPO gives an unsized string.
        /// </summary>
        [Size(80)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue("Name", ref fName, value); }
        }

        private int fPriority;
        public int Priority
        {
            get { return fPriority; }
            set { SetPropertyValue("Priority", ref fPriority, value); }
        }

        /// <summary>
        /// SourceEquip and SourceMeasureScheme are plain ints, not references. No association ties
        /// them to rows, so deleting the target leaves the number unchanged.
        /// </summary>
        private int fSourceEquip;
        public int SourceEquip
        {
            get { return fSourceEquip; }
            set { SetPropertyValue("SourceEquip", ref fSourceEquip, value); }
        }

        private int fSourceMeasureScheme;
        public int SourceMeasureScheme
        {
            get { return fSourceMeasureScheme; }
            set { SetPropertyValue("SourceMeasureScheme", ref fSourceMeasureScheme, value); }
        }

        private bool fIncludeRelatedEquips;
        /// <summary>
        /// Включать уведомления для подключенных к узлу приборов
        /// </summary>
        public bool IncludeRelatedEquips
        {
            get { return fIncludeRelatedEquips; }
            set { SetPropertyValue("IncludeRelatedEquips", ref fIncludeRelatedEquips, value); }
        }

        private bool fIncludeRelatedMeasureSchemes;
        /// <summary>
        /// Включать уведомления для схема измерений узлов, использующих приборы, в том числе через область видимости приборов
        /// </summary>
        public bool IncludeRelatedMeasureSchemes
        {
            get { return fIncludeRelatedMeasureSchemes; }
            set { SetPropertyValue("IncludeRelatedMeasureSchemes", ref fIncludeRelatedMeasureSchemes, value); }
        }

        /// <summary>
        /// Each child row pairs this rule with one piece of equipment, at most once per pair, as
        /// the unique index in DbUserNotificationEquip enforces.
        /// </summary>
        [Association(@"DbUserNotificationEquipReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationEquip> UserNotificationEquips
        {
            get { return GetCollection<DbUserNotificationEquip>(nameof(UserNotificationEquips)); }
        }
        /// <summary>
        /// Equipment lists linked to the rule, also unique per rule and list.
        /// </summary>
        [Association(@"DbUserNotificationEquipListReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationEquipList> UserNotificationEquipLists
        {
            get { return GetCollection<DbUserNotificationEquipList>(nameof(UserNotificationEquipLists)); }
        }
        /// <summary>
        /// Measure schemes linked to the rule, unique per rule and scheme.
        /// </summary>
        [Association(@"DbUserNotificationMeasureSchemeReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationMeasureScheme> UserNotificationMeasureSchemes
        {
            get { return GetCollection<DbUserNotificationMeasureScheme>(nameof(UserNotificationMeasureSchemes)); }
        }
        /// <summary>
        /// Measure scheme lists linked to the rule, unique per rule and list.
        /// </summary>
        [Association(@"DbUserNotificationMeasureSchemeListReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationMeasureSchemeList> UserNotificationMeasureSchemeLists
        {
            get { return GetCollection<DbUserNotificationMeasureSchemeList>(nameof(UserNotificationMeasureSchemeLists)); }
        }
        /// <summary>
        /// Message types chosen for the rule; the index in DbUserNotificationMessageType allows
        /// each type once per rule.
        /// </summary>
        [Association(@"DbUserNotificationMessageTypeReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationMessageType> UserNotificationMessageTypes
        {
            get { return GetCollection<DbUserNotificationMessageType>(nameof(UserNotificationMessageTypes)); }
        }
        [Association(@"DbUserNotificationBalanceGroupReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationBalanceGroup> UserNotificationBalanceGroups
        {
            get { return GetCollection<DbUserNotificationBalanceGroup>(nameof(UserNotificationBalanceGroups)); }
        }
        [Association(@"DbUserNotificationNodeReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationNode> UserNotificationNodes
        {
            get { return GetCollection<DbUserNotificationNode>(nameof(UserNotificationNodes)); }
        }
        [Association(@"DbUserNotificationMeasureSchemeGroupReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationMeasureSchemeGroup> UserNotificationMeasureSchemeGroups
        {
            get { return GetCollection<DbUserNotificationMeasureSchemeGroup>(nameof(UserNotificationMeasureSchemeGroups)); }
        }
        [Association(@"DbUserNotificationSystemNodeReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationSystemNode> UserNotificationSystemNodes
        {
            get { return GetCollection<DbUserNotificationSystemNode>(nameof(UserNotificationSystemNodes)); }
        }
        [Association(@"DbUserNotificationAddressReferencesDbUserNotification")]
        public XPCollection<DbUserNotificationAddress> UserNotificationAddresses
        {
            get { return GetCollection<DbUserNotificationAddress>(nameof(UserNotificationAddresses)); }
        }

        /// <summary>
        /// XPO calls this constructor both when loading a row and when creating a new one, so it
        /// must not set defaults.
        /// </summary>
        public DbUserNotification(Session session) : base(session) { }

        /// <summary>
        /// Runs only for newly created objects, not for rows loaded from the database, so initial
        /// values placed here would not overwrite stored data.
        /// </summary>
        public override void AfterConstruction() { base.AfterConstruction(); }
    }
#pragma warning restore IDE1006 // Стили именования

}
