/*
 * Maps a named balance group to the BalanceGroup table through XPO and exposes the rows that point
 * back at it: group items through two separate references, user links, properties and user
 * notification links. Name has a unique index, so the database rejects saving a second group under
 * an existing name. Updates are checked against the RowVersion column, so saving a stale copy of a
 * row raises a locking error instead of overwriting newer data.
 */
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("BalanceGroup"), OptimisticLocking("RowVersion"), CustomAttribute("NotNull", "RowVersion,Name")]
    public class DbBalanceGroup : XPLiteObject, IIdProvider
    {
        /// <summary>
        /// Key(true) lets the database generate the value on first save, so a new unsaved group
        /// still holds 0.
        /// </summary>
        int fId;
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        string fName;
        [Indexed(Name="iBalanceGroup1", Unique=true), Size(80)]
        public string Name
        {
            get { return fName; }
            set { SetPropertyValue<string>(nameof(Name), ref fName, value); }
        }
        /// <summary>
        /// DbBalanceGroupItem refers to a group through two references, so each collection's
        /// association name must match the name on its matching reference property there. Each
        /// collection loads only when first read.
        /// </summary>
        [Association(@"DbBalanceGroupItemReferencesDbBalanceGroup")]
        public XPCollection<DbBalanceGroupItem> BalanceGroupItems { get { return GetCollection<DbBalanceGroupItem>(nameof(BalanceGroupItems)); } }
        [Association(@"DbBalanceGroupItemReferencesDbBalanceGroup1")]
        public XPCollection<DbBalanceGroupItem> BalanceGroupItems1 { get { return GetCollection<DbBalanceGroupItem>(nameof(BalanceGroupItems1)); } }
        [Association(@"DbUserBalanceGroupReferencesDbBalanceGroup")]
        public XPCollection<DbUserBalanceGroup> UserBalanceGroups { get { return GetCollection<DbUserBalanceGroup>(nameof(UserBalanceGroups)); } }
        [Association(@"DbBalanceGroupPropertyReferencesDbBalanceGroup")]
        public XPCollection<DbBalanceGroupProperty> BalanceGroupProperties { get { return GetCollection<DbBalanceGroupProperty>(nameof(BalanceGroupProperties)); } }
        [Association(@"DbUserNotificationBalanceGroupReferencesDbBalanceGroup")]
        public XPCollection<DbUserNotificationBalanceGroup> UserNotificationBalanceGroups { get { return GetCollection<DbUserNotificationBalanceGroup>(nameof(UserNotificationBalanceGroups)); } }

        public DbBalanceGroup(Session session) : base(session) { }
        /// <summary>
        /// XPO calls this only for objects created in code, not for rows loaded from the database,
        /// so defaults for new groups belong here after the base call.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
