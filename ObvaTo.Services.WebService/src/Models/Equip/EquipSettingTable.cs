/*
 * Holds one equipment setting row: its id, equipment, setting id, start time, a Properties flag,
 * an index and an action string.
 */
using System;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.Equip
{
    [Obfuscation]
    public class EquipSettingTable
    {
        public int Id { get; set; }
        public int EquipId { get; set; }

        public int EquipSettingId { get; set; }

        public DateTime TimeStart { get; set; }

        public bool Properties { get; set; }

        public int Index { get; set; }

        public string action { get; set; }
    }
}
