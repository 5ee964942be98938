/*
 * Holds one named setting value with a display caption; RequestData carries a list of these.
 */
using System.Reflection;

namespace ObvaTo.Services.WebService.Models.Equip
{
    [Obfuscation]
    public class EquipSettingValues
    {
        public int Id { get; set; }

        public string Caption { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
