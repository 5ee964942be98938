/*
 * Detects a greeting containing "LERS GSM Lite #" followed by digits and stores those digits as
 * the serial in a LersLiteSysInfo. Both methods decode the whole array returned by GetBuffer as
 * ASCII, so bytes beyond stream.Length are searched as well. decode returns null when the text is
 * absent.
 */
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class LersLiteProtocol
    {
        public static bool isLersProtocol(MemoryStream stream) 
        {
            byte []buffer = stream.GetBuffer();
            string streamData = Encoding.ASCII.GetString(buffer);
            const string PATTERN = @"LERS GSM Lite #(?<serial_num>[0-9]+)";
            var regex = new Regex(PATTERN, RegexOptions.Singleline);
            return regex.Match(streamData).Success;
        }

        public static LersLiteSysInfo decode(MemoryStream stream)
        {
            byte []buffer = stream.GetBuffer();
            string streamData = Encoding.ASCII.GetString(buffer);
            const string PATTERN = @"LERS GSM Lite #(?<serial_num>[0-9]+)";
            var regex = new Regex(PATTERN, RegexOptions.Singleline);
            var m = regex.Match(streamData);
            LersLiteSysInfo llinfo  = null;
            if (!m.Success)
            {
                return llinfo;
            }
            // The group is the digit run after '#', so "Lite #00123" gives "00123" with leading
            // zeros kept.
            string serialStr = m.Groups["serial_num"].ToString();
            if (stream.Length > 0 && !StringHelper.IsNullOrWhiteSpace(serialStr))
            {
                llinfo = new LersLiteSysInfo()
                {
                    serial = serialStr
                };
            }
            
            return llinfo;
        }
    }
}
