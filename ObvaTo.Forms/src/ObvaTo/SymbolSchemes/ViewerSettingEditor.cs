/*
 * Holds six settings in public fields that mirror six controls, one numeric box or checkbox each.
 * FillData pushes the fields into the controls and lays out the dialog from TypePrm.
 * FAllControlValueChanged pulls every control back into the fields on any change, and the FInit
 * flag decides which of these two directions is live. The buttons only set DialogResult and close,
 * so reading and storing the values is left to the caller.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ObvaTo.SymbolSchemes
{
    /// <summary>
    /// Modal editor whose public F-fields are both its input and its result. Set the fields and
    /// TypePrm, call FillData, show the dialog, then read the fields back.
    /// </summary>
    public class ViewerSettingEditor : Form
    {
        public int FCountRetry;
        public int FServerPause;
        public bool FAutoUpdateArch;
        public int FMaxRequestSetStepCount;
        public int FCountOpenSendEquips;
        public bool FCheckUseSystemUnit;

        public int TypePrm;
        private bool FInit;

        private IContainer components;
        public Button ButCancel;
        public Button ButOK;
        private GroupBox groupBoxSettings;
        private Label labelServerPause;
        private Label labelPauseUnit;
        private NumericUpDown numericServerPause;
        private Label labelCountRetry;
        private NumericUpDown numericMaxRequestSetStepCount;
        private Label labelMaxRequestSetStepCount;
        private NumericUpDown numericCountRetry;
        private Label labelPauseUnitAlt;
        private CheckBox checkBoxAutoUpdateArch;
        private NumericUpDown numericCountOpenSendEquips;
        private Label labelCountOpenSendEquips;
        private CheckBox checkBoxUseSystemUnit;

        /// <summary>
        /// These defaults match the designer values of the controls, except FCountOpenSendEquips.
        /// </summary>
        public ViewerSettingEditor()
        {
            FCountRetry = 3;
            FAutoUpdateArch = true;
            FMaxRequestSetStepCount = 3;
            FCountOpenSendEquips = 30;
            // FInit is true before InitializeComponent runs, yet no early copying happens there,
            // because the designer code sets each initial Value or Checked before it attaches the
            // change handler.
            FInit = true;
            InitializeComponent();
        }

        public void FillData()
        {
            // FInit stays false while the controls are loaded, so that each ValueChanged raised
            // here does not copy controls that are not yet set back into the fields. For example,
            // setting numericCountRetry first would otherwise store the server-pause control's old
            // value in FServerPause.
            FInit = false;
            // Each value must lie within its control's Minimum and Maximum or the assignment
            // throws. FCountOpenSendEquips must be 1 to 99, and the others 0 to 99999.
            numericCountRetry.Value = FCountRetry;
            numericMaxRequestSetStepCount.Value = FMaxRequestSetStepCount;
            numericServerPause.Value = FServerPause;
            numericCountOpenSendEquips.Value = FCountOpenSendEquips;
            checkBoxAutoUpdateArch.Checked = FAutoUpdateArch;
            checkBoxUseSystemUnit.Checked = FCheckUseSystemUnit;
            // Any TypePrm other than 0, 1 or 2 leaves the visibility and minimums from the
            // designer. The step-count field is shown in every mode.
            switch (TypePrm)
            {
                // labelPauseUnit and labelPauseUnitAlt sit at nearly the same spot beside the
                // pause box, so each mode shows one of them: mode 0 the first, modes 1 and 2 the
                // second.
                case 0:
                    numericCountRetry.Visible = true;
                    labelCountRetry.Visible = true;
                    labelPauseUnit.Visible = true;
                    labelPauseUnitAlt.Visible = false;
                    checkBoxAutoUpdateArch.Visible = false;
                    numericServerPause.Minimum = 0;

                    labelCountOpenSendEquips.Visible = true;
                    numericCountOpenSendEquips.Visible = true;
                    checkBoxUseSystemUnit.Visible = true;
                   
                    break;
                case 1:
                    numericCountRetry.Visible = false;
                    labelCountRetry.Visible = false;
                    labelPauseUnit.Visible = false;
                    labelPauseUnitAlt.Visible = true;
                    checkBoxAutoUpdateArch.Visible = true;
                    // Hidden controls keep the values FillData loaded, and the handler still
                    // copies them, so their fields come back as they went in.
                    labelCountOpenSendEquips.Visible = false;
                    numericCountOpenSendEquips.Visible = false;
                    checkBoxUseSystemUnit.Visible = false;
                    // Raising Minimum above the current value makes the control lift its value to
                    // the new minimum.
                    numericServerPause.Minimum = 3;
                    break;
                case 2:
                    numericCountRetry.Visible = true;
                    labelPauseUnit.Visible = false;
                    labelPauseUnitAlt.Visible = true;
                    checkBoxAutoUpdateArch.Visible = false;
                    labelCountRetry.Visible = true;
                    labelCountOpenSendEquips.Visible = true;
                    numericCountOpenSendEquips.Visible = true;
                    checkBoxUseSystemUnit.Visible = true;
                    numericServerPause.Minimum = 1;
                    break;
            }
            // The pause is read back because the switch may have raised its Minimum and lifted the
            // value, which the handler did not record while FInit was false. For example, TypePrm
            // 1 with FServerPause 0 leaves the box at 3, and this line makes FServerPause 3. No
            // other field is reread, since the switch changes no other control's value.
            FServerPause = Convert.ToInt32(numericServerPause.Value);

            FInit = true;
        }

        /// <summary>
        /// The fields already hold the edited values by now. Callers should use them only when the
        /// result is OK, because Cancel leaves the edits in the fields too.
        /// </summary>
        private void ButOK_Click(object c, EventArgs e)
        {
            // ButOK has no DialogResult set in the designer, so this assignment is what makes
            // ShowDialog return OK.
            DialogResult = DialogResult.OK;
            Close();
        }

        private void ButCancel_Click(object c, EventArgs e)
        {
            // ButCancel also carries DialogResult.Cancel from the designer, so clicking it would
            // give Cancel even without this line.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Every control change copies all controls into the fields at once, so the fields always
        /// mirror the dialog while FInit is true.
        /// </summary>
        private void FAllControlValueChanged(object c, EventArgs e)
        {
            if (!FInit)
                return;
            // The boxes keep the default of no decimal places, and the largest maximum, 99999,
            // fits in int, so these conversions lose nothing.
            FCountRetry = Convert.ToInt32(numericCountRetry.Value);
            FMaxRequestSetStepCount = Convert.ToInt32(numericMaxRequestSetStepCount.Value);
            FServerPause = Convert.ToInt32(numericServerPause.Value);
            FCountOpenSendEquips = Convert.ToInt32(numericCountOpenSendEquips.Value);
            FAutoUpdateArch = checkBoxAutoUpdateArch.Checked;
            FCheckUseSystemUnit = checkBoxUseSystemUnit.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            // components is not assigned in InitializeComponent, so the null check keeps Dispose
            // from failing.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ViewerSettingEditor));
            ButCancel = new Button();
            ButOK = new Button();
            groupBoxSettings = new GroupBox();
            checkBoxUseSystemUnit = new CheckBox();
            numericCountOpenSendEquips = new NumericUpDown();
            labelCountOpenSendEquips = new Label();
            checkBoxAutoUpdateArch = new CheckBox();
            labelPauseUnitAlt = new Label();
            labelServerPause = new Label();
            labelPauseUnit = new Label();
            numericServerPause = new NumericUpDown();
            labelCountRetry = new Label();
            numericMaxRequestSetStepCount = new NumericUpDown();
            labelMaxRequestSetStepCount = new Label();
            numericCountRetry = new NumericUpDown();
            groupBoxSettings.SuspendLayout();
            ((ISupportInitialize)numericCountOpenSendEquips).BeginInit();
            ((ISupportInitialize)numericServerPause).BeginInit();
            ((ISupportInitialize)numericMaxRequestSetStepCount).BeginInit();
            ((ISupportInitialize)numericCountRetry).BeginInit();
            SuspendLayout();
            // 
            // ButCancel
            // 
            ButCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ButCancel.DialogResult = DialogResult.Cancel;
            ButCancel.Location = new Point(346, 175);
            ButCancel.Name = "ButCancel";
            ButCancel.Size = new Size(75, 23);
            ButCancel.TabIndex = 2;
            ButCancel.Text = "";
            ButCancel.UseVisualStyleBackColor = true;
            ButCancel.Click += new EventHandler(ButCancel_Click);
            // 
            // ButOK
            // 
            ButOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            ButOK.Location = new Point(265, 175);
            ButOK.Name = "ButOK";
            ButOK.Size = new Size(75, 23);
            ButOK.TabIndex = 1;
            ButOK.Text = "";
            ButOK.UseVisualStyleBackColor = true;
            ButOK.Click += new EventHandler(ButOK_Click);
            // 
            // groupBoxSettings
            // 
            groupBoxSettings.Controls.Add(checkBoxUseSystemUnit);
            groupBoxSettings.Controls.Add(numericCountOpenSendEquips);
            groupBoxSettings.Controls.Add(labelCountOpenSendEquips);
            groupBoxSettings.Controls.Add(checkBoxAutoUpdateArch);
            groupBoxSettings.Controls.Add(labelPauseUnitAlt);
            groupBoxSettings.Controls.Add(labelServerPause);
            groupBoxSettings.Controls.Add(labelPauseUnit);
            groupBoxSettings.Controls.Add(numericServerPause);
            groupBoxSettings.Controls.Add(labelCountRetry);
            groupBoxSettings.Controls.Add(numericMaxRequestSetStepCount);
            groupBoxSettings.Controls.Add(labelMaxRequestSetStepCount);
            groupBoxSettings.Controls.Add(numericCountRetry);
            groupBoxSettings.Location = new Point(12, 12);
            groupBoxSettings.Name = "groupBoxSettings";
            groupBoxSettings.Size = new Size(409, 139);
            groupBoxSettings.TabIndex = 0;
            groupBoxSettings.TabStop = false;
            groupBoxSettings.Text = "";
            // 
            // checkBoxUseSystemUnit
            // 
            checkBoxUseSystemUnit.AutoSize = true;
            checkBoxUseSystemUnit.Checked = true;
            checkBoxUseSystemUnit.CheckState = CheckState.Checked;
            checkBoxUseSystemUnit.Location = new Point(9, 116);
            checkBoxUseSystemUnit.Name = "checkBoxUseSystemUnit";
            checkBoxUseSystemUnit.Size = new Size(253, 17);
            checkBoxUseSystemUnit.TabIndex = 33;
            checkBoxUseSystemUnit.Text = "";
            checkBoxUseSystemUnit.UseVisualStyleBackColor = true;
            checkBoxUseSystemUnit.CheckedChanged += new EventHandler(FAllControlValueChanged);
            // 
            // numericCountOpenSendEquips
            // 
            numericCountOpenSendEquips.Location = new Point(295, 90);
            numericCountOpenSendEquips.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            numericCountOpenSendEquips.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            numericCountOpenSendEquips.Name = "numericCountOpenSendEquips";
            numericCountOpenSendEquips.Size = new Size(66, 20);
            numericCountOpenSendEquips.TabIndex = 32;
            numericCountOpenSendEquips.Value = new decimal(new int[] { 1, 0, 0, 0 });
            numericCountOpenSendEquips.ValueChanged += new EventHandler(FAllControlValueChanged);
            // 
            // labelCountOpenSendEquips
            // 
            labelCountOpenSendEquips.AutoSize = true;
            labelCountOpenSendEquips.Location = new Point(6, 92);
            labelCountOpenSendEquips.Name = "labelCountOpenSendEquips";
            labelCountOpenSendEquips.Size = new Size(283, 13);
            labelCountOpenSendEquips.TabIndex = 31;
            labelCountOpenSendEquips.Text = "";
            // 
            // checkBoxAutoUpdateArch
            // 
            checkBoxAutoUpdateArch.AutoSize = true;
            checkBoxAutoUpdateArch.Checked = true;
            checkBoxAutoUpdateArch.CheckState = CheckState.Checked;
            checkBoxAutoUpdateArch.Location = new Point(9, 40);
            checkBoxAutoUpdateArch.Name = "checkBoxAutoUpdateArch";
            checkBoxAutoUpdateArch.Size = new Size(173, 17);
            checkBoxAutoUpdateArch.TabIndex = 5;
            checkBoxAutoUpdateArch.Text = "";
            checkBoxAutoUpdateArch.UseVisualStyleBackColor = true;
            checkBoxAutoUpdateArch.CheckedChanged += new EventHandler(FAllControlValueChanged);
            // 
            // labelPauseUnitAlt
            // 
            labelPauseUnitAlt.AutoSize = true;
            labelPauseUnitAlt.ImageAlign = ContentAlignment.MiddleLeft;
            labelPauseUnitAlt.Location = new Point(367, 45);
            labelPauseUnitAlt.Name = "labelPauseUnitAlt";
            labelPauseUnitAlt.Size = new Size(36, 13);
            labelPauseUnitAlt.TabIndex = 4;
            labelPauseUnitAlt.Text = "";
            labelPauseUnitAlt.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // labelServerPause
            // 
            labelServerPause.AutoSize = true;
            labelServerPause.Location = new Point(6, 41);
            labelServerPause.Name = "labelServerPause";
            labelServerPause.Size = new Size(136, 13);
            labelServerPause.TabIndex = 2;
            labelServerPause.Text = "";
            // 
            // labelPauseUnit
            // 
            labelPauseUnit.AutoSize = true;
            labelPauseUnit.ImageAlign = ContentAlignment.MiddleLeft;
            labelPauseUnit.Location = new Point(367, 46);
            labelPauseUnit.Name = "labelPauseUnit";
            labelPauseUnit.Size = new Size(22, 13);
            labelPauseUnit.TabIndex = 0;
            labelPauseUnit.Text = "";
            labelPauseUnit.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // numericServerPause
            // 
            numericServerPause.Location = new Point(295, 39);
            numericServerPause.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            numericServerPause.Name = "numericServerPause";
            numericServerPause.Size = new Size(66, 20);
            numericServerPause.TabIndex = 3;
            numericServerPause.ValueChanged += new EventHandler(FAllControlValueChanged);
            // 
            // labelCountRetry
            // 
            labelCountRetry.AutoSize = true;
            labelCountRetry.Location = new Point(6, 66);
            labelCountRetry.Name = "labelCountRetry";
            labelCountRetry.Size = new Size(144, 13);
            labelCountRetry.TabIndex = 30;
            labelCountRetry.Text = "";
            // 
            // numericMaxRequestSetStepCount
            // 
            numericMaxRequestSetStepCount.Location = new Point(295, 14);
            numericMaxRequestSetStepCount.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            numericMaxRequestSetStepCount.Name = "numericMaxRequestSetStepCount";
            numericMaxRequestSetStepCount.Size = new Size(66, 20);
            numericMaxRequestSetStepCount.TabIndex = 1;
            numericMaxRequestSetStepCount.ValueChanged += new EventHandler(FAllControlValueChanged);
            // 
            // labelMaxRequestSetStepCount
            // 
            labelMaxRequestSetStepCount.AutoSize = true;
            labelMaxRequestSetStepCount.Location = new Point(6, 16);
            labelMaxRequestSetStepCount.Name = "labelMaxRequestSetStepCount";
            labelMaxRequestSetStepCount.Size = new Size(199, 13);
            labelMaxRequestSetStepCount.TabIndex = 0;
            labelMaxRequestSetStepCount.Text = "";
            // 
            // numericCountRetry
            // 
            numericCountRetry.Location = new Point(295, 64);
            numericCountRetry.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            numericCountRetry.Name = "numericCountRetry";
            numericCountRetry.Size = new Size(66, 20);
            numericCountRetry.TabIndex = 6;
            numericCountRetry.Value = new decimal(new int[] { 3, 0, 0, 0 });
            numericCountRetry.ValueChanged += new EventHandler(FAllControlValueChanged);
            // 
            // ViewerSettingEditor
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(433, 210);
            Controls.Add(groupBoxSettings);
            Controls.Add(ButCancel);
            Controls.Add(ButOK);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            MinimumSize = new Size(439, 196);
            Name = "ViewerSettingEditor";
            StartPosition = FormStartPosition.CenterParent;
            Text = "";
            groupBoxSettings.ResumeLayout(false);
            groupBoxSettings.PerformLayout();
            ((ISupportInitialize)numericCountOpenSendEquips).EndInit();
            ((ISupportInitialize)numericServerPause).EndInit();
            ((ISupportInitialize)numericMaxRequestSetStepCount).EndInit();
            ((ISupportInitialize)numericCountRetry).EndInit();
            ResumeLayout(false);
        }
    }
}
