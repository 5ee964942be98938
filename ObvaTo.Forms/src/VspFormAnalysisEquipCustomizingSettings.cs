/*
 * Dialog that edits two exclusive flags, one hiding value columns and one hiding display-text
 * columns. OnLoadData copies the incoming settings into the two checkboxes, and the checkbox
 * handlers clear the other box whenever one is checked. OK validates, then stores a new settings
 * object in Params.Result and closes. Cancel only closes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using System.Linq;

namespace ObvaTo.Forms {
    public class VspFormAnalysisEquipCustomizingSettings : VspForm {
        IContainer components;
        SimpleButton butOk;
        SimpleButton butCancel;
        CheckEdit checkHideDisplayTextColumns;
        CheckEdit checkHideValueColumns;

        public VspFormAnalysisEquipCustomizingSettings() {
            InitializeComponent();
        }

        /// <summary>
        /// Uses the first settings object passed in Params.Objects; without one the dialog fails on
        /// load.
        /// </summary>
        protected override void OnLoadData() {
            // OfType skips objects of other types and nulls, so when several settings objects are
            // passed, the first one is used.
            AnalysisEquipCustomizingSettings settings = Params.Objects.OfType<AnalysisEquipCustomizingSettings>().FirstOrDefault();
            if (settings == null) {
                throw new ArgumentNullException(nameof(settings));
            }

            // The handlers are already wired when these assignments run, so loading follows the
            // exclusivity rule. If both loaded flags are true, the value box is set first, then
            // setting the display-text box clears it, leaving only display-text columns hidden.
            checkHideValueColumns.Checked = settings.HideValueColumns;
            checkHideDisplayTextColumns.Checked = settings.HideDisplayTextColumns;
        }

        public bool ValidateData() {
            // The checkbox handlers already keep the two exclusive; this still refuses to save
            // with both hidden, which would leave no data columns.
            if (checkHideValueColumns.Checked && checkHideDisplayTextColumns.Checked) {
                checkHideValueColumns.Focus();
                DevExpress.XtraEditors.XtraMessageBox.Show(this, "Необходимо выбрать хотя бы один тип данных.",
                  VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;
        }

        void butOk_Click(object sender, EventArgs e) {
            if (!ValidateData()) {
                return;
            }

            // Result is set only on a valid OK; Cancel closes and leaves it as it was.
            Params.Result = new AnalysisEquipCustomizingSettings() { 
                HideValueColumns = checkHideValueColumns.Checked,
                HideDisplayTextColumns = checkHideDisplayTextColumns.Checked
            };

            Close();
        }

        void butCancel_Click(object sender, EventArgs e) {
            Close();
        }

        /// <summary>
        /// Checking one option clears the other. The cleared box fires its own handler with Checked
        /// false, so that handler does nothing and no loop occurs. Both may be unchecked, which
        /// shows all columns.
        /// </summary>
        void checkViewValueColumns_CheckedChanged(object sender, EventArgs e) {
            if (checkHideValueColumns.Checked) {
                checkHideDisplayTextColumns.Checked = false;
            }
        }

        private void checkHideDisplayTextColumns_CheckedChanged(object sender, EventArgs e) {
            if (checkHideDisplayTextColumns.Checked) {
                checkHideValueColumns.Checked = false;
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Wiring the CheckedChanged handlers here means they are active before OnLoadData assigns
        /// the loaded values.
        /// </summary>
        void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VspFormAnalysisEquipCustomizingSettings));
            this.butOk = new SimpleButton();
            this.butCancel = new SimpleButton();
            this.checkHideValueColumns = new CheckEdit();
            this.checkHideDisplayTextColumns = new CheckEdit();
            ((ISupportInitialize)(this.checkHideValueColumns.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkHideDisplayTextColumns.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // butOk
            // 
            this.butOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.butOk.DialogResult = DialogResult.Cancel;
            this.butOk.ImageOptions.Image = Properties.Resources.Action_Ok;
            this.butOk.Location = new Point(155, 79);
            this.butOk.Name = "butOk";
            this.butOk.Size = new Size(100, 23);
            this.butOk.TabIndex = 10;
            this.butOk.Text = "ОК";
            this.butOk.Click += new EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.butCancel.DialogResult = DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = Properties.Resources.Action_Cancel;
            this.butCancel.Location = new Point(261, 79);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new Size(100, 23);
            this.butCancel.TabIndex = 11;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new EventHandler(this.butCancel_Click);
            // 
            // checkHideValueColumns
            // 
            this.checkHideValueColumns.Location = new Point(12, 12);
            this.checkHideValueColumns.Name = "checkHideValueColumns";
            this.checkHideValueColumns.Properties.AutoWidth = true;
            this.checkHideValueColumns.Properties.Caption = "Скрывать поля с исходными данными";
            this.checkHideValueColumns.Size = new Size(213, 17);
            this.checkHideValueColumns.TabIndex = 0;
            this.checkHideValueColumns.CheckedChanged += new EventHandler(this.checkViewValueColumns_CheckedChanged);
            // 
            // checkHideDisplayTextColumns
            // 
            this.checkHideDisplayTextColumns.Location = new Point(12, 35);
            this.checkHideDisplayTextColumns.Name = "checkHideDisplayTextColumns";
            this.checkHideDisplayTextColumns.Properties.AutoWidth = true;
            this.checkHideDisplayTextColumns.Properties.Caption = "Скрывать поля с расшифровкой данных";
            this.checkHideDisplayTextColumns.Size = new Size(226, 17);
            this.checkHideDisplayTextColumns.TabIndex = 1;
            this.checkHideDisplayTextColumns.CheckedChanged += new EventHandler(this.checkHideDisplayTextColumns_CheckedChanged);
            // 
            // VspFormAnalysisEquipCustomizingSettings
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new Size(373, 114);
            this.Controls.Add(this.checkHideDisplayTextColumns);
            this.Controls.Add(this.checkHideValueColumns);
            this.Controls.Add(this.butOk);
            this.Controls.Add(this.butCancel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.IconOptions.Icon = ((Icon)(resources.GetObject("VspFormAnalysisEquipCustomizingSettings.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VspFormAnalysisEquipCustomizingSettings";
            this.Text = "Настройки";
            ((ISupportInitialize)(this.checkHideValueColumns.Properties)).EndInit();
            ((ISupportInitialize)(this.checkHideDisplayTextColumns.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
