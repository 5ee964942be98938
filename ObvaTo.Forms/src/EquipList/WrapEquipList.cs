/*
 * Wraps a stored equipment list record for editing, holding its name and a set of wrappers for its
 * items. LoadData fills the item set from the session once per instance, and SaveData writes the
 * name back, then saves each item wrapper.
 */
#region

using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

#endregion

namespace ObvaTo.Forms.EquipList
{
    public class WrapEquipList : WrapObjectEx
    {
        public DbEquipList Object
        {
            get { return (DbEquipList)base.Object; }
            protected set { base.Object = value; }
        }

        public string Name { get; set; }

        public HashSet<WrapEquipListItem> WrapEquipListItems { get; private set; }

        public WrapEquipList(DbEquipList obj = null)
            : base(obj)
        {
            WrapEquipListItems = new HashSet<WrapEquipListItem>();

            if (obj == null) return;

            Name = obj.Name;
        }

        public override void LoadData(Session session)
        {
            // Loading happens at most once, so a later call does not query the items again.
            if (IsDataLoaded)
                return;

            if (Object == null)
                return;

            XPQuery<DbEquipListItem> q = new XPQuery<DbEquipListItem>(session);
            foreach (var eli in q.Where(i => i.EquipListId == Object))
            {
                WrapEquipListItems.Add(new WrapEquipListItem(this, eli));
            }
            IsDataLoaded = true;
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            if (IsRemoved)
            {
                // In save-as mode a removed list is skipped, leaving the stored record alone;
                // either way its items are not saved.
                if (!saveAs)
                    Delete();
                return;
            }
            else
            {
                // Save-as always makes a new record, so the stored original keeps its name.
                if (saveAs || Object == null)
                    Object = new DbEquipList(session);

                Object.Name = Name;
                session.Save(Object);
            }

            // Iterating a copy lets the set change during item saves without breaking the loop.
            foreach (var wEquipListItem in WrapEquipListItems.ToArray())
            {
                wEquipListItem.SaveData(session, saveAs);
            }
        }
    }
}
