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
        // Members used by other parts ([Flags]: the next free powers of two, then other multiples of the lowest new bit once the int has no bit left, so no new member carries an existing flag)
        AllDataComplete = 0x00000800,
        AllDataUncomplete = 0x00001000,
        Changed = 0x00002000,
        Confirmed = 0x00004000,
        ConnectFail_RetryTimeout = 0x00008000,
        Connected = 0x00010000,
        Connection = 0x00020000,
        Critical = 0x00040000,
        DataInvalid = 0x00080000,
        Deactivated = 0x00100000,
        Debug = 0x00200000,
        Disable = 0x00400000,
        EquipNone = 0x00800000,
        ErrorAlarm = 0x01000000,
        ErrorNoData = 0x02000000,
        NeedProccess = 0x04000000,
        NonStandardSituation = 0x08000000,
        None = 0x00000400,
        OkData = 0x10000000,
        Operate = 0x20000000,
        Outage = 0x40000000,
        PeriodComplete = 0x00000C00,
        PeriodUncomplete = 0x00001400,
        Processed = 0x00001800,
        Ready = 0x00001C00,
        Undefined = 0x00002400,
        WarningConnection = 0x00002800,
        WarningData = 0x00002C00,
        privateMode = 0x00003000,
    }
}
