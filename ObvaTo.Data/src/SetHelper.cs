/*
 * Lists the parameter sets that apply to a piece of equipment, and the set parameters that apply
 * to it, each wrapped together with the equipment. GetEquipSets gathers sets, GetEquipSetParams
 * expands one set into parameters, and GetEquipSetParam decides for each parameter whether it
 * applies. All queries run in the equipment's own session.
 */
using DevExpress.Xpo;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public static class SetHelper
    {
        public static List<WrapEquipSet> GetEquipSets(this DbEquip dbEquip)
        {
            Session session = dbEquip.Session;
            List<WrapEquipSet> result = new List<WrapEquipSet>();
            // Sets marked AvailableForAll apply to every device of the matching equipment type
            // without an explicit link.
            foreach (DbSet dbSet in session.Query<DbSet>().Where(it => it.AvailableForAll && it.EquipTypeId == dbEquip.EquipTypeId).ToArray())
            {
                result.Add(new WrapEquipSet(dbEquip, dbSet));
            }
            foreach (DbSetEquip dbSetEquip in session.Query<DbSetEquip>().Where(it => it.EquipId == dbEquip).ToArray())
            {
                // Linked sets that are AvailableForAll are skipped here. They are listed only by
                // the query above, and only when their type matches.
                if (!dbSetEquip.SetId.AvailableForAll)
                {
                    result.Add(new WrapEquipSet(dbEquip, dbSetEquip.SetId));
                }
            }
            return result;
        }

        public static List<WrapEquipSetParam> GetEquipSetParams(this WrapEquipSet equipSet)
        {
            return GetEquipSetParams(equipSet.Set, equipSet.Equip);
        }

        public static List<WrapEquipSetParam> GetEquipSetParams(DbSet dbSet,DbEquip dbEquip)
        {
            Session session = dbEquip.Session;
            List<WrapEquipSetParam> result = new List<WrapEquipSetParam>();
            DbSetParam[] dbSetParams = session.Query<DbSetParam>().Where(c=> c.SetId.Id == dbSet.Id).ToArray();
            if (dbSetParams.Length > 0)
            {
                WrapEquipSetParam wrapSetParam;
                foreach (DbSetParam dbSetParam in dbSetParams)
                {
                    wrapSetParam = GetEquipSetParam(dbSetParam, dbEquip);
                    // Parameters rejected by GetEquipSetParam come back null and are left out, so
                    // the list can be shorter than the set's parameters.
                    if (wrapSetParam != null)
                    {
                        result.Add(wrapSetParam);
                    }
                }
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static WrapEquipSetParam GetEquipSetParam(this DbSetParam dbSetParam, WrapEquipSet equipSet)
        {
            return GetEquipSetParam(dbSetParam, equipSet.Equip);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static WrapEquipSetParam GetEquipSetParam(DbSetParam dbSetParam, DbEquip dbEquip)
        {
            // A parameter applies when it is bound to this exact device by Id. Failing that, it
            // applies when its set's equipment type has the same Id as the device's type;
            // otherwise the result is null. dbEquip.EquipTypeId must be non-null once the second
            // test is reached.
            if (dbSetParam.EquipId != null && dbSetParam.EquipId.Id == dbEquip.Id)
            {
                return new WrapEquipSetParam(dbSetParam, dbEquip);
            }
            else if (dbSetParam.SetId.EquipTypeId != null && dbSetParam.SetId.EquipTypeId.Id == dbEquip.EquipTypeId.Id)
            {
                return new WrapEquipSetParam(dbSetParam, dbEquip);
            }
            return null;
        }
    }

    public class WrapEquipSet
    {
        public DbEquip Equip { get; set; }

        public DbSet Set { get; set; }

        public WrapEquipSet(DbEquip equip, DbSet set)
        {
            // Both references are required, since ToString and GetHashCode dereference them
            // without checks.
            if (equip == null)
            {
                throw new ArgumentNullException(nameof(equip));
            }
            if (set == null)
            {
                throw new ArgumentNullException(nameof(set));
            }
            this.Equip = equip;
            this.Set = set;
        }

        public override int GetHashCode()
        {
            return this.Equip.GetHashCode() ^ this.Set.GetHashCode();
        }

        public override string ToString()
        {
            return this.Set.Name;
        }
    }

    public class WrapEquipSetParam
    {
        public DbEquip Equip { get; set; }

        public DbSetParam SetParam { get; set; }

        public WrapEquipSetParam(DbSetParam setParam, DbEquip equip)
        {
            // Only the parameter is mandatory; Equip may be null, and GetHashCode then leaves it
            // out.
            this.SetParam = setParam ?? throw new ArgumentNullException(nameof(setParam));
            this.Equip = equip;
        }

        public override int GetHashCode()
        {
            int hashCode = this.SetParam.GetHashCode();
            if (this.Equip != null)
            {
                hashCode ^= this.Equip.GetHashCode();
            }
            return hashCode;
        }

        public override string ToString()
        {
            // An unnamed parameter falls back to the name of its equipment-type parameter.
            if (this.SetParam.Name.IsNullOrWhiteSpace())
            {
                return this.SetParam.EquipTypeParamId.Name;
            }
            return this.SetParam.Name;
        }
    }
}
