/*
 * Defines a DevExpress popup container editor whose Properties are typed as
 * VspPopupContainerEditRepositoryItem and whose drop-down is a VspPopupContainerForm. The static
 * constructor registers the editor before any instance exists. A popup form is built only when a
 * popup control has been assigned.
 */
using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Popup;
using DevExpress.XtraEditors.Repository;

namespace ObvaTo.Forms
{
    [ToolboxItem(true)]
    public class VspPopupContainerEdit : PopupContainerEdit
    {
        /// <summary>
        /// Runs once per type, before the first instance is created, so registration always
        /// precedes any constructor.
        /// </summary>
        static VspPopupContainerEdit()
        {
            VspPopupContainerEditRepositoryItem.RegisterVspPopupContainerEdit();
        }

        public VspPopupContainerEdit()
        {
            InitializeComponent();
        }

        public override string EditorTypeName
        {
            get { return "VspPopupContainerEdit"; }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new VspPopupContainerEditRepositoryItem Properties
        {
            // The as-cast yields null when the base repository item is of a different type.
            get { return base.Properties as VspPopupContainerEditRepositoryItem; }
        }

        protected override PopupBaseForm CreatePopupForm()
        {
            // With no PopupControl assigned this returns null, leaving the editor without a
            // drop-down form.
            if (Properties.PopupControl != null)
                return new VspPopupContainerForm(this);
            return null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            fProperties = new RepositoryItemPopupContainerEdit();
            popupContainerControl = new PopupContainerControl();
            ((ISupportInitialize)fProperties).BeginInit();
            ((ISupportInitialize)popupContainerControl).BeginInit();
            SuspendLayout();
            fProperties.Buttons.AddRange(new[] { new EditorButton(ButtonPredefines.Combo) });
            fProperties.Name = "fProperties";
            popupContainerControl.Location = new System.Drawing.Point(0, 0);
            popupContainerControl.Name = "popupContainerControl";
            popupContainerControl.Size = new System.Drawing.Size(200, 100);
            popupContainerControl.TabIndex = 0;
            ((ISupportInitialize)fProperties).EndInit();
            ((ISupportInitialize)popupContainerControl).EndInit();
            ResumeLayout(false);
        }

        private IContainer components;
        private RepositoryItemPopupContainerEdit fProperties;
        private PopupContainerControl popupContainerControl;
    }
}
