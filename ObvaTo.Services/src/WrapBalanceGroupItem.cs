/*
 * Wraps a DbBalanceGroupItem row as plain values so it can be edited apart from its session. The
 * constructor copies the row's flag, subgroup and the Ids of its referenced rows into nullable
 * ints. SaveData writes them back by looking each Id up in the given session, and callers must
 * pass the parent DbBalanceGroup as args[0]. CompareTo gives a field-by-field order over the same
 * values.
 */
using System;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using Google.Protobuf.WellKnownTypes;
using DevExpress.Xpo;
using System.Text.Json.Serialization;

namespace ObvaTo.Services
{
    public class WrapBalanceGroupItem : WrapObjectEx, IComparable
    {
        /// <summary>
        /// Hides the base Object with a typed view; assigning a row of any other type here is not
        /// possible, and reading casts the base value.
        /// </summary>
        public new DbBalanceGroupItem Object { get => (DbBalanceGroupItem)base.Object; protected set => base.Object = value; }
        public bool IsSource { get; set; }
        public int? MeasureSchemeId { get; set; }
        public int? MeasureSchemeListId { get; set; }
        public int? BalanceGroupId { get; set; }
        public int? NodeId { get; set; }
        public BalanceSubGroupEnum SubGroup { get; set; }
        /// <summary>
        /// With a null row every field keeps its default: IsSource false, all Ids null and SubGroup
        /// the enum value 0.
        /// </summary>
        public WrapBalanceGroupItem(DbBalanceGroupItem obj):base(obj)
        {
            if (Object != null)
            {
                IsSource = Object.IsSource;
                MeasureSchemeId = Object.MeasureSchemeId?.Id;
                MeasureSchemeListId = Object.MeasureSchemeListId?.Id;
                BalanceGroupId = Object.BalanceGroupId?.Id;
                NodeId = Object.NodeId?.Id;
                SubGroup = (BalanceSubGroupEnum)Object.SubGroup;
            }
        }
        /// <summary>
        /// A removed item is deleted only on a plain save; on saveAs it is skipped, so the copy
        /// simply lacks it. saveAs always builds a new row, leaving the original untouched.
        /// </summary>
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                if (!saveAs)
                    Delete();
                return;
            }

            if (saveAs || Object == null)
                Object = new DbBalanceGroupItem(session);

            Object.ParentBalanceGroupId = (DbBalanceGroup)args[0];
            Object.IsSource = IsSource;
            Object.SubGroup = (int)SubGroup;
            // A null Id clears the reference; otherwise the row is fetched by key from the same
            // session that owns Object.
            Object.MeasureSchemeId = MeasureSchemeId == null ?
                null : session.GetObjectByKey<DbMeasureScheme>(MeasureSchemeId.Value, true);
            Object.MeasureSchemeListId = MeasureSchemeListId == null ?
                null : session.GetObjectByKey<DbMeasureSchemeList>(MeasureSchemeListId.Value, true);
            Object.BalanceGroupId = BalanceGroupId == null ?
                null : session.GetObjectByKey<DbBalanceGroup>(BalanceGroupId.Value, true);
            Object.NodeId = NodeId == null ?
                null : session.GetObjectByKey<DbNode>(NodeId.Value, true);

            // A UnitOfWork keeps track of changed objects and writes them on commit, so only other
            // session kinds need an explicit Save here.
            if(!(session is UnitOfWork))
            {
                session.Save(Object);
            }
        }



        /// <summary>
        /// A null argument or one whose runtime type differs (even a subclass) gives -1. Otherwise
        /// IsSource orders first (false before true), then each Id with null before any value, then
        /// SubGroup. Example: two items equal except MeasureSchemeId null versus 5 compare as -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj == null || obj.GetType() != GetType())
                return -1;

            var c = (WrapBalanceGroupItem)obj;

            var cmp = IsSource.CompareTo(c.IsSource);
            if (cmp == 0)
            {
                cmp = Nullable.Compare(MeasureSchemeId, c.MeasureSchemeId);
                if (cmp == 0)
                {
                    cmp = Nullable.Compare(MeasureSchemeListId, c.MeasureSchemeListId);
                    if (cmp == 0)
                    {
                        cmp = Nullable.Compare(BalanceGroupId, c.BalanceGroupId);
                        if (cmp == 0)
                        {
                            cmp = Nullable.Compare(NodeId, c.NodeId);
                            if (cmp == 0)
                            {
                                cmp = SubGroup.CompareTo(c.SubGroup);
                            }
                        }
                    }
                }
            }

            return cmp;
        }
    }
}
