/*
 * Extends the layout model with a single node tree item, exposed through one settable property.
 */
using ObvaTo.Api.Services.Enums;
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.UI;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models
{
    [Obfuscation(Exclude = true)]
    public class NodeAloneModel : LayoutModel
    {

        public NodeTreeItem Node { get; set; }
    }
}
