/*
 * Wraps one equipment entry of a set, keyed by an equipment id that can exist before any
 * DbSetEquip row does; SaveData either drops the wrapper from its parent set or writes the set and
 * equipment references onto a persisted object.
 */
using DevExpress.Xpo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class WrapSetEquip : WrapObjectEx
    {
        public new DbSetEquip Object
        {
            get { return (DbSetEquip) base.Object; }
            protected set { base.Object = value; }
        }

        public WrapSet WrapSet { get; private set; }

        public int EquipId { get; set; }

        public WrapSetEquip(WrapSet wrapSet, int equipId) : this(wrapSet, null)
        {
            EquipId = equipId;
        }

        public WrapSetEquip(WrapSet wrapSet, DbSetEquip obj) :base(obj)
        {
            WrapSet = wrapSet;
            if (obj != null) 
                EquipId = obj.EquipId.Id;
        }

        public override void SaveData(Session session, bool saveAs, params object[] args)
        {
            // A removed entry always leaves the parent's list, but its stored row is deleted only
            // on a plain save.
            if (IsRemoved)
            {
                WrapSet.WrapSetEquips.Remove(this);
                if ( saveAs == false)
                    Delete();
                return;
            }
            
            // Save-as, or an entry built from an id alone, gets a new row in this session, so the
            // earlier row is left unchanged.
            if (saveAs || Object == null)
                Object = new DbSetEquip(session);
            Object.SetId       = WrapSet.Object;
            Object.EquipId     = session.GetObjectByKey<DbEquip>(EquipId, true);
        }
    }
}
