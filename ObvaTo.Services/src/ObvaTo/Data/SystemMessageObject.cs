/*
 * Represents a target of a system message: either one of three shared catch-all markers or one
 * database record identified by its XPO class and Id. FormDb builds a record-backed instance
 * through FillData, which reads the Id, a display name and the class metadata from one of eight
 * persistent types. Equals, the == and != operators and GetHashCode all rest on the same triple of
 * Type, ClassInfo reference and Id, so instances can act as dictionary or set keys.
 */
namespace ObvaTo.Data
{
    public class SystemMessageObject
    {
        /// <summary>
        /// Shared markers created once in the static constructor with Id 0 and no ClassInfo, so
        /// among themselves they differ only by Type.
        /// </summary>
        public static SystemMessageObject All { get; private set; }
        public static SystemMessageObject AllEquips { get; private set; }
        public static SystemMessageObject AllMeaureSchemes { get; private set; }

        public SystemMessageObjectTypeEnum Type { get; private set; }
        public int Id { get; private set; }
        public string Name { get; private set; }
        public DevExpress.Xpo.Metadata.XPClassInfo ClassInfo { get; private set; }
        static SystemMessageObject()
        {
            // All gets no Name, so its ToString returns null, unlike the two other markers.
            All = new SystemMessageObject(SystemMessageObjectTypeEnum.All);
            AllEquips = new SystemMessageObject(SystemMessageObjectTypeEnum.AllEquips) { Name = "Все приборы" };
            AllMeaureSchemes = new SystemMessageObject(SystemMessageObjectTypeEnum.AllMeasureSchemes) { Name = "Все схемы измерений" };
        }

        /// <summary>
        /// Конструктор универсального объекта
        /// </summary>
        /// <param name="type"></param>
        private SystemMessageObject(SystemMessageObjectTypeEnum type)
        {
            Type = type;
        }
        /// <summary>
        /// Из объекта базы данных
        /// </summary>
        /// <param name="dbObject"></param>
        public static SystemMessageObject FormDb(object dbObject)
        {
            // Type is DbObject before FillData runs, so a record-backed instance never equals a
            // catch-all marker even if its Id and ClassInfo happened to match.
            SystemMessageObject temp = new SystemMessageObject(SystemMessageObjectTypeEnum.DbObject);
            temp.FillData(dbObject);
            return temp;
        }
        /// <summary>
        /// Overwrites Id, Name and ClassInfo in place; since they feed GetHashCode, calling it on
        /// an instance already held in a hash-based collection changes its hash and that collection
        /// can no longer find it.
        /// </summary>
        public void FillData(object dbObject)
        {
            // A null argument raises NullReferenceException with a message, leaving the current
            // values untouched.
            if (dbObject == null)
                throw new System.NullReferenceException("База данных не определена.");

            // Branches are tested in order and the first match wins, so an object matching several
            // checks is handled by the earliest; equipment, nodes and addresses take FullName,
            // measure schemes FullNameWithNode, the rest Name, and any other type throws
            // InvalidOperationException.
            if (dbObject is SpDef.DbEquip)
            {
                this.Id = ((SpDef.DbEquip)dbObject).Id;
                this.Name = ((SpDef.DbEquip)dbObject).FullName;
                this.ClassInfo = ((DevExpress.Xpo.PersistentBase)(SpDef.DbEquip)dbObject).ClassInfo;
            }
            else if (dbObject is SpDef.DbGroupConnection)
            {
                this.Id = ((SpDef.DbGroupConnection)dbObject).Id;
                this.Name = ((SpDef.DbGroupConnection)dbObject).Name;
                this.ClassInfo = ((DevExpress.Xpo.PersistentBase)(SpDef.DbGroupConnection)dbObject).ClassInfo;
            }
            else if (dbObject is SpDef.DbSystemNode)
            {
                this.Id = ((SpDef.DbSystemNode)dbObject).Id;
                this.Name = ((SpDef.DbSystemNode)dbObject).Name;
                this.ClassInfo = ((DevExpress.Xpo.PersistentBase)(SpDef.DbSystemNode)dbObject).ClassInfo;
            }
            else if (dbObject is SpDef.DbEquipList)
            {
                this.Id = ((SpDef.DbEquipList)dbObject).Id;
                this.Name = ((SpDef.DbEquipList)dbObject).Name;
                this.ClassInfo = ((DevExpress.Xpo.PersistentBase)(SpDef.DbEquipList)dbObject).ClassInfo;
            }
            else if (dbObject is SpDef.DbMeasureScheme)
            {
                this.Id = ((SpDef.DbMeasureScheme)dbObject).Id;
                this.Name = ((SpDef.DbMeasureScheme)dbObject).FullNameWithNode;
                this.ClassInfo = ((DevExpress.Xpo.PersistentBase)(SpDef.DbMeasureScheme)dbObject).ClassInfo;
            }
            else if (dbObject is SpDef.DbNode)
            {
                this.Id = ((SpDef.DbNode)dbObject).Id;
                this.Name = ((SpDef.DbNode)dbObject).FullName;
                this.ClassInfo = ((DevExpress.Xpo.PersistentBase)(SpDef.DbNode)dbObject).ClassInfo;
            }
            else if (dbObject is SpDef.DbAddress)
            {
                this.Id = ((SpDef.DbAddress)dbObject).Id;
                this.Name = ((SpDef.DbAddress)dbObject).FullName;
                this.ClassInfo = ((DevExpress.Xpo.PersistentBase)(SpDef.DbAddress)dbObject).ClassInfo;
            }
            else if (dbObject is SpDef.DbMeasureSchemeList)
            {
                this.Id = ((SpDef.DbMeasureSchemeList)dbObject).Id;
                this.Name = ((SpDef.DbMeasureSchemeList)dbObject).Name;
                this.ClassInfo = ((DevExpress.Xpo.PersistentBase)(SpDef.DbMeasureSchemeList)dbObject).ClassInfo;
            }
            else
                throw new System.InvalidOperationException();
        }

        /// <summary>
        /// XORs the hash of Type, of ClassInfo when present, and of Id; for a marker ClassInfo is
        /// null and Id 0 hashes to 0, so the result is the Type hash alone. Equal objects share a
        /// hash because Equals compares the same fields.
        /// </summary>
        public override int GetHashCode()
        {
            int hash = this.Type.GetHashCode();
            if (this.ClassInfo != null)
                hash = hash ^ this.ClassInfo.GetHashCode();
            hash = hash ^ this.Id.GetHashCode();
            return hash;
        }

        public override string ToString()
        {
            return this.Name;
        }

        public override bool Equals(object obj)
        {
            // An argument of another type becomes null through as, so the comparison returns
            // false.
            return CheckEqual(this, obj as SystemMessageObject);
        }
        
        public static bool operator ==(SystemMessageObject left, SystemMessageObject right)
        {
            return CheckEqual(left, right);
        }
        public static bool operator !=(SystemMessageObject left, SystemMessageObject right)
        {
            return !CheckEqual(left, right);
        }
        /// <summary>
        /// Two nulls are equal and a single null is unequal; the object casts avoid recursing into
        /// the overloaded ==. ClassInfo is compared by reference, so for example two DbEquip loads
        /// with Id 5 are equal only when they share one ClassInfo instance.
        /// </summary>
        private static bool CheckEqual(SystemMessageObject left, SystemMessageObject right)
        {
            if ((object)left == null && (object)right == null)
                return true;
            return ((object)left != null && (object)right != null && left.Type == right.Type && (object)left.ClassInfo == (object)right.ClassInfo && left.Id == right.Id);
        }
    }
}
