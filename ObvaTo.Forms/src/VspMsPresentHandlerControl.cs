/*
 * Edits one set of five processing flags held either in a system-wide container or in a per-scheme
 * override container. LoadData decides where the values come from and sets checkSystem, then calls
 * UpdateControlsVisible and UpdateControlsEnabled. After that first load, check_CheckedChanged
 * keeps the enabled states current whenever a checkbox it is wired to changes. SaveData reads all
 * five checkboxes back into a new properties object, which it stores in either the override or the
 * system container. A caller can call UpdateControlsVisible again with a scheme to hide the
 * options that scheme lacks.
 */
using ObvaTo.Data;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using DevExpress.XtraEditors;
using System;

namespace ObvaTo.Forms {
    /// <summary>
    /// Edits one set of data-processing flags. With no override object it edits the system-wide
    /// values. With one, it edits a per-scheme override whose null Value means the system values
    /// are inherited.
    /// </summary>
    public class VspMsPresentHandlerControl : VspUserControl {
        /// <summary>
        /// This is the system-wide container. Its Value is written only when no override is being
        /// edited.
        /// </summary>
        SystemPropertiesMsPresentHandler propertiesSystem;
        /// <summary>
        /// This is the per-scheme container, or null. It decides whether checkSystem is visible,
        /// what is enabled and where SaveData writes.
        /// </summary>
        MeasureSchemePropertiesMsPresentHandler propertiesOverride;

        IContainer components;
        GroupControl groupMain;
        CheckEdit checkSystem;
        CheckEdit checkUseRefillInTsWeight;
        CheckEdit checkUseRefillInTsThermalEnergy;
        CheckEdit checkUseRefillInIsVolume;
        CheckEdit checkNotReplaceWithZeroAverageTemperature;
        CheckEdit checkReplaceWithAverageTemperature;

        public VspMsPresentHandlerControl() {
            InitializeComponent();
        }

        /// <summary>
        /// systemProperties.Value is read whenever there is no override or the override holds null,
        /// so it must be non-null in those cases.
        /// </summary>
        public void LoadData(SystemPropertiesMsPresentHandler systemProperties, MeasureSchemePropertiesMsPresentHandler overrideProperties) {
            this.propertiesSystem = systemProperties; 
            this.propertiesOverride = overrideProperties;

            MsPresentHandlerProperies handlerProperties;
            // There are three cases. An override with a value leaves checkSystem cleared and shows
            // that value. An override with a null value is checked and shows the system values as
            // a preview. No override at all is also checked and shows the system values.
            if (propertiesOverride != null) {
                if(propertiesOverride.Value != null) {
                    checkSystem.Checked = false;
                    handlerProperties = propertiesOverride.Value;
                }
                else {
                    checkSystem.Checked = true;
                    handlerProperties = systemProperties.Value;
                }
            }
            else {
                checkSystem.Checked = true;
                handlerProperties = systemProperties.Value;
            }

            checkUseRefillInTsThermalEnergy.Checked = handlerProperties.UseRefillInTsThermalEnergy;
            checkUseRefillInTsWeight.Checked = handlerProperties.UseRefillInTsWeight;
            checkUseRefillInIsVolume.Checked = handlerProperties.UseRefillInTsVolume;
            checkReplaceWithAverageTemperature.Checked = handlerProperties.ReplaceWithAverageTemperature;
            checkNotReplaceWithZeroAverageTemperature.Checked = handlerProperties.NotReplaceWithZeroAverageTemperature;

            // No scheme is passed here, so all TS and temperature options start out visible.
            UpdateControlsVisible();
            UpdateControlsEnabled();

            // The group title tells apart editing the system-wide values from editing one scheme.
            groupMain.Text = (propertiesOverride == null) ? "Обработка данных по точкам учета" : "Обработка данных";
           
            // Set last so check_CheckedChanged ignores the checkbox assignments above during the
            // first load.
            IsDataLoaded = true;
        }

        /// <summary>
        /// A null scheme shows every option. checkSystem appears only when an override is being
        /// edited.
        /// </summary>
        public void UpdateControlsVisible(SchemeInfo scheme = null) {
            ControlLevelMap controlLevel = new ControlLevelMap() { StepOfHeight = 6 };

            controlLevel.Set(checkSystem, propertiesOverride != null);

            // The refill options stay visible only when the scheme's SystemType has the TS flag.
            bool visibleTs = (scheme != null) ? (scheme.SystemType.HasFlag(SchemeSystemTypeEnum.TS)) : true;
            controlLevel.Set(checkUseRefillInTsThermalEnergy, visibleTs);
            controlLevel.Set(checkUseRefillInTsWeight, visibleTs);
            controlLevel.Set(checkUseRefillInIsVolume, visibleTs);

            // The temperature options stay visible only when SchemeHelper reports that the scheme
            // has both a temperature and an average temperature.
            bool visibleTemperature = (scheme != null) ? SchemeHelper.HasTemperatureAndTemperatureAverage(scheme) : true;
            controlLevel.Set(checkReplaceWithAverageTemperature, visibleTemperature);
            controlLevel.Set(checkNotReplaceWithZeroAverageTemperature, visibleTemperature);

            // With AutoSize the height follows the relocated controls: a bottom edge of 176 gives
            // a client height of 193.
            Rectangle bounds = controlLevel.Relocate();
            if (AutoSize) {
                ClientSize = new Size(ClientSize.Width, bounds.Bottom + 17);
            }
        }

