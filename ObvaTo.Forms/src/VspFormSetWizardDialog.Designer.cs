using System.ComponentModel;
using DevExpress.XtraEditors;
using DevExpress.XtraWizard;

namespace ObvaTo.Forms
{
	public partial class VspFormSetWizard
    {
        private IContainer components;

        private WizardControl wizard;
        private CompletionWizardPage completionWizardPage1;
        private VspPopupContainerEdit equipTypeEdit;
        private CheckEdit checkEquipType;
        private CheckEdit checkEquipGroup;
        private LabelControl labEquipType;
        private GroupControl groupControl1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.wizard = new DevExpress.XtraWizard.WizardControl();
            this.completionWizardPage1 = new DevExpress.XtraWizard.CompletionWizardPage();
            this.groupControl1 = new DevExpress.XtraEditors.GroupControl();
            this.equipTypeEdit = new VspPopupContainerEdit();
            this.labEquipType = new DevExpress.XtraEditors.LabelControl();
            this.checkEquipGroup = new DevExpress.XtraEditors.CheckEdit();
            this.checkEquipType = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.wizard)).BeginInit();
            this.wizard.SuspendLayout();
            this.completionWizardPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.equipTypeEdit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEquipGroup.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEquipType.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // wizard
            // 
            this.wizard.Appearance.AeroWizardTitle.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.AeroWizardTitle.Options.UseBackColor = true;
            this.wizard.Appearance.ExteriorPage.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.ExteriorPage.Options.UseBackColor = true;
            this.wizard.Appearance.ExteriorPageTitle.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.ExteriorPageTitle.Options.UseBackColor = true;
            this.wizard.Appearance.Page.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.Page.Options.UseBackColor = true;
            this.wizard.Appearance.PageTitle.BackColor = System.Drawing.Color.Transparent;
            this.wizard.Appearance.PageTitle.Options.UseBackColor = true;
            this.wizard.Controls.Add(this.completionWizardPage1);
            this.wizard.Dock = System.Windows.Forms.DockStyle.Fill;
            this.wizard.FinishText = "Готово";
            this.wizard.Name = "wizard";
            this.wizard.Pages.AddRange(new DevExpress.XtraWizard.BaseWizardPage[] {
            this.completionWizardPage1});
            this.wizard.Size = new System.Drawing.Size(684, 361);
            this.wizard.Text = "";
            this.wizard.WizardStyle = DevExpress.XtraWizard.WizardStyle.WizardAero;
            this.wizard.FinishClick += new System.ComponentModel.CancelEventHandler(this.wizard_FinishClick);
            // 
            // completionWizardPage1
            // 
            this.completionWizardPage1.Controls.Add(this.groupControl1);
            this.completionWizardPage1.FinishText = "";
            this.completionWizardPage1.Name = "completionWizardPage1";
            this.completionWizardPage1.ProceedText = "";
            this.completionWizardPage1.Size = new System.Drawing.Size(624, 193);
            this.completionWizardPage1.Text = "Выбор типа набора";
            // 
            // groupControl1
            // 
            this.groupControl1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControl1.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.groupControl1.Appearance.Options.UseBackColor = true;
            this.groupControl1.Controls.Add(this.equipTypeEdit);
            this.groupControl1.Controls.Add(this.labEquipType);
            this.groupControl1.Controls.Add(this.checkEquipGroup);
            this.groupControl1.Controls.Add(this.checkEquipType);
            this.groupControl1.Location = new System.Drawing.Point(0, 0);
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(624, 126);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "Тип набора";
            // 
            // equipTypeEdit
            // 
            this.equipTypeEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.equipTypeEdit.Location = new System.Drawing.Point(158, 55);
            this.equipTypeEdit.Name = "equipTypeEdit";
            this.equipTypeEdit.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.equipTypeEdit.Size = new System.Drawing.Size(459, 20);
            this.equipTypeEdit.TabIndex = 2;
            // 
            // labEquipType
            // 
            this.labEquipType.Location = new System.Drawing.Point(56, 58);
            this.labEquipType.Name = "labEquipType";
            this.labEquipType.Size = new System.Drawing.Size(43, 13);
            this.labEquipType.TabIndex = 1;
            this.labEquipType.Text = "Модель:";
            // 
            // checkEquipGroup
            // 
            this.checkEquipGroup.Location = new System.Drawing.Point(25, 77);
            this.checkEquipGroup.Name = "checkEquipGroup";
            this.checkEquipGroup.Properties.AutoWidth = true;
            this.checkEquipGroup.Properties.Caption = "На группу приборов";
            this.checkEquipGroup.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkEquipGroup.Properties.RadioGroupIndex = 0;
            this.checkEquipGroup.Size = new System.Drawing.Size(122, 17);
            this.checkEquipGroup.TabIndex = 3;
            this.checkEquipGroup.TabStop = false;
            // 
            // checkEquipType
            // 
            this.checkEquipType.EditValue = true;
            this.checkEquipType.Location = new System.Drawing.Point(25, 33);
            this.checkEquipType.Name = "checkEquipType";
            this.checkEquipType.Properties.AutoWidth = true;
            this.checkEquipType.Properties.Caption = "На модель прибора";
            this.checkEquipType.Properties.CheckStyle = DevExpress.XtraEditors.Controls.CheckStyles.Radio;
            this.checkEquipType.Properties.RadioGroupIndex = 0;
            this.checkEquipType.Size = new System.Drawing.Size(118, 17);
            this.checkEquipType.TabIndex = 0;
            this.checkEquipType.CheckedChanged += new System.EventHandler(this.checkEquipType_CheckedChanged);
            // 
            // VspFormSetWizard
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(684, 361);
            this.Controls.Add(this.wizard);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormSetWizard";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Создание набора";
            ((System.ComponentModel.ISupportInitialize)(this.wizard)).EndInit();
            this.wizard.ResumeLayout(false);
            this.completionWizardPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.equipTypeEdit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEquipGroup.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkEquipType.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
