/*
 * Edits the name, host and port of one redirect endpoint in a modal dialog. OnLoadData takes the
 * endpoint and the list of all endpoints out of Params.Objects, or builds a fresh endpoint with
 * defaults in New mode, then fills the editors. Saving checks that the name is not blank and not
 * already used, and that the host is not blank. Only then are the values written into the
 * wrapper's Data and the wrapper handed back through Params.Result. Cancel closes without setting
 * a result.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class VspFormRedirectEndpoint : VspForm
    {
        #region Конструктор

        public VspFormRedirectEndpoint()
        {
            InitializeComponent();

            // Caps input length at the size of the mapped database column, so accepted text always
            // fits the stored field.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbRedirectEndpoint.FindMember(nameof(DbRedirectEndpoint.Name)).MappingFieldSize;
            textHost.Properties.MaxLength = VspDataHelper.XpoClasses.DbRedirectEndpoint.FindMember(nameof(DbRedirectEndpoint.Host)).MappingFieldSize;
        }

        #endregion

        #region Поля

        private WrapRedirectEndpoint RedirectEndpoint;

        private System.Collections.Generic.List<WrapRedirectEndpoint> RedirectEndpoints;

        #endregion

        protected override void OnLoadData()
        {
            // Entries are matched by exact runtime type, so a subclass or another list type is
            // ignored; null entries are skipped and order does not matter.
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                if (obj.GetType() == typeof(WrapRedirectEndpoint))
                {
                    RedirectEndpoint = (WrapRedirectEndpoint)obj;
                }
                else if (obj.GetType() == typeof(System.Collections.Generic.List<WrapRedirectEndpoint>))
                {
                    RedirectEndpoints = (System.Collections.Generic.List<WrapRedirectEndpoint>)obj;
                }
            }

            // Определим причину вызова
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
            {
                RedirectEndpoint = new WrapRedirectEndpoint(null);
                RedirectEndpoint.Data.Name = "Безымянная";
                RedirectEndpoint.Data.Host = "localhost";
                // 2060 lies inside the spin editor's 1024–65535 range set in InitializeComponent.
                RedirectEndpoint.Data.Port = 2060;
            }

            textName.Text = RedirectEndpoint.Data.Name;
            textHost.Text = RedirectEndpoint.Data.Host;
            spinPort.Value = RedirectEndpoint.Data.Port;
        }

        #region event handlers

        private void butOk_Click(object sender, EventArgs e)
        {
            if (textName.Text.IsNullOrWhiteSpace())
            {
                textName.Focus();
                XtraMessageBox.Show(this, "Наименование не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // The edited wrapper is excluded by reference, so saving with an unchanged name
            // passes. Removed entries are ignored, so a deleted endpoint's name can be reused.
            // Example: the list holds "A" (removed) and "B", so entering "A" is accepted and "B"
            // is rejected.
            if (RedirectEndpoints.Any(it => !it.IsRemoved && it != RedirectEndpoint && it.Data.Name.EqualCompareICTrimEnd(textName.Text)))
            {
                textName.Focus();
                XtraMessageBox.Show(this, "Наименование должно быть уникальным.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            if (textHost.Text.IsNullOrWhiteSpace())
            {
                textHost.Focus();
                XtraMessageBox.Show(this, "Сетевой адрес не может быть пустым.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // Data changes only after every check passes; an early return leaves the wrapper as it
            // was. In Modify mode this is the same object held in the caller's list, so the edit
            // applies in place.
            RedirectEndpoint.Data.Name = textName.Text;
            RedirectEndpoint.Data.Host = textHost.Text;
            RedirectEndpoint.Data.Port = (int)spinPort.Value;

            // The caller reads this as the value returned by OpenForm; Cancel never assigns it.
            Params.Result = RedirectEndpoint;

            Close();
        }

        /// <summary>
        /// The button also carries DialogResult.Cancel and is the form's CancelButton, so pressing
        /// Esc ends here too.
        /// </summary>
        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Виндовс код

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.LabelControl labelControl4;
        private DevExpress.XtraEditors.TextEdit textName;
        private DevExpress.XtraEditors.TextEdit textHost;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.LabelControl labelControl8;
        private DevExpress.XtraEditors.SpinEdit spinPort;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormRedirectEndpoint));
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.labelControl4 = new DevExpress.XtraEditors.LabelControl();
            this.textName = new DevExpress.XtraEditors.TextEdit();
            this.textHost = new DevExpress.XtraEditors.TextEdit();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.labelControl8 = new DevExpress.XtraEditors.LabelControl();
            this.spinPort = new DevExpress.XtraEditors.SpinEdit();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textHost.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.spinPort.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 15);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(77, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Наименование:";
            // 
            // labelControl4
            // 
            this.labelControl4.Location = new System.Drawing.Point(12, 41);
            this.labelControl4.Name = "labelControl4";
            this.labelControl4.Size = new System.Drawing.Size(80, 13);
            this.labelControl4.TabIndex = 2;
            this.labelControl4.Text = "Сетевой адрес:";
            // 
            // textName
            // 
            this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textName.Location = new System.Drawing.Point(161, 12);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(261, 20);
            this.textName.TabIndex = 1;
            // 
            // textHost
            // 
            this.textHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textHost.Location = new System.Drawing.Point(161, 38);
            this.textHost.Name = "textHost";
            this.textHost.Size = new System.Drawing.Size(261, 20);
            this.textHost.TabIndex = 3;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Controls.Add(this.butCancel);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 112);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(434, 45);
            this.panelControl1.TabIndex = 6;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(216, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(322, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // labelControl8
            // 
            this.labelControl8.Location = new System.Drawing.Point(12, 67);
            this.labelControl8.Name = "labelControl8";
            this.labelControl8.Size = new System.Drawing.Size(29, 13);
            this.labelControl8.TabIndex = 4;
            this.labelControl8.Text = "Порт:";
            // 
            // spinPort
            // 
            this.spinPort.EditValue = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.spinPort.Location = new System.Drawing.Point(161, 64);
            this.spinPort.Name = "spinPort";
            this.spinPort.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
            this.spinPort.Properties.IsFloatValue = false;
            this.spinPort.Properties.Mask.EditMask = "d";
            this.spinPort.Properties.MaxValue = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.spinPort.Properties.MinValue = new decimal(new int[] {
            1024,
            0,
            0,
            0});
            this.spinPort.Size = new System.Drawing.Size(100, 20);
            this.spinPort.TabIndex = 5;
            // 
            // VspFormRedirectEndpoint
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(434, 157);
            this.Controls.Add(this.spinPort);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.textHost);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.labelControl8);
            this.Controls.Add(this.labelControl4);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormRedirectEndpoint";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Конечная точка перенаправления";
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textHost.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.spinPort.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
