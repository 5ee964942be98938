/*
 * A dialog that edits the name of one modem pool wrapper. OnLoadData takes the pool being edited
 * and the list of all pools from Params.Objects, or creates a fresh wrapper when the form is
 * opened as New, and shows the pool's name. The OK handler rejects an empty name, and a name that
 * StringHelper.EqualCompareICTrimEnd matches against another non-removed pool. It then writes the
 * name into the wrapper itself and returns that wrapper through Params.Result. Cancel only closes
 * the form.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using ObvaTo.Data;


namespace ObvaTo.Forms
{
    public class VspFormModemPool : VspForm
    {
        public VspFormModemPool()
        {
            InitializeComponent();
            // The length limit comes from the size of the Name field in the XPO mapping, so the
            // editor cannot accept more characters than the database column holds.
            textName.Properties.MaxLength = VspDataHelper.XpoClasses.DbModemPool.FindMember(nameof(WrapModemPool.Name)).MappingFieldSize;
        }

        #region Private data

        /// <summary>
        /// Used only by the uniqueness check in butOk_Click. The list normally contains the edited
        /// pool too, which is why that check skips it by reference.
        /// </summary>
        List<WrapModemPool> ModemPools; //Для проверки вводимых данных
        /// <summary>
        /// The wrapper the dialog edits in place and hands back through Params.Result.
        /// </summary>
        private WrapModemPool ModemPool;

        #endregion

        #region Protected methods

        protected override void OnLoadData()
        {
            foreach (var obj in Params.Objects.Where(obj => obj != null))
            {
                // Exact type comparison, so a subclass of WrapModemPool or any other list type in
                // Params.Objects is ignored.
                if (obj.GetType() == typeof(WrapModemPool))
                    ModemPool = (WrapModemPool)obj;
                else if (obj.GetType() == typeof(List<WrapModemPool>))
                    ModemPools = (List<WrapModemPool>)obj;
            }
            // For New, any pool passed in is discarded and a wrapper over a null object is edited
            // instead.
            if (Params.ReasonType == VspFormReasonTypeEnum.New)
                ModemPool = new WrapModemPool(null);
            textName.Text = ModemPool.Name;
        }

        #endregion

        #region Event handlers

        private void butOk_Click(object sender, EventArgs e)
        {
            if (StringHelper.IsNullOrWhiteSpace(textName.Text))
            {
                textName.Focus();
                XtraMessageBox.Show(this, "Наименование не может быть пустым.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Removed pools are skipped so a deleted pool's name can be reused, and the edited
            // pool is skipped so saving an unchanged name is not reported as a duplicate.
            if (ModemPools.Any(it =>
                !it.IsRemoved &&
                  it != ModemPool &&
                  StringHelper.EqualCompareICTrimEnd(it.Name, textName.Text)))
            {
                textName.Focus();
                XtraMessageBox.Show(this, "Наименование должно быть уникальным.",
                    VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            //Результаты сохраняем в Params.Result
            ModemPool.Name = textName.Text;
            // The caller receives the same wrapper instance it passed in, now carrying the new
            // name.
            Params.Result = ModemPool;
            Close();
        }


        private void butCancel_Click(object sender, EventArgs e)
        {
            // This button is also the form's CancelButton, so pressing Esc reaches this handler,
            // and Params.Result stays unset.
            Close();
        }

        #endregion

        #region Designer

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.TextEdit textName;
        private DevExpress.XtraEditors.LabelControl labelControl1;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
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
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormModemPool));
            this.textName = new DevExpress.XtraEditors.TextEdit();
            this.labelControl1 = new DevExpress.XtraEditors.LabelControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // textName
            // 
            this.textName.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textName.Location = new System.Drawing.Point(95, 12);
            this.textName.Name = "textName";
            this.textName.Size = new System.Drawing.Size(297, 20);
            this.textName.TabIndex = 1;
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(12, 15);
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(77, 13);
            this.labelControl1.TabIndex = 0;
            this.labelControl1.Text = "Наименование:";
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Controls.Add(this.butCancel);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 46);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(404, 45);
            this.panelControl1.TabIndex = 2;
            // 
            // butOk
            // 
            this.butOk.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Save;
            this.butOk.Location = new System.Drawing.Point(186, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Сохранить";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(292, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // VspFormModemPool
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(404, 91);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.textName);
            this.Controls.Add(this.labelControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.IconOptions.Image = global::ObvaTo.Forms.Properties.Resources.ModemPool_16x16;
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Skin;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.MaximizeBox = false;
            this.Name = "VspFormModemPool";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Модемный пул";
            ((System.ComponentModel.ISupportInitialize)(this.textName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #endregion
    }
}
