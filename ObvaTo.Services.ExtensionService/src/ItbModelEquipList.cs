/*
 * Loads a JSON array of model equipment into a dictionary keyed by model id.
 */
using System.Collections.Generic;
using DevExpress.Xpo;
using DevExpress.Xpo.DB.Helpers;
using Newtonsoft.Json;

namespace ObvaTo.Services.ExtensionService
{
  public class ItbModelEquipList : ItbSettings
  {
    public Dictionary<int,ItbModelEquip> ModelEquips;

    public ItbModelEquipList(ItbModelEquip[] modelEquips)
    {
      ModelEquips = new Dictionary<int,ItbModelEquip>();
      foreach (var me in modelEquips)
      {
        // Add throws ArgumentException if two entries share a ModelId, so the array needs unique
        // ids.
        ModelEquips.Add(me.ModelId, me);
      }
    }

    public ItbModelEquipList()
    {

    }

    public override object fromJSON(string json)
    {
      return new ItbModelEquipList(JsonConvert.DeserializeObject<ItbModelEquip[]>(json));
    }
  }
}
