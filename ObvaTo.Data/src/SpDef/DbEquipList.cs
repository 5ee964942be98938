/*
 * Maps a named equipment list in the EquipList table. Members are not stored on this row: each
 * DbEquipListItem row links one DbEquip to a list. The other associated collections hold the rows
 * that attach a list to users, report tasks and user notifications.
 */
using DevExpress.Xpo;
using System.Reflection;

namespace ObvaTo.Data.SpDef
{
    [Obfuscation]
    [Persistent("EquipList")]
    [OptimisticLocking("RowVersion")]
    [Custom("NotNull", "RowVersion,Name")]
    public class DbEquipList : XPLiteObject, IIdProvider, INameProvider
    {
        public DbEquipList(Session session) : base(session) { }

        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }

        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue(nameof(Id), ref fId, value); }
        }

        string fName;
        [Size(80)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue(nameof(Name), ref fName, value); }
        }

        /// <summary>
        /// This association name must match the one on DbEquipListItem.EquipListId exactly, or XPO
        /// cannot pair the two sides.
        /// </summary>
        [Association("DbEquipListItemReferencesDbEquipList")]
        public XPCollection<DbEquipListItem> EquipListItems { get => GetCollection<DbEquipListItem>(nameof(EquipListItems)); }

        [Association("DbUserEquipListReferencesDbEquipList")]
        public XPCollection<DbUserEquipList> UserEquipLists { get => GetCollection<DbUserEquipList>(nameof(UserEquipLists)); }

        [Association("DbReportTaskEquipListReferencesDbEquipList")]
        public XPCollection<DbReportTaskEquipList> ReportTaskEquipLists { get => GetCollection<DbReportTaskEquipList>(nameof(ReportTaskEquipLists)); }

        [Association("DbUserNotificationEquipListReferencesDbEquipList")]
        public XPCollection<DbUserNotificationEquipList> UserNotificationEquipLists { get => GetCollection<DbUserNotificationEquipList>(nameof(UserNotificationEquipLists)); }
    }
}
