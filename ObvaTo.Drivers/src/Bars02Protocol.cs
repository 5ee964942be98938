/*
 * Supplies fixed three-byte request frames and decodes an adapter's identification reply into a
 * sys-info object whose AdapterId is the reply text.
 */
using System;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Bars02Protocol
    {
        /// <summary>
        /// A new array is built on each call, so a caller may change it without affecting later
        /// calls.
        /// </summary>
        public static Byte[] Identifity()
        {
            Byte[] buffer = new Byte[3];
            buffer[0] = 0x23;
            buffer[1] = 0x59;
            buffer[2] = 0x24;
            return buffer;
        }

        /// <summary>
        /// The multiport subclass hides this method with its own Connect.
        /// </summary>
        public static Byte[] Connect()
        {
            Byte[] buffer = new Byte[3];
            buffer[0] = 0x23;
            buffer[1] = 0x53;
            buffer[2] = 0x24;
            return buffer;
        }


        public static Bars02MultiportGPRSSysInfo decode(System.IO.MemoryStream stream)
        {
            // The reply's bytes up to Length are decoded and zero padding is trimmed; an
            // empty or blank reply gives null.
            string id = Encoding.GetEncoding("Windows-1251").GetString(stream.GetBuffer(), 0, (int)stream.Length).Trim('\0');
            // Callers must handle a null result, since the object is created only inside the check
            // below.
            Bars02MultiportGPRSSysInfo info = null;
            if(stream.Length > 0 && !id.IsNullOrWhiteSpace())
            {
                info = new Bars02MultiportGPRSSysInfo();
                info.AdapterId = id;
            }
            return info;
        }
    }
}
