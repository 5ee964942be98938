/*
 * A settings dialog that edits a poll data view settings object. OnLoadData takes the settings and
 * a poll data type from Params.Objects, fills the check boxes and the measure-unit grid, and lays
 * out the check boxes according to the data type. OK validates the grid, builds a new settings
 * object from the controls, stores it in Params.Result and closes the dialog. The delta and total
 * check boxes clear each other when checked.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public class VspFormPollDataViewSettings : VspForm
    {
        #region Свойства

        /// <summary>
        /// Settings supplied by the caller; read when loading and when building the result, but
        /// never reassigned after loading.
        /// </summary>
        private PollDataViewSettings settings;
        /// <summary>
        /// Data type that decides which check boxes take part in the layout; Undefined is rejected
        /// on load.
        /// </summary>
        private PollDataTypeEnum pollDataType;

        #endregion

        #region Элементы формы

        private System.ComponentModel.IContainer components;
        private DevExpress.XtraEditors.SimpleButton butOk;
        private DevExpress.XtraEditors.SimpleButton butCancel;
        private DevExpress.XtraEditors.GroupControl groupControlSettings;
        private DevExpress.XtraEditors.GroupControl groupControlMeasureUnits;
        private DevExpress.XtraEditors.CheckEdit checkHideEmptyFields;
        private VspMeasureUnitGridControl measureUnitGridControl;
        private DevExpress.XtraEditors.CheckEdit checkHideTotalFields;
        private DevExpress.XtraEditors.CheckEdit checkHideDeltaFields;
        private DevExpress.XtraEditors.CheckEdit checkConvertValueDisplayText;

        #endregion

        #region Конструктор

        /// <summary>
        /// Конструктор
        /// </summary>
        public VspFormPollDataViewSettings()
        {
            InitializeComponent();
        }

        #endregion

        #region Перегрузка методов базового класса

        /// <summary>
        /// Загрузка данных
        /// </summary>
        protected override void OnLoadData()
        {
            // Null entries are skipped, and a later matching object overwrites an earlier one of
            // the same type.
            foreach (object obj in Params.Objects)
            {
                if (obj != null)
                {
                    if (obj.IsAssignableTo(typeof(PollDataViewSettings)))
                    {
                        settings = (PollDataViewSettings)obj;
                    }
                    else if (obj.IsAssignableTo(typeof(PollDataTypeEnum)))
                    {
                        pollDataType = (PollDataTypeEnum)obj;
                    }
                }
            }

            // Both inputs are required: a missing settings object or a type left at Undefined
            // stops loading with an exception.
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            if (pollDataType == PollDataTypeEnum.Undefined)
            {
                throw new ArgumentNullException(nameof(pollDataType));
            }

            // Defaults and group filter are set before LoadData so the grid loads with them.
            measureUnitGridControl.DefaultMeasureUnits.AddRange(settings.MeasureUnits);
            measureUnitGridControl.FilterGroups = settings.VisibleMeasureUnitGroups;
            measureUnitGridControl.LoadData();
            checkHideEmptyFields.Checked = settings.HideEmptyFields;
            checkHideDeltaFields.Checked = settings.HideDeltaFields;
            checkHideTotalFields.Checked = settings.HideTotalFields;
            checkConvertValueDisplayText.Checked = settings.ConvertValueDisplayText;
            // Enabled comes from the settings and is independent of the layout conditions applied
            // below.
            checkHideEmptyFields.Enabled = settings.HideEmptyFieldsEnabled;
            checkHideDeltaFields.Enabled = settings.HideDeltaFieldsEnabled;
            checkHideTotalFields.Enabled = settings.HideTotalFieldsEnabled;

            // Each check box is registered with a condition from the data type and an order index
            // 0–3; the size returned by Relocate drives the group heights below.
            ControlLevelMap map = new ControlLevelMap
            {
                StepOfHeight = 6
            };
            map.Set(checkHideEmptyFields, pollDataType.HasAnyArchive(), 0);
            map.Set(checkHideDeltaFields, pollDataType.HasAnyArchive(), 1);
            map.Set(checkHideTotalFields, pollDataType.HasAnyArchive(), 2);
            map.Set(checkConvertValueDisplayText, pollDataType.HasAnyCurrent(), 3);
            var controlsSize = map.Relocate();

            // Example: a controls height of 89 gives a group height of 129, so the units group top
            // is 12 + 129 + 6 = 147 and its height is 424 − 147 − 6 = 271, leaving a 6 px gap
            // above OK.
            groupControlSettings.Height = controlsSize.Height + 40;
            groupControlMeasureUnits.Top = groupControlSettings.Bottom + 6;
            groupControlMeasureUnits.Height = butOk.Top - groupControlMeasureUnits.Top - 6;
        }

        /// <summary>
        /// Освобождение ресурсов
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Designer components are released only on explicit disposal.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Реализация шаблонных методов

        /// <summary>
        /// Проверка данных
        /// </summary>
        /// <returns></returns>
        public bool ValidateData()
        {
            // The grid is the only source of invalid input.
            if (!measureUnitGridControl.ValidateData())
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Управляющие элементы

        /// <summary>
        /// OK: Click
        /// </summary>
        private void butOk_Click(object sender, EventArgs e)
        {
            // On failure the dialog stays open.
            if (!ValidateData())
            {
                return;
            }

            // A fresh object is built, so the caller's settings stay untouched unless the caller
            // adopts Params.Result.
            var result = new PollDataViewSettings();
            result.VisibleMeasureUnitGroups = settings.VisibleMeasureUnitGroups;
            result.HideEmptyFields = checkHideEmptyFields.Checked;
            result.HideDeltaFields = checkHideDeltaFields.Checked;
            result.HideTotalFields = checkHideTotalFields.Checked;
            result.ConvertValueDisplayText = checkConvertValueDisplayText.Checked;

            // Original units are copied first and the grid's values are merged over them with
            // UpsertRange.
            if (settings.MeasureUnits.Count > 0)
            {
                foreach (var item in settings.MeasureUnits)
                {
                    result.MeasureUnits.Add(item.Key, item.Value);
                }
            }

            result.MeasureUnits.UpsertRange(measureUnitGridControl.GetValues());

            Params.Result = result;
            Close();
        }

        /// <summary>
        /// Checking one clears the other; the cleared box's handler then sees it unchecked and does
        /// nothing, so there is no loop.
        /// </summary>
        private void checkHideDeltaFields_CheckedChanged(object sender, EventArgs e)
        {
            if (checkHideDeltaFields.Checked)
            {
                checkHideTotalFields.Checked = false;
            }
        }

        private void checkHideTotalFields_CheckedChanged(object sender, EventArgs e)
        {
            if (checkHideTotalFields.Checked)
            {
                checkHideDeltaFields.Checked = false;
            }
        }

        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer positions and sizes are defaults; OnLoadData recomputes the group heights.
        /// Cancel closes through CancelButton without setting a result.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VspFormPollDataViewSettings));
            this.butOk = new DevExpress.XtraEditors.SimpleButton();
            this.butCancel = new DevExpress.XtraEditors.SimpleButton();
            this.groupControlSettings = new DevExpress.XtraEditors.GroupControl();
            this.checkHideTotalFields = new DevExpress.XtraEditors.CheckEdit();
            this.checkHideDeltaFields = new DevExpress.XtraEditors.CheckEdit();
            this.checkHideEmptyFields = new DevExpress.XtraEditors.CheckEdit();
            this.groupControlMeasureUnits = new DevExpress.XtraEditors.GroupControl();
            this.measureUnitGridControl = new VspMeasureUnitGridControl();
            this.checkConvertValueDisplayText = new DevExpress.XtraEditors.CheckEdit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlSettings)).BeginInit();
            this.groupControlSettings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkHideTotalFields.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkHideDeltaFields.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkHideEmptyFields.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlMeasureUnits)).BeginInit();
            this.groupControlMeasureUnits.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkConvertValueDisplayText.Properties)).BeginInit();
            this.SuspendLayout();
            // 
            // butOk
            // 
            this.butOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butOk.Location = new System.Drawing.Point(360, 424);
            this.butOk.Name = "butOk";
            this.butOk.Size = new System.Drawing.Size(75, 23);
            this.butOk.TabIndex = 1;
            this.butOk.Text = "OK";
            this.butOk.Click += new System.EventHandler(this.butOk_Click);
            // 
            // butCancel
            // 
            this.butCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.butCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.butCancel.Location = new System.Drawing.Point(441, 424);
            this.butCancel.Name = "butCancel";
            this.butCancel.Size = new System.Drawing.Size(75, 23);
            this.butCancel.TabIndex = 2;
            this.butCancel.Text = "Отмена";
            // 
            // groupControlSettings
            // 
            this.groupControlSettings.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControlSettings.Controls.Add(this.checkConvertValueDisplayText);
            this.groupControlSettings.Controls.Add(this.checkHideTotalFields);
            this.groupControlSettings.Controls.Add(this.checkHideDeltaFields);
            this.groupControlSettings.Controls.Add(this.checkHideEmptyFields);
            this.groupControlSettings.Location = new System.Drawing.Point(12, 12);
            this.groupControlSettings.Name = "groupControlSettings";
            this.groupControlSettings.Size = new System.Drawing.Size(504, 129);
            this.groupControlSettings.TabIndex = 0;
            this.groupControlSettings.Text = "Параметры";
            // 
            // checkHideTotalFields
            // 
            this.checkHideTotalFields.Location = new System.Drawing.Point(10, 76);
            this.checkHideTotalFields.Name = "checkHideTotalFields";
            this.checkHideTotalFields.Properties.AutoWidth = true;
            this.checkHideTotalFields.Properties.Caption = "Скрывать поля с интегральными значениями";
            this.checkHideTotalFields.Size = new System.Drawing.Size(250, 17);
            this.checkHideTotalFields.TabIndex = 2;
            this.checkHideTotalFields.CheckedChanged += new System.EventHandler(this.checkHideTotalFields_CheckedChanged);
            // 
            // checkHideDeltaFields
            // 
            this.checkHideDeltaFields.Location = new System.Drawing.Point(10, 53);
            this.checkHideDeltaFields.Name = "checkHideDeltaFields";
            this.checkHideDeltaFields.Properties.AutoWidth = true;
            this.checkHideDeltaFields.Properties.Caption = "Скрывать поля со значениями потребления";
            this.checkHideDeltaFields.Size = new System.Drawing.Size(243, 17);
            this.checkHideDeltaFields.TabIndex = 1;
            this.checkHideDeltaFields.CheckedChanged += new System.EventHandler(this.checkHideDeltaFields_CheckedChanged);
            // 
            // checkHideEmptyFields
            // 
            this.checkHideEmptyFields.Location = new System.Drawing.Point(10, 30);
            this.checkHideEmptyFields.Name = "checkHideEmptyFields";
            this.checkHideEmptyFields.Properties.AutoWidth = true;
            this.checkHideEmptyFields.Properties.Caption = "Скрывать пустые поля";
            this.checkHideEmptyFields.Size = new System.Drawing.Size(138, 17);
            this.checkHideEmptyFields.TabIndex = 0;
            // 
            // groupControlMeasureUnits
            // 
            this.groupControlMeasureUnits.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.groupControlMeasureUnits.Controls.Add(this.measureUnitGridControl);
            this.groupControlMeasureUnits.Location = new System.Drawing.Point(12, 147);
            this.groupControlMeasureUnits.Name = "groupControlMeasureUnits";
            this.groupControlMeasureUnits.Size = new System.Drawing.Size(504, 271);
            this.groupControlMeasureUnits.TabIndex = 1;
            this.groupControlMeasureUnits.Text = "Единицы измерения";
            // 
            // measureUnitGridControl
            // 
            this.measureUnitGridControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this.measureUnitGridControl.Location = new System.Drawing.Point(7, 22);
            this.measureUnitGridControl.Name = "measureUnitGridControl";
            this.measureUnitGridControl.Size = new System.Drawing.Size(490, 241);
            this.measureUnitGridControl.TabIndex = 0;
            // 
            // checkConvertValueDisplayText
            // 
            this.checkConvertValueDisplayText.Location = new System.Drawing.Point(10, 99);
            this.checkConvertValueDisplayText.Name = "checkConvertValueDisplayText";
            this.checkConvertValueDisplayText.Properties.AutoWidth = true;
            this.checkConvertValueDisplayText.Properties.Caption = "Выполнять расшифровку считанных данных";
            this.checkConvertValueDisplayText.Size = new System.Drawing.Size(248, 17);
            this.checkConvertValueDisplayText.TabIndex = 3;
            this.checkConvertValueDisplayText.CheckedChanged += new System.EventHandler(this.checkHideTotalFields_CheckedChanged);
            // 
            // VspFormPollDataViewSettings
            // 
            this.AcceptButton = this.butOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this.butCancel;
            this.ClientSize = new System.Drawing.Size(528, 459);
            this.Controls.Add(this.groupControlMeasureUnits);
            this.Controls.Add(this.groupControlSettings);
            this.Controls.Add(this.butCancel);
            this.Controls.Add(this.butOk);
            this.IconOptions.Icon = ((System.Drawing.Icon)(resources.GetObject("VspFormPollDataViewSettings.IconOptions.Icon")));
            this.LookAndFeel.Style = DevExpress.LookAndFeel.LookAndFeelStyle.Style3D;
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.LookAndFeel.UseWindowsXPTheme = true;
            this.Name = "VspFormPollDataViewSettings";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Настройки";
            ((System.ComponentModel.ISupportInitialize)(this.groupControlSettings)).EndInit();
            this.groupControlSettings.ResumeLayout(false);
            this.groupControlSettings.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.checkHideTotalFields.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkHideDeltaFields.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.checkHideEmptyFields.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.groupControlMeasureUnits)).EndInit();
            this.groupControlMeasureUnits.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.checkConvertValueDisplayText.Properties)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