        void UpdateControlsEnabled() {
            // Options are editable when editing system-wide values, or per scheme once "use system
            // parameters" is cleared.
            bool enabled = propertiesOverride == null || !checkSystem.Checked;
            checkUseRefillInTsThermalEnergy.Enabled = enabled;
            checkUseRefillInTsWeight.Enabled = enabled;
            checkUseRefillInIsVolume.Enabled = enabled;
            checkReplaceWithAverageTemperature.Enabled = enabled;
            // The zero-average exception only applies while temperature replacement is on.
            checkNotReplaceWithZeroAverageTemperature.Enabled = enabled && checkReplaceWithAverageTemperature.Checked;
        }

        internal ValidateDataResult ValidateData() { 
            // This always reports valid, so SaveData's early return is never taken.
            return new ValidateDataResult(true);
        }

        /// <summary>
        /// Hidden or disabled checkboxes are still read, so their last values are saved as well.
        /// </summary>
        MsPresentHandlerProperies GetHandlerProperies() {
            // A new object is built on every call, so the stored Value never shares an instance
            // with the one that was loaded.
            return new MsPresentHandlerProperies() { 
                UseRefillInTsThermalEnergy = checkUseRefillInTsThermalEnergy.Checked,
                UseRefillInTsWeight = checkUseRefillInTsWeight.Checked, 
                UseRefillInTsVolume = checkUseRefillInIsVolume.Checked,
                ReplaceWithAverageTemperature = checkReplaceWithAverageTemperature.Checked,
                NotReplaceWithZeroAverageTemperature = checkNotReplaceWithZeroAverageTemperature.Checked
            };
        }

        internal bool SaveData() {
            ValidateDataResult validateDataResult = ValidateData();
            if (!validateDataResult.IsValid) {
                return false;
            }

            // A checked checkSystem clears the override to null, so the scheme falls back to the
            // system values; propertiesSystem is left untouched here.
            if (propertiesOverride != null) {
                if (!checkSystem.Checked) {
                    // This saves what is on screen. The first save after clearing checkSystem
                    // therefore copies the previewed system values into the override, together
                    // with any edits.
                    propertiesOverride.Value = GetHandlerProperies();
                }
                else {
                    propertiesOverride.Value = null;
                }
            }
            else {
                // The system values are replaced as a whole with the five checkbox states.
                propertiesSystem.Value = GetHandlerProperies();
            }

            return true;
        }

