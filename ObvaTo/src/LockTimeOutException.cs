/*
 * Builds the lock-timeout exception, storing the locker's name in LockTrace and reporting as
 * StackTrace a string captured when the exception is constructed, through
 * VspUtils.BuildStackTraceString.
 */
using System;

namespace ObvaTo
{
    /// <summary>
    /// Исключение при превышении времени ожидания блокировки.
    /// </summary>
    public class LockTimeOutException : Exception
    {
        private readonly string stackTrace;

        public string LockTrace {get; private set;}
        
        public override string StackTrace
        
        {
            get
            {
                return this.stackTrace;
            }
        }
        
        public LockTimeOutException(in VspLockerSlim lockerSlim)
        : base($"Превышено время ожидания блокировки.")
        {
            // With a null locker, LockTrace stays null, but the stack trace string is still
            // captured.
            if (lockerSlim != null)
            {
                string s = $"LockerName={lockerSlim.Name}" + "\r\n";
                this.LockTrace = s;
            }
            this.stackTrace = VspUtils.BuildStackTraceString();
        }
    }
}
