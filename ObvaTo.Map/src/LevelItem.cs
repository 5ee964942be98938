/*
 * Represents one map layer of a given kind, plus an address type for area layers, bound to a map,
 * and links it to stored DbMapLevel rows through an XPO UnitOfWork. GetitemMapLevelByData and
 * EqualsEx match stored levels by map id, level type and, for area layers, address type. Save
 * writes the descriptor back and commits, and ClearMapObjects deletes the map's stored objects of
 * the matching kind. MapData must be set before these members run, since each reads
 * MapData.itemMap. Ordering uses the same rule as MapLavelComparer.
 */
using DevExpress.Xpo;
using System;
using System.Collections;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services.Clients;
using System.Linq;
using System.Collections.Generic;

namespace ObvaTo.Map
{
    

    public class LevelItem:IComparable, IComparer<LevelItem>
    {
        public MapData MapData { get; set; }
        public const string DefSuf = "#ВЗЛЕТСП";
        public TypeLevelEnum TypeLevel;

        public AddressTypeEnum itemAddressDistrictLevel;
        public DbMapLevel itemMapLevel;
        UnitOfWork session;
        public LevelItem(UnitOfWork Session)
        {
            session = Session;
        }

       

        public DbMapLevel GetitemMapLevelByData()
        {
            // Every level row is loaded and filtered in memory; if several rows match, the first
            // one returned by the query wins.
            var allmaplevels = session.Query<DbMapLevel>().ToList();
            // An area layer whose address type is Undefined never matches a stored row, so it
            // falls through to the null result.
            if (TypeLevel == TypeLevelEnum.MapArea && itemAddressDistrictLevel != AddressTypeEnum.Undefined)
            {
                return allmaplevels.FirstOrDefault(it => it.MapId.Id == this.MapData.itemMap.Id && it.TypeLevel == (int)TypeLevel && it.AddressType == (int)itemAddressDistrictLevel);
            }
            else if (TypeLevel != TypeLevelEnum.MapArea)
            {
                return allmaplevels.FirstOrDefault(it => it.MapId.Id == this.MapData.itemMap.Id && it.TypeLevel == (int)TypeLevel);
            }
            return null;
        }

        public bool EqualsEx(DbMapLevel itemMapLevel)
        {
            // Reference check: true when both refer to the same row, or when both are null.
            if(this.itemMapLevel == itemMapLevel)
            {
                return true;
            }

            // Only an unbound descriptor is matched by its data; a descriptor already bound to a
            // different row always gives false.
            if(this.itemMapLevel == null && itemMapLevel.MapId.Id == this.MapData.itemMap.Id)
            {
                if (TypeLevel != TypeLevelEnum.MapArea)
                {
                    return itemMapLevel.TypeLevel == (int)TypeLevel;
                }
                else if (itemAddressDistrictLevel != AddressTypeEnum.Undefined)
                {
                    return itemMapLevel.TypeLevel == (int)TypeLevelEnum.MapArea
                        && itemMapLevel.AddressType == (int)itemAddressDistrictLevel;
                }
            }
            return false;
        }

        public bool LevelExist
        {
            // True only when a row is bound and MapData.Map also reports that row as a working
            // level.
            get => this.itemMapLevel != null && this.MapData.Map.WorkLevelExist(this.itemMapLevel);
        }

        /// <summary>
        /// Reuses the bound row, else this map's row with the same object id, else creates a row;
        /// then overwrites all four fields, commits and returns the id, or -1 on any exception.
        /// </summary>
        public int Save(string IDObject)
        {
            try
            {
                var item = itemMapLevel;
                var allmaplevels = session.Query<DbMapLevel>().ToList();
                if (item == null)
                {
                    item = allmaplevels.FirstOrDefault(it => it.MapId.Id == this.MapData.itemMap.Id && it.MapObjectId == IDObject);
                    if (item == null)
                    {
                        item = new DbMapLevel(session);
                    }
                }
                item.AddressType = (int)this.itemAddressDistrictLevel;
                item.MapId = this.MapData.itemMap;
                item.MapObjectId = IDObject;
                item.TypeLevel = (int)TypeLevel;
                // CommitChanges commits every pending change in the unit of work, not just this
                // row.
                this.session.CommitChanges();
                return item.Id;
            }
            catch
            {

            }
            return -1;
        }

