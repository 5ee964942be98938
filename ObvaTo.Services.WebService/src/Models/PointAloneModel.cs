/*
 * Layout view model extended with one point tree item.
 */
using ObvaTo.Data;
using ObvaTo.Services.WebService.Models.UI;
using System.Reflection;

namespace ObvaTo.Services.WebService.Models
{
    [Obfuscation(Exclude = true)]
    public class PointAloneModel : LayoutModel
    {
        public PointTreeItem Point { get; set; }
    }
}
