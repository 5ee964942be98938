/*
 * Holds a BitNumberGroupCollection per equipment type code and round-trips the map through JSON.
 * ToJson keys each entry by the code's integer value as text. FromJson parses those keys back and
 * rebuilds each collection with the equipment type found for its code.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Группы событий по типам приборов. JSON: {"код типа прибора": {"группа": [номера] | null}}.
    /// </summary>
    public class EquipTypesBitNumberGroupCollection : Dictionary<EquipTypeCodeEnum, BitNumberGroupCollection>
    {
        public JObject ToJson()
        {
            var json = new JObject();
            foreach (var item in this)
                json[((int)item.Key).ToString()] = item.Value.ToJson();
            return json;
        }

        public static EquipTypesBitNumberGroupCollection FromJson(string json)
        {
            var result = new EquipTypesBitNumberGroupCollection();
            foreach (var property in JObject.Parse(json).Properties())
            {
                // A property name that is not an integer makes int.Parse throw, so keys must be
                // numeric codes such as "5".
                var equipTypeCode = (EquipTypeCodeEnum)int.Parse(property.Name);
                result[equipTypeCode] = BitNumberGroupCollection.FromJson(property.Value, EquipTypeHelper.FindEquipType(equipTypeCode));
            }
            return result;
        }
    }
}