        public string GetDefLevelName()
        {
            // For example, a Node layer yields "Объекты учета" followed by DefSuf.
            return ToString() + DefSuf;
        }

        public override string ToString()
        {
            // Any kind not listed here yields an empty name.
            switch (TypeLevel)
            {
                case TypeLevelEnum.Node:
                    return "Объекты учета";
                case TypeLevelEnum.MeasureScheme:
                    return "Точки учета";
                case TypeLevelEnum.Square:
                    return "Сетка";
                case TypeLevelEnum.MapArea:
                    if (itemAddressDistrictLevel != AddressTypeEnum.Undefined)
                    {
                        return VspCommonHelper.GetDescription(this.itemAddressDistrictLevel);
                    }
                    else
                    {
                        return "Районы";
                    }
                default:
                    return "";
            }
        }

        public void ClearMapObjects()
        {
          
            // Other kinds, such as Square, delete nothing, and neither does an area layer with an
            // Undefined address type.
            switch (TypeLevel)
            {
                case TypeLevelEnum.Node:
                    {
                        var allitems = session.Query<DbMapNode>().Where(c => c.MapId.Id == this.MapData.itemMap.Id).ToArray();
                        // The commit runs only when there was something to delete.
                        if(allitems.Any())
                        {
                            session.Delete(allitems);
                            session.CommitChanges();
                        }                        
                    }                    
                    break;
                case TypeLevelEnum.MeasureScheme:
                    {
                        var allitems = session.Query<DbMapMeasureScheme>().Where(c => c.MapId.Id == MapData.itemMap.Id).ToArray();
                        if (allitems.Any())
                        {
                            session.Delete(allitems);
                            session.CommitChanges();
                        }                            
                    }
                    break;
                case TypeLevelEnum.MapArea:
                    if (itemAddressDistrictLevel != AddressTypeEnum.Undefined)
                    {
                        // Only areas whose address has the layer's address type are removed, so
                        // area layers of other address types keep their objects.
                        var allitems = session.Query<DbMapArea>()
                            .Where(c => c.MapId.Id == this.MapData.itemMap.Id)
                            .Where(it => it.AddressId.Type == (int)itemAddressDistrictLevel)
                            .ToArray();
                        if(allitems.Any())
                        {
                            session.Delete(allitems);
                            session.CommitChanges();
                        }                        
                    }
                    break;
            }
        }

        #region IComparer Members

        public int Compare(LevelItem x, LevelItem y)
        {
            if (x == null && y == null)
            {
                return 0;
            }
            else if (x == null && y != null)
            {
                return -1;
            }
            else if (x != null && y == null)
            {
                return 1;
            }

            // Example: area layers with address types 1 and 3 give the negated CompareTo, a
            // positive result, so address type 3 sorts first.
            if (x.TypeLevel == TypeLevelEnum.MapArea && y.TypeLevel == TypeLevelEnum.MapArea)
            {
                return x.itemAddressDistrictLevel.CompareTo(y.itemAddressDistrictLevel) * -1;
            }
            else
            {
                // Mixed kinds, including an area layer against another kind, are ordered by
                // ascending level type.
                return x.TypeLevel.CompareTo(y.TypeLevel);
            }
        }
        #endregion
        /// <summary>
        /// Any object that is not exactly a LevelItem compares as smaller, with -1.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (obj.GetType() == typeof(LevelItem))
            {
                return this.Compare(this, (LevelItem)obj);
            }
            else return -1;
        }
    }
}
