using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;

namespace ObvaTo.Forms
{
    partial class VspFormAbout
    {
        /// <summary>
        /// Обязательная переменная конструктора.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel1;
        private DevExpress.XtraEditors.SimpleButton ButOK;
        private DevExpress.XtraEditors.LabelControl label3;
        private DevExpress.XtraEditors.LabelControl labVersion;
        private DevExpress.XtraEditors.LabelControl labelCompany;
        private DevExpress.XtraEditors.LabelControl labAppName;
        private LabelControl labLicenseState;
        private SimpleButton butSetLicense;
        private SimpleButton butRemoveLicense;
        private GroupControl groupLicense;
        private VspThread worker;
        private SimpleButton butGetLicense;
        private DevExpress.XtraEditors.SvgImageBox svgImageBox1;

        /// <summary>
        /// Освободить все используемые ресурсы.
        /// </summary>
        /// <param name="disposing">истинно, если управляемый ресурс должен быть удален; иначе ложно.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Код, автоматически созданный конструктором форм Windows

        /// <summary>
        /// Требуемый метод для поддержки конструктора — не изменяйте 
        /// содержимое этого метода с помощью редактора кода.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormAbout));
            panel1 = new System.Windows.Forms.Panel();
            svgImageBox1 = new DevExpress.XtraEditors.SvgImageBox();
            ButOK = new DevExpress.XtraEditors.SimpleButton();
            label3 = new DevExpress.XtraEditors.LabelControl();
            labVersion = new DevExpress.XtraEditors.LabelControl();
            labelCompany = new DevExpress.XtraEditors.LabelControl();
            labAppName = new DevExpress.XtraEditors.LabelControl();
            labLicenseState = new DevExpress.XtraEditors.LabelControl();
            butSetLicense = new DevExpress.XtraEditors.SimpleButton();
            butRemoveLicense = new DevExpress.XtraEditors.SimpleButton();
            groupLicense = new DevExpress.XtraEditors.GroupControl();
            butGetLicense = new DevExpress.XtraEditors.SimpleButton();
            worker = new ObvaTo.VspThread(components);
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)svgImageBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)groupLicense).BeginInit();
            groupLicense.SuspendLayout();
            SuspendLayout();
            // 
            // panel1
            // 
            panel1.BackColor = System.Drawing.Color.FromArgb(77, 163, 216);
            panel1.Controls.Add(svgImageBox1);
            panel1.Dock = System.Windows.Forms.DockStyle.Top;
            panel1.Location = new System.Drawing.Point(0, 0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(505, 42);
            panel1.TabIndex = 0;
            // 
            // svgImageBox1
            // 
            svgImageBox1.BackColor = System.Drawing.Color.Transparent;
            svgImageBox1.Location = new System.Drawing.Point(101, 5);
            svgImageBox1.Name = "svgImageBox1";
            svgImageBox1.Size = new System.Drawing.Size(301, 33);
            svgImageBox1.SizeMode = DevExpress.XtraEditors.SvgImageSizeMode.Squeeze;
            svgImageBox1.SvgImage = Properties.Resources.Pictures_LogoAbout;
            svgImageBox1.TabIndex = 9;
            svgImageBox1.Text = "svgImageBox1";
            // 
            // ButOK
            // 
            ButOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            ButOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            ButOK.Location = new System.Drawing.Point(393, 215);
            ButOK.Name = "ButOK";
            ButOK.Size = new System.Drawing.Size(100, 23);
            ButOK.TabIndex = 8;
            ButOK.Text = "Закрыть";
            ButOK.Click += ButOK_Click;
            // 
            // label3
            // 
            label3.Location = new System.Drawing.Point(12, 126);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(208, 13);
            label3.TabIndex = 4;
            label3.Text = "Идентификационный номер ПО: 3.00.25.";
            // 
            // labVersion
            // 
            labVersion.Location = new System.Drawing.Point(12, 78);
            labVersion.Name = "labVersion";
            labVersion.Size = new System.Drawing.Size(110, 13);
            labVersion.TabIndex = 2;
            labVersion.Text = "Версия продукта: 4.0";
            // 
            // labelCompany
            // 
            labelCompany.Location = new System.Drawing.Point(12, 102);
            labelCompany.Name = "labelCompany";
            labelCompany.Size = new System.Drawing.Size(222, 13);
            labelCompany.TabIndex = 3;
            labelCompany.Text = "© АО «Астра», 2025. Все права защищены.";
            // 
            // labAppName
            // 
            labAppName.Location = new System.Drawing.Point(12, 54);
            labAppName.Name = "labAppName";
            labAppName.Size = new System.Drawing.Size(46, 13);
            labAppName.TabIndex = 1;
            labAppName.Text = "Астра СП";
            // 
            // labLicenseState
            // 
            labLicenseState.Location = new System.Drawing.Point(8, 30);
            labLicenseState.Name = "labLicenseState";
            labLicenseState.Size = new System.Drawing.Size(108, 13);
            labLicenseState.TabIndex = 0;
            labLicenseState.Text = "Состояние лицензии:";
            // 
            // butSetLicense
            // 
            butSetLicense.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            butSetLicense.ImageOptions.Image = Properties.Resources.Menu_LicenseWizard_16;
            butSetLicense.Location = new System.Drawing.Point(12, 215);
            butSetLicense.Name = "butSetLicense";
            butSetLicense.Size = new System.Drawing.Size(180, 23);
            butSetLicense.TabIndex = 6;
            butSetLicense.Text = "Активировать лицензию...";
            butSetLicense.Click += butSetLicense_Click;
            // 
            // butRemoveLicense
            // 
            butRemoveLicense.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            butRemoveLicense.Enabled = false;
            butRemoveLicense.ImageOptions.Image = Properties.Resources.Item_Delete_16x16;
            butRemoveLicense.Location = new System.Drawing.Point(198, 215);
            butRemoveLicense.Name = "butRemoveLicense";
            butRemoveLicense.Size = new System.Drawing.Size(140, 23);
            butRemoveLicense.TabIndex = 7;
            butRemoveLicense.Text = "Удалить активацию";
            butRemoveLicense.Click += butRemoveLicense_Click;
            // 
            // groupLicense
            // 
            groupLicense.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupLicense.Controls.Add(butGetLicense);
            groupLicense.Controls.Add(labLicenseState);
            groupLicense.Location = new System.Drawing.Point(12, 148);
            groupLicense.Name = "groupLicense";
            groupLicense.Size = new System.Drawing.Size(481, 61);
            groupLicense.TabIndex = 5;
            groupLicense.Text = "Сведения о лицензии";
            // 
            // butGetLicense
            // 
            butGetLicense.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            butGetLicense.ImageOptions.Image = Properties.Resources.Action_Refresh_16x16;
            butGetLicense.Location = new System.Drawing.Point(448, 22);
            butGetLicense.Name = "butGetLicense";
            butGetLicense.Size = new System.Drawing.Size(24, 23);
            butGetLicense.TabIndex = 1;
            butGetLicense.Click += butGetLicense_Click;
            // 
            // worker
            // 
            worker.Priority = System.Threading.ThreadPriority.Normal;
            worker.ThreadName = "workerAbout";
            worker.Work += worker_Work;
            worker.Complete += worker_Complete;
            // 
            // VspFormAbout
            // 
            AcceptButton = ButOK;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            CancelButton = ButOK;
            ClientSize = new System.Drawing.Size(505, 250);
            ConfigurationOptions.SaveBounds = false;
            Controls.Add(labAppName);
            Controls.Add(labVersion);
            Controls.Add(groupLicense);
            Controls.Add(butRemoveLicense);
            Controls.Add(butSetLicense);
            Controls.Add(label3);
            Controls.Add(labelCompany);
            Controls.Add(ButOK);
            Controls.Add(panel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            IconOptions.Icon = (System.Drawing.Icon)resources.GetObject("VspFormAbout.IconOptions.Icon");
            LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            LookAndFeel.UseDefaultLookAndFeel = false;
            LookAndFeel.UseWindowsXPTheme = true;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "VspFormAbout";
            ShowInTaskbar = false;
            StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            Text = "О программе";
            FormClosed += VspFormAbout_FormClosed;
            panel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)svgImageBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)groupLicense).EndInit();
            groupLicense.ResumeLayout(false);
            groupLicense.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
