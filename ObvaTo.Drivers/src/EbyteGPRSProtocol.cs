/*
 * Turns a short identification reply of 1 to 28 bytes into an EbyteGPRSSysInfo. The reply is read
 * as Windows-1251 text or, when it holds control characters, rewritten as a hex string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class EbyteGPRSProtocol
    {
        public static EbyteGPRSSysInfo decode(System.IO.MemoryStream stream)
        {
            if (stream.Length == 0) return null;
            // Replies longer than 28 bytes give null.
            if (stream.Length > 28) return null;
            string id = Encoding.GetEncoding("Windows-1251").GetString(stream.GetBuffer(), 0, (int)stream.Length).Trim('\0');

            // Control characters in a reply of at most 14 bytes mark a binary identifier, which is
            // re-encoded as hex from the raw bytes, including any zero bytes the trim had removed.
            if (Regex.IsMatch(id, @"[\u0000-\u001F]") && stream.Length <= 14)
            {
                byte[] binaryData = new byte[stream.Length];
                Array.Copy(stream.GetBuffer(), 0, binaryData, 0, stream.Length);
                IEnumerable<byte> binaryBytes = binaryData;
                id = HexString.FromBytes(ref binaryBytes);
            }
            EbyteGPRSSysInfo info = null;
            if(stream.Length > 0 && !id.IsNullOrWhiteSpace())
            {
                info = new EbyteGPRSSysInfo();
                info.AdapterId = id;
            }
            return info;
        }
    }
}
