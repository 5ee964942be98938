/*
 * Holds one entry of a measure scheme list and copies the referenced measure scheme, its node,
 * address chain, consumer and last editor into plain read-only values for display. An entry is
 * built either from a bare scheme, with no stored row yet, or from a stored list row, and both
 * paths end in FillData(DbMeasureScheme). SaveData is driven by the owning WrapMeasureSchemeList
 * and links the row to that list's current stored Object, so the list must be saved first.
 */
using System.Linq;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services
{
    public class WrapMeasureSchemeListItem : WrapObjectEx
    {
        public new DbMeasureSchemeListItem Object { get => (DbMeasureSchemeListItem)base.Object; protected set => base.Object = value; }

        public WrapMeasureSchemeList WrapMeasureSchemeList { get; private set; }

        //DbMeasureSchemeListItem
        public int MeasureSchemeId { get; private set; }

        // DbMeasureScheme
        public int? EquipId { get; private set; }
        public int NodeId { get; private set; }
        public int[] AddressIds { get; private set; }
        public int? UserIdLastEdit { get; private set; }
        public int? ConsumerId { get; private set; }
        public string NodeFullName { get; private set; }
        public string MeasureSchemeFullName { get; private set; }
        public SchemeSystemTypeEnum SystemType { get; private set; }

        public string Note { get; private set; }

        public DateTime? TimeCreate { get; private set; }
        public DateTime? TimeLastEdit { get; private set; }
        public string UserNameLastEdit { get; private set; }

        public double? Longitude { get; private set; }
        public double? Latitude { get; private set; }

        public string Consumer { get; private set; }

        /// <summary>
        /// Starts without a stored row, so the first SaveData creates one.
        /// </summary>
        public WrapMeasureSchemeListItem(WrapMeasureSchemeList wrapMeasureSchemeList, DbMeasureScheme measureScheme) : base(null)
        {
            WrapMeasureSchemeList = wrapMeasureSchemeList;
            FillData(measureScheme);
        }

        public WrapMeasureSchemeListItem(WrapMeasureSchemeList wrapMeasureSchemeList, DbMeasureSchemeListItem obj) : base(obj)
        {
            WrapMeasureSchemeList = wrapMeasureSchemeList;
            FillData(obj);
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                // Takes itself out of the owner's set, which is why the owner iterates over a
                // copy.
                WrapMeasureSchemeList.WrapMeasureSchemeListItems.Remove(this);
                if (!saveAs)
                {
                    Delete();
                }
            } else
            {
                // A new row is needed for save-as and for entries made from a bare scheme.
                if (saveAs || Object == null)
                {
                    Object = new DbMeasureSchemeListItem(session);
                }
                Object.MeasureSchemeListId = WrapMeasureSchemeList.Object;
                // The scheme is looked up by its id in this session, with the second argument
                // forcing a database read.
                Object.MeasureSchemeId = session.GetObjectByKey<DbMeasureScheme>(MeasureSchemeId, true);
            }
        }

        /// <summary>
        /// Replaces the stored row and leaves the copied values untouched.
        /// </summary>
        public void Assign(DbMeasureSchemeListItem dbMeasureSchemeListItem)
        {
            Object = dbMeasureSchemeListItem;
        }

        /// <summary>
        /// Copies values from the scheme that the row points to.
        /// </summary>
        public void FillData(DbMeasureSchemeListItem dbMeasureSchemeListItem)
        {
            FillData(dbMeasureSchemeListItem.MeasureSchemeId);
        }

        public void FillData(DbMeasureScheme measureScheme)
        {
            MeasureSchemeId = measureScheme.Id;
            // Null when the scheme has no node-equipment link.
            EquipId = measureScheme.NodeEquipId?.EquipId.Id;
            MeasureSchemeFullName = measureScheme.FullName;
            SystemType = (SchemeSystemTypeEnum)measureScheme.SchemeId.SystemType;

            Note = measureScheme.Note;

            TimeCreate = measureScheme.TimeCreateUtc?.GetDateTimeToLocal();
            TimeLastEdit = measureScheme.TimeLastEditUtc?.GetDateTimeToLocal();
            
            // Id and name are set together and cleared together, so a refill never keeps a stale
            // editor.
            if (measureScheme.UserIdLastEdit != null)
            {
                UserIdLastEdit = measureScheme.UserIdLastEdit.Id;
                UserNameLastEdit = measureScheme.UserIdLastEdit.FullName;
            } else
            {
                UserIdLastEdit = null;
                UserNameLastEdit = null;
            }

            NodeId = measureScheme.NodeId.Id;
            NodeFullName = measureScheme.NodeId.FullName;

            var addressIds = new HashSet<int>();
            // Walks from the node's address up the parent links until one is null. A node address
            // 12 under 3 under none gives ids 12 and 3, and the set keeps each id once.
            for (var addr = measureScheme.NodeId.AddressId; addr != null; addr = addr.AddressId)
            {
                addressIds.Add(addr.Id);
            }

            AddressIds = addressIds.ToArray();

            Longitude = measureScheme.Longitude;
            Latitude = measureScheme.Latitude;
            // Both consumer values are null when the node has no consumer.
            ConsumerId = measureScheme.NodeId.ConsumerId?.Id;
            Consumer = measureScheme.NodeId.ConsumerId?.Name;
        }
    }
}
