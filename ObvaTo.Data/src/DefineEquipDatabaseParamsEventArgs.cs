/*
 * Event arguments that collect parameter definitions: each Define call builds an
 * EquipDatabaseParam from a name and an id, appends it to the public list (duplicates included)
 * and returns it.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class DefineEquipDatabaseParamsEventArgs : EventArgs
    {
        public EquipDatabaseParam Define(string name,  int paramId)
        {
            var result = new EquipDatabaseParam(name,  paramId);
            EquipDatabaseParams.Add(result);
            return result;
        }

        public List<EquipDatabaseParam> EquipDatabaseParams = new();
    }
}
