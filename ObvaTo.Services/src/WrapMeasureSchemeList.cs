/*
 * Wraps a stored measure scheme list for editing: it holds a copy of the name and a set of item
 * wrappers that LoadData fills once from the session and SaveData writes back. Items are marked
 * removed rather than taken out of the set, so GetItems and GetItemsEquipIds filter them out. The
 * list's SaveData stores the list row before calling each item's SaveData, because items link to
 * the list's current stored Object.
 */
using System.Linq;
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Services
{
    public class WrapMeasureSchemeList : WrapObjectEx, INameProvider
    {
        public new DbMeasureSchemeList Object { get => (DbMeasureSchemeList)base.Object; protected set => base.Object = value; }
        public string Name { get; set; }
        public HashSet<WrapMeasureSchemeListItem> WrapMeasureSchemeListItems { get; private set; }
        /// <summary>
        /// Rebuilt on every read from live items that have an EquipId, grouped by that id. Items
        /// with EquipIds 5, 5 and 7 plus one without an EquipId give {5: [two items], 7: [one
        /// item]}.
        /// </summary>
        public ReadOnlyDictionary<int, WrapMeasureSchemeListItem[]> GetItemsEquipIds
        {
            get
            {
                return new ReadOnlyDictionary<int, WrapMeasureSchemeListItem[]>(WrapMeasureSchemeListItems
                    .Where(it => !it.IsRemoved)
                    .Where(it => it.EquipId.HasValue)
                    .GroupBy(it => it.EquipId.Value)
                    .ToDictionary(it => it.Key, it => it.ToArray()));
            }
        }

        public HashSet<WrapMeasureSchemeListItem> GetItems()
        {
            return WrapMeasureSchemeListItems.Where(it => !it.IsRemoved).ToHashSet();
        }

        public WrapMeasureSchemeList(DbMeasureSchemeList obj = null) : base(obj)
        {
            WrapMeasureSchemeListItems = new HashSet<WrapMeasureSchemeListItem>();

            if (obj != null)
            {
                Name = obj.Name;
            }
        }

        public override void LoadData(Session session)
        {
            // IsDataLoaded stops a second call from adding duplicate wrappers, and a list with no
            // stored object has nothing to query.
            if (!IsDataLoaded && Object != null)
            {
                foreach (var i in session.Query<DbMeasureSchemeListItem>().Where(it => it.MeasureSchemeListId == Object))
                {
                    WrapMeasureSchemeListItems.Add(new WrapMeasureSchemeListItem(this, i));
                }

                IsDataLoaded = true;
            }
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // A removed list is deleted only on a plain save, and in both cases its items are not
            // saved.
            if (IsRemoved)
            {
                if (!saveAs)
                {
                    Delete();
                }
                return;
            } else
            {
                // Save-as always writes a new row, so the loaded row is not modified here.
                if (saveAs || Object == null)
                {
                    Object = new DbMeasureSchemeList(session);
                }
                
                Object.Name = Name;

                session.Save(Object);
            }

            // Iterates over a copy because an item's SaveData can remove itself from this set.
            foreach (var i in WrapMeasureSchemeListItems.ToArray())
            {
                i.SaveData(session, saveAs);
            }
        }
    }
}
