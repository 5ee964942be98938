/*
 * Holds a poll period together with its retry delay; Period can never become null, because the
 * constructor sets it through the checking setter.
 */
using System;


namespace ObvaTo.Data
{
    public class PollDataPeriodBag
    {
        private PollDataPeriod period;
        public PollDataPeriod Period
        {
            get { return period; }
            set { period = value ?? throw new ArgumentNullException(nameof(Period)); }
        }

        public TimeSpan RetryTime { get; set; }

        public PollDataPeriodBag(PollDataPeriod period, TimeSpan retryTime)
        {
            // This check reports the parameter name, while the setter reports Period.
            Period = period ?? throw new ArgumentNullException(nameof(period));
            RetryTime = retryTime;
        }
    }
}
