/*
 * Loads a JSON array of current states into an archive keyed by date, reading date strings written
 * as day, month, year.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace ObvaTo.Services.ExtensionService
{
  public class ItbCurrentStateArchive : ItbSettings
  {
    public Dictionary<DateTime, ItbCurrentState> currentState;

    public ItbCurrentStateArchive()
    {
    }

    public ItbCurrentStateArchive(ItbCurrentState[] currentStates)
    {
      currentState = new Dictionary<DateTime, ItbCurrentState>();
      foreach (var s in currentStates)
      {
        // Only the first state for each date is kept; repeats are skipped.
        if (!currentState.ContainsKey(s.Date))
          currentState.Add(s.Date, s);
      }
    }

    /// <summary>
    /// Returns a new archive rather than filling this one.
    /// </summary>
    public override object fromJSON(string json)
    {
      return new ItbCurrentStateArchive(JsonConvert.DeserializeObject<ItbCurrentState[]>(json,
        new JsonConverter[] {new IsoDateTimeConverter() {DateTimeFormat = "dd.MM.yyyy"}}));
    }
  }
}
