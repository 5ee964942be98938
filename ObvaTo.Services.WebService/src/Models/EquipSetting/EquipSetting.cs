/*
 * Holds an equipment setting header: its id, the equipment it belongs to, a start time and an
 * integer Properties value.
 */
using System;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.EquipSetting
{
    [Obfuscation]
    public class EquipSetting
    {
        public int Id { get; set; }
        public int EquipId { get; set; }

        public DateTime TimeStart { get; set; }

        public int Properties { get; set; }
    }
}
