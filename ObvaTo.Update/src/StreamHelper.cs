/*
 * Converts byte arrays to upper-case hex strings and parses such strings back into bytes.
 */
using System;
using System.Globalization;
using System.Text;

namespace ObvaTo.Update
{
    public static class StreamHelper
    {
        public static string ToHexString(this byte[] buffer)
        {
            StringBuilder stringBuilder = new StringBuilder(1024);
            for (int i = 0; i < buffer.Length; i++)
            {
                // Each byte gives exactly two digits, so 10 becomes "0A" and 255 becomes "FF".
                stringBuilder.Append(String.Format("{0:X2}", buffer[i]));
            }
            return stringBuilder.ToString();
        }

        public static byte[] ToBytes(this string str)
        {
            // Expects an even-length string of hex digit pairs; "0AFF" gives the two bytes 10 and
            // 255.
            byte[] array = new byte[str.Length / 2];
            for (int i = 0; i < str.Length; i += 2)
            {
                array[i / 2] = Byte.Parse(str.Substring(i, 2), NumberStyles.HexNumber);
            }
            return array;
        }
    }
}
