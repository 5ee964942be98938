/*
 * Runs a one-page wizard that asks whether a new set is for a single equipment model or for a
 * group of devices. OnLoadData fills a popup model picker and preselects the first visible model.
 * It then syncs the picker's enabled state to the radio buttons. On Finish, ValidateData checks
 * the current page and cancels the click if the check fails. Otherwise a Result is built from the
 * radio choice and stored in Params.Result.
 */
using DevExpress.XtraEditors;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public partial class VspFormSetWizard : VspForm
    {
        private readonly VspControlEquipTypes equipTypeControl = new VspControlEquipTypes();

        public VspFormSetWizard()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            equipTypeControl.GettingMode = VspDataControlGettingModeEnum.Single;
            equipTypeControl.Filter = new EquipTypeFilter { IsEquipTypeCode = true };
            equipTypeControl.Name = "equipTypeControl";
            equipTypeControl.LoadData();
            equipTypeEdit.Properties.PopupControl = CreateDataControlPopupContainer(equipTypeControl);
            equipTypeEdit.Properties.PopupFormSize = new System.Drawing.Size(equipTypeEdit.Width, 240);
            equipTypeEdit.Properties.CloseOnLostFocus = true;
            equipTypeEdit.Properties.CloseOnOuterMouseClick = true;
            // Preselects the first visible model, or the default value if none is visible.
            equipTypeEdit.EditValue = equipTypeControl.GetVisibleObjects().FirstOrDefault();

            // The designer checks checkEquipType before hooking this handler, so it is called here
            // to give the picker its starting enabled state.
            checkEquipType_CheckedChanged(null, null);
        }

        private void checkEquipType_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share group index 0, so choosing the group option unchecks this
            // one and disables the model picker.
            labEquipType.Enabled = equipTypeEdit.Enabled = checkEquipType.Checked;
        }

        private bool ValidateData(DevExpress.XtraWizard.BaseWizardPage page)
        {
            // Only the completion page is validated; any other page returns false, which cancels
            // Finish.
            if (page == completionWizardPage1)
            {
                if (checkEquipType.Checked)
                {
                    DbEquipType equipType = (DbEquipType)equipTypeEdit.Properties.FromEditValue(Session, equipTypeEdit.EditValue);
                    if (equipType == null)
                    {
                        equipTypeEdit.Focus();
                        XtraMessageBox.Show(this, "Не выбрана модель.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    // A selected model whose code equals EquipTypeCodeEnum.None is still rejected.
                    if (equipType.Code == (int)EquipTypeCodeEnum.None)
                    {
                        equipTypeEdit.Focus();
                        XtraMessageBox.Show(this, "Выбрана не подходящая модель.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }

                return true;
            }

            return false;
        }

        private void wizard_FinishClick(object sender, CancelEventArgs e)
        {
            if (!ValidateData(wizard.SelectedPage))
            {
                // Cancelling keeps the wizard open so the choice can be corrected.
                e.Cancel = true;
                return;
            }

            var result = new Result();
            // For the group option, EquipType stays null; with neither button checked, SetType
            // keeps its default.
            if (checkEquipType.Checked)
            {
                result.SetType = SetTypeEnum.Type;
                result.EquipType = (DbEquipType)equipTypeEdit.Properties.FromEditValue(Session, equipTypeEdit.EditValue);
            }
            else if (checkEquipGroup.Checked)
            {
                result.SetType = SetTypeEnum.EquipGroup;
            }

            // Stored only after validation passes, so a cancelled Finish leaves Params.Result
            // untouched.
            Params.Result = result;
        }

        public class Result
        {
            public SetTypeEnum SetType;
            public DbEquipType EquipType;
        }
    }
}
