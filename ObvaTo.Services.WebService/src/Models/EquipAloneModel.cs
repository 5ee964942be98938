/*
 * Extends the layout model with a single settable equipment tree item property.
 */
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.UI;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models
{
    [Obfuscation(Exclude = true)]
    public class EquipAloneModel : LayoutModel
    {
        public EquipTreeItem Equip { get; set; }
    }
}
