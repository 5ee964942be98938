/*
 * Lets the user switch settings analysis on or off, choose a reference set and a project set of
 * customizing parameters, and enter an allowed error from 0 to 5 percent, then writes these
 * choices into AnalysisCustomizing. The two set grids share one filter built from EquipTypeId and
 * EquipId. OnLoadData fills the popups and the starting values once. After that, a change to
 * either id rebuilds the filter and reloads both grids. SaveData runs ValidateData first, and it
 * copies values only when validation passes and AnalysisCustomizing is set.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Xpo;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms
{
    /// <summary>
    /// Контрол изменения настроек анализа.
    /// </summary>
    public partial class VspEquipAnalysisCustomizingControl : VspDataControl
    {
        /// <summary>
        /// These grids are shown in the popups of comboStandart and comboProject. They are created
        /// once and kept, so UpdateFilter can refilter them in place.
        /// </summary>
        private readonly VspDataControlSetsGrid equipAnalysisSetStandard = new VspDataControlSetsGrid();
        private readonly VspDataControlSetsGrid equipAnalysisSetProject = new VspDataControlSetsGrid();
        #region Свойства контрола

        /// <summary>
        /// Свойство для записи типа оборудования.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int EquipTypeId
        {
            get => equipTypeId;
            set
            {
                // Assigning the same id returns early, so the grids are not reloaded.
                if (equipTypeId == value)
                    return;

                equipTypeId = value;

                // Before data is loaded only the field changes, and OnLoadData later builds the
                // filter from it.
                if (IsDataLoaded)
                    UpdateFilter();
            }
        }
        private int equipTypeId;
        /// <summary>
        /// Свойство для записи оборудования.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int EquipId
        {
            get => equipId;
            set
            {
                if (equipId == value)
                    return;

                equipId = value;

                if (IsDataLoaded)
                    UpdateFilter();
            }
        }
        private int equipId;
        /// <summary>
        /// Настройки анализа.
        /// </summary>
        public EquipPropertiesAnalysisCustomizing AnalysisCustomizing { get; internal set; }

        #endregion // Свойства контрола

        #region Конструкторы

        /// <summary>
        /// Конструктор по умолчанию.
        /// </summary>
        public VspEquipAnalysisCustomizingControl()
        {
            InitializeComponent();

            // These values replace the designer values. The 0.001 step matches the "g3" mask, and
            // the 0.1 default is overwritten in OnLoadData when AnalysisCustomizing exists.
            spinMarginOfError.Properties.MaxValue = 5;
            spinMarginOfError.Properties.Increment = 0.001M;
            spinMarginOfError.Value = 0.1M;
        }

        #endregion // Конструкторы

        #region Методы контрола

        /// <inheritdoc />
        protected override void OnLoadData()
        {
            // Loading runs once, so later id changes take effect through UpdateFilter instead.
            if (IsDataLoaded)
                return;

            // Both grids receive the same filter object.
            equipAnalysisSetProject.Filter = equipAnalysisSetStandard.Filter = CreateFilter();

            equipAnalysisSetStandard.Name = @"equipAnalysisSetStandard";
            equipAnalysisSetStandard.Session = Session;

            // The cast requires ParentForm to implement IVspForm, otherwise it throws.
            comboStandart.Properties.PopupControl = ((IVspForm)ParentForm).Engine.CreateDataControlPopupContainer(equipAnalysisSetStandard);

            comboStandart.Properties.PopupFormSize = new System.Drawing.Size(comboStandart.Width, 240);
            comboStandart.Properties.CloseOnLostFocus = true;
            comboStandart.Properties.CloseOnOuterMouseClick = true;
            comboStandart.Properties.SetButtonVisible(ButtonPredefines.Combo, true);
            // If AnalysisCustomizing is null or the stored id has no value, the combo stays empty.
            // Otherwise the DbSet is looked up by key in Session.
            comboStandart.EditValue = AnalysisCustomizing?.SetIdStandart.HasValue == true
                ? comboStandart.Properties.ToEditValue(Session.GetObjectByKey<DbSet>(AnalysisCustomizing.SetIdStandart.Value))
                : null;

            equipAnalysisSetProject.Name = @"equipAnalysisSetProject";
            equipAnalysisSetProject.Session = Session;

            comboProject.Properties.PopupControl = ((IVspForm)ParentForm).Engine.CreateDataControlPopupContainer(equipAnalysisSetProject);

            comboProject.Properties.PopupFormSize = new System.Drawing.Size(comboProject.Width, 240);
            comboProject.Properties.CloseOnLostFocus = true;
            comboProject.Properties.CloseOnOuterMouseClick = true;
            comboProject.Properties.SetButtonVisible(ButtonPredefines.Combo, true);
            comboProject.EditValue = AnalysisCustomizing?.SetIdProject.HasValue == true
                ? comboProject.Properties.ToEditValue(Session.GetObjectByKey<DbSet>(AnalysisCustomizing.SetIdProject.Value))
                : null;

            // Analysis starts checked only when at least one set was stored, and the stored
            // MarginOfError plays no part in this.
            checkEnabled.Checked = comboStandart.EditValue != null || comboProject.EditValue != null;
            if (AnalysisCustomizing != null)
                spinMarginOfError.Value = AnalysisCustomizing.MarginOfError;

            // Called explicitly because CheckedChanged skips UpdateEnabled while loading is still
            // in progress.
            UpdateEnabled();
        }

        /// <summary>
        /// Обновить фильтр для поиска.
        /// </summary>
        private void UpdateFilter()
        {
            equipAnalysisSetProject.Filter = equipAnalysisSetStandard.Filter = CreateFilter();

            equipAnalysisSetStandard.LoadData();
            equipAnalysisSetProject.LoadData();

            RaiseUpdateEditValue();
        }

        /// <summary>
        /// Создает фильтр для текущих параметров.
        /// </summary>
        private XpBaseObjectFilter CreateFilter()
        {
            // Example: with EquipTypeId 3 and EquipId 0, only sets of type 1 for equipment type 3
            // that have IsCustomizing and AvailableForAll pass. With an EquipId linked through
            // DbSetEquip to sets 7 and 9, the tail becomes "([AvailableForAll] or [Id] in (7,
            // 9))".
            var filter = $"[Type] = 1 and [EquipTypeId.Id] = {EquipTypeId} and [IsCustomizing]";
            if (EquipId == 0)
                filter += "and [AvailableForAll]";
            else
            {
                // ToArray runs the query before Select, so the projection to set ids and Distinct
                // run in memory.
                var ids = Session.Query<DbSetEquip>()
                    .Where(c => c.EquipId.Id == EquipId)
                    .ToArray()
                    .Select(c => c.SetId.Id)
                    .Distinct()
                    .ToArray();
                filter += $"and ([AvailableForAll] or [Id] in ({string.Join(", ", ids)}))";
            }

            return XpBaseObjectFilter.Parse(filter);
        }

        /// <summary>
        /// Обработчик события изменения состояния флажка.
        /// </summary>
        private void checkEnabled_CheckedChanged(object sender, EventArgs e)
        {
            // At this point IsDataLoaded is still false during OnLoadData, so the handler does
            // nothing there.
            if (IsDataLoaded)
                UpdateEnabled();
        }

        /// <summary>
        /// Обновить состояния элементов.
        /// </summary>
        private void UpdateEnabled()
        {
            // All inputs and labels follow the checkbox, and the checkbox itself stays enabled.
            comboStandart.Enabled = comboProject.Enabled = labelControl1.Enabled = labelControl2.Enabled = checkEnabled.Checked;
            spinMarginOfError.Enabled = labelControl3.Enabled = labelControl4.Enabled = checkEnabled.Checked;
        }

        /// <summary>
        /// Выполняет проверку корректности заполнения параметров.
        /// </summary>
        /// <returns>Результат проверки.</returns>
        internal ValidateDataResult ValidateData()
        {
            // When analysis is off, any combo or spin values pass.
            if (checkEnabled.Checked)
            {
                if (comboStandart.EditValue == null && comboProject.EditValue == null)
                    return new ValidateDataResult("Необходимо выбрать хотя бы один набор.", MessageBoxIcon.Warning);

                // Both combos being null was already rejected above, so this catches the same set
                // picked twice.
                if (comboStandart.EditValue == comboProject.EditValue)
                    return new ValidateDataResult("Необходимо выбирать разные наборы.", MessageBoxIcon.Warning);

                // An empty combo gives null, and null is not equal to true, so only a selected set
                // without IsCustomizing fails this check.
                if (!(comboStandart.EditValue as DbSet)?.IsCustomizing == true ||
                    !(comboProject.EditValue as DbSet)?.IsCustomizing == true)
                    return new ValidateDataResult("Необходимо указывать наборы, отмеченные признаком \"Использовать в качестве настроечных параметров\".", MessageBoxIcon.Warning);

                // The range is inclusive, so 5 passes and 5.001 is rejected.
                if (spinMarginOfError.Value < 0 || 5 < spinMarginOfError.Value)
                    return new ValidateDataResult("Некорректное значение погрешности.", MessageBoxIcon.Warning);
            }

            return new ValidateDataResult(true);
        }

        /// <summary>
        /// Сохранить настройки анализа.
        /// </summary>
        /// <returns>Значение, указывающее, успешно ли выполнена операция сохранения.</returns>
        internal bool SaveData()
        {
            // The validation message is discarded here, so callers that need the text call
            // ValidateData themselves.
            if (!ValidateData().IsValid)
                return false;

            if (AnalysisCustomizing != null)
            {
                // When analysis is unchecked both ids are cleared to null, while MarginOfError is
                // written either way.
                AnalysisCustomizing.SetIdStandart = checkEnabled.Checked ? (comboStandart.EditValue as DbSet)?.Id : null;
                AnalysisCustomizing.SetIdProject = checkEnabled.Checked ? (comboProject.EditValue as DbSet)?.Id : null;
                AnalysisCustomizing.MarginOfError = spinMarginOfError.Value;
            }

            return true;
        }

        #endregion // Методы контрола

        #region IDisposable Support
        /// <inheritdoc />
        protected override void Dispose(bool disposing)
        {
            // Frees the designer components before base disposal runs.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }
        #endregion
    }
}
