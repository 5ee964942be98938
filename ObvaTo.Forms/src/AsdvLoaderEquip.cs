/*
 * Groups a DbEquip record, an AsdvEquip and a system node id in one settable holder.
 */
using Newtonsoft.Json;
using ObvaTo;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Drivers;

namespace ObvaTo.Forms
{
  public class AsdvLoaderEquip
  {
    public DbEquip Equip { get; set; }
    public AsdvEquip AsdvEquip { get; set; }
    public int SystemNodeId { get; set; }
  }
}
