/*
 * Shows a dialog for polling and sound settings that edits a SettingSymbolSchemeExchange taken
 * from Params in place. OnLoadData copies its server pause, unit conversion flag and sound pause
 * into three editors while saving is switched off. After that, each change in any of the three
 * controls goes through SaveChanges and writes all three values back into that same object at
 * once. OK hands the object back as Params.Result, and Cancel sets the result to null.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Services;


namespace ObvaTo.Forms
{
    /// <summary>
    /// Implements a form that provides to edit viewer polling and sound settings.
    /// </summary>
    public class ViewerSettingEditor : VspForm
    {
        /// <summary>
        /// Gets or sets whether the current value of the form control should be saved
        /// into the option variable when the control value is changed.
        /// </summary>
        private bool FSavingChanges = true;
        /// <summary>
        /// Params must carry an object of exactly this type. The last one found is used, and
        /// without one OnLoadData fails on a null reference.
        /// </summary>
        private SettingSymbolSchemeExchange settingExchange;

        /// <summary>
        /// Initializes a new instance of the ObvaTo.Forms.ViewerSettingEditor class.
        /// </summary>
        public ViewerSettingEditor()
        {
            // InitializeComponent gives each editor its start value before attaching SaveChanges,
            // so building the form writes nothing into settingExchange, which is still null at
            // this point.
            InitializeComponent();
        }
        /// <summary>
        /// Loads a form data.
        /// </summary>
        protected override void OnLoadData()
        {
            // Setting the control values below fires SaveChanges. With saving off, those events
            // cannot copy half-loaded controls, such as the check box default, back over the
            // incoming settings.
            FSavingChanges = false;

            // Extracts a SettingSymbolSchemeExchange object from the Params object.             
            foreach (var obj in Params.Objects.Where(obj => obj != null))
                if (obj.GetType() == typeof(SettingSymbolSchemeExchange)) settingExchange = (SettingSymbolSchemeExchange)obj;

            // Sets the SpinEdit.Value property.
            EditServerPause.Value = settingExchange.ServerPause;
            CheckUseSystemUnit.Checked = settingExchange.UseSystemUnit;
            // A SoundPause of NaN or infinity makes this decimal cast throw OverflowException.
            UpDownSoundOff.Value = (decimal)settingExchange.SoundPause;

            var Option = settingExchange.TypeParameter;
            // These are set on every load whatever the incoming settings hold, so the unit label
            // and check box are always shown and the spin edit's lower bound is always 0.
            ServerPauseUnitText.Visible = true;
            EditServerPause.Properties.MinValue = 0;
            CheckUseSystemUnit.Visible = true;

            // Saving is turned back on only once all three controls hold the loaded values.
            FSavingChanges = true;
            // Set only after saving is back on, so the form counts as loaded once edits are being
            // written through.
            IsDataLoaded = true;
        }

        private void ButOK_Click(object sender, EventArgs e)
        {
            // The editor does not need to set this, because the designer gives ButCancel its own
            // DialogResult while OKButton has none.
            DialogResult = DialogResult.OK;
            // The result is the same object received through Params, already holding every edit,
            // not a copy of it.
            Params.Result = settingExchange;
            Close();
        }

        private void ButCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            // Only the result is cleared. SaveChanges has already written each edit into the
            // object received through Params.
            Params.Result = null;
            Close();
        }

        /// <summary>
        /// All three controls share this handler, so a change in any one of them rewrites all three
        /// fields. For example, ticking the check box also writes the current server pause and
        /// sound pause again.
        /// </summary>
        private void SaveChanges(object sender, EventArgs e)
        {
            // This is false only inside OnLoadData, which stops the loading steps from writing
            // partly set values back.
            if (!FSavingChanges) return;

            // The spin edit masks to whole numbers up to 99999, so the value fits in Int32 without
            // rounding.
            settingExchange.ServerPause = Convert.ToInt32(EditServerPause.Value);
            settingExchange.UseSystemUnit = CheckUseSystemUnit.Checked;
            // The value is in hours, in steps of 0.25 up to 48. For example, 1.75 means an hour
            // and 45 minutes.
            settingExchange.SoundPause = Convert.ToDouble(UpDownSoundOff.Value);
        }

        /// <summary>
        /// Cleans up any resources being used.
        /// </summary>
        /// <param name="disposing">A value that shows whether resources should be cleaned or not</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the editor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewerSettingEditor));
            this.groupBoxSetLink = new DevExpress.XtraEditors.GroupControl();
            this.ServerPauseText = new DevExpress.XtraEditors.LabelControl();
            this.ServerPauseUnitText = new DevExpress.XtraEditors.LabelControl();
            this.EditServerPause = new DevExpress.XtraEditors.SpinEdit();
            this.OKButton = new DevExpress.XtraEditors.SimpleButton();
            this.ButCancel = new DevExpress.XtraEditors.SimpleButton();
            this.CheckUseSystemUnit = new DevExpress.XtraEditors.CheckEdit();
            this.groupBox1 = new DevExpress.XtraEditors.GroupControl();
            this.label1 = new DevExpress.XtraEditors.LabelControl();
            this.label2 = new DevExpress.XtraEditors.LabelControl();
            this.UpDownSoundOff = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxSetLink)).BeginInit();
            this.groupBoxSetLink.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EditServerPause.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckUseSystemUnit.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).BeginInit();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownSoundOff.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBoxSetLink
            // 
            this.groupBoxSetLink.Controls.Add(this.ServerPauseText);
            this.groupBoxSetLink.Controls.Add(this.ServerPauseUnitText);
            this.groupBoxSetLink.Controls.Add(this.EditServerPause);
            this.groupBoxSetLink.Location = new System.Drawing.Point(12, 12);
            this.groupBoxSetLink.Name = "groupBoxSetLink";
            this.groupBoxSetLink.Size = new System.Drawing.Size(411, 53);
            this.groupBoxSetLink.TabIndex = 0;
            this.groupBoxSetLink.Text = "Настройки связи";
            // 
            // ServerPauseText
            // 
            this.ServerPauseText.Location = new System.Drawing.Point(8, 24);
            this.ServerPauseText.Name = "ServerPauseText";
            this.ServerPauseText.Size = new System.Drawing.Size(125, 13);
            this.ServerPauseText.TabIndex = 2;
            this.ServerPauseText.Text = "Пауза между запросами:";
            // 
            // ServerPauseUnitText
            // 
            this.ServerPauseUnitText.ImageOptions.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.ServerPauseUnitText.Location = new System.Drawing.Point(367, 25);
            this.ServerPauseUnitText.Name = "ServerPauseUnitText";
            this.ServerPauseUnitText.Size = new System.Drawing.Size(16, 13);
            this.ServerPauseUnitText.TabIndex = 0;
            this.ServerPauseUnitText.Text = ", с.";
            // 
            // EditServerPause
            // 
            this.EditServerPause.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.EditServerPause.Location = new System.Drawing.Point(295, 20);
            this.EditServerPause.Name = "EditServerPause";
            this.EditServerPause.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.EditServerPause.Properties.Mask.EditMask = "d";
            this.EditServerPause.Properties.MaxValue = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this.EditServerPause.Size = new System.Drawing.Size(66, 20);
            this.EditServerPause.TabIndex = 3;
            this.EditServerPause.ValueChanged += new System.EventHandler(this.SaveChanges);
            // 
            // OKButton
            // 
            this.OKButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OKButton.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
            this.OKButton.Location = new System.Drawing.Point(211, 160);
            this.OKButton.Name = "OKButton";
            this.OKButton.Size = new System.Drawing.Size(100, 23);
            this.OKButton.TabIndex = 7;
            this.OKButton.Text = "OK";
            this.OKButton.Click += new System.EventHandler(this.ButOK_Click);
            // 
            // ButCancel
            // 
            this.ButCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ButCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.ButCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.ButCancel.Location = new System.Drawing.Point(317, 160);
            this.ButCancel.Name = "ButCancel";
            this.ButCancel.Size = new System.Drawing.Size(100, 23);
            this.ButCancel.TabIndex = 8;
            this.ButCancel.Text = "Отмена";
            this.ButCancel.Click += new System.EventHandler(this.ButCancel_Click);
            // 
            // CheckUseSystemUnit
            // 
            this.CheckUseSystemUnit.EditValue = true;
            this.CheckUseSystemUnit.Location = new System.Drawing.Point(21, 130);
            this.CheckUseSystemUnit.Name = "CheckUseSystemUnit";
            this.CheckUseSystemUnit.Properties.AutoWidth = true;
            this.CheckUseSystemUnit.Properties.Caption = "Выполнять преобразование единиц измерения";
            this.CheckUseSystemUnit.Size = new System.Drawing.Size(258, 17);
            this.CheckUseSystemUnit.TabIndex = 34;
            this.CheckUseSystemUnit.CheckedChanged += new System.EventHandler(this.SaveChanges);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.UpDownSoundOff);
            this.groupBox1.Location = new System.Drawing.Point(12, 71);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(411, 53);
            this.groupBox1.TabIndex = 35;
            this.groupBox1.Text = "Настройки звука";
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 24);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(162, 13);
            this.label1.TabIndex = 2;
            this.label1.Text = "Максимальный период тишины:";
            // 
            // label2
            // 
            this.label2.ImageOptions.Alignment = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.Location = new System.Drawing.Point(367, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 13);
            this.label2.TabIndex = 0;
            this.label2.Text = ", ч.";
            // 
            // UpDownSoundOff
            // 
            this.UpDownSoundOff.EditValue = new decimal(new int[] {
            0,
            0,
            0,
            0});
            this.UpDownSoundOff.Location = new System.Drawing.Point(295, 20);
            this.UpDownSoundOff.Name = "UpDownSoundOff";
            this.UpDownSoundOff.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.UpDownSoundOff.Properties.DisplayFormat.FormatString = "f2";
            this.UpDownSoundOff.Properties.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
            this.UpDownSoundOff.Properties.Increment = new decimal(new int[] {
            25,
            0,
            0,
            131072});
            this.UpDownSoundOff.Properties.Mask.EditMask = "f2";
            this.UpDownSoundOff.Properties.MaxValue = new decimal(new int[] {
            48,
            0,
            0,
            0});
            this.UpDownSoundOff.Size = new System.Drawing.Size(66, 20);
            this.UpDownSoundOff.TabIndex = 3;
            this.UpDownSoundOff.ValueChanged += new System.EventHandler(this.SaveChanges);
            // 
            // ViewerSettingEditor
            // 
            this.AcceptButton = this.OKButton;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.ButCancel;
            this.ClientSize = new System.Drawing.Size(433, 195);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.CheckUseSystemUnit);
            this.Controls.Add(this.OKButton);
            this.Controls.Add(this.ButCancel);
            this.Controls.Add(this.groupBoxSetLink);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(439, 196);
            this.Name = "ViewerSettingEditor";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки опроса";
            ((System.ComponentModel.ISupportInitialize)(this.groupBoxSetLink)).EndInit();
            this.groupBoxSetLink.ResumeLayout(false);
            this.groupBoxSetLink.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.EditServerPause.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.CheckUseSystemUnit.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupBox1)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.UpDownSoundOff.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// InitializeComponent never assigns this, so it stays null and Dispose skips the
        /// components call.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Required field for the designer.
        /// </summary>
        private DevExpress.XtraEditors.GroupControl groupBoxSetLink;

        /// <summary>
        /// These are created in InitializeComponent. Only EditServerPause, CheckUseSystemUnit and
        /// UpDownSoundOff are wired to SaveChanges, and the buttons are wired to the two click
        /// handlers.
        /// </summary>
        private LabelControl ServerPauseText;
        private LabelControl ServerPauseUnitText;
        private SpinEdit EditServerPause;
        private SimpleButton OKButton;
        private SimpleButton ButCancel;
        private CheckEdit CheckUseSystemUnit;
        private GroupControl groupBox1;
        private LabelControl label1;
        private LabelControl label2;
        private SpinEdit UpDownSoundOff;
    }
}
