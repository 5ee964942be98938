/*
 * Turns an identification payload into device fields. TryParse checks length and marker bytes,
 * then reads fixed offsets, with multi-byte values taken big-endian.
 */
using System;
using System.Linq;
using System.Globalization;
using ObvaTo.Drivers.ObvaTo3;

namespace ObvaTo.Services.DataService
{
    internal class LoRaIdentPayload
    {
        internal byte Protocol { get; private set; }
        internal byte Reason { get; private set; }
        internal byte DevAddress { get; private set; }
        internal UInt16 DevType { get; private set; }
        internal string DevVersion { get; private set; }
        internal string DevSerialNumber { get; private set; }
        internal DateTime DevTime { get; private set; }

        internal static LoRaIdentPayload TryParse(byte[] data, bool throwOnError)
        {
            // Requires 30 or more bytes, 0xFE at offset 4 and a protocol byte of at least 2;
            // otherwise it returns null, or throws when throwOnError is set.
            if (data == null || data.Length < 30 || data[4] != 0xfe || data[5] < 0x02)
            {
                if (throwOnError)
                    throw new InvalidCastException();

                return null;
            }

            LoRaIdentPayload result = new LoRaIdentPayload();
            result.Protocol = data[5];
            result.Reason = data[6];
            result.DevAddress = data[7];
            // Big-endian: bytes 0x00 and 0x5A give 90.
            result.DevType = (UInt16)((data[8] << 8) + data[9]);
            if (result.DevType == 90/*Тсрв-043*/)
                result.DevVersion = "Galleza TSRV-043 ";
            else result.DevVersion = "GALLEZA ";
            // Bytes 10 to 13 are appended as dot-separated hex pairs, for example 01 02 0A 0B
            // gives "01.02.0A.0B".
            for (int i = 10; i < 14; i++)
            {
                result.DevVersion += data[i].ToString("X2", CultureInfo.InvariantCulture);
                if (i < 13) result.DevVersion += ".";
            }
            // The reversal lets BitConverter read the big-endian bytes on a little-endian machine.
            result.DevSerialNumber = BitConverter.ToUInt64(data.Skip(14).Take(8).Reverse().ToArray(), 0).ToString();
            {
                UInt32 time = BitConverter.ToUInt32(data.Skip(22).Take(4).Reverse().ToArray(), 0);
                result.DevTime = Sp3DriverHelper.TranslateSecsToDate(ref time);
            }
            return result;
        }
    }
}
