using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Timers;
using LumiSoft.Net.Media;
using LumiSoft.Net.SDP;
using LumiSoft.Net.RTP;
using LumiSoft.Net.SIP;
using LumiSoft.Net.SIP.Message;
using LumiSoft.Net.SIP.Stack;
using LumiSoft.Net.STUN.Client;

namespace ObvaTo.Services.TransportService
{
    /// <summary>
    /// Информация о соединении
    /// </summary>
    public class SipCall
    {
        public SipCallStateEnum State;

        /// <summary>
        /// То что набрали в трубке
        /// </summary>
        public string NumberPhone;

        /// <summary>
        /// Диалоги звонка
        /// </summary>
        public List<SIP_Dialog_Invite> Dialogs;

        /// <summary>
        /// Время последнего взода
        /// </summary>
        public DateTime LastCallTime;

        public Timer TimerTimeout;

        /// <summary>
        /// Обработчик звонков
        /// </summary>
        internal SipCaller Caller { get; private set; }

        /// <summary>
        /// Событие, возникает при истечении таймаута вызова
        /// </summary>
        public event EventHandler<TimeOutEventArg> Timeout;

        /// <summary>
        /// Констуктор
        /// </summary>
        /// <param name="caller"></param>
        public SipCall(SipCaller caller, string numberPhone, SipCallStateEnum state)
        {
            Init(caller, numberPhone, state);
        }
        public SipCall(SipCaller caller)
        {
            Init(caller, "", SipCallStateEnum.None);
        }
        private void Init(SipCaller caller, string numberPhone, SipCallStateEnum state)
        {
            this.Caller = caller;
            this.Dialogs = new List<SIP_Dialog_Invite>();
            this.NumberPhone = numberPhone;
            this.State = state;
            // LastCallTime is set on every creation, not only when calling.
            LastCallTime = DateTime.Now;
            //если состояние звонок создаём таймер сброса
            if (state == SipCallStateEnum.Calling)
            {
                // Only Calling starts the 40000 ms timer; other initial states get no timer until
                // StartTimeout is called.
                StartTimeout();
            }
        }
        /// <summary>
        /// Остановка таймера
        /// </summary>
        public void Dispose()
        {
            // Dispose only unhooks and disables the timer; the Timer object itself is not
            // disposed.
            State = SipCallStateEnum.Dispose;
            if (TimerTimeout != null)
            {
                TimerTimeout.Elapsed -= Timer_Elapsed;
                TimerTimeout.Enabled = false;
            }
        }

        /// <summary>
        /// Запуск таймера сброса сессии
        /// </summary>
        public void StartTimeout()
        {
            if (TimerTimeout == null)
            {
                // 40000 ms, i.e. 40 seconds to answer before the call is dropped.
                TimerTimeout = new Timer(40000);
                TimerTimeout.Elapsed += Timer_Elapsed;
                TimerTimeout.Enabled = true;
            }
            else
            {
                // Stop then Start restarts the full 40 seconds instead of continuing the old
                // countdown.
                TimerTimeout.Stop();                
                TimerTimeout.Enabled = true;
                TimerTimeout.Start();
            }
        }

        /// <summary>
        /// Остановка таймера сброса (при ответе на вызов)
        /// </summary>
        public void StopTimeOut()
        {
            if (TimerTimeout != null)
            {
                // Stopping does not change State, so a later Elapsed cannot fire Timeout.
                TimerTimeout.Stop();
            }
        }

        /// <summary>
        /// Событие, возникает при таймауте.
        /// </summary>
        private void Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            //если ещё находимся в состоянии Calling тогда вызываем событие Time out (сбрасываем сессию)
            if (State == SipCallStateEnum.Calling)
            {
                State = SipCallStateEnum.Timeout;
                Timeout?.Invoke(this, new TimeOutEventArg(NumberPhone, Dialogs));
            }
            // The timer fires once per start; StartTimeout must be called again to rearm it.
            TimerTimeout.Enabled = false;
        }
    }
}
