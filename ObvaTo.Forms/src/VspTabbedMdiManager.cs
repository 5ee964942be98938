using System.ComponentModel;
using DevExpress.XtraTabbedMdi;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Tabbed MDI of the desktop programs; the skin painter (VspSkinViewInfoRegistrator) draws the
    /// document list button when <see cref="ShowButtonWithDocumentList"/> is set.
    /// </summary>
    public class VspTabbedMdiManager : XtraTabbedMdiManager
    {
        public VspTabbedMdiManager()
        {
        }

        public VspTabbedMdiManager(IContainer container) : base(container)
        {
        }

        [DefaultValue(false)]
        public bool ShowButtonWithDocumentList { get; set; }
    }
}
