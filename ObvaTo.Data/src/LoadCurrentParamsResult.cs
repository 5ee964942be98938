/*
 * Holds, under an int key, an equipment type parameter id together with the set of measure unit
 * ids gathered for it.
 */
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using DevExpress.Xpo;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    public class LoadCurrentParamItem
    {
        public int EquipTypeParamId { get; private set; }

        public HashSet<int> MeasureUnits { get; private set; }

        public LoadCurrentParamItem(int equipTypeParamId)
        {
            EquipTypeParamId = equipTypeParamId;
            // Starts empty so callers can add units at once; a repeated unit id is stored only
            // once.
            MeasureUnits = new HashSet<int>();
        }
    }

    public class LoadCurrentParamsResult
    {
        public Dictionary<int, LoadCurrentParamItem> Params { get; private set; }

        public LoadCurrentParamsResult()
        {
            Params = new Dictionary<int, LoadCurrentParamItem>();
        }
    }
}
