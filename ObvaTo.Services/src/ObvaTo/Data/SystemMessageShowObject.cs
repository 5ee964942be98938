/*
 * Wraps either one of three preset groupings or a single database entity as a value that can be
 * shown by name and compared. The presets are built once in the static constructor. Entity
 * wrappers come from FormDb, which creates a DbObject-typed instance and lets FillData copy the
 * entity's Id, display name and XPO class info according to its runtime type. Equality and hashing
 * use only Type, ClassInfo and Id, so two wrappers built separately for the same entity compare
 * equal and act as the same key.
 */
using System;
using DevExpress.Xpo;
using DevExpress.Xpo.Metadata;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    
    public class SystemMessageShowObject
    {
        /// <summary>
        /// Shared instance for the All type; no Name is set for it, so its ToString returns null.
        /// </summary>
        public static SystemMessageShowObject All { get; private set; }
        public static SystemMessageShowObject AllEquips { get; private set; }
        public static SystemMessageShowObject AllMeaureSchemes { get; private set; }

        /// <summary>
        /// The presets keep Id 0 and a null ClassInfo, so they differ from each other only by Type.
        /// </summary>
        static SystemMessageShowObject()
        {
            All = new SystemMessageShowObject(SystemMessageShowObjectTypeEnum.All);
            AllEquips = new SystemMessageShowObject(SystemMessageShowObjectTypeEnum.AllEquips){Name = "Приборы"};
            AllMeaureSchemes = new SystemMessageShowObject(SystemMessageShowObjectTypeEnum.AllMeasureSchemes){Name = "Точки учета"};
        }

        public SystemMessageShowObjectTypeEnum Type { get; private set; }
        public int Id { get; private set; }
        public string Name { get; private set; }       
        public XPClassInfo ClassInfo { get; private set; }

        /// <summary>
        /// Private, so instances come only from the three presets and from FormDb.
        /// </summary>
        private SystemMessageShowObject(SystemMessageShowObjectTypeEnum type)
        {
            Type = type;
        }

        public static SystemMessageShowObject FormDb(object dbObject)
        {
            var res = new SystemMessageShowObject(SystemMessageShowObjectTypeEnum.DbObject);
            res.FillData(dbObject);
            return res;
        }

        /// <summary>
        /// Branches are tested in order and the first match wins, so a subtype of a class listed
        /// later would take the earlier branch. Null throws NullReferenceException, and an unlisted
        /// type throws InvalidOperationException before any field is changed. Equipment, measure
        /// schemes, nodes and addresses supply a longer name property, while the other types use
        /// Name.
        /// </summary>
        public void FillData(object dbObject)
        {
            if (dbObject == null) throw new NullReferenceException(nameof(dbObject));
            if (dbObject is SpDef.DbEquip equip)
            {
                Id = equip.Id;
                Name = equip.FullName;
                ClassInfo = equip.ClassInfo;
            }
            else if (dbObject is SpDef.DbGroupConnection group)
            {
                Id = group.Id;
                Name = group.Name;
                ClassInfo = group.ClassInfo;
            }
            else if (dbObject is SpDef.DbSystemNode systemNode)
            {
                Id = systemNode.Id;
                Name = systemNode.Name;
                ClassInfo = systemNode.ClassInfo;
            }
            else if (dbObject is SpDef.DbEquipList equipList)
            {
                Id = equipList.Id;
                Name = equipList.Name;
                ClassInfo = equipList.ClassInfo;
            }
            else if (dbObject is SpDef.DbMeasureScheme measureScheme)
            {
                Id = measureScheme.Id;
                Name = measureScheme.FullNameWithNode;
                ClassInfo = measureScheme.ClassInfo;
            }
            else if (dbObject is SpDef.DbNode node)
            {
                Id = node.Id;
                Name = node.FullName;
                ClassInfo = node.ClassInfo;
            }
            else if (dbObject is SpDef.DbAddress address)
            {
                Id = address.Id;
                Name = address.FullName;
                ClassInfo = address.ClassInfo;
            }
            else if (dbObject is SpDef.DbMeasureSchemeList measureSchemeList) 
            {
                Id = measureSchemeList.Id;
                Name = measureSchemeList.Name;
                ClassInfo = measureSchemeList.ClassInfo;
            }
            else if (dbObject is SpDef.DbMeasureSchemeGroup measureSchemeGroup) 
            {
                Id = measureSchemeGroup.Id;
                Name = measureSchemeGroup.Name;
                ClassInfo = measureSchemeGroup.ClassInfo;
            } 
            else if (dbObject is SpDef.DbBalanceGroup balanceGroup)
            {
                Id = balanceGroup.Id;
                Name = balanceGroup.Name;
                ClassInfo = balanceGroup.ClassInfo;
            }
            else
            {
                throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// XORs the same three values that EqualsInternal compares. A preset has a null ClassInfo
        /// and Id 0, so its hash is just the hash of its Type.
        /// </summary>
        public override int GetHashCode()
        {
            var hashcode = Type.GetHashCode();
            if (ClassInfo != null) hashcode = hashcode ^ ClassInfo.GetHashCode();
            hashcode = hashcode ^ Id.GetHashCode();
            return hashcode;
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// An argument that is not a SystemMessageShowObject becomes null through the as cast, so
        /// it compares unequal to this instance.
        /// </summary>
        public override bool Equals(object obj)
        {
            return EqualsInternal(this, obj as SystemMessageShowObject);
        }

        public static bool operator ==(SystemMessageShowObject left, SystemMessageShowObject right)
        {
            return EqualsInternal(left, right);
        }

        public static bool operator !=(SystemMessageShowObject left, SystemMessageShowObject right)
        {
            return !EqualsInternal(left, right);
        }

        /// <summary>
        /// Two nulls are equal, and exactly one null is unequal. ClassInfo is compared by
        /// reference, so entities of different classes that share an Id, such as a node and an
        /// address both with Id 7, stay distinct.
        /// </summary>
        private static bool EqualsInternal(SystemMessageShowObject obj1, SystemMessageShowObject obj2)
        {
            if (ReferenceEquals(obj1, null) && ReferenceEquals(obj2, null)) return true;
            return !ReferenceEquals(obj1, null) && !ReferenceEquals(obj2, null) && obj1.Type == obj2.Type && ReferenceEquals(obj1.ClassInfo, obj2.ClassInfo) && obj1.Id == obj2.Id;
        }
    }
}
