/*
 * Turns a reply of 1 to 14 bytes into a RobustelGPRSSysInfo whose AdapterId is the string
 * HexString.FromBytes builds from those bytes. An empty reply, a longer reply or a blank string
 * gives null.
 */
#nullable disable
using System;
using System.Collections.Generic;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class RobustelGPRSProtocol
    {
        public static RobustelGPRSSysInfo decode(System.IO.MemoryStream stream)
        {
            if (stream.Length == 0)
                return null;
            if (stream.Length > 14)
                return null;
            byte[] arr = new byte[stream.Length];
            // Only the first Length bytes are copied, because GetBuffer can return a larger array.
            Array.Copy(stream.GetBuffer(), 0, arr, 0, stream.Length);
            IEnumerable<byte> bytes = arr;
            var str = HexString.FromBytes(ref bytes);
            RobustelGPRSSysInfo result = null;
            if ((stream.Length > 0) && !str.IsNullOrWhiteSpace())
            {
                result = new RobustelGPRSSysInfo()
                {
                    AdapterId = str,
                };
            }
            return result;
        }
    }
}
