/*
 * Converts between byte arrays, hex text and big-endian integers, and appends a two-byte CRC from
 * Crc16DNP to a buffer.
 */
using System;
using System.Text.RegularExpressions;
using System.Globalization;

namespace Project_WMBus
{
    public static class Utils
    {
        public static byte[] AddCrc(Byte[] buff)
        {
            byte[] buf;

            // Buffers longer than three bytes leave their first three bytes out of the checksum,
            // so 10 bytes give a CRC over bytes 3 to 9; shorter buffers are checksummed whole.
            if (buff.Length > 3)
            {
                buf = new Byte[buff.Length - 3];
                Array.Copy(buff, 3, buf, 0, buff.Length - 3);
            }
            else
            {
                buf = new Byte[buff.Length];
                buff.CopyTo(buf, 0);
            }

            // Resize allocates a longer array through the ref parameter, so the caller's array is
            // left as it was and only the returned array carries the CRC in its last two bytes.
            Array.Resize(ref buff, buff.Length + 2);

            Crc16DNP CrcCalc = new Crc16DNP();

            CrcCalc.Calculate_CRC16(buf).CopyTo(buff, buff.Length - 2);

            return buff;
        }

        public static Byte[] ConvertHexStringToByteArray(String hexString)
        {
            Regex rx = new Regex("-");
            hexString = rx.Replace(hexString, "");

            // Dashes are stripped first, so "0A-1B" and "0A1B" both give two bytes; an odd count
            // of remaining digits is rejected.
            if ((hexString.Length % 2) != 0)
                throw new ArgumentException(String.Format(CultureInfo.InvariantCulture, "The binary key cannot have an odd number of digits: {0}", hexString));

            byte[] bytes = new byte[hexString.Length / 2];

            for (UInt16 i = 0; i < bytes.Length; i++)
            {
                String s = hexString.Substring(i * 2, 2);
                bytes[i] = byte.Parse(s, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }

            return bytes;
        }
        public static String ConvertByteArrayToHexString(Byte[] ByteArray)
        {
            String str = BitConverter.ToString(ByteArray);
            Regex rx = new Regex("-");
            str = rx.Replace(str, "");

            return str;
        }

        public static UInt16 BytesToUInt16(Byte[] buff, Int32 Index)
        {
            Byte[] buf = new Byte[2];
            Array.Copy(buff, Index, buf, 0, 2);
            // Reversing makes the bytes read as big-endian on a little-endian host, so 0x12, 0x34
            // at Index gives 0x1234.
            Array.Reverse(buf);

            return BitConverter.ToUInt16(buf, 0);
        }

        public static UInt32 BytesToUInt32(Byte[] buff, Int32 Index)
        {
            Byte[] buf = new Byte[4];
            Array.Copy(buff, Index, buf, 0, 4);
            Array.Reverse(buf);

            return BitConverter.ToUInt32(buf, 0);
        }
    }
}
