using LumiSoft.Net.SIP.Stack;
using System;
using System.Collections.Generic;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Событие, вызываемое при истечении таймайта последней активности на станции
    /// </summary>
    public class TimeOutEventArg : EventArgs
    {
        /// <summary>
        /// По какому телефону сработал таймаут
        /// </summary>
        public string NumberPhone;

        /// <summary>
        /// Для этого звонка
        /// </summary>
        public List<SIP_Dialog_Invite> Dialogs;

        /// <summary>
        /// Для инициализации выхода по таймауту
        /// </summary>
        /// <param name="numberPhone"></param>
        /// <param name="dialogs"></param>
        public TimeOutEventArg(string numberPhone, List<SIP_Dialog_Invite> dialogs)
        {
            this.NumberPhone = numberPhone;
            // The same list is stored, not a copy, so later changes to the call's dialogs show up
            // here.
            this.Dialogs = dialogs;
        }
    }
}
