using System.Linq;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Data.Map.Web
{
    /// <summary>
    /// Data of the web map's popups.
    /// </summary>
    public static class MapWebHelper
    {
        /// <summary>
        /// The parameters of a measure point for its map popup: the last current value of each parameter (and channel)
        /// of the point's device, read as the web's set data reads them (PollDataCurrentStatistic.LoadCurrentRows) and
        /// named as its columns ("text": parameter, channel and unit; "value": the value, or its error). Empty when the
        /// point has no device.
        /// </summary>
        public static JArray GetParamData(VspDataSessionBase session, DbMeasureScheme measureScheme)
        {
            var result = new JArray();
            var equip = measureScheme.NodeEquipId?.EquipId;
            if (equip == null)
                return result;

            var rows = PollDataCurrentStatistic.LoadCurrentRows(session.SessionSpData, equip, PollDataTypeEnum.All_Currents, null, null, null, false);
            foreach (var row in rows.GroupBy(r => (r.Key.EquipTypeParamId, r.Key.ChannelNumber)).OrderBy(r => r.Key).Select(r => r.Last()))
            {
                var param = session.SessionSpDef.GetObjectByKey<DbEquipTypeParam>(row.Key.EquipTypeParamId);
                var text = param?.Name ?? row.Key.EquipTypeParamId.ToString();
                if (row.Key.ChannelNumber != -1)
                    text += string.Format(", канал {0}", row.Key.ChannelNumber);
                var measureUnit = row.MeasureUnit.HasValue ? MeasureUnitHelper.FindMeasureUnit(row.MeasureUnit.Value, false) : null;
                if (measureUnit?.Group != null)
                    text += ", " + measureUnit.Name;

                JToken value;
                if (row.Error != (int)ErrorEnum.Ok || row.Value == null)
                    value = $"Ошибка {row.Error}: {((ErrorEnum)row.Error).GetDescription()}";
                else
                    value = JToken.FromObject(MeasureValue.Parse(row.Value, measureUnit).Value);
                result.Add(new JObject { ["text"] = text, ["value"] = value });
            }
            return result;
        }
    }
}
