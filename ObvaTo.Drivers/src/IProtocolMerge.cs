/*
 * Merges equipment tasks into one EquipRequest and separates a request back into per-task byte
 * arrays.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public interface IProtocolMerge
    {
        EquipRequest Merge(EquipTask baseEquipTask, List<EquipTask> allEquipTasks, EquipTypeInfo equipType);
        List<Tuple<EquipTask, byte[]>> Separate(EquipRequest equipRequest, EquipTypeInfo equipType);
    }
}
