/*
 * Stores map layers in a list sorted by Key, but positional reads, searches and enumeration all go
 * through GetEnumerator, which orders the layers by map level with MapLavelComparer.Value. So
 * this[int], IndexOf and Exist use level order, and each positional read re-sorts the values.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.SpDef;
using System.Linq;

namespace ObvaTo.Map
{
    public class WorkLayers<T> : System.Collections.Generic.IEnumerable<T> where T : class, IMapLevel
    {
        /// <summary>
        /// Key order only governs storage and lookup by string; for example, keys "a" and "b" whose
        /// levels compare in reverse put the "b" layer at position 0.
        /// </summary>
        private System.Collections.Generic.SortedList<string, T> ListWorkLayer = new System.Collections.Generic.SortedList<string, T>();

        public System.Int32 Count
        {
            get
            {
                return ListWorkLayer.Count;
            }
        }
        public void Add(T t)
        {
            // A null t or null Key throws, and a second layer with an existing Key throws instead
            // of replacing the first.
            ListWorkLayer.Add(t.Key, t);
        }

        public void Remove(T t)
        {
            // A null Key can't be looked up, so the layer is matched by value equality; absent
            // layers are ignored in both branches.
            if (t.Key == null)
            {
                int c = ListWorkLayer.IndexOfValue(t);
                if (c != -1)
                {
                    ListWorkLayer.RemoveAt(c);
                }
            }
            else
            {
                if (ListWorkLayer.ContainsKey(t.Key))
                    ListWorkLayer.Remove(t.Key);
            }
        }

        public void Clear()
        {
            ListWorkLayer.Clear();
        }

        public T this[Int32 i] { get { return this.ElementAtOrDefault(i); } }

        public T this[String ID]
        {
            get
            {
                // A null ID throws from ContainsKey; an unknown ID gives null.
                if (ListWorkLayer.ContainsKey(ID))
                {
                    return ListWorkLayer[ID];
                }
                else
                    return default(T);
            }
        }

        public T this[DbMapLevel itemMapLevel]
        {
            get
            {
                // A null argument yields null; otherwise the first layer in level order whose
                // level has the same Id wins.
                return this.FirstOrDefault(it => itemMapLevel != null && it.itemMapLevel != null && it.itemMapLevel.Id == itemMapLevel.Id);
            }
        }


        public Int32 IndexOf(T WorkLayer)
        {
            for (int c = 0; c < Count; c++)
            {
                // Values can't be null here because Add dereferences each one before storing it.
                if (this[c].Equals(WorkLayer))
                {
                    return c;
                }

            }
            return -1;
        }

        public T GetNodeLayer()
        {
            return this.FirstOrDefault(it => it.itemMapLevel != null && it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Node);
        }
        public T GetMeasureSchemeLayer()
        {
            return this.FirstOrDefault(it => it.itemMapLevel != null && it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MeasureScheme);
        }
        public T GetSquareLayer()
        {
            return this.FirstOrDefault(it => it.itemMapLevel != null && it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.Square);
        }
        public T GetMapAreaLayer(int IDAddressDistrictLevel)
        {
            return this.FirstOrDefault(it => it.itemMapLevel != null && it.itemMapLevel.TypeLevel == (int)TypeLevelEnum.MapArea && it.itemMapLevel.AddressType == IDAddressDistrictLevel);
        }
        public bool Exist(int i)
        {
            return (i >= 0) && (i < Count);
        }

        public System.Collections.Generic.IEnumerator<T> GetEnumerator()
        {
            // OrderBy is stable, so layers whose levels compare equal keep their Key order.
            return ListWorkLayer.Values.OrderBy(it => it.itemMapLevel, MapLavelComparer.Value).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
