/*
 * Detects an authentication frame at least 22 bytes long that starts with bytes 0x00 0x60, and
 * reads a 15-byte IMEI from it.
 */
using System;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Eldis1203GPRSAuthProtocol
    {
        public static bool isEldis1203GPRSAuthProtocol(System.IO.MemoryStream stream)
        {
            byte[] receiveBuffer = stream.GetBuffer();
            if (stream.Length >= 22 && receiveBuffer[0] == 0x00 && receiveBuffer[1] == 0x60)
            {
                return true;
            }
            return false;

        }
        public static Eldis1203GPRSSysInfo decode(System.IO.MemoryStream stream)
        {
            byte[] receiveBuffer = stream.GetBuffer();
            Eldis1203GPRSSysInfo info = null;
            // A non-matching stream still yields an object, with IMEI left unset, so the result is
            // never null.
            info = new Eldis1203GPRSSysInfo();
            if (stream.Length >= 22 && receiveBuffer[0] == 0x00 && receiveBuffer[1] == 0x60)
            {
                byte[] masByte = new byte[15];
                // Bytes 6 through 20 hold the IMEI; offset 6 plus 15 bytes fits within the 22-byte
                // minimum.
                Array.Copy(receiveBuffer, 6, masByte, 0, 15);
                info.IMEI = Encoding.Default.GetString(masByte);
            }
            return info;
        }

    }
}
