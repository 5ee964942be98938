/*
 * View model for a symbol schema page. It adds to the layout data the schema's id, an optional
 * equipment id, the purpose group, the name and the schema itself.
 */
using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models
{
    [Obfuscation(Exclude = true)]
    public class SymbolSchemaModel : LayoutModel
    {
        public int Id { get; set; }
        
        public int? EquipId { get; set; }
        
        public SetTypeEnum PurposeGroup { get; set; }

        public string Name { get; set; }

        public SymbolSchema SymbolSchema { get; set; }
    }
}
