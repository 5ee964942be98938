/*
 * Persists one member row of a balance group in the BalanceGroupItem table. Each row belongs to
 * ParentBalanceGroupId and names its member through reference properties: a measure scheme, a
 * scheme list, another balance group or a node. IsSource and SubGroup mark the row inside its
 * parent. ReportObject.GetMeasureSchemes reads only MeasureSchemeId from these rows and skips rows
 * where it is null.
 */
using System.Reflection;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using System.ServiceModel;
namespace ObvaTo.Data.SpDef
{
    /// <summary>
    /// Has no OptimisticLocking, so concurrent updates to an item are last-write-wins.
    /// </summary>
    [Obfuscation(Exclude=true, StripAfterObfuscation=true)]
    [Persistent("BalanceGroupItem"), CustomAttribute("NotNull", "ParentBalanceGroupId")]
    public class DbBalanceGroupItem : XPLiteObject, IIdProvider
    {
        int fId;
        /// <summary>
        /// Key(true) marks the key as generated by the database, so new items are saved without
        /// setting Id.
        /// </summary>
        [Key(true)]
        public int Id
        {
            get { return fId; }
            set { SetPropertyValue<int>("Id", ref fId, value); }
        }
        DbBalanceGroup fParentBalanceGroupId;
        /// <summary>
        /// This is the only column that the class-level NotNull attribute lists as required.
        /// </summary>
        [Association(@"DbBalanceGroupItemReferencesDbBalanceGroup")]
        public DbBalanceGroup ParentBalanceGroupId
        {
            get { return fParentBalanceGroupId; }
            set { SetPropertyValue<DbBalanceGroup>(nameof(ParentBalanceGroupId), ref fParentBalanceGroupId, value); }
        }
        bool fIsSource;
        /// <summary>
        /// A plain flag; this class has no rule on how many items of one group may set it.
        /// </summary>
        public bool IsSource
        {
            get { return fIsSource; }
            set { SetPropertyValue<bool>(nameof(IsSource), ref fIsSource, value); }
        }
        DbMeasureScheme fMeasureSchemeId;
        /// <summary>
        /// The unique index spans scheme, scheme list, nested group, parent, node and SubGroup, so
        /// one parent can hold the same member again only under a different SubGroup.
        /// </summary>
        [Association(@"DbBalanceGroupItemReferencesDbMeasureScheme"), Indexed(@"MeasureSchemeListId;BalanceGroupId;ParentBalanceGroupId;NodeId;SubGroup", Name="iBalanceGroupItem1", Unique=true)]
        public DbMeasureScheme MeasureSchemeId
        {
            get { return fMeasureSchemeId; }
            set { SetPropertyValue<DbMeasureScheme>(nameof(MeasureSchemeId), ref fMeasureSchemeId, value); }
        }
        DbMeasureSchemeList fMeasureSchemeListId;
        /// <summary>
        /// Like the other member references, this one is optional here, because only
        /// ParentBalanceGroupId is listed as NotNull.
        /// </summary>
        [Association(@"DbBalanceGroupItemReferencesDbMeasureSchemeList")]
        public DbMeasureSchemeList MeasureSchemeListId
        {
            get { return fMeasureSchemeListId; }
            set { SetPropertyValue<DbMeasureSchemeList>(nameof(MeasureSchemeListId), ref fMeasureSchemeListId, value); }
        }
        DbBalanceGroup fBalanceGroupId;
        /// <summary>
        /// Refers to a group used as a member inside ParentBalanceGroupId, matching
        /// BalanceGroupItems1 on DbBalanceGroup.
        /// </summary>
        [Association(@"DbBalanceGroupItemReferencesDbBalanceGroup1")]
        public DbBalanceGroup BalanceGroupId
        {
            get { return fBalanceGroupId; }
            set { SetPropertyValue<DbBalanceGroup>(nameof(BalanceGroupId), ref fBalanceGroupId, value); }
        }
        DbNode fNodeId;
        [Association(@"DbBalanceGroupItemReferencesDbNode")]
        public DbNode NodeId
        {
            get { return fNodeId; }
            set { SetPropertyValue<DbNode>(nameof(NodeId), ref fNodeId, value); }
        }
        int fSubGroup;
        /// <summary>
        /// Defaults to 0, so items added without a SubGroup all share subgroup 0 under the unique
        /// index.
        /// </summary>
        public int SubGroup
        {
            get { return fSubGroup; }
            set { SetPropertyValue<int>(nameof(SubGroup), ref fSubGroup, value); }
        }

        /// <summary>
        /// Every item is bound to the session passed in here, both when it is created and when it
        /// is loaded.
        /// </summary>
        public DbBalanceGroupItem(Session session) : base(session) { }
        /// <summary>
        /// Adds nothing to the base; defaults for new items would go after base.AfterConstruction.
        /// </summary>
        public override void AfterConstruction()
        {
            base.AfterConstruction();
        }
    }

}
