/*
 * Shows a dialog for editing the measure units of an analysis view. OnLoadData takes the
 * AnalysisViewSettings from Params.Objects, gives the grid control its measure units and visible
 * groups, and then loads the grid. OK validates the grid, builds a new settings object from the
 * original units plus the grid values, and returns it through Params.Result.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraCharts;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspFormAnalysisViewSettings : VspForm
    {
        /// <summary>
        /// Settings found in Params.Objects; nothing here modifies them, and they serve as the base
        /// when OK builds the result.
        /// </summary>
        private AnalysisViewSettings settings;
        private IContainer components;

        public VspFormAnalysisViewSettings()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // When several matching objects are passed, each one overwrites the previous, so the
            // last match is used.
            foreach (object item in Params.Objects)
            {
                if (item != null
                    && item.IsAssignableTo(typeof(AnalysisViewSettings)))
                {
                    settings = (AnalysisViewSettings)item;
                }
            }
            
            // Loading cannot go on without settings, so the dialog stops with an exception instead
            // of showing an empty grid.
            if (settings == null) throw new ArgumentNullException(nameof(settings));
            
            // The units and filter groups are assigned before LoadData so the grid loads with
            // them.
            measureUnitGridControl.DefaultMeasureUnits.AddRange(settings.MeasureUnits);
            measureUnitGridControl.FilterGroups = settings.VisibleMeasureUnitGroups;
            measureUnitGridControl.LoadData();
        }

        public bool ValidateData()
        {
            if (!measureUnitGridControl.ValidateData()) return false;
            
            return true;
        }

        private void butOk_Click(object sender, EventArgs e)
        {
            if (!ValidateData()) return;

            // A new object is built, so the grid's values never go into the settings instance that
            // was passed in.
            var temp = new AnalysisViewSettings();
            
            temp.VisibleMeasureUnitGroups = settings.VisibleMeasureUnitGroups;
            
            if (settings.MeasureUnits.Count > 0)
            {
                foreach (var item in settings.MeasureUnits)
                {
                    temp.MeasureUnits.Add(item.Key, item.Value);
                }
            }
            
            // Grid values are applied last, on top of the copied original units.
            temp.MeasureUnits.UpsertRange(measureUnitGridControl.GetValues());
            
            // The caller reads the edited settings from Params.Result; Cancel closes without
            // setting it.
            Params.Result = temp;
            Close();
        }

        private void butCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormAnalysisViewSettings));
            this.groupControlMeasureUnits = new DevExpress.XtraEditors.GroupControl();
            this.measureUnitGridControl = new VspMeasureUnitGridControl();
            this.panelControl1 = new DevExpress.XtraEditors.PanelControl();
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlMeasureUnits)).BeginInit();
            this.groupControlMeasureUnits.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).BeginInit();
            this.panelControl1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupControlMeasureUnits
            // 
            this.groupControlMeasureUnits.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.groupControlMeasureUnits.Controls.Add(this.measureUnitGridControl);
            this.groupControlMeasureUnits.Location = new System.Drawing.Point(12, 12);
            this.groupControlMeasureUnits.Name = "groupControlMeasureUnits";
            this.groupControlMeasureUnits.Size = new System.Drawing.Size(535, 262);
            this.groupControlMeasureUnits.TabIndex = 2;
            this.groupControlMeasureUnits.Text = "Единицы измерения";
            // 
            // measureUnitGridControl
            // 
            this.measureUnitGridControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom 
                                                 | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.measureUnitGridControl.Location = new System.Drawing.Point(7, 22);
            this.measureUnitGridControl.Name = "measureUnitGridControl";
            this.measureUnitGridControl.Size = new System.Drawing.Size(521, 232);
            this.measureUnitGridControl.TabIndex = 0;
            // 
            // panelControl1
            // 
            this.panelControl1.Controls.Add(this.butOk);
            this.panelControl1.Controls.Add(this.butCancel);
            this.panelControl1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelControl1.Location = new System.Drawing.Point(0, 280);
            this.panelControl1.Name = "panelControl1";
            this.panelControl1.Size = new System.Drawing.Size(559, 45);
            this.panelControl1.TabIndex = 3;
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom 
                                                                      | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Ok;
            this.butOk.Location = new System.Drawing.Point(341, 10);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(100, 23);
            this.butOk.TabIndex = 0;
            this.butOk.Text = "Ок";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom 
                                                                          | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.ImageOptions.Image = global::ObvaTo.Forms.Properties.Resources.Action_Cancel;
            this.butCancel.Location = new System.Drawing.Point(447, 10);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(100, 23);
            this.butCancel.TabIndex = 1;
            this.butCancel.Text = "Отмена";
            this.butCancel.Click += new System.EventHandler(this.butCancel_Click);
            // 
            // VspFormAnalysisViewSettings
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(559, 325);
            this.Controls.Add(this.panelControl1);
            this.Controls.Add(this.groupControlMeasureUnits);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormAnalysisViewSettings.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Light;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormAnalysisViewSettings";
            this.Text = "Настройки";
            ((System.ComponentModel.ISupportInitialize)(this.groupControlMeasureUnits)).EndInit();
            this.groupControlMeasureUnits.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.panelControl1)).EndInit();
            this.panelControl1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.GroupControl groupControlMeasureUnits;
        private DevExpress.XtraEditors.PanelControl panelControl1;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private VspMeasureUnitGridControl measureUnitGridControl;

        #endregion

        #endregion
    }
}
