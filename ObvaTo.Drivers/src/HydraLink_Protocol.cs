/*
 * Frames replies of a text terminal channel. Address, checksum and data checks all pass and GetSum
 * returns null, so FindResponse alone decides when a reply is complete. It takes the whole
 * buffered stream as one response once the text matches the HL0 pattern, or contains HPT and holds
 * enough bytes.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол на основе терминального канала обмена данными на основе форматированного текста с поддержкой двоичных данных
    /// </summary>
    public class HydraLink_Protocol : Protocol
    {
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return true;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[] { (byte)address };
        }

        /// <summary>
        /// Not an override; it ignores its arguments and always passes.
        /// </summary>
        public bool CheckSum(byte[] buffer, int offset, int count)
        {
            return true;
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            return true;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            return null;
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();

            if (stream.Length > 6)
            {
                byte[] buf = stream.GetBuffer();
                // Only Length bytes are decoded, so leftover capacity in the backing array is not
                // scanned.
                string resp = Encoding.GetEncoding("windows-1251").GetString(buf, 0, (int)stream.Length);

                // Matches text such as HL0[1:2]{...}, followed by optional slash or word
                // characters and a closing >; case is ignored.
                const string pat = @"\w*HL0\[\d+\:\d+\]\{[\S*\s*]*\}[/*\w+]*>";
                if (Regex.IsMatch(resp, pat, RegexOptions.IgnoreCase))
                {
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
                else if (resp.Contains("HPT"))
                {
                    // Byte 3 gives a payload length after a 4-byte lead; e.g. buf[3] = 10 needs at
                    // least 14 buffered bytes.
                    if (stream.Length >= buf[3] + 4)
                    {
                        info.ReviewedBytes = (int)stream.Length;
                        info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                    }
                }
            }

            // An info with no link means the reply is not complete yet.
            return info;
        }
    }
}
