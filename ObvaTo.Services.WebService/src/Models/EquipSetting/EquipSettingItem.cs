/*
 * Holds one setting entry with an id, a display caption, a name and a string value.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.EquipSetting
{
    [Obfuscation]
    public class EquipSettingItem
    {
        public int Id { get; set; }

        public string Caption { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
