/*
 * One polling period as sent by web clients, with a check and a conversion into the data layer's
 * period type. Validation and conversion are separate calls: FillPollDataPeriodBag does no checks
 * of its own and only writes the bag for the month, day, hour and time-span types. The hour,
 * minute and second fields matter only for the time-span type, while PeriodNum is the count used
 * for the month, day and hour types.
 */
using System;
using System.ComponentModel.DataAnnotations;
using ObvaTo.Data;
using DevExpress.Xpo;
using ObvaTo;

namespace ObvaTo.Services.WebService.Models.Systems
{
    [System.Reflection.Obfuscation]
    public class PollDataPeriod
    {
        public int PeriodHour { get; set; }
        public int PeriodMin { get; set; }
        public int PeriodSec { get; set; }
        public int PeriodNum { get; set; }
        public string PeriodSchedule { get; set; }
        public PollDataPeriodTypeEnum PeriodType { get; set; }

        public int RetryHour { get; set; }
        public int RetryMin { get; set; }

        #region Methods
        /// <summary>
        /// Returns true with a null error for the month, day and hour types and for any type not
        /// listed; isSetData only chooses which of two wordings the message uses.
        /// </summary>
        public bool ValidateData(bool isSetData, out string error)
        {
            error = null;
            switch (PeriodType)
            {
                case PollDataPeriodTypeEnum.EveryTimeSpan:
                    // Only all three fields at zero fail: 0 h 0 min 30 s passes, and negative
                    // fields are not checked here.
                    if (PeriodSec == 0 && PeriodMin == 0 && PeriodHour == 0)
                    {
                        error = $"Периодичность {(isSetData ? "рассылки" : "пополнения")} данных не может быть равной 0.";
                        return false;
                    }
                    break;
                case PollDataPeriodTypeEnum.schedule:
                    // Checked first so an empty schedule gets its own message.
                    if (PeriodSchedule.IsNullOrWhiteSpace())
                    {
                        error = $"Необходимо задать расписание {(isSetData ? "рассылки" : "пополнения")} данных.";
                        return false;
                    }
                    // The data layer's period (type + count) has no schedule form and the schedule text
                    // format exists nowhere in the system, so no schedule can be stored: it is refused.
                    error = $"Расписание {(isSetData ? "рассылки" : "пополнения")} данных задано некорректно.";
                    return false;
            }

            return true;
        }

        /// <summary>
        /// For types other than the four listed, schedule included, the bag's Period is left as it
        /// was.
        /// </summary>
        public void FillPollDataPeriodBag(PollDataPeriodBag pollDataPeriodBag)
        {
            switch (PeriodType)
            {
                case PollDataPeriodTypeEnum.EveryMonth:
                case PollDataPeriodTypeEnum.EveryDay:
                case PollDataPeriodTypeEnum.EveryHour:
                    // PeriodNum is passed as the count, so EveryDay with PeriodNum 2 becomes a
                    // period of type EveryDay and count 2.
                    pollDataPeriodBag.Period = new ObvaTo.Data.PollDataPeriod(PeriodType, PeriodNum);
                    break;
                case PollDataPeriodTypeEnum.EveryTimeSpan:
                    // The span is sent as whole seconds: 1 h 30 min 0 s gives 5400, and so does 0
                    // h 90 min 0 s, since TimeSpan carries the overflow.
                    pollDataPeriodBag.Period = new ObvaTo.Data.PollDataPeriod(PeriodType,
                        (int) new TimeSpan(PeriodHour, PeriodMin, PeriodSec).TotalSeconds);
                    break;
            }
        }
        #endregion
    }
}
