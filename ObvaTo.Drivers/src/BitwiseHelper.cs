/*
 * Extension helpers that convert between binary-coded decimal (one decimal digit per nibble) and
 * plain integers, and reverse the byte order of 16-bit values, 32-bit values and byte arrays.
 */
using System;

namespace ObvaTo
{
    /// <summary>
    /// Двоично-десятичный код (BCD) и порядок байт
    /// </summary>
    public static class BitwiseHelper
    {
        /// <summary>
        /// BCD в число: 0x2024 -> 2024
        /// </summary>
        public static int BcdToDec(this int value)
        {
            int result = 0;
            // Each nibble is read as one digit and weighted by the next power of ten: 0x2024 gives
            // 4 + 2*10 + 0*100 + 2*1000 = 2024. Nibbles above 9 are added as they are, so 0x1A
            // gives 20.
            for (int factor = 1; value != 0; value >>= 4, factor *= 10)
                result += (value & 0x0F) * factor;
            return result;
        }

        public static int BcdToDec(this byte value) => BcdToDec((int)value);

        /// <summary>
        /// Число в BCD: 2024 -> 0x2024
        /// </summary>
        public static int Dec2Bcd(this int value) => (int)Dec2Bcd((uint)value);

        public static uint Dec2Bcd(this uint value)
        {
            uint result = 0;
            for (int shift = 0; value != 0; value /= 10, shift += 4)
                result |= (value % 10) << shift;
            return result;
        }

        /// <summary>
        /// Swaps the two bytes, so 0x1234 becomes 0x3412; the mask after the right shift drops the
        /// sign bits of negative values.
        /// </summary>
        public static short Reverse(short value) => (short)((value & 0xFF) << 8 | (value >> 8) & 0xFF);

        public static int Reverse(int value) => (int)Reverse(unchecked((uint)value));

        /// <summary>
        /// Full four-byte swap: 0x11223344 becomes 0x44332211.
        /// </summary>
        private static uint Reverse(uint value) => (value & 0xFF) << 24 | (value & 0xFF00) << 8 | (value >> 8) & 0xFF00 | value >> 24;

        public static byte[] Reverse(byte[] data)
        {
            // Reverses a copy, so the caller's array is left unchanged.
            var result = (byte[])data.Clone();
            Array.Reverse(result);
            return result;
        }
    }
}
