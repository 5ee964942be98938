/*
 * Handles a GSM modem link: it recognises the modem's text login and encapsulation announcements,
 * wraps and unwraps data in a binary envelope, and builds the login reply. The envelope is the
 * bytes C8 CA CB CC CD, a type byte, a big-endian 16-bit payload length, the payload, then 0x0D
 * 0x0A, which adds 10 bytes in all. encode builds an envelope of type 0x01. decode returns the
 * payload only for type 0x01, after isEncapsulationProtocolFormat has checked the markers, length
 * and trailer.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class iRZ_ATMProtocol 
    {
        /// <summary>
        /// The second sequence has the envelope's leading bytes, a zero length field and the 0x0D
        /// 0x0A ending.
        /// </summary>
        public readonly static List<byte[]> KeepAlives = new List<byte[]>() {
            new byte[] { 0xB5, 0xBC, 0xBD, 0xBE, 0xBF },
            new byte[] { 0xC8, 0xCA, 0xCB, 0xCC, 0xCD, 0x02, 0x00, 0x00, 0x0D, 0x0A }
        };

        public static bool isiRZ_ATM_AuthProtocol(MemoryStream stream)
        {
            // Decodes only the first stream.Length bytes with code page 1251, so unused buffer
            // capacity is ignored.
            return Encoding.GetEncoding(1251).GetString(stream.GetBuffer(), 0, (int)stream.Length).Contains("AT$IMEI=");
        }

        public static bool isiRZ_ATM_EncapsulationProtocol(MemoryStream stream)
        {
            return Encoding.GetEncoding(1251).GetString(stream.GetBuffer(), 0, (int)stream.Length).Contains(",COLPROT=");
        }

        public static bool isEncapsulationProtocolFormat(byte[] buf)
        {
            bool isEncapsProt = false;
            if (buf.Length >= 10)
            {
                // Bytes 6 and 7 give the payload length high byte first: 0x01 0x02 means 258, so
                // the whole packet is 268 bytes.
                int len = (buf[6] << 8) | buf[7];
                // The trailer is found through the length field rather than the buffer end, so
                // extra bytes after the packet are allowed.
                if (buf.Length >= (len + 10) && buf[0] == 0xC8 && buf[1] == 0xCA && buf[2] == 0xCB && buf[3] == 0xCC &&
                    buf[4] == 0xCD && buf[10 + len - 1] == 0x0A && buf[10 + len - 2] == 0x0D)
                {
                    isEncapsProt = true;
                }
            }
            return isEncapsProt;
        }

        public static bool isEncapsulationProtocolFormat(MemoryStream stream)
        {
            if (stream.Length == 0)
                return false;

            byte []buf = stream.GetBuffer();
            // GetBuffer can return more capacity than data, so the copy is cut to stream.Length
            // before checking.
            System.Array.Resize(ref buf, (int)stream.Length);
            return isEncapsulationProtocolFormat(buf);
        }

        public static iRZSysInfo decodeStartLog(MemoryStream stream)
        {
            // Token 1 is the text between the first '=' and the next separator, so "AT$IMEI=123,…"
            // gives "123". The IMEI is set only when there are more than two tokens.
            string []tokens = Encoding.GetEncoding(1251).GetString(stream.GetBuffer(), 0, (int)stream.Length).Split(new string[] { "=", "," },
                StringSplitOptions.None);

            iRZSysInfo info = new iRZSysInfo();

            if (stream.Length > 0 && tokens != null && tokens.Length > 2)
            {
                info.imei = tokens[1];
            }

            // Set by the same test as isiRZ_ATM_EncapsulationProtocol.
            info.encapsulation = (Encoding.GetEncoding(1251).GetString(stream.GetBuffer(), 0, (int)stream.Length).Contains(",COLPROT="));

            return info;
        }
        public static byte[] decode(MemoryStream stream)
        {

            if (!isEncapsulationProtocolFormat(stream))
                return null;
            byte []buf = stream.GetBuffer();
            System.Array.Resize(ref buf, (int)stream.Length);            
            return decode(buf);            
        }

        public static byte[] decode(byte []buf)
        {

            if (!isEncapsulationProtocolFormat(buf))
                return null;

            // Any other type returns null, the same as a malformed packet.
            if (buf[5] != 0x01) // not DAT protocols
                return null;

            int len = (buf[6] << 8) | buf[7];
            byte[] datapack = new byte[len];

            // The payload starts after the 8-byte header, and the two trailer bytes are not
            // copied.
            Array.Copy(buf, 8, datapack, 0, len);

            return datapack;
        }

        public static byte[] encode(byte[] buf)
        {
            byte[] encapsulatepack = new byte[buf.Length + 10];

            encapsulatepack[0] = 0xC8;
            encapsulatepack[1] = 0xCA;
            encapsulatepack[2] = 0xCB;
            encapsulatepack[3] = 0xCC;
            encapsulatepack[4] = 0xCD;
            encapsulatepack[5] = 0x01;

            // The length is written high byte first: a 300-byte payload gives 0x01 0x2C.
            encapsulatepack[6] = (byte)(buf.Length >> 8);
            encapsulatepack[7] = (byte)(buf.Length);

            Array.Copy(buf, 0, encapsulatepack, 8, buf.Length);

            encapsulatepack[8 + buf.Length] = 0x0D;
            encapsulatepack[9 + buf.Length] = 0x0A;

            return encapsulatepack;
        }

        public static byte[] authDATResponse()
        {
            string cmd = String.Empty;

            // The reply is the local time as year, then two-digit month, day, hour, minute and
            // second, followed by ",MOD=DAT," and a carriage return.
            cmd = string.Format("{0}{1}{2}{3}{4}{5},MOD=DAT,\r",

                DateTime.Now.Year,
                DateTime.Now.Month.ToString("00"),
                DateTime.Now.Day.ToString("00"),

                DateTime.Now.Hour.ToString("00"),
                DateTime.Now.Minute.ToString("00"),
                DateTime.Now.Second.ToString("00")
                );

            return Encoding.ASCII.GetBytes(cmd);
        }
    }
}
