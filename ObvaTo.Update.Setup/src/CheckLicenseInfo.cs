using System;

namespace ObvaTo.Update.Setup
{
    /// <summary>
    /// Сведения о подписке на обновления, прочитанные из базы данных перед установкой.
    /// </summary>
    internal class CheckLicenseInfo
    {
        public bool NeedSubscription { get; set; }

        public DateTime? TimeEndOfSubscription { get; set; }

        public string ErrorMessage { get; set; }

        public void Clear()
        {
            NeedSubscription = false;
            TimeEndOfSubscription = null;
            ErrorMessage = null;
        }
    }
}
