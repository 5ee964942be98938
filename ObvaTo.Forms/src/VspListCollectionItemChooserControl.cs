using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Choice of list items in WebViewListCollectionItemChooserForm: shows the manager's objects
    /// except those already in the caller's list; the chosen ids come back through ItemGet.
    /// </summary>
    public class VspListCollectionItemChooserControl : VspListCollectionControlBase
    {
        public VspListCollectionItemChooserControl()
        {
            SetUpBarManager();
            SetUpGrid();
        }

        protected override void SetUpBarManager()
        {
            base.SetUpBarManager();
            if (BarItemGet != null)
                BarItemGet.Visibility = DevExpress.XtraBars.BarItemVisibility.Always;
        }

        /// <summary>Loads every object of the manager except the given ids.</summary>
        public void LoadObjects(IVspListCollectionManager manager, List<int> parentObjectID)
        {
            if (!BeforeLoadObjects(manager, parentObjectID))
                return;
            SetTableItems(_manager.LoadObjectsExcept(parentObjectID ?? new List<int>()));
        }
    }
}
