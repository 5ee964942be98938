/*
 * Recognises three forms of an identification packet and builds the adapter serial number from it.
 * The first is a 12-byte frame 09 03 … 03 07 holding eight bytes from 0 to 9. The second is longer
 * data containing '#digits_digits'. The third is a 12-byte packet whose bytes are all below 10.
 * isKarat902Protocol and decode test the forms in the same order, so a packet accepted by one
 * takes the matching branch in the other.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Karat902Protocol
    {
        public static bool isKarat902Protocol(MemoryStream stream)
        {
            byte[] buffer = stream.GetBuffer();
            if (stream.Length >= 2 && buffer[0] == 0x09 && buffer[1] == 0x03 && buffer[stream.Length - 2] == 0x03 &&
                buffer[stream.Length - 1] == 0x07)
            {
                // A framed packet must be exactly 12 bytes; a frame of any other length is
                // rejected without trying the text form.
                return stream.Length == 12 ? buffer.Skip(2).Take(8).All(i => i < 10) : false;
            }
            else if (stream.Length > 12)
            {
                // Decodes the entire GetBuffer array as ASCII, so the pattern can match anywhere
                // in it.
                string streamData = Encoding.ASCII.GetString(buffer);
                const string PATTERN = @"#(?<serial_half1>[0-9]+)_(?<serial_half2>[0-9]+)";
                var regex = new Regex(PATTERN);
                return regex.Match(streamData).Success;
            }
            else if (stream.Length == 12)
            {
                return buffer.Take(12).All(i => i < 10);
            }
            
            return false;
        }
        
        public static Karat902SysInfo decode(MemoryStream stream)
        {
            byte[] buffer = stream.GetBuffer();
            string serialStr = null;
            Karat902SysInfo karat902Info = null;
            if (stream.Length >= 2 && buffer[0] == 0x09 && buffer[1] == 0x03 && buffer[stream.Length - 2] == 0x03 &&
                buffer[stream.Length - 1] == 0x07)
            {
                if (stream.Length == 12)
                {
                    StringBuilder serialStrBuilder = new StringBuilder(buffer.Length * 2);
                    // Each byte value is appended as decimal text, so bytes 1 to 8 give
                    // "12345678".
                    for (int i = 2; i < 10; i++)
                    {
                        serialStrBuilder.Append(buffer[i]);
                    }

                    serialStr = serialStrBuilder.ToString();
                }
            }
            else if (stream.Length > 12)
            {
                string streamData = Encoding.ASCII.GetString(buffer);
                const string PATTERN = @"#(?<serial_half1>[0-9]+)_(?<serial_half2>[0-9]+)";
                var regex = new Regex(PATTERN);
                var m = regex.Match(streamData);
                if (!m.Success)
                {
                    return karat902Info;
                }

                // The two digit groups are joined without the underscore, so "#123_456" gives
                // "123456".
                serialStr = m.Groups["serial_half1"].ToString() + m.Groups["serial_half2"].ToString();
            }
            else if (stream.Length == 12)
            {
                StringBuilder serialStrBuilder = new StringBuilder(buffer.Length * 2);
                for (int i = 0; i < 12; i++)
                {
                    // Appends the low four bits of each byte; bytes below 10 pass through
                    // unchanged, giving a 12-digit serial.
                    serialStrBuilder.Append(buffer[i] & 0x0F);
                }

                serialStr = serialStrBuilder.ToString();
            }
            
            // Null is returned when no form matched or the serial is empty or whitespace.
            if (stream.Length > 0 && !StringHelper.IsNullOrWhiteSpace(serialStr))
            {
                karat902Info = new Karat902SysInfo()
                {
                    AdapterId = serialStr
                };
            }

            return karat902Info;
        }
    }
}
