/*
 * Turns a JSON array of outdoor temperature readings into an archive keyed by each reading's date;
 * fromJSON is called on an empty instance to build it.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ObvaTo.Services.ExtensionService
{
  public class ItbCurrentOutdoorTemperatureArchive : ItbSettings
  {
    public Dictionary<DateTime,ItbCurrentOutdoorTemperature> outdoorTemperature;
    
    public ItbCurrentOutdoorTemperatureArchive()
    {

    }
    public ItbCurrentOutdoorTemperatureArchive(ItbCurrentOutdoorTemperature[] outdoorTemperatures)
    {
      outdoorTemperature = new Dictionary<DateTime, ItbCurrentOutdoorTemperature>();
      foreach (var s in outdoorTemperatures)
      {
        // When two readings share a date, the first one in the array is kept and later ones are
        // dropped.
        if (!outdoorTemperature.ContainsKey(s.Date))
          outdoorTemperature.Add(s.Date, s);
      }
    }

    public override object fromJSON(string json)
    {
      return new ItbCurrentOutdoorTemperatureArchive(JsonConvert.DeserializeObject<ItbCurrentOutdoorTemperature[]>(json));
    }
  }
}
