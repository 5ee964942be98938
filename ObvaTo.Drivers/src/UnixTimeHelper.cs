using System;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Время UNIX (от 01.01.1970, без перевода часового пояса, как EquipTypeHelper.UnixTimeStampToDateTime)
    /// </summary>
    public static class UnixTimeHelper
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1);

        public static int DateTimeToUnixTimeStamp(this DateTime time) => (int)(time - UnixEpoch).TotalSeconds;

        public static long DateTimeToUnixTimeStamp_milisecond(this DateTime time) => (long)(time - UnixEpoch).TotalMilliseconds;
    }
}
