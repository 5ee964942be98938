/*
 * Edits one data source item for a common parameter, where the item is either absent, a constant
 * with a measure unit, or a parameter read from a device. LoadData has to run first: it fills the
 * unit list, builds the device popup through the parent form's engine, restores a saved item and
 * only then sets IsDataLoaded, which lets device changes rebuild the parameter list. ValidateData
 * checks the fields of the chosen mode and SaveData writes that mode's fields into the item.
 * IsNeedSaveData tells the caller whether there is anything to write. The three radio edits decide
 * which editors are enabled.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;

namespace ObvaTo.Forms.Forms
{
    public partial class VspControlSetDataSourceItem : VspUserControl
    {
        /// <summary>
        /// Device tree shown inside the popup of equipsEdit; LoadData creates a new one on each
        /// call.
        /// </summary>
        VspTreeListControlEquips equipsControl;

        internal CommonParamEnum CommonParam { get; private set; }
        /// <summary>
        /// Backed by the three radio edits in RadioGroupIndex 0; the getter tests Constant before
        /// Equip, and any other state, including none checked, reads as None.
        /// </summary>
        SetDataSourceItemTypeEnum Type
        {
            get
            {
                if (checkConst.Checked) return SetDataSourceItemTypeEnum.Constant;
                if (checkEquip.Checked) return SetDataSourceItemTypeEnum.Equip;
                return SetDataSourceItemTypeEnum.None;
            }
            // Any value other than Constant or Equip checks checkNone.
            set
            {
                switch (value)
                {
                    case SetDataSourceItemTypeEnum.Constant:
                        checkConst.Checked = true;
                        break;
                    case SetDataSourceItemTypeEnum.Equip:
                        checkEquip.Checked = true;
                        break;
                    default:
                        checkNone.Checked = true;
                        break;
                }
            }
        }

        public VspControlSetDataSourceItem()
        {
            InitializeComponent();
        }

        public void LoadData(CommonParamEnum commonParam, DbSetDataSourceItem dbSetDataSourceItem)
        {
            CommonParam = commonParam;
            group.Text = commonParam.GetDescription();

            // Starts every load in None so that the value and device editors are disabled unless a
            // saved item picks another mode.
            Type = SetDataSourceItemTypeEnum.None;

            var info = CommonParamHelper.FindCommonParam(commonParam);

            // Units are listed only when the parameter has a unit group; otherwise the unit combo
            // stays empty and parsing later falls back to unit type 0.
            if (info.UnitGroup != null)
            {
                foreach (var unit in info.UnitGroup.MeasureUnits)
                    comboMeasureUnit.Properties.Items.Add(unit.Name, unit.Type, -1);
                comboMeasureUnit.EditValue = info.UnitGroup.GetDefaultMeasureUnitForView()?.Type;
            }

            equipsControl = new VspTreeListControlEquips();
            equipsControl.GettingMode = VspDataControlGettingModeEnum.Single;
            equipsControl.Name = "equipsControl";

            // ParentForm must already be set and implement IVspForm, so LoadData can only run once
            // the control sits on such a form.
            equipsEdit.Properties.PopupControl = ((IVspForm)ParentForm).Engine.CreateDataControlPopupContainer(equipsControl);
            equipsEdit.Properties.PopupFormSize = new System.Drawing.Size(equipsEdit.Width, 240);
            equipsEdit.Properties.CloseOnLostFocus = true;
            equipsEdit.Properties.CloseOnOuterMouseClick = true;

            if (dbSetDataSourceItem != null)
            {
                Type = (SetDataSourceItemTypeEnum)dbSetDataSourceItem.Type;
                textValue.Text = dbSetDataSourceItem.Value;
                // A saved unit missing from the list gives null from FirstOrDefault, which clears
                // the default unit set above.
                if (dbSetDataSourceItem.MeasureUnit.HasValue)
                    comboMeasureUnit.EditValue = comboMeasureUnit.Properties.Items.FirstOrDefault(it => (int)(MeasureUnitTypeEnum)it.Value == dbSetDataSourceItem.MeasureUnit.Value)?.Value;
                // IsDataLoaded is still false here, so the change handler skips UpdateParams; the
                // next call rebuilds the list itself and preselects the saved parameter.
                equipsEdit.EditValue = equipsEdit.Properties.ToEditValue(dbSetDataSourceItem.EquipId);
                UpdateParams(dbSetDataSourceItem.EquipTypeParamId);
            }

            // From here on, picking another device rebuilds the parameter list.
            IsDataLoaded = true;
        }

        /// <summary>
        /// Stops at the first failing check, focuses that editor and shows a warning; None always
        /// passes.
        /// </summary>
        public bool ValidateData()
        {
            switch (Type)
            {
                case SetDataSourceItemTypeEnum.Constant:
                    if (StringHelper.IsNullOrWhiteSpace(textValue.Text))
                    {
                        textValue.Focus();
                        XtraMessageBox.Show(this, "Необходимо задать значение.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    // Uses the same unit expression as SaveData, so a text that parses here parses
                    // the same way when saved.
                    var parseResult = MeasureValue.Parse(textValue.Text, MeasureUnitHelper.FindMeasureUnit(comboMeasureUnit.EditValue is MeasureUnitTypeEnum ? (MeasureUnitTypeEnum)comboMeasureUnit.EditValue : 0, false));
                    // A value that does not parse carries an error and blocks saving.
                    if (parseResult.Error != ErrorEnum.Ok)
                    {
                        textValue.Focus();
                        XtraMessageBox.Show(this, "Необходимо задать корректное значение.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    break;
                case SetDataSourceItemTypeEnum.Equip:
                    if (GetSelectedEquip() == null)
                    {
                        equipsEdit.Focus();
                        XtraMessageBox.Show(this, "Необходимо выбрать прибор.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    // A device whose type offers no parameters for this CommonParam leaves the
                    // list empty.
                    if (comboParam.Properties.Items.Count == 0)
                    {
                        equipsEdit.Focus();
                        XtraMessageBox.Show(this, "У выбранного прибора нет необходимых параметров.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    if (comboParam.EditValue == null)
                    {
                        comboParam.Focus();
                        XtraMessageBox.Show(this, "Необходимо выбрать параметр.", VspFormManager.AppCaptionName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Items in None mode have nothing to store.
        /// </summary>
        public bool IsNeedSaveData
        {
            get => Type != SetDataSourceItemTypeEnum.None;
        }

        /// <summary>
        /// Expects ValidateData to have passed; fields that belong to the mode not chosen are left
        /// unchanged on the item.
        /// </summary>
        public void SaveData(DbSetDataSourceItem dbSetDataSourceItem)
        {
            dbSetDataSourceItem.CommonParam = (int)CommonParam;
            dbSetDataSourceItem.Type = (int)Type;
            switch (Type)
            {
                case SetDataSourceItemTypeEnum.Constant:
                    var value = MeasureValue.Parse(textValue.Text, MeasureUnitHelper.FindMeasureUnit(comboMeasureUnit.EditValue is MeasureUnitTypeEnum ? (MeasureUnitTypeEnum)comboMeasureUnit.EditValue : 0, false));
                    // Stores the parsed value's text and the unit taken from the parse result, not
                    // the raw text or the combo value.
                    dbSetDataSourceItem.Value = value.ToString();
                    dbSetDataSourceItem.MeasureUnit = (int)value.MeasureUnit.Type;
                    break;
                case SetDataSourceItemTypeEnum.Equip:
                    dbSetDataSourceItem.EquipId = GetSelectedEquip();
                    dbSetDataSourceItem.EquipTypeParamId = comboParam.EditValue as DbEquipTypeParam;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Shared by all three radio edits; each group of editors follows its own radio.
        /// </summary>
        private void check_CheckedChanged(object sender, EventArgs e)
        {
            comboMeasureUnit.Enabled = textValue.Enabled = labelValue.Enabled = checkConst.Checked;
            equipsEdit.Enabled = comboParam.Enabled = labelParam.Enabled = labelEquip.Enabled = checkEquip.Checked;
        }

        /// <summary>
        /// Null when no device is chosen or the edit value does not resolve to a DbEquip.
        /// </summary>
        DbEquip GetSelectedEquip() => equipsEdit.Properties.FromEditValue(Session, equipsEdit.EditValue) as DbEquip;

        /// <summary>
        /// With no argument the current selection is read before the list is cleared, so it
        /// survives a rebuild when the same parameter object is offered again.
        /// </summary>
        void UpdateParams(DbEquipTypeParam equipTypeParam = null)
        {
            if (equipTypeParam == null)
                equipTypeParam = comboParam.EditValue as DbEquipTypeParam;

            comboParam.EditValue = null;
            comboParam.Properties.Items.Clear();

            var equip = GetSelectedEquip();
            if (equip != null)
            {
                // A device whose type code is unknown keeps the list empty and the fallback below
                // sets null.
                var equipTypeInfo = EquipTypeHelper.FindEquipType((EquipTypeCodeEnum)equip.EquipTypeId.Code);
                if (equipTypeInfo != null)
                {
                    var paramIds = equipTypeInfo.GetCurrentParams(CommonParam);
                    var equipTypeParams = Session.GetObjectsByKeys<DbEquipTypeParam>(paramIds).OrderBy(it => it.Name).ToArray();
                    foreach (var p in equipTypeParams)
                    {
                        comboParam.Properties.Items.Add(p.Name, p, -1);
                        if (equipTypeParam == p)
                            comboParam.EditValue = equipTypeParam;
                    }
                }
                // Otherwise the first parameter by name is chosen, e.g. with "A" and "B" offered
                // and none matched, "A".
                if (comboParam.EditValue == null)
                    comboParam.EditValue = (comboParam.Properties.Items.FirstOrDefault() as DevExpress.XtraEditors.Controls.ComboBoxItem)?.Value;
            }
        }

        /// <summary>
        /// Ignored while LoadData is still restoring values.
        /// </summary>
        private void equipsEdit_EditValueChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
                UpdateParams();
        }
    }
}
