using System.Linq;
using DevExpress.XtraBars;

namespace ObvaTo.Forms
{
    public static class UIHelpers
    {
        /// <summary>
        /// Starts a menu group at the given items: the links of the first item get a separator
        /// (BeginGroup), the others follow it.
        /// </summary>
        public static void SetBeginGroupForLinks(params BarItem[] items)
        {
            var first = items.FirstOrDefault();
            if (first == null)
                return;
            foreach (BarItemLink link in first.Links)
                link.BeginGroup = true;
        }
    }
}
