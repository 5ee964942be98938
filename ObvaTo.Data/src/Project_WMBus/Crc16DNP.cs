/*
 * Computes a 16-bit CRC over a byte array, most significant bit first, starting from zero, then
 * inverts it and returns it as two bytes.
 */
using System;

namespace Project_WMBus
{
    public class Crc16DNP
    {
        public const UInt16 POLYNOM = 0x3D65;
        private UInt16 crc16(UInt16 crcValue, Byte newByte)
        {
            for (UInt16 i = 0; i < 8; i++)
            {
                // Shifting the register's top bit down to 0x80 lets it be compared with the data
                // byte's top bit; the polynomial is XORed in only when the two bits differ.
                if (((crcValue & 0x8000) >> 8 ^ (newByte & 0x80)) > 0)
                    crcValue = (UInt16)(((crcValue << 1) ^ POLYNOM) & 0xFFFF);
                else
                    crcValue = (UInt16)((crcValue << 1) & 0xFFFF);

                newByte = (Byte)((newByte << 1) & 0xFF);
            }
            return crcValue;
        }
        public Byte[] Calculate_CRC16(Byte[] bytes)
        {
            UInt16 crcValue = 0;

            for (UInt16 i = 0; i < bytes.Length; i++)
                crcValue = crc16(crcValue, bytes[i]);

            Byte[] Ret = BitConverter.GetBytes((UInt16)(crcValue ^ 0xFFFF));
            Byte Tmp = Ret[0];
            // On a little-endian host this swap puts the high byte of the CRC first.
            Ret[0] = Ret[1];
            Ret[1] = Tmp;
            return Ret;
        }
    }
}
