/*
 * Edits a fixed set of report header text fields. LoadData fills each text box from a
 * ReportHeaderProperties by key and keeps that object. GetData later writes each box's value back
 * into the same object under the same key, so the two must be called in that order. The boxes are
 * reached by name through Controls.Find, not through the fields that InitializeComponent sets.
 */
using System.Linq;
using ObvaTo.Data;
using ObvaTo.Services.Clients;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Edits the report header fields listed in _properties.
    /// </summary>
    public class VspReportHeaderControl : VspUserControl
    {
        /// <summary>
        /// Each entry is a key into the stored header values and also names a text box as
        /// "textEdit" plus the entry; renaming either side silently drops that field.
        /// </summary>
        private readonly string[] _properties = {"CompanyName","ReportTitle", "Address",
                                                    "PhoneNumbers","Additionals","Budet",
                                                   "Napao"};
        private ReportHeaderProperties _currentProperties;

        private System.ComponentModel.IContainer components = null;
        private DevExpress.XtraEditors.LabelControl labelNapao;
        private DevExpress.XtraEditors.TextEdit textEditNapao;
        private DevExpress.XtraEditors.LabelControl labelBudet;
        private DevExpress.XtraEditors.TextEdit textEditBudet;
        private DevExpress.XtraEditors.LabelControl labelAdditionals;
        private DevExpress.XtraEditors.TextEdit textEditAdditionals;
        private DevExpress.XtraEditors.LabelControl labelPhoneNumbers;
        private DevExpress.XtraEditors.TextEdit textEditPhoneNumbers;
        private DevExpress.XtraEditors.TextEdit textEditCompanyName;
        private DevExpress.XtraEditors.LabelControl labelAddress;
        private DevExpress.XtraEditors.TextEdit textEditAddress;
        private DevExpress.XtraEditors.LabelControl labelReportTitle;
        private DevExpress.XtraEditors.TextEdit textEditReportTitle;
        private DevExpress.XtraEditors.LabelControl labelCompanyName;

        public VspReportHeaderControl()
        {
            InitializeComponent();
        }

        public void LoadData(ReportHeaderProperties properties)
        {
            VspClient.Default.CreateUnitOfWork(true);
            foreach (var prop in _properties)
            {
                // Find searches nested containers too; a missing control is skipped rather than
                // treated as an error.
                var control = (DevExpress.XtraEditors.TextEdit)Controls.Find("textEdit"+prop, true).FirstOrDefault();
                if (control==null) continue;
                // When the stored values are null the fields keep whatever text they already had.
                if (properties.Properties != null)
                {
                    control.Text = properties.Find(prop);
                }
            }
            // Kept so GetData writes the edits back into this same object; GetData needs LoadData
            // to have run first.
            _currentProperties = properties;
        }

        internal void GetData()
        {
            foreach (var prop in _properties)
            {
                // GetData reads EditValue rather than Text and writes a value for every box it
                // finds, whether edited or not.
                var control = (DevExpress.XtraEditors.TextEdit)Controls.Find("textEdit" + prop, true).FirstOrDefault();
                if (control == null) continue;
                // A field never filled or edited may hold no value here; Convert.ToString gives an
                // empty string for it.
                _currentProperties.SetValue(prop,System.Convert.ToString(control.EditValue));
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The text boxes get TabIndex 0 to 6 in the same order as _properties, so tabbing follows
        /// that list. The labels carry high TabIndex values.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelNapao = new DevExpress.XtraEditors.LabelControl();
            this.textEditNapao = new DevExpress.XtraEditors.TextEdit();
            this.labelBudet = new DevExpress.XtraEditors.LabelControl();
            this.textEditBudet = new DevExpress.XtraEditors.TextEdit();
            this.labelAdditionals = new DevExpress.XtraEditors.LabelControl();
            this.textEditAdditionals = new DevExpress.XtraEditors.TextEdit();
            this.labelPhoneNumbers = new DevExpress.XtraEditors.LabelControl();
            this.textEditPhoneNumbers = new DevExpress.XtraEditors.TextEdit();
            this.textEditCompanyName = new DevExpress.XtraEditors.TextEdit();
            this.labelAddress = new DevExpress.XtraEditors.LabelControl();
            this.textEditAddress = new DevExpress.XtraEditors.TextEdit();
            this.labelReportTitle = new DevExpress.XtraEditors.LabelControl();
            this.textEditReportTitle = new DevExpress.XtraEditors.TextEdit();
            this.labelCompanyName = new DevExpress.XtraEditors.LabelControl();
            ((System.ComponentModel.ISupportInitialize)(this.textEditNapao.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBudet.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditAdditionals.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPhoneNumbers.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCompanyName.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditAddress.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditReportTitle.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // labelNapao
            // 
            this.labelNapao.Location = new System.Drawing.Point(320, 123);
            this.labelNapao.Name = "labelNapao";
            this.labelNapao.Size = new System.Drawing.Size(135, 13);
            this.labelNapao.TabIndex = 99;
            this.labelNapao.Text = "Napao:";
            // 
            // textEditNapao
            // 
            this.textEditNapao.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditNapao.Location = new System.Drawing.Point(478, 120);
            this.textEditNapao.MinimumSize = new System.Drawing.Size(54, 0);
            this.textEditNapao.Name = "textEditNapao";
            this.textEditNapao.Size = new System.Drawing.Size(54, 20);
            this.textEditNapao.TabIndex = 6;
            // 
            // labelBudet
            // 
            this.labelBudet.Location = new System.Drawing.Point(320, 97);
            this.labelBudet.Name = "labelBudet";
            this.labelBudet.Size = new System.Drawing.Size(150, 13);
            this.labelBudet.TabIndex = 97;
            this.labelBudet.Text = "Budet:";
            // 
            // textEditBudet
            // 
            this.textEditBudet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditBudet.Location = new System.Drawing.Point(478, 94);
            this.textEditBudet.MinimumSize = new System.Drawing.Size(54, 0);
            this.textEditBudet.Name = "textEditBudet";
            this.textEditBudet.Size = new System.Drawing.Size(54, 20);
            this.textEditBudet.TabIndex = 5;
            // 
            // labelAdditionals
            // 
            this.labelAdditionals.Location = new System.Drawing.Point(14, 123);
            this.labelAdditionals.Name = "labelAdditionals";
            this.labelAdditionals.Size = new System.Drawing.Size(218, 13);
            this.labelAdditionals.TabIndex = 94;
            this.labelAdditionals.Text = "Additionals:";
            // 
            // textEditAdditionals
            // 
            this.textEditAdditionals.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditAdditionals.Location = new System.Drawing.Point(239, 120);
            this.textEditAdditionals.MinimumSize = new System.Drawing.Size(54, 0);
            this.textEditAdditionals.Name = "textEditAdditionals";
            this.textEditAdditionals.Size = new System.Drawing.Size(54, 20);
            this.textEditAdditionals.TabIndex = 4;
            // 
            // labelPhoneNumbers
            // 
            this.labelPhoneNumbers.Location = new System.Drawing.Point(14, 97);
            this.labelPhoneNumbers.Name = "labelPhoneNumbers";
            this.labelPhoneNumbers.Size = new System.Drawing.Size(214, 13);
            this.labelPhoneNumbers.TabIndex = 92;
            this.labelPhoneNumbers.Text = "Phone numbers:";
            // 
            // textEditPhoneNumbers
            // 
            this.textEditPhoneNumbers.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditPhoneNumbers.Location = new System.Drawing.Point(239, 94);
            this.textEditPhoneNumbers.MinimumSize = new System.Drawing.Size(54, 0);
            this.textEditPhoneNumbers.Name = "textEditPhoneNumbers";
            this.textEditPhoneNumbers.Size = new System.Drawing.Size(54, 20);
            this.textEditPhoneNumbers.TabIndex = 3;
            // 
            // textEditCompanyName
            // 
            this.textEditCompanyName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditCompanyName.Location = new System.Drawing.Point(136, 16);
            this.textEditCompanyName.MinimumSize = new System.Drawing.Size(400, 0);
            this.textEditCompanyName.Name = "textEditCompanyName";
            this.textEditCompanyName.Size = new System.Drawing.Size(400, 20);
            this.textEditCompanyName.TabIndex = 0;
            // 
            // labelAddress
            // 
            this.labelAddress.Location = new System.Drawing.Point(14, 71);
            this.labelAddress.Name = "labelAddress";
            this.labelAddress.Size = new System.Drawing.Size(47, 13);
            this.labelAddress.TabIndex = 89;
            this.labelAddress.Text = "Address:";
            // 
            // textEditAddress
            // 
            this.textEditAddress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditAddress.Location = new System.Drawing.Point(136, 68);
            this.textEditAddress.MinimumSize = new System.Drawing.Size(400, 0);
            this.textEditAddress.Name = "textEditAddress";
            this.textEditAddress.Size = new System.Drawing.Size(400, 20);
            this.textEditAddress.TabIndex = 2;
            // 
            // labelReportTitle
            // 
            this.labelReportTitle.Location = new System.Drawing.Point(14, 45);
            this.labelReportTitle.Name = "labelReportTitle";
            this.labelReportTitle.Size = new System.Drawing.Size(35, 13);
            this.labelReportTitle.TabIndex = 87;
            this.labelReportTitle.Text = "Title:";
            // 
            // textEditReportTitle
            // 
            this.textEditReportTitle.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textEditReportTitle.Location = new System.Drawing.Point(136, 42);
            this.textEditReportTitle.MinimumSize = new System.Drawing.Size(400, 0);
            this.textEditReportTitle.Name = "textEditReportTitle";
            this.textEditReportTitle.Size = new System.Drawing.Size(400, 20);
            this.textEditReportTitle.TabIndex = 1;
            // 
            // labelCompanyName
            // 
            this.labelCompanyName.Location = new System.Drawing.Point(14, 19);
            this.labelCompanyName.Name = "labelCompanyName";
            this.labelCompanyName.Size = new System.Drawing.Size(71, 13);
            this.labelCompanyName.TabIndex = 86;
            this.labelCompanyName.Text = "Organization:";
            // 
            // VspReportHeaderControl
            // 
            this.Controls.Add(this.labelNapao);
            this.Controls.Add(this.textEditNapao);
            this.Controls.Add(this.labelBudet);
            this.Controls.Add(this.textEditBudet);
            this.Controls.Add(this.labelAdditionals);
            this.Controls.Add(this.textEditAdditionals);
            this.Controls.Add(this.labelPhoneNumbers);
            this.Controls.Add(this.textEditPhoneNumbers);
            this.Controls.Add(this.textEditCompanyName);
            this.Controls.Add(this.labelAddress);
            this.Controls.Add(this.textEditAddress);
            this.Controls.Add(this.labelReportTitle);
            this.Controls.Add(this.textEditReportTitle);
            this.Controls.Add(this.labelCompanyName);
            this.Name = "VspReportHeaderControl";
            this.Size = new System.Drawing.Size(546, 149);
            ((System.ComponentModel.ISupportInitialize)(this.textEditNapao.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditBudet.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditAdditionals.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditPhoneNumbers.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditCompanyName.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditAddress.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.textEditReportTitle.Properties)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
