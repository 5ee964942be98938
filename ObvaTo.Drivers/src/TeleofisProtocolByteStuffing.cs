/*
 * Stream-based byte stuffing for Teleofis frames: stuffBytes replaces each start, end or escape
 * byte with a two-byte pair beginning with STUFF, and unstuffBytes reverses it. Both read buf from
 * its current Position to its end, append to Out and return Out.
 */
using System;
using System.IO;

namespace ObvaTo.Drivers
{
    public class TeleofisProtocolByteStuffing
    {
        public const byte START = 0xC0;
        public const byte START_STUFFED = 0xC1;
        public const byte END = 0xC2;
        public const byte END_STUFFED = 0xC3;
        public const byte STUFF = 0xC4;
        /// <summary>
        /// Equal to STUFF, so an escape byte travels as the pair C4 C4.
        /// </summary>
        public const byte STUFF_STUFFED = 0xC4;

        public static MemoryStream unstuffBytes(MemoryStream buf, MemoryStream Out)
        {
            while (buf.Position < buf.Length)
            {
                byte b = Convert.ToByte(buf.ReadByte());
                if (b != STUFF) //STUFF
                {
                    Out.WriteByte(b);
                    continue;
                }
                else
                {

                    // Reads the byte after STUFF; any value other than the three escape codes is
                    // dropped along with the STUFF. If STUFF is the last byte, ReadByte returns -1
                    // and Convert.ToByte throws OverflowException.
                    switch (Convert.ToByte(buf.ReadByte()))
                    {
                        case START_STUFFED:
                            Out.WriteByte(START);
                            break;
                        case END_STUFFED:
                            Out.WriteByte(END);
                            break;
                        case STUFF_STUFFED:
                            Out.WriteByte(STUFF);
                            break;
                    }
                }
                continue;
            }
            return Out;
        }

        /// <summary>
        /// Example: input C0 41 C4 becomes C4 C1 41 C4 C4.
        /// </summary>
        public static MemoryStream stuffBytes(MemoryStream buf, MemoryStream Out)
        {
            while (buf.Position < buf.Length)
            {
                byte b = Convert.ToByte(buf.ReadByte());
                if (b == START)
                {
                    Out.WriteByte(STUFF);
                    Out.WriteByte(START_STUFFED);
                }
                else if (b == END)
                {
                    Out.WriteByte(STUFF);
                    Out.WriteByte(END_STUFFED);
                }
                else if (b == STUFF)
                {
                    Out.WriteByte(STUFF);
                    Out.WriteByte(STUFF_STUFFED);
                }
                else
                {
                    Out.WriteByte(b);
                }
            }
            return Out;
        }
    }
}
