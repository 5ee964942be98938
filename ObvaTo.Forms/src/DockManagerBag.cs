/*
 * Bundles a named DevExpress DockManager with an initially empty panel list and restore
 * configuration data that only internal code can set.
 */
using DevExpress.XtraBars.Docking;
using System.Collections.Generic;

namespace ObvaTo.Forms
{
    public class DockManagerBag
    {
        public string Name { get; private set; }

        public DockManager DockManager { get; private set; }

        /// <summary>
        /// Starts empty; callers add or remove panels through this one list.
        /// </summary>
        public List<DockPanel> ConstPanels { get; private set; } = new List<DockPanel>();

        internal VspFormConfigurationDockManager DockManagerDataForResotore { get; set; }

        public DockManagerBag(string name, DockManager dockManager)
        {
            Name = name;
            DockManager = dockManager;
        }
    }
}
