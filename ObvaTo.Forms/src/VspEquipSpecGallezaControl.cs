/*
 * Shows and edits two equipment settings: whether the position is set automatically, and whether
 * that position is open or closed. LoadData reads them from formEquip into the check boxes;
 * SaveData writes them back, so LoadData must run first.
 */
using System;
using System.Windows.Forms;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    internal partial class VspEquipSpecGallezaControl : VspUserControl, IFormEquipDynamicPageEditor
    {
        private EquipPropertiesScopeGallezaControl settings;

        internal VspEquipSpecGallezaControl()
        {
            InitializeComponent();
        }

        void IFormEquipDynamicPageEditor.LoadData(VspFormEquip formEquip)
        {
            settings = EquipPropertiesScopeGallezaControl.FromScope(formEquip.equipPropertiesSpecified);

            checkOpen.Checked = settings.Open;
            // Closed is the inverse of Open, so exactly one radio button starts checked.
            checkClose.Checked = !settings.Open;

            checkAllowControl.Checked = settings.Enabled;
        }

        bool IFormEquipDynamicPageEditor.SaveData(VspFormEquip formEquip)
        {
            settings.Enabled = checkAllowControl.Checked;
            // Only Open is stored; closed is implied when checkOpen is unchecked.
            settings.Open = checkOpen.Checked;

            settings.Save(formEquip.equipPropertiesSpecified);

            return true;
        }

        private void checkAllowControl_CheckedChanged(object sender, EventArgs e)
        {
            // Greys out both radio buttons when auto-set is off, though SaveData still stores
            // their value.
            checkOpen.Enabled = checkAllowControl.Checked;
            checkClose.Enabled = checkAllowControl.Checked;
        }
    }
}
