using System;
using System.ComponentModel;

namespace ObvaTo.Data
{
    /// <summary>
    /// Unknown is -1, which has every bit set, so a HasFlag test on it reports every flag as
    /// present. Check for Unknown by equality before testing bits.
    /// </summary>
    [Flags]
    public enum CommonStatusEnum
    {
        [Description("")]
        Unknown     = -1,
        [Description("Работает нормально")]
        Ok          = 0,
        [Description("Контроль архивов отключен")]
        NoControl   = 0x00000001,
        [Description("Нет архива")]
        NoData      = 0x00000002,
        [Description("Нештатная ситуация")]
        Warning     = 0x00000004,
        [Description("Критическая ошибка")]
        Error       = 0x00000008,
        /// <summary>
        /// 0x200 leaves a gap above Error, so the free bits in between may take new statuses.
        /// </summary>
        [Description("Неквитированные уведомления")]
        NotConfirm  = 0x00000200,
    }
}
