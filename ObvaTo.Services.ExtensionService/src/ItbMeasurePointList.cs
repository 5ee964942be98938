/*
 * Wraps a JSON array of measure points in a list that keeps their order and any duplicates.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObvaTo.Services.ExtensionService
{
  public class ItbMeasurePointList : ItbSettings
  {
    public List<ItbMeasurePoint> ModelEquips;

    public ItbMeasurePointList(ItbMeasurePoint[] modelEquips)
    {
      ModelEquips = new List<ItbMeasurePoint>(modelEquips);
    }

    public ItbMeasurePointList()
    {

    }

    /// <summary>
    /// Returns a new object and leaves this one unchanged.
    /// </summary>
    public override object fromJSON(string json)
    {
      return new ItbMeasurePointList(JsonConvert.DeserializeObject<ItbMeasurePoint[]>(json));
    }
  }
}
