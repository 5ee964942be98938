/*
 * A one-page wizard dialog that asks what a new scheme is bound to: a template, one equipment
 * model, or a group of devices. OnLoadData fills the model popup with a single-select list
 * filtered to entries with a model code and preselects a model. Checking the model option turns
 * the model editor on. On Finish, ValidateData checks the chosen model, and only when it passes is
 * a Result put into Params.Result.
 */
namespace ObvaTo.Forms
{
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Forms;
    using DevExpress.XtraEditors;
    using DevExpress.XtraWizard;
    using ObvaTo.Data;
    using ObvaTo.Data.SpDef;
    using ObvaTo.Services;

    public class VspFormSymbolSchemeWizard : VspForm
    {
        private IContainer components;
        private WizardControl wizard;
        private CompletionWizardPage completionWizardPage1;
        private VspPopupContainerEdit equipTypeEdit;
        private CheckEdit checkEquipType;
        private CheckEdit checkEquipGroup;
        private CheckEdit checkNone;
        private LabelControl labEquipType;
        private GroupControl groupControl1;
        /// <summary>
        /// Created with the form, but configured and loaded only in OnLoadData, where it becomes
        /// the popup content of equipTypeEdit.
        /// </summary>
        private VspControlEquipTypes equipTypeControl =
            new VspControlEquipTypes();

        /// <summary>
        /// The choice handed back through Params.Result. EquipType is filled only when SetType is
        /// EquipTypeCode.
        /// </summary>
        public class Result
        {
            public SetTypeEnum SetType;
            public DbEquipType EquipType;
        }

        public VspFormSymbolSchemeWizard()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            equipTypeControl.GettingMode = VspDataControlGettingModeEnum.Single;
            equipTypeControl.Filter = new EquipTypeFilter
            {
                IsEquipTypeCode = true
            };
            equipTypeControl.Name = "equipTypeControl";

            equipTypeControl.LoadData();

            equipTypeEdit.Properties.PopupControl = CreateDataControlPopupContainer(equipTypeControl);
            // The popup matches the editor's current width and has a fixed height of 240 pixels.
            equipTypeEdit.Properties.PopupFormSize = new System.Drawing.Size(equipTypeEdit.Width, 240);
            equipTypeEdit.Properties.CloseOnLostFocus = true;
            equipTypeEdit.Properties.CloseOnOuterMouseClick = true;

            // Preselects the model of the device the scheme is made for (a DbEquip among the
            // objects), else the first visible model so the check at finish rarely hits an empty
            // value; if the list is empty this is null and the check reports that no model is
            // chosen.
            equipTypeEdit.EditValue = Params.Objects.OfType<DbEquip>().FirstOrDefault()?.EquipTypeId ?? equipTypeControl.GetVisibleObjects().FirstOrDefault();

            // Called once by hand because no CheckedChanged fires for the initial state: the
            // template option starts checked, so the model label and editor begin disabled.
            checkEquipType_CheckedChanged(null, null);
        }

        /// <summary>
        /// The three options share a radio group, so picking another option unchecks this one and
        /// disables the model label and editor again. Sender and e are not read, which lets
        /// OnLoadData call it with nulls.
        /// </summary>
        private void checkEquipType_CheckedChanged(object sender, System.EventArgs e)
        {
            labEquipType.Enabled = equipTypeEdit.Enabled = checkEquipType.Checked;
        }

