using System;
using Newtonsoft.Json.Linq;
using ObvaTo.Data;

namespace ObvaTo.Services.WebService
{
    static class PollDataPeriodBagExtensions
    {
        /// <summary>
        /// The period as the form edits it (Models.Systems.PollDataPeriod): the reverse of its
        /// FillPollDataPeriodBag, with the retry time as hours and minutes.
        /// </summary>
        public static JObject ToJObject(this PollDataPeriodBag bag)
        {
            TimeSpan span = bag.Period.Type == PollDataPeriodTypeEnum.EveryTimeSpan ? TimeSpan.FromSeconds(bag.Period.Value) : TimeSpan.Zero;
            return new JObject
            {
                ["periodType"] = (int)bag.Period.Type,
                ["periodNum"] = bag.Period.Type == PollDataPeriodTypeEnum.EveryTimeSpan ? 0 : bag.Period.Value,
                ["periodHour"] = (int)span.TotalHours,
                ["periodMin"] = span.Minutes,
                ["periodSec"] = span.Seconds,
                ["retryHour"] = (DateTime.Today + bag.RetryTime).Hour,
                ["retryMin"] = (DateTime.Today + bag.RetryTime).Minute,
            };
        }
    }
}
