/*
 * Carries a SIP call state change to event handlers: the new state, the dialled number, and the
 * text of any Warning and Reason header values. Both constructors go through Init, which copies
 * the state and number and turns each header array into a plain string array.
 */
using LumiSoft.Net.SIP.Message;
using System;
using System.Linq;

namespace ObvaTo.Services.TransportService
{
    public class ChangeStateEventArg : EventArgs
    {
        public SipCallStateEnum State;//Состояние 
        public string NumberPhone;

        public string[] Warning;

        public string[] Reason;

        /// <summary>
        /// Инициализация класса
        /// </summary>
        /// <param name="state"></param>
        /// <param name="warnings"></param>
        /// <param name="reasons"></param>
        private void Init(SipCallStateEnum state, string numberPhone, SIP_t_WarningValue[] warnings, SIP_t_ReasonValue[] reasons)
        {
            this.State = state;
            this.NumberPhone = numberPhone;
            // Warning and Reason stay null, not empty, when the matching input is null or has no
            // items, so handlers must check for null before reading them.
            if (warnings != null && warnings.Count() > 0)
            {
                Warning = new string[warnings.Count()];
                int i = 0;
                foreach (var item in warnings)
                {
                    // Only the Text of each header value is kept, in input order; for example, two
                    // warning values give a two-element Warning array.
                    Warning[i++] = item.Text;
                }
            }
            if (reasons != null && reasons.Count() > 0)
            {
                Reason = new string[reasons.Count()];
                int i = 0;
                foreach (var item in reasons)
                {
                    Reason[i++] = item.Text;
                }
            }
        }

        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="state"></param>
        public ChangeStateEventArg(SipCallStateEnum state, string numberPhone)
        {
            Init(state, numberPhone, null, null);
        }
        public ChangeStateEventArg(SipCallStateEnum state, string numberPhone, SIP_t_WarningValue[] warnings, SIP_t_ReasonValue[] reasons)
        {
            Init(state, numberPhone, warnings, reasons);
        }
    }
}
