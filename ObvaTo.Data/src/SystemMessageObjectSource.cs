/*
 * Collects the objects whose system messages should be selected, each with a set of filter flags,
 * and turns the collection into one XPO criterion. Adding an object that is already present
 * intersects its flags with the new ones, so a flag survives only if every addition asked for it.
 * GetCriteria ORs one clause per group of equal object type and flags. Each clause restricts the
 * type and the id list and, when SkipAssvEquipDriver is set, excludes messages of type Assv.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data.Filtering;
using DevExpress.Xpo.DB;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class SystemMessageObjectSource : Dictionary<SystemMessageObject, SystemMessageFilterEnum>
    {
        public void AddObjects(IEnumerable<KeyValuePair<SystemMessageObject, SystemMessageFilterEnum>> objs)
        {
            foreach (var it in objs)
            {
                AddObject(it.Key, it.Value);
            }
        }

        public void AddObject(SystemMessageObjectTypeEnum objectType, int objectId, SystemMessageFilterEnum filter = SystemMessageFilterEnum.None)
        {
            AddObject(new SystemMessageObject(objectType, objectId), filter);
        }

        public void AddObject(SystemMessageObject obj, SystemMessageFilterEnum filter)
        {
            if (this.TryGetValue(obj, out var value))
            {
                // Bitwise AND: adding an object with SkipAssvEquipDriver and later with a filter
                // lacking that flag clears it, so its Assv messages are included again.
                this[obj] = value & filter;
            }
            else
            {
                this[obj] = filter;
            }
        }

        /// <summary>
        /// path is prepended as-is to every property name; for example, "Owner." yields
        /// [Owner.ObjectType] and Owner.ObjectId.
        /// </summary>
        public CriteriaOperator GetCriteria(string path = "")
        {
            if (Count == 0)
            {
                // An empty source matches nothing rather than everything, so selecting by an empty
                // source returns no messages.
                return CriteriaOperator.Parse("False");
            }

            var orList = new List<CriteriaOperator>();

            // Grouping by type and flags together keeps objects of one type with different filters
            // in separate OR clauses.
            var groups = this.GroupBy(it => new { objectType = it.Key.ObjectType, filter = it.Value });

            foreach (var group in groups)
            {
                var andList = new List<CriteriaOperator>();
                andList.Add(CriteriaOperator.Parse($"[{path}ObjectType] = ?", (byte)group.Key.objectType));
                andList.Add(new InOperator($"{path}ObjectId", group.Select(it => it.Key.ObjectId)));

                if (group.Key.filter.HasFlag(SystemMessageFilterEnum.SkipAssvEquipDriver))
                {
                    andList.Add(CriteriaOperator.Parse($"[{path}Type] <> ?", (byte)SystemMessageTypeEnum.Assv));
                }

                orList.Add(CriteriaOperator.And(andList));
            }

            return CriteriaOperator.Or(orList);
        }
    }
}
