/*
 * Edits a poll period and a retry interval. The period is either a seconds count in a time editor
 * or a 1 to 30 count of hours, days or months in a spin editor, with a combo choosing the unit.
 * dictPeriodTypes maps each period type to its combo text in both directions. LoadData fills the
 * editors from a PollDataPeriodBag, UpdatePeriodEditors switches which editor is visible, and
 * SaveData validates and writes the values back into the same bag. IsSetData and IsTimeSync must
 * be set before LoadData, because they only affect the heading chosen there.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms
{
    public partial class VspPollDataItemControl : VspUserControl
    {
        private readonly Dictionary<PollDataPeriodTypeEnum, string> dictPeriodTypes = new Dictionary<PollDataPeriodTypeEnum, string>()
        {
            [PollDataPeriodTypeEnum.EveryTimeSpan] = "чч:мн:сс",
            [PollDataPeriodTypeEnum.EveryHour] = "час.",
            [PollDataPeriodTypeEnum.EveryDay] = "дн.",
            [PollDataPeriodTypeEnum.EveryMonth] = "мес.",
        };

        public bool IsSetData { get; set; }

        public bool IsTimeSync { get; set; }

        public VspPollDataItemControl()
        {
            InitializeComponent();

            timeControlPeriodSec.Visible = false;
        }

        public void LoadData(PollDataPeriodBag controlPeriod)
        {
            // IsSetData takes precedence over IsTimeSync; with both false, the heading stays the
            // default text.
            labelArchivePeriod.Text = IsSetData 
                ? "Периодичность рассылки данных:" 
                : IsTimeSync ? "Периодичность синхронизации времени:" : "Периодичность пополнения данных:";

            if (controlPeriod.Period.Type == PollDataPeriodTypeEnum.EveryTimeSpan)
            {
                // The seconds are added to the date part of the editor's current value, so only
                // the time of day carries the period; for example, Value 90 gives 00:01:30.
                timeControlPeriodSec.Time = new DateTime(
                    timeControlPeriodSec.Time.Year,
                    timeControlPeriodSec.Time.Month,
                    timeControlPeriodSec.Time.Day
                ) + TimeSpan.FromSeconds(controlPeriod.Period.Value);
            }
            else
            {
                timeControlPeriodNum.Value = (decimal)controlPeriod.Period.Value;
            }

            SetComboPeriodType(comboPeriodType, controlPeriod.Period.Type);
            // Called directly because the combo handler only acts once IsDataLoaded is set at the
            // end of this method.
            UpdatePeriodEditors();


            // The retry interval is shown as a time of day on today's date.
            timeRetry.Time = DateTime.Today + controlPeriod.RetryTime;

            IsDataLoaded = true;
        }

        private PollDataPeriodTypeEnum GetComboPeriodType(ComboBoxEdit combo)
        {
            // Reverse lookup by text; First throws InvalidOperationException if the combo holds no
            // dictionary text, for example when nothing is selected.
            return dictPeriodTypes.First(c => c.Value == (string)combo.SelectedItem).Key;
        }

        private void SetComboPeriodType(ComboBoxEdit combo, PollDataPeriodTypeEnum periodType)
        {
            combo.SelectedItem = dictPeriodTypes[periodType];
        }

        private void comboPeriodType_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (IsDataLoaded)
            {
                UpdatePeriodEditors();
            }
        }

        private void UpdatePeriodEditors()
        {
            if (GetComboPeriodType(comboPeriodType) == PollDataPeriodTypeEnum.EveryTimeSpan)
            {
                timeControlPeriodNum.Visible = false;
                // Moves the time editor onto the spin editor's position so both share one slot in
                // the row.
                if (timeControlPeriodSec.Location != timeControlPeriodNum.Location)
                {
                    timeControlPeriodSec.Location = timeControlPeriodNum.Location;
                }

                timeControlPeriodSec.Visible = true;
            }
            else
            {
                timeControlPeriodSec.Visible = false;
                timeControlPeriodNum.Visible = true;
            }
        }

        internal ValidateDataResult ValidateData()
        {
            if (GetComboPeriodType(comboPeriodType) == PollDataPeriodTypeEnum.EveryTimeSpan)
            {
                // Only a time-span period of 00:00:00 is rejected; the spin editor's own limits
                // keep its values between 1 and 30.
                if ((int)timeControlPeriodSec.Time.TimeOfDay.TotalSeconds == 0)
                {
                    return new ValidateDataResult($"Периодичность {(IsSetData ? "рассылки" : "пополнения")} данных не может быть равной 0.", MessageBoxIcon.Information);
                }
            }

            return new ValidateDataResult(true);
        }

        internal bool SaveData(PollDataPeriodBag controlPeriod)
        {
            // Returns false without touching the bag when validation fails; the result's message
            // is not used here.
            if (!ValidateData().IsValid)
            {
                return false;
            }

            var type = GetComboPeriodType(comboPeriodType);

            if (type == PollDataPeriodTypeEnum.EveryTimeSpan)
            {
                // For example, 01:30:00 in the time editor is stored as 5400 seconds, while the
                // spin value is cast to int.
                controlPeriod.Period = new PollDataPeriod(type, (int)timeControlPeriodSec.Time.TimeOfDay.TotalSeconds);
            }
            else
            {
                controlPeriod.Period = new PollDataPeriod(type, (int)timeControlPeriodNum.Value);
            }

            // Seconds are dropped, so 01:30:45 is saved as 01:30:00.
            controlPeriod.RetryTime = new TimeSpan(timeRetry.Time.Hour, timeRetry.Time.Minute, 0);

            return true;
        }
    }
}