        /// <summary>
        /// Returns whether finishing is allowed. Only the model option is checked further, because
        /// the template and group options carry no extra data.
        /// </summary>
        private bool ValidateData(BaseWizardPage page)
        {
            if (page == completionWizardPage1)
            {
                if (checkEquipType.Checked)
                {
                    // Resolves the edit value to a DbEquipType through the editor's properties and
                    // the form's Session. A null result means nothing usable is selected.
                    var equipType = (DbEquipType)equipTypeEdit.Properties.FromEditValue(Session, equipTypeEdit.EditValue);
                    if (equipType == null)
                    {
                        equipTypeEdit.Focus();
                        XtraMessageBox.Show(this, "Не выбрана модель.", VspFormManager.AppCaptionName,
                            MessageBoxButtons.OK, MessageBoxIcon.Information);
                        return false;
                    }
                    // A model with code zero cannot identify a scheme, so it is rejected even
                    // though it exists in the list.
                    if (equipType.Code == (int)EquipTypeCodeEnum.None)
                    {
                        equipTypeEdit.Focus();
                        // A missing choice gets an information icon, while an unsuitable model
                        // gets an error icon.
                        XtraMessageBox.Show(this, "Выбрана не подходящая модель.", VspFormManager.AppCaptionName,
                            MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                return true;
            }
            // Any page other than the completion page fails, which blocks finishing from it.
            return false;
        }

        /// <summary>
        /// Wired to the wizard's FinishClick in InitializeComponent, so it runs only when the user
        /// presses the finish button.
        /// </summary>
        private void wizard_FinishClick(object sender, CancelEventArgs e)
        {
            if (!ValidateData(wizard.SelectedPage))
            {
                // Cancelling keeps the wizard open so the user can correct the model choice.
                e.Cancel = true;
                return;
            }

            var result = new Result();
            // The three options share radio group 0, so exactly one branch applies; with none
            // checked, the result keeps the default SetType and a null EquipType.
            if (checkNone.Checked)
            {
                result.SetType = SetTypeEnum.Unknown;
            }
            else if (checkEquipType.Checked)
            {
                result.SetType = SetTypeEnum.EquipTypeCode;
                // The model is resolved again from the edit value, which ValidateData has just
                // checked is non-null with a non-zero code.
                result.EquipType = (DbEquipType)equipTypeEdit.Properties.FromEditValue(Session, equipTypeEdit.EditValue);
            }
            else if (checkEquipGroup.Checked)
            {
                result.SetType = SetTypeEnum.EquipGroup;
            }

            // The calling screen reads the choice from Params.Result; nothing is stored when
            // validation fails.
            Params.Result = result;
        }

        /// <summary>
        /// The designer container is disposed only on explicit disposal, and the base form then
        /// releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the wizard with its single completion page, which holds the three radio options
        /// in group 0, with the template option checked at start. The model and group options have
        /// TabStop off, so tabbing does not stop on them. Layout stays suspended until every
        /// control is set up.
        /// </summary>
        private void InitializeComponent()
        {
            wizard = new DevExpress.XtraWizard.WizardControl();
            completionWizardPage1 = new DevExpress.XtraWizard.CompletionWizardPage();
            groupControl1 = new DevExpress.XtraEditors.GroupControl();
            checkNone = new DevExpress.XtraEditors.CheckEdit();
            equipTypeEdit = new VspPopupContainerEdit();
            labEquipType = new DevExpress.XtraEditors.LabelControl();
            checkEquipGroup = new DevExpress.XtraEditors.CheckEdit();
            checkEquipType = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(wizard)).BeginInit();
            wizard.SuspendLayout();
            completionWizardPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(groupControl1)).BeginInit();
            groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(checkNone.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(equipTypeEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkEquipGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(checkEquipType.Properties)).BeginInit();
            SuspendLayout();
            // wizard
            wizard.Appearance.AeroWizardTitle.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.AeroWizardTitle.Options.UseBackColor = true;
            wizard.Appearance.ExteriorPage.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.ExteriorPage.Options.UseBackColor = true;
            wizard.Appearance.ExteriorPageTitle.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.ExteriorPageTitle.Options.UseBackColor = true;
            wizard.Appearance.Page.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.Page.Options.UseBackColor = true;
            wizard.Appearance.PageTitle.BackColor = System.Drawing.Color.Transparent;
            wizard.Appearance.PageTitle.Options.UseBackColor = true;
            wizard.Controls.Add(completionWizardPage1);
            wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            wizard.FinishText = "Готово";
            wizard.Name = "wizard";
            wizard.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            completionWizardPage1});
            wizard.Size = new System.Drawing.Size(684, 361);
            wizard.Text = "";
            wizard.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
            wizard.FinishClick += wizard_FinishClick;
            // completionWizardPage1
            completionWizardPage1.Controls.Add(groupControl1);
            completionWizardPage1.FinishText = "";
            completionWizardPage1.Name = "completionWizardPage1";
            completionWizardPage1.ProceedText = "";
            completionWizardPage1.Size = new System.Drawing.Size(624, 193);
            completionWizardPage1.Text = "Выбор типа мнемосхемы";
            // groupControl1
            groupControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            groupControl1.Appearance.Options.UseBackColor = true;
            groupControl1.Controls.Add(checkNone);
            groupControl1.Controls.Add(equipTypeEdit);
            groupControl1.Controls.Add(labEquipType);
            groupControl1.Controls.Add(checkEquipGroup);
            groupControl1.Controls.Add(checkEquipType);
            groupControl1.Location = new System.Drawing.Point(0, 0);
            groupControl1.Name = "groupControl1";
            groupControl1.Size = new System.Drawing.Size(624, 171);
            groupControl1.TabIndex = 0;
            groupControl1.Text = "Тип мнемосхемы";
            // checkNone
            checkNone.EditValue = true;
            checkNone.Location = new System.Drawing.Point(25, 33);
            checkNone.Name = "checkNone";
            checkNone.Properties.AutoWidth = true;
            checkNone.Properties.Caption = "Шаблон";
            checkNone.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkNone.Properties.RadioGroupIndex = 0;
            checkNone.Size = new System.Drawing.Size(60, 17);
            checkNone.TabIndex = 0;
            // equipTypeEdit
            equipTypeEdit.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            equipTypeEdit.Location = new System.Drawing.Point(158, 91);
            equipTypeEdit.Name = "equipTypeEdit";
            equipTypeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            equipTypeEdit.Size = new System.Drawing.Size(459, 20);
            equipTypeEdit.TabIndex = 3;
            // labEquipType
            labEquipType.Location = new System.Drawing.Point(56, 94);
            labEquipType.Name = "labEquipType";
            labEquipType.Size = new System.Drawing.Size(43, 13);
            labEquipType.TabIndex = 2;
            labEquipType.Text = "Модель:";
            // checkEquipGroup
            checkEquipGroup.Location = new System.Drawing.Point(25, 113);
            checkEquipGroup.Name = "checkEquipGroup";
            checkEquipGroup.Properties.AutoWidth = true;
            checkEquipGroup.Properties.Caption = "На группу приборов";
            checkEquipGroup.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkEquipGroup.Properties.RadioGroupIndex = 0;
            checkEquipGroup.Size = new System.Drawing.Size(122, 17);
            checkEquipGroup.TabIndex = 4;
            checkEquipGroup.TabStop = false;
            // checkEquipType
            checkEquipType.Location = new System.Drawing.Point(25, 69);
            checkEquipType.Name = "checkEquipType";
            checkEquipType.Properties.AutoWidth = true;
            checkEquipType.Properties.Caption = "На модель прибора";
            checkEquipType.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            checkEquipType.Properties.RadioGroupIndex = 0;
            checkEquipType.Size = new System.Drawing.Size(118, 17);
            checkEquipType.TabIndex = 1;
            checkEquipType.TabStop = false;
            checkEquipType.CheckedChanged += new System.EventHandler(checkEquipType_CheckedChanged);
            // VspFormSymbolSchemeWizard
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(684, 361);
            Controls.Add(wizard);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            Name = "VspFormSymbolSchemeWizard";
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = VspFormManager.AppCaptionName + ": Создание мнемосхемы";
            ((System.ComponentModel.ISupportInitialize)(wizard)).EndInit();
            wizard.ResumeLayout(false);
            completionWizardPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(groupControl1)).EndInit();
            groupControl1.ResumeLayout(false);
            groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(checkNone.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(equipTypeEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkEquipGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(checkEquipType.Properties)).EndInit();
            ResumeLayout(false);
        }
    }
}
