/*
 * Edits a named, ordered group of measure schemes. The group loads its items as soon as it wraps
 * an existing row, ordered by their stored Number. On save the list position of each item becomes
 * its Number: stored rows are reused by matching position, missing ones are created and any left
 * over are deleted.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using Google.Protobuf.WellKnownTypes;
using System.Linq;
using DevExpress.Xpo;
using System.Text.Json.Serialization;

namespace ObvaTo.Services
{
    public class WrapMeasureSchemeGroup : WrapObjectEx
    {
        public new DbMeasureSchemeGroup Object { get => (DbMeasureSchemeGroup)base.Object; protected set => base.Object = value; }
        public string Name { get; set; }
        public string Note { get; set; }
        public List<WrapMeasureSchemeGroupItem> Items { get; private set; } = new List<WrapMeasureSchemeGroupItem>();

        public WrapMeasureSchemeGroup(DbMeasureSchemeGroup obj) : base(obj)
        {
            if (Object != null)
            {
                this.Name = Object.Name;
                this.Note = Object.Note;
                LoadData(Object.Session);
            }
        }

        /// <summary>
        /// ToArray runs the query before OrderBy, so sorting happens in memory; Items is replaced
        /// rather than appended to.
        /// </summary>
        public override void LoadData(Session session)
        {
            if (!IsDataLoaded)
                if (Object != null)
                {
                    Items = session.Query<DbMeasureSchemeGroupItem>()
                        .Where(it => it.MeasureSchemeGroupId == Object)
                        .ToArray()
                        .OrderBy(it => it.Number)
                        .Select(it => new WrapMeasureSchemeGroupItem(it)).ToList();
                    IsDataLoaded = true;
                }
        }
        /// <summary>
        /// Existing rows are gathered only when updating an existing group. On saveAs the set stays
        /// null, so new rows are always made and nothing is deleted. Example: stored Numbers 0, 1,
        /// 2 and two items reuse rows 0 and 1 and delete row 2.
        /// </summary>
        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            List<DbMeasureSchemeGroupItem> dbRemovedItems = null;
            if (Object != null && !saveAs)
            {
                dbRemovedItems = session.Query<DbMeasureSchemeGroupItem>()
                    .Where(it => it.MeasureSchemeGroupId == Object)
                    .ToList();
            }

            // When the group is removed, its stored item rows remain in the set and are deleted at
            // the end along with it.
            if(IsRemoved)
            {
                if (!saveAs)
                    Delete();
            }
            else
            {
                if (saveAs || Object == null)
                    Object = new DbMeasureSchemeGroup(session);

                Object.Name = Name;
                Object.Note = Note;

                for (int i = 0; i < Items.Count; i++)
                {
                    var item = Items[i];

                    // Matching is by position alone, so moving an item only relinks the row at
                    // that Number to another scheme.
                    var dbItem = dbRemovedItems?.FirstOrDefault(it => it.Number == i);
                    if(dbItem == null)
                    {
                        dbItem = new DbMeasureSchemeGroupItem(session);
                        dbItem.MeasureSchemeGroupId = Object;
                        dbItem.Number = i;
                    }
                    else
                    {
                        dbRemovedItems.Remove(dbItem);
                    }
                    dbItem.MeasureSchemeId = session.GetObjectByKey<DbMeasureScheme>(item.MeasureSchemeId);
                }
            }
            dbRemovedItems?.ForEach(it => it.Delete());

        }
    }


    /// <summary>
    /// Holds one scheme reference with display names. CompareTo uses as, so subclasses compare
    /// normally, while other types give -1; order is by MeasureSchemeId only.
    /// </summary>
    public class WrapMeasureSchemeGroupItem : WrapObject, IComparable
    {
        public new DbMeasureSchemeGroupItem Object { get => (DbMeasureSchemeGroupItem)base.Object; protected set => base.Object = value; }

        public int MeasureSchemeId { get; set; }
        public string MeasureSchemeFullName { get; private set; }
        public string NodeFullName { get; private set; }

        public WrapMeasureSchemeGroupItem(DbMeasureSchemeGroupItem obj):base(obj)
        {
            if (Object != null)
            {
                FillData(Object.MeasureSchemeId);
            }
        }

        public WrapMeasureSchemeGroupItem(DbMeasureScheme measureScheme) : base(null)
        {
            FillData(measureScheme);
        }

        /// <summary>
        /// The scheme's NodeId must be set, since its FullName is read.
        /// </summary>
        public void FillData(DbMeasureScheme measureScheme)
        {
            MeasureSchemeId = measureScheme.Id;
            MeasureSchemeFullName = measureScheme.FullName;
            NodeFullName = measureScheme.NodeId.FullName;
        }

        public int CompareTo(object obj)
        {
            var c = obj as WrapMeasureSchemeGroupItem;
            if (c == null)
                return -1;

            return MeasureSchemeId.CompareTo(c.MeasureSchemeId);
        }
    }
}
