/*
 * Bundles one equipment setting row with the list of its named setting values.
 */
using System.Collections.Generic;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.Equip
{
    [Obfuscation]
    public class RequestData
    {
        public EquipSettingTable EquipSettingTable { get; set; }
        public List<EquipSettingValues> EquipSettings { get; set; }
    }
}
