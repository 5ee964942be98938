/*
 * Event arguments that collect EquipTypeParamInfo objects keyed by parameter id, creating them
 * through Define and reading them back through the indexer.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public class DefineEquipTypeParamInfosEventArgs : EventArgs
    {
        public Dictionary<int, EquipTypeParamInfo> EquipTypeParamInfos { get; private set; } = new();

        public EquipTypeParamInfo Define(int paramIds)
        {
            var result = new EquipTypeParamInfo(paramIds);
            // Dictionary.Add throws when the same id is defined twice.
            EquipTypeParamInfos.Add(paramIds, result);
            return result;
        }

        public IEnumerable<EquipTypeParamInfo> Define(params int[] paramIds)
        {
            // ToArray runs every Define at once instead of deferring it until enumeration.
            return paramIds.Select(it => Define(it)).ToArray();
        }

        public EquipTypeParamInfo this[int paramId]
        {
            get
            {
                // An id that was never defined throws KeyNotFoundException.
                return EquipTypeParamInfos[paramId];
            }
        }
    }
}