        void check_CheckedChanged(object sender, EventArgs e) {
            // IsDataLoaded is only ever set to true, so the assignments made by a later LoadData
            // also reach this handler. That is harmless, because LoadData recalculates the enabled
            // states itself.
            if (IsDataLoaded) {
                UpdateControlsEnabled();
            }
        }

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// The layout comes from the designer. checkSystem starts checked through EditValue, and
        /// the group is anchored on all sides, so it stretches with the control. AutoSize is set
        /// here, which is what lets UpdateControlsVisible resize the control's client height.
        /// </summary>
        void InitializeComponent() {
            this.groupMain = new GroupControl();
            this.checkUseRefillInTsThermalEnergy = new CheckEdit();
            this.checkNotReplaceWithZeroAverageTemperature = new CheckEdit();
            this.checkReplaceWithAverageTemperature = new CheckEdit();
            this.checkUseRefillInIsVolume = new CheckEdit();
            this.checkUseRefillInTsWeight = new CheckEdit();
            this.checkSystem = new CheckEdit();
            ((ISupportInitialize)(this.groupMain)).BeginInit();
            this.groupMain.SuspendLayout();
            ((ISupportInitialize)(this.checkUseRefillInTsThermalEnergy.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkNotReplaceWithZeroAverageTemperature.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkReplaceWithAverageTemperature.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkUseRefillInIsVolume.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkUseRefillInTsWeight.Properties)).BeginInit();
            ((ISupportInitialize)(this.checkSystem.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // groupMain
            // 
            this.groupMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupMain.Controls.Add(this.checkUseRefillInTsThermalEnergy);
            this.groupMain.Controls.Add(this.checkNotReplaceWithZeroAverageTemperature);
            this.groupMain.Controls.Add(this.checkReplaceWithAverageTemperature);
            this.groupMain.Controls.Add(this.checkUseRefillInIsVolume);
            this.groupMain.Controls.Add(this.checkUseRefillInTsWeight);
            this.groupMain.Controls.Add(this.checkSystem);
            this.groupMain.Location = new Point(3, 3);
            this.groupMain.Name = "groupMain";
            this.groupMain.Size = new Size(468, 190);
            this.groupMain.TabIndex = 0;
            this.groupMain.Text = "Обработка данных по точкам учета";
            // 
            // checkUseRefillInTsThermalEnergy
            // 
            this.checkUseRefillInTsThermalEnergy.Location = new Point(14, 53);
            this.checkUseRefillInTsThermalEnergy.Name = "checkUseRefillInTsThermalEnergy";
            this.checkUseRefillInTsThermalEnergy.Properties.AutoWidth = true;
            this.checkUseRefillInTsThermalEnergy.Properties.Caption = "Учитывать Qпп в Qтс";
            this.checkUseRefillInTsThermalEnergy.Size = new Size(134, 20);
            this.checkUseRefillInTsThermalEnergy.TabIndex = 1;
            // 
            // checkNotReplaceWithZeroAverageTemperature
            // 
            this.checkNotReplaceWithZeroAverageTemperature.Location = new Point(39, 156);
            this.checkNotReplaceWithZeroAverageTemperature.Name = "checkNotReplaceWithZeroAverageTemperature";
            this.checkNotReplaceWithZeroAverageTemperature.Properties.AutoWidth = true;
            this.checkNotReplaceWithZeroAverageTemperature.Properties.Caption = "только если значение средневзвешенной температуры не равно 0";
            this.checkNotReplaceWithZeroAverageTemperature.Size = new Size(363, 20);
            this.checkNotReplaceWithZeroAverageTemperature.TabIndex = 5;
            this.checkNotReplaceWithZeroAverageTemperature.CheckedChanged += new EventHandler(this.check_CheckedChanged);
            // 
            // checkReplaceWithAverageTemperature
            // 
            this.checkReplaceWithAverageTemperature.Location = new Point(14, 130);
            this.checkReplaceWithAverageTemperature.Name = "checkReplaceWithAverageTemperature";
            this.checkReplaceWithAverageTemperature.Properties.AutoWidth = true;
            this.checkReplaceWithAverageTemperature.Properties.Caption = "Заменять значение температуры на средневзвешенное";
            this.checkReplaceWithAverageTemperature.Size = new Size(307, 20);
            this.checkReplaceWithAverageTemperature.TabIndex = 4;
            this.checkReplaceWithAverageTemperature.CheckedChanged += new EventHandler(this.check_CheckedChanged);
            // 
            // checkUseRefillInIsVolume
            // 
            this.checkUseRefillInIsVolume.Location = new Point(14, 104);
            this.checkUseRefillInIsVolume.Name = "checkUseRefillInIsVolume";
            this.checkUseRefillInIsVolume.Properties.AutoWidth = true;
            this.checkUseRefillInIsVolume.Properties.Caption = "Учитывать Vпп в Vтс";
            this.checkUseRefillInIsVolume.Size = new Size(130, 20);
            this.checkUseRefillInIsVolume.TabIndex = 3;
            this.checkUseRefillInIsVolume.CheckedChanged += new EventHandler(this.check_CheckedChanged);
            // 
            // checkUseRefillInTsWeight
            // 
            this.checkUseRefillInTsWeight.Location = new Point(14, 78);
            this.checkUseRefillInTsWeight.Name = "checkUseRefillInTsWeight";
            this.checkUseRefillInTsWeight.Properties.AutoWidth = true;
            this.checkUseRefillInTsWeight.Properties.Caption = "Учитывать Mпп в Мтс";
            this.checkUseRefillInTsWeight.Size = new Size(134, 20);
            this.checkUseRefillInTsWeight.TabIndex = 2;
            this.checkUseRefillInTsWeight.CheckedChanged += new EventHandler(this.check_CheckedChanged);
            // 
            // checkSystem
            // 
            this.checkSystem.EditValue = true;
            this.checkSystem.Location = new Point(14, 27);
            this.checkSystem.Name = "checkSystem";
            this.checkSystem.Properties.Caption = "использовать параметры системы";
            this.checkSystem.Size = new Size(237, 20);
            this.checkSystem.TabIndex = 0;
            this.checkSystem.Tag = "";
            this.checkSystem.CheckedChanged += new EventHandler(this.check_CheckedChanged);
            // 
            // VspMsPresentHandlerControl
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoSize = true;
            this.Controls.Add(this.groupMain);
            this.Name = "VspMsPresentHandlerControl";
            this.Size = new Size(474, 199);
            ((ISupportInitialize)(this.groupMain)).EndInit();
            this.groupMain.ResumeLayout(false);
            this.groupMain.PerformLayout();
            ((ISupportInitialize)(this.checkUseRefillInTsThermalEnergy.Properties)).EndInit();
            ((ISupportInitialize)(this.checkNotReplaceWithZeroAverageTemperature.Properties)).EndInit();
            ((ISupportInitialize)(this.checkReplaceWithAverageTemperature.Properties)).EndInit();
            ((ISupportInitialize)(this.checkUseRefillInIsVolume.Properties)).EndInit();
            ((ISupportInitialize)(this.checkUseRefillInTsWeight.Properties)).EndInit();
            ((ISupportInitialize)(this.checkSystem.Properties)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
