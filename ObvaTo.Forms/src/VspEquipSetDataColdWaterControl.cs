/*
 * An editor for the cold-water data-sending properties of one piece of equipment: two check boxes
 * turn the sending of temperature and of pressure on or off, and a popup picks the data source.
 * Properties must be assigned before loading. OnLoadData builds the popup, looks up the stored
 * source by id in the Session and sets the check boxes. The source picker is enabled only while at
 * least one box is checked. SaveData validates first and writes back only on success.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    public class VspEquipSetDataColdWaterControl : VspDataControl
    {
        private System.ComponentModel.IContainer components;
        private VspPopupContainerEdit comboSource;
        private LabelControl labelControl1;
        private GroupControl groupControl1;
        private CheckEdit checkTemperatureEnabled;
        private CheckEdit checkPressureEnable;

        public EquipPropertiesSetDataColdWater Properties { get; internal set; }
        /// <summary>
        /// The popup content, limited to sources whose purpose is cold water.
        /// </summary>
        private readonly VspControlSetDataSources setDataSourceControl =
            new VspControlSetDataSources { Purpose = SetDataPurposeEnum.ColdWater };

        public VspEquipSetDataColdWaterControl()
        {
            InitializeComponent();
        }

        protected override void OnLoadData()
        {
            // Loading runs only once, so the popup is created and attached a single time.
            if (IsDataLoaded) return;
            if (Properties == null) throw new NullReferenceException(nameof(Properties));
            comboSource.Properties.PopupControl = (PopupContainerControl)((IVspForm)ParentForm).Engine.CreateDataControlPopupContainer(setDataSourceControl);
            comboSource.Properties.PopupFormSize = new System.Drawing.Size(comboSource.Width, 240);
            comboSource.Properties.CloseOnLostFocus = true;
            comboSource.Properties.CloseOnOuterMouseClick = true;
            comboSource.Properties.SetButtonVisible(ButtonPredefines.Clear, true);

            // With no stored id the editor starts empty; ToEditValue turns the found record, or
            // null, into the popup's edit value.
            DbSetDataSource dataSource = Properties.SetDataSourceId != null ?  Session.GetObjectByKey<DbSetDataSource>(Properties.SetDataSourceId) : null;
            comboSource.EditValue = setDataSourceControl.ToEditValue(dataSource);
            checkTemperatureEnabled.Checked = Properties.TemperatureEnable;
            checkPressureEnable.Checked = Properties.PressureEnable;
            // Setting Checked above raises the change handler before the load has finished, so the
            // enabled state is applied here explicitly.
            UpdateEnabled();
        }

        private void checkEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // The handler does nothing until the data is loaded, leaving OnLoadData in charge of
            // the first update.
            if (IsDataLoaded) UpdateEnabled();
        }

        private void UpdateEnabled()
        {
            comboSource.Enabled = checkTemperatureEnabled.Checked || checkPressureEnable.Checked;
        }

        internal ValidateDataResult ValidateData()
        {
            // A source is required only when temperature or pressure sending is turned on; with
            // both off, an empty source is accepted.
            if (checkTemperatureEnabled.Checked || checkPressureEnable.Checked)
            {
                if (comboSource.EditValue == null)
                {
                    comboSource.Focus();
                    return new ValidateDataResult("Необходимо выбрать источник.", MessageBoxIcon.Warning);
                }
            }
            return new ValidateDataResult(true);
        }

        internal bool SaveData()
        {
            if (!ValidateData().IsValid) return false;
            Properties.TemperatureEnable = checkTemperatureEnabled.Checked;
            Properties.PressureEnable = checkPressureEnable.Checked;
            // If the edit value is empty or is not a DbSetDataSource, the stored id becomes null.
            Properties.SetDataSourceId = (comboSource.EditValue as DbSetDataSource)?.Id;
            return true;
        }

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
            this.groupControl1 = new GroupControl();
            this.checkPressureEnable = new CheckEdit();
            this.checkTemperatureEnabled = new CheckEdit();
            this.labelControl1 = new LabelControl();
            this.comboSource = new VspPopupContainerEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).BeginInit();
            this.groupControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkPressureEnable.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTemperatureEnabled.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboSource.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupControl1
            // 
            this.groupControl1.Controls.Add(this.checkPressureEnable);
            this.groupControl1.Controls.Add(this.checkTemperatureEnabled);
            this.groupControl1.Controls.Add(this.labelControl1);
            this.groupControl1.Controls.Add(this.comboSource);
            this.groupControl1.Dock = DockStyle.Fill;
            this.groupControl1.Location = new System.Drawing.Point(0, 0);
            this.groupControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.groupControl1.LookAndFeel.UseWindowsXPTheme = true;
            this.groupControl1.Name = "groupControl1";
            this.groupControl1.Size = new System.Drawing.Size(452, 90);
            this.groupControl1.TabIndex = 0;
            this.groupControl1.Text = "Рассылка параметров ХВ";
            // 
            // checkPressureEnable
            // 
            this.checkPressureEnable.Location = new System.Drawing.Point(229, 30);
            this.checkPressureEnable.Name = "checkPressureEnable";
            this.checkPressureEnable.Properties.AutoWidth = true;
            this.checkPressureEnable.Properties.Caption = "Выполнять рассылку давления ХВ";
            this.checkPressureEnable.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.checkPressureEnable.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.checkPressureEnable.Size = new System.Drawing.Size(194, 17);
            this.checkPressureEnable.TabIndex = 1;
            this.checkPressureEnable.CheckedChanged += new EventHandler(this.checkEnabled_CheckedChanged);
            // 
            // checkTemperatureEnabled
            // 
            this.checkTemperatureEnabled.Location = new System.Drawing.Point(10, 30);
            this.checkTemperatureEnabled.Name = "checkTemperatureEnabled";
            this.checkTemperatureEnabled.Properties.AutoWidth = true;
            this.checkTemperatureEnabled.Properties.Caption = "Выполнять рассылку температуры ХВ";
            this.checkTemperatureEnabled.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.checkTemperatureEnabled.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.checkTemperatureEnabled.Size = new System.Drawing.Size(213, 17);
            this.checkTemperatureEnabled.TabIndex = 0;
            this.checkTemperatureEnabled.CheckedChanged += new EventHandler(this.checkEnabled_CheckedChanged);
            // 
            // labelControl1
            // 
            this.labelControl1.Location = new System.Drawing.Point(10, 60);
            this.labelControl1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.labelControl1.LookAndFeel.UseWindowsXPTheme = true;
            this.labelControl1.Name = "labelControl1";
            this.labelControl1.Size = new System.Drawing.Size(52, 13);
            this.labelControl1.TabIndex = 1;
            this.labelControl1.Text = "Источник:";
            // 
            // comboSource
            // 
            this.comboSource.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.comboSource.Location = new System.Drawing.Point(68, 57);
            this.comboSource.Name = "comboSource";
            this.comboSource.Properties.Buttons.AddRange(new EditorButton[] {
                new EditorButton(ButtonPredefines.Combo)});
            this.comboSource.Properties.LookAndFeel.UseDefaultLookAndFeel = false;
            this.comboSource.Properties.LookAndFeel.UseWindowsXPTheme = true;
            this.comboSource.Size = new System.Drawing.Size(377, 20);
            this.comboSource.TabIndex = 2;
            // 
            // VspEquipSetDataColdWaterControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.groupControl1);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspEquipSetDataColdWaterControl";
            this.Size = new System.Drawing.Size(452, 90);
            ((System.ComponentModel.ISupportInitialize)(this.groupControl1)).EndInit();
            this.groupControl1.ResumeLayout(false);
            this.groupControl1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkPressureEnable.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkTemperatureEnabled.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.comboSource.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
