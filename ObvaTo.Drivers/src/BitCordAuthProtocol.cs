/*
 * Recognises and decodes a '#'-separated ASCII authentication message of exactly 41 bytes. The
 * check and the decoder use the same test, so decode returns null exactly when
 * isBitCordAuthProtocol returns false.
 */
using System;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class BitCordAuthProtocol
    {
        public static bool isBitCordAuthProtocol(System.IO.MemoryStream stream)
        {
            byte[] receiveBuffer = stream.GetBuffer();
            // The whole backing buffer is decoded, so zero bytes beyond Length end up in the last
            // field.
            string[] masStr = Encoding.ASCII.GetString(receiveBuffer).Split('#');
            if (stream.Length == 41 && masStr.Length >= 4)
            {
                return true;
            }
            return false;

        }
        public static BitCordSprutNetGPRSSysInfo decode(System.IO.MemoryStream stream)
        {
            byte[] receiveBuffer = stream.GetBuffer();
            string[] masStr = Encoding.ASCII.GetString(receiveBuffer).Split('#');
            BitCordSprutNetGPRSSysInfo info = null;
            if (stream.Length == 41 && masStr.Length >= 4)
            {
                info = new BitCordSprutNetGPRSSysInfo();
                // Field 2 holds the IMEI and field 3 the signal value.
                info.imei = masStr[2];
                // Zero characters are removed because the last field carries the buffer padding.
                info.rssi = masStr[3].Replace("\0", string.Empty);
            }
            return info;
        }

    }
}
