/*
 * Event filters that decide from an equipment type, an event group name and a numeric code whether
 * an event passes. EventFilter checks one flat BitNumberArray by code. EquipEventFilter looks up
 * group collections per equipment type. Both are built from a JSON string and reject every event
 * when that string is blank.
 */
using DevExpress.Data.Filtering;
using DevExpress.Xpo;
using Newtonsoft.Json;
using System.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data
{
    /// <summary>
    /// Фильтр событий
    /// </summary>
    public class EquipEventFilter : EventFilterBase
    {
        EquipTypesBitNumberGroupCollection data;

        public EquipEventFilter(string str)
        {
            data = !StringHelper.IsNullOrWhiteSpace(str) ? EquipTypesBitNumberGroupCollection.FromJson(str) : null;
        }

        public override bool AllowEvent(EquipTypeCodeEnum equipTypeCode, string eventGroup, int? code)
        {
            // A null code, a blank filter or an equipment type with no entry rejects the event. An
            // entry with no groups accepts everything for that type. Otherwise the event group
            // must be listed, and its BitNumbers must either have NumberCount zero or have the
            // code's bit set.
            if (data != null && code != null && data.TryGetValue(equipTypeCode, out BitNumberGroupCollection group))
            {
                if(group.Groups.Count == 0)
                {
                    return true;
                }
                BitNumberGroup it = group.Groups.FirstOrDefault(it => it.Name == eventGroup);
                if (it != null && (it.BitNumbers.NumberCount == 0 || it.BitNumbers[code.Value]))
                {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Фильтр событий
    /// </summary>
    public class EventFilter : EventFilterBase
    {
        BitNumberArray data;

        public EventFilter(string str)
        {
            data = !StringHelper.IsNullOrWhiteSpace(str) ? BitNumberArray.FromJson(str) : null;
        }

        public override bool AllowEvent(EquipTypeCodeEnum equipTypeCode, string eventGroup, int? code)
        {
            return data != null && code != null && data[code.Value];
        }
    }

    /// <summary>
    /// Фильтр событий
    /// </summary>
    public abstract class EventFilterBase 
    {
        public abstract bool AllowEvent(EquipTypeCodeEnum equipTypeCode, string eventGroup, int? code);
    }
}
