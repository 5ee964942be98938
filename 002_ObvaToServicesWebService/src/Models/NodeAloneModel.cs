using ObvaTo.Api.Services.Enums;
using ObvaTo.Api.Services.ModelsApi;
using ObvaTo.Data;
using ObvaTo.Data.Rtdb;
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
