/*
 * A popup container that carries an optional VspDataControl reference, hidden from the designer,
 * and owns a components container created in the constructor.
 */
using System.ComponentModel;
using DevExpress.XtraEditors;

namespace ObvaTo.Forms
{
    public class VspPopupContainerControl : PopupContainerControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public VspDataControl DataControl { get; set; }

        public VspPopupContainerControl() : base() { InitializeComponent(); }

        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                // Only the reference is cleared; the data control itself is not disposed here.
                DataControl = null;
                if (components != null) { components.Dispose(); }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() { components = new System.ComponentModel.Container(); }
    }
}
