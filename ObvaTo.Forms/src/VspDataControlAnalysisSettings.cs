/*
 * Edits one AnalysisSettings object through a set of tabs and a grid of per-check rows. LoadData
 * reads Settings and shows a tab only when its lists have entries, handing those lists to the
 * tab's child editor. It shows a row of the common table only when that row's check object exists.
 * Save then writes the check boxes and spinners back into the same objects and asks each shown
 * child to save, while ValidateData asks the shown children in tab order and stops at the first
 * failure. Settings must be assigned before LoadData, and Save and ValidateData repeat LoadData's
 * tests for the tabs.
 */
#nullable disable
#pragma warning disable
namespace ObvaTo.Forms
{
    using System.Linq;
    using System.Windows.Forms;
    using ObvaTo.Data;
    using DevExpress.Utils;
    using DevExpress.XtraEditors;
    using DevExpress.XtraEditors.DXErrorProvider;
    using ObvaTo;
    using ObvaTo.Services;
    public partial class VspDataControlAnalysisSettings : VspUserControl
    {
        /// <summary>
        /// The object being edited; LoadData, Save and ValidateData skip all their work on it when
        /// it is null. Apart from NullMassSettings, its lists are read without a null check, so
        /// they must exist even when empty.
        /// </summary>
        internal ObvaTo.Data.AnalysisSettings Settings { get; set; }
        public VspDataControlAnalysisSettings()
        {
            this.InitializeComponent();


            // Fills the unit combo with exactly two choices; each item's value is the
            // MeasureUnitInfo itself, which is what comboTimeWorkMU_EditValueChanged casts back
            // and what Save stores in TimeWork_Day_Lo.
            foreach (MeasureUnitTypeEnum type in new MeasureUnitTypeEnum[] { MeasureUnitTypeEnum.Hour, MeasureUnitTypeEnum.DayOfMonth })
            {
                var mu = MeasureUnitHelper.FindMeasureUnit(type, false);
                comboTimeWorkMU.Properties.Items.Add(mu.Name, mu, -1);
            }
        }
        /// <summary>
        /// Shows or hides each tab and row according to what Settings contains and fills the
        /// visible editors from it. It also runs with a null Settings, in which case the designer
        /// defaults stay and only IsDataLoaded is set.
        /// </summary>
        public void LoadData()
        {
            if (Settings != null)
            {
                // Уставки
                if (Settings.OutOfSetPointSettings.Count > 0 || Settings.InSetPointSettings.Count > 0)
                {
                    // Both set-point lists go to one child, which receives the OutOfSetPoint and
                    // InSetPoint lists as separate properties before its own LoadData reads them.
                    pageOutOfSetPoint.PageVisible = true;
                    outOfSetControl.Settings = Settings.OutOfSetPointSettings;
                    outOfSetControl.InSettings = Settings.InSetPointSettings;
                    outOfSetControl.LoadData();
                }
                else
                {
                    // A hidden tab leaves its child unloaded; Save and ValidateData test the same
                    // condition, so they never touch it.
                    pageOutOfSetPoint.PageVisible = false;
                }

                // Суточные уставки
                if (Settings.OutOfSetPointDaySettings.Count > 0 || Settings.InSetPointDaySettings.Count > 0)
                {
                    // Same pattern as the set-point tab, with the daily lists going to a second
                    // instance of the same editor type.
                    pageOutOfSetPointDay.PageVisible = true;
                    outOfSetDayControl.Settings = Settings.OutOfSetPointDaySettings;
                    outOfSetDayControl.InSettings = Settings.InSetPointDaySettings;
                    outOfSetDayControl.LoadData();
                }
                else
                {
                    pageOutOfSetPointDay.PageVisible = false;
                }

                // Отклонение от среднесуточного потребления
                if (Settings.OutOfAvgDaySettings.Count > 0)
                {
                    pageOutOfAvgDay.PageVisible = true;
                    outOfAvgDayControl.Settings = Settings.OutOfAvgDaySettings;
                    outOfAvgDayControl.LoadData();
                }
                else
                {
                    pageOutOfAvgDay.PageVisible = false;
                }

                // Утечки
                if (Settings.LeakSettings.Count > 0)
                {
                    pageLeak.PageVisible = true;
                    leakControl.Settings = Settings.LeakSettings;
                    leakControl.LoadData();
                }
                else
                {
                    pageLeak.PageVisible = false;
                }

                // Прорывы
                if (Settings.DischargeSettings.Count > 0)
                {
                    pageDischarge.PageVisible = true;
                    dischargeControl.Settings = Settings.DischargeSettings;
                    dischargeControl.LoadData();
                }
                else
                {
                    pageDischarge.PageVisible = false;
                }

                // Время работы
                if (Settings.TimeWork_Day_Lo != null)
                {
                    // The row's visibility follows the presence of the check object, while Enable
                    // only drives the check box, so a present but disabled check is still shown,
                    // unchecked.
                    SetVisible(checkTimeWork, true);
                    checkTimeWork.Checked = Settings.TimeWork_Day_Lo.Enable;
                    // The unit is assigned before the limit: setting EditValue raises
                    // comboTimeWorkMU_EditValueChanged, which resets the spinner's MaxValue to 24
                    // hours in that unit, so the bound already fits the unit when the value
                    // arrives. With Hour selected the ceiling is 24, and the designer's MinValue
                    // of 1 is never changed.
                    comboTimeWorkMU.EditValue = Settings.TimeWork_Day_Lo.Value.MeasureUnit;
                    // The nullable cast carries a missing lower limit through as an empty spinner
                    // instead of failing.
                    spinTimeWork.EditValue = (decimal?)Settings.TimeWork_Day_Lo.Value.Lo;
                }
                else
                {
                    SetVisible(checkTimeWork, false);
                }

                // Масса по обратному трубопроводу больше чем по подающему (СО)
                if (Settings.ReverceMoreDirect_Weight_SO != null)
                {
                    SetVisible(checkReverceMoreDirectWeightSO, true);
                    checkReverceMoreDirectWeightSO.Checked = Settings.ReverceMoreDirect_Weight_SO.Enable;
                    // The stored double is converted to decimal; the designer gives this spinner a
                    // MaxValue of 10, as it does for the other two percentage rows.
                    spinReverseMoreDirectWeightSO.Value = (decimal)Settings.ReverceMoreDirect_Weight_SO.Value;
                }
                else
                {
                    SetVisible(checkReverceMoreDirectWeightSO, false);
                }

                // Масса по обратному трубопроводу больше чем по подающему (ГВС)
                if (Settings.ReverceMoreDirect_Weight_GVS != null)
                {
                    SetVisible(checkReverceMoreDirectWeightGVS, true);
                    checkReverceMoreDirectWeightGVS.Checked = Settings.ReverceMoreDirect_Weight_GVS.Enable;
                    spinReverseMoreDirectWeightGVS.Value = (decimal)Settings.ReverceMoreDirect_Weight_GVS.Value;
                }
                else
                {
                    SetVisible(checkReverceMoreDirectWeightGVS, false);
                }

                // Небаланс масс
                if (Settings.NotBalance_Weight != null)
                {
                    SetVisible(checkNotBalanceWeight, true);
                    checkNotBalanceWeight.Checked = Settings.NotBalance_Weight.Enable;
                    spinNotBalanceWeight.Value = (decimal)Settings.NotBalance_Weight.Value;
                }
                else
                {
                    SetVisible(checkNotBalanceWeight, false);
                }

                // Отрицательная масса
                if (Settings.MinusAnyChannel_Weight != null)
                {
                    // Sign checks have no threshold, so only the check box is filled; this row
                    // holds no other editor.
                    SetVisible(checkMinusAnyChannelWeight, true);
                    checkMinusAnyChannelWeight.Checked = Settings.MinusAnyChannel_Weight.Enable;
                }
                else
                {
                    SetVisible(checkMinusAnyChannelWeight, false);
                }

                // Отрицательное потребление Q тс
                if (Settings.Minus_ThermalEnergyConsumed_TS != null)
                {
                    SetVisible(checkMinusThermalEnergyConsumedTS, true);
                    checkMinusThermalEnergyConsumedTS.Checked = Settings.Minus_ThermalEnergyConsumed_TS.Enable;
                }
                else
                {
                    SetVisible(checkMinusThermalEnergyConsumedTS, false);
                }

                // Отрицательное потребление Q со
                if (Settings.Minus_ThermalEnergyConsumed_SO != null)
                {
                    SetVisible(checkMinusThermalEnergyConsumedSO, true);
                    checkMinusThermalEnergyConsumedSO.Checked = Settings.Minus_ThermalEnergyConsumed_SO.Enable;
                }
                else
                {
                    SetVisible(checkMinusThermalEnergyConsumedSO, false);
                }

                // Отрицательное потребление Q гвс
                if (Settings.Minus_ThermalEnergyConsumed_GVS != null)
                {
                    SetVisible(checkMinusThermalEnergyConsumedGVS, true);
                    checkMinusThermalEnergyConsumedGVS.Checked = Settings.Minus_ThermalEnergyConsumed_GVS.Enable;
                }
                else
                {
                    SetVisible(checkMinusThermalEnergyConsumedGVS, false);
                }
                
                // BadData and OutOfTemperatureGraph follow the same on/off pattern as the sign
                // checks.
                if (Settings.BadData != null)
                {
                    SetVisible(checkBadData, true);
                    checkBadData.Checked = Settings.BadData.Enable;
                }
                else
                {
                    SetVisible(checkBadData, false);
                }

                if (Settings.OutOfTemperatureGraph != null)
                {
                    SetVisible(checkOutOfTemperatureGraph, true);
                    checkOutOfTemperatureGraph.Checked = Settings.OutOfTemperatureGraph.Enable;
                }
                else
                {
                    SetVisible(checkOutOfTemperatureGraph, false);
                }

                // Нулевая масса
                if (Settings.NullMassSettings != null && Settings.NullMassSettings.Any())
                {
                    // Unlike the other tab lists, NullMassSettings may be null; the null test
                    // comes first so Any() is never called on null.
                    pageNullMass.PageVisible = true;
                    analysisNullMassSettings.Settings = Settings.NullMassSettings;
                    analysisNullMassSettings.LoadData();
                }
                else
                {
                    pageNullMass.PageVisible = false;
                }
            }
            // Marks the control as loaded even when Settings is null and nothing was filled.
            this.IsDataLoaded = true;
        }
        /// <summary>
        /// Hides or shows a whole table row rather than one control: it looks up the row of the
        /// given control, toggles that TablePanel row, and then toggles every control placed in it.
        /// For example, passing checkNotBalanceWeight (row 3) also toggles spinNotBalanceWeight and
        /// its percent label, which share that row. Every control passed in from LoadData is a
        /// check box in column 0 of tablePanel1, one per row.
        /// </summary>
        public void SetVisible(Control control, bool visible)
        {
            var row = tablePanel1.GetRow(control);
            tablePanel1.Rows[row].Visible = visible;
            tablePanel1.Controls.Cast<Control>().Where(it => tablePanel1.GetRow(it) == row).ForEach(it => it.Visible = visible);
        }
        /// <summary>
        /// Writes the editors back into the objects already held by Settings without replacing
        /// them, and asks each child editor to save only under the same condition LoadData used to
        /// show it. It always returns true; checking input is left to ValidateData.
        /// </summary>
        public bool Save()
        {
            if (Settings != null)
            {
                // Уставки
                if (Settings.OutOfSetPointSettings.Count > 0 || Settings.InSetPointSettings.Count > 0)
                {
                    outOfSetControl.Save();
                }

                // Суточные уставки
                if (Settings.OutOfSetPointDaySettings.Count > 0 || Settings.InSetPointDaySettings.Count > 0)
                {
                    outOfSetDayControl.Save();
                }

                // Отклонение от среднесуточного потребления
                if (Settings.OutOfAvgDaySettings.Count > 0)
                {
                    outOfAvgDayControl.Save();
                }

                // Утечки
                if (Settings.LeakSettings.Count > 0)
                {
                    leakControl.Save();
                }

                // Прорывы
                if (Settings.DischargeSettings.Count > 0)
                {
                    dischargeControl.Save();
                }

                if (Settings.TimeWork_Day_Lo != null)
                {
                    Settings.TimeWork_Day_Lo.Enable = checkTimeWork.Checked;
                    // The combo accepts null input, so a cleared combo stores a null unit; any
                    // non-null value is one of the MeasureUnitInfo items added in the constructor.
                    Settings.TimeWork_Day_Lo.Value.MeasureUnit = (MeasureUnitInfo)comboTimeWorkMU.EditValue;
                    // EditValue is unboxed to decimal? before widening to double?, so an empty
                    // spinner becomes a null lower limit.
                    Settings.TimeWork_Day_Lo.Value.Lo = (double?)(decimal?)spinTimeWork.EditValue;
                }

                if (Settings.ReverceMoreDirect_Weight_SO != null)
                {
                    Settings.ReverceMoreDirect_Weight_SO.Enable = checkReverceMoreDirectWeightSO.Checked;
                    // Percent thresholds are narrowed from the spinner's decimal to double; rows
                    // hidden in LoadData are skipped here by the same null test.
                    Settings.ReverceMoreDirect_Weight_SO.Value = (double)spinReverseMoreDirectWeightSO.Value;
                }

                if (Settings.ReverceMoreDirect_Weight_GVS != null)
                {
                    Settings.ReverceMoreDirect_Weight_GVS.Enable = checkReverceMoreDirectWeightGVS.Checked;
                    Settings.ReverceMoreDirect_Weight_GVS.Value = (double)spinReverseMoreDirectWeightGVS.Value;
                }

                if (Settings.NotBalance_Weight != null)
                {
                    Settings.NotBalance_Weight.Enable = checkNotBalanceWeight.Checked;
                    Settings.NotBalance_Weight.Value = (double)spinNotBalanceWeight.Value;
                }

                if (Settings.MinusAnyChannel_Weight != null)
                {
                    Settings.MinusAnyChannel_Weight.Enable = checkMinusAnyChannelWeight.Checked;
                }

                if (Settings.Minus_ThermalEnergyConsumed_TS != null)
                {
                    Settings.Minus_ThermalEnergyConsumed_TS.Enable = checkMinusThermalEnergyConsumedTS.Checked;
                }

                if (Settings.Minus_ThermalEnergyConsumed_SO != null)
                {
                    Settings.Minus_ThermalEnergyConsumed_SO.Enable = checkMinusThermalEnergyConsumedSO.Checked;
                }

                if (Settings.Minus_ThermalEnergyConsumed_GVS != null)
                {
                    Settings.Minus_ThermalEnergyConsumed_GVS.Enable = checkMinusThermalEnergyConsumedGVS.Checked;
                }
                
                if (Settings.BadData != null)
                {
                    Settings.BadData.Enable = checkBadData.Checked;
                }

                if (Settings.OutOfTemperatureGraph != null)
                {
                    Settings.OutOfTemperatureGraph.Enable = checkOutOfTemperatureGraph.Checked;
                }

                // Нулевая масса
                if (Settings.NullMassSettings != null && Settings.NullMassSettings.Any())
                {
                    analysisNullMassSettings.Save();
                }
            }
            return true;
        }
        /// <summary>
        /// Validates only the child tabs that LoadData showed, in tab order, and returns the first
        /// failing result after switching to that tab so the user lands on the error. The common
        /// table is not checked here. It returns a valid result when Settings is null or nothing
        /// fails.
        /// </summary>
        public ValidateDataResult ValidateData()
        {
            if (Settings != null)
            {
                ValidateDataResult result = null;
                if (Settings.OutOfSetPointSettings.Count > 0 || Settings.InSetPointSettings.Count > 0)
                {
                    result = outOfSetControl.ValidateData();
                    if (result.IsValid == false)
                    {
                        // Selecting the tab before returning makes the failing child visible;
                        // later tabs are not validated once one fails.
                        pages.SelectedTabPage = pageOutOfSetPoint;
                        return result;
                    }
                }

                // Суточные уставки
                if (Settings.OutOfSetPointDaySettings.Count > 0 || Settings.InSetPointDaySettings.Count > 0)
                {
                    result = outOfSetDayControl.ValidateData();
                    if (result.IsValid == false)
                    {
                        pages.SelectedTabPage = pageOutOfSetPointDay;
                        return result;
                    }
                }

                // Отклонение от среднесуточного потребления
                if (Settings.OutOfAvgDaySettings.Count > 0)
                {
                    result = outOfAvgDayControl.ValidateData();
                    if (result.IsValid == false)
                    {
                        pages.SelectedTabPage = pageOutOfAvgDay;
                        return result;
                    }
                }

                // Утечки
                if (Settings.LeakSettings.Count > 0)
                {
                    result = leakControl.ValidateData();
                    if (result.IsValid == false)
                    {
                        pages.SelectedTabPage = pageLeak;
                        return result;
                    }
                }

                // Прорывы
                if (Settings.DischargeSettings.Count > 0)
                {
                    result = dischargeControl.ValidateData();
                    if (result.IsValid == false)
                    {
                        pages.SelectedTabPage = pageDischarge;
                        return result;
                    }
                }

                // Нулевая масса
                if (Settings.NullMassSettings != null && Settings.NullMassSettings.Count > 0)
                {
                    // NullMassSettings is tested with Count here and with Any() in LoadData and
                    // Save; for a non-null collection both pick the same case.
                    result = analysisNullMassSettings.ValidateData();
                    if (result.IsValid == false)
                    {
                        pages.SelectedTabPage = pageNullMass;
                        return result;
                    }
                }
            }
            // Reached when Settings is null or every shown child passed.
            return new ValidateDataResult(true);
        }
    }
}
