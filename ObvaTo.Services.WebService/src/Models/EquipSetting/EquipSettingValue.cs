/*
 * Holds a named string value tied to the equipment setting identified by EquipSettingId.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.EquipSetting
{
    [Obfuscation]
    public class EquipSettingValue
    {
        public int Id { get; set; }

        public int EquipSettingId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
