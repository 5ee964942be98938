/*
 * Identifies the object a system message refers to by a pair of object type and integer id, and
 * gives that pair value semantics so it can be a dictionary key (as SystemMessageObjectSource uses
 * it) and be sorted. It turns the pair into an XPO filter criterion and into an XML element with
 * two attributes, and reads it back. It can also be built from any other ISystemMessageObject or
 * from one of four database entity types. The enum is cast to byte in both the criterion and the
 * XML, and FromXml reads it back with byte.Parse.
 */
using System;
using System.Xml.Linq;
using DevExpress.Data.Filtering;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemMessageObject : ISystemMessageObject, IComparable
    {
        public SystemMessageObjectTypeEnum ObjectType { get; set; }
        public int ObjectId { get; set; }

        public SystemMessageObject(SystemMessageObjectTypeEnum objectType, int objectId)
        {
            ObjectType = objectType;
            ObjectId = objectId;
        }

        #region ==== EqHash ====
        /// <summary>
        /// XOR of both parts, so pairs that Equals treats as equal always get equal hashes.
        /// </summary>
        public override int GetHashCode()
        {
            return this.ObjectType.GetHashCode() ^ this.ObjectId.GetHashCode();
        }
        public override bool Equals(object obj)
        {
            // Null, or any other type, is unequal. This includes other ISystemMessageObject
            // implementations such as SystemMessageRow, even with the same type and id.
            if (!(obj is SystemMessageObject sp))
            {
                return false;
            }

            return this.ObjectType.Equals(sp.ObjectType) && this.ObjectId.Equals(sp.ObjectId);
        }
        #endregion

        #region ==== CompareTo ====
        /// <summary>
        /// Orders by object type first and then by id. For example, two Equip entries with ids 5
        /// and 9 have equal types, so the id comparison returns a negative value and 5 sorts first.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is SystemMessageObject sp))
            {
                // A null or foreign argument returns -1, so this instance always sorts before it.
                return -1;
            }

            var typeComp = this.ObjectType.CompareTo(sp.ObjectType);
            if (typeComp != 0)
            {
                return typeComp;
            }

            var objCom = this.ObjectId.CompareTo(sp.ObjectId);
            return objCom;
        }
        #endregion

        public override string ToString()
        {
            return $"{ObjectType} Id:{ObjectId}";
        }

        #region ==== LinqXpo ====
        public CriteriaOperator GetCriteria()
        {
            // The type is passed as a byte parameter, the same cast used when
            // DbSystemMessage.ObjectType is read back into the enum.
            return CriteriaOperator.Parse("[ObjectType] = ? And [ObjectId] = ?", (byte)ObjectType, ObjectId);
        }

        /// <summary>
        /// Produces an element such as name with ObjectType="3" ObjectId="42". The attribute names
        /// come from the property names, so FromXml looks up the same names.
        /// </summary>
        public XElement ToXml(string name)
        {
            var el = new XElement(name, 
                new XAttribute(nameof(ObjectType), (byte)ObjectType), 
                new XAttribute(nameof(ObjectId), ObjectId));
            return el;
        }

        public static SystemMessageObject FromXml(XElement element)
        {
            // A missing attribute fails on .Value with NullReferenceException. Non-numeric text
            // throws FormatException, and a type above 255 throws OverflowException.
            var item = new SystemMessageObject(
                (SystemMessageObjectTypeEnum)byte.Parse(element.Attribute(nameof(ObjectType)).Value),
                int.Parse(element.Attribute(nameof(ObjectId)).Value));

            return item;
        }

        public static SystemMessageObject FromOther(ISystemMessageObject other)
        {
            // Copies only type and id, turning e.g. a SystemMessageRow into a key that works with
            // this class's equality and hashing.
            return new SystemMessageObject(other.ObjectType, other.ObjectId);
        }
        #endregion

        #region ==== Helper ====
        public static SystemMessageObject FromEquip(int id)
        {
            return new SystemMessageObject(SystemMessageObjectTypeEnum.Equip, id);
        }
        public static SystemMessageObject FromGroupConnection(int id)
        {
            return new SystemMessageObject(SystemMessageObjectTypeEnum.GroupConnection, id);
        }
        public static SystemMessageObject FromSystemNode(int id)
        {
            return new SystemMessageObject(SystemMessageObjectTypeEnum.SystemNode, id);
        }
        public static SystemMessageObject FromMeasureScheme(int id)
        {
            return new SystemMessageObject(SystemMessageObjectTypeEnum.MeasureScheme, id);
        }
        
        /// <summary>
        /// Each overload tags the entity's Id with the object type matching that entity class.
        /// </summary>
        public static SystemMessageObject FromDb(DbEquip db)
        {
            return FromEquip(db.Id);
        }
        public static SystemMessageObject FromDb(DbGroupConnection db)
        {
            return FromGroupConnection(db.Id);
        }
        public static SystemMessageObject FromDb(DbSystemNode db)
        {
            return FromSystemNode(db.Id);
        }
        public static SystemMessageObject FromDb(DbMeasureScheme db)
        {
            return FromMeasureScheme(db.Id);
        }
        #endregion
    }
}
