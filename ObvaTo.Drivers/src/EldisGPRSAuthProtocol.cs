/*
 * Recognises a GPRS login packet by finding a known mobile operator name in the buffered data,
 * then reads identifiers around that position. startIndexMobileOperator returns the first match
 * for the names in list order, or 0; both isEldisGPRSAuthProtocol and decode depend on it. decode
 * takes the 15 bytes before the match as IMEI and 25 bytes from the match as the operator text.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class EldisGPRSAuthProtocol
    {
        /// <summary>
        /// Names are tried in list order and compared ignoring case, so the first listed name found
        /// wins.
        /// </summary>
        private static List<string> OperatorsName = 
                new List<string>{"Beeline", "MegaFon", "MTS", "Мегафон", "МТС", "TELE2", "Yota", "Tele2"};

        public static bool isEldisGPRSAuthProtocol(MemoryStream stream)
        {
            return startIndexMobileOperator(stream) > 0;
        }

        public static int startIndexMobileOperator(MemoryStream stream)
        {

            byte[] buffer = stream.GetBuffer();
            // Decodes the whole array returned by GetBuffer, which can extend past stream.Length,
            // and strips NUL characters from both ends.
            string streamData = Encoding.Default.GetString(buffer).Trim('\0');

            if (stream.Length >= 40)
            {
                foreach (var OperatorName in OperatorsName)
                {
                    int nPos = streamData.IndexOf(OperatorName, 0, StringComparison.OrdinalIgnoreCase);
                    // A match at index 0 counts as not found, because the IMEI must come before
                    // the name.
                    if (nPos > 0)
                        return nPos;
                }
            }

            return 0;
        }

        public static byte[] authRequest()
        {
            return null;
        }

        public static byte[] authOkResponse()
        {
            return null;
        }

        public static byte[] authErrorResponse()
        {
            return null;
        }
        
        public static EldisGPRSSysInfo decode(MemoryStream stream)
        {
            byte[] buffer = stream.GetBuffer();

            EldisGPRSSysInfo elgpinfo    = null;
            elgpinfo = new EldisGPRSSysInfo();           

            int nOperatorStartIndex = startIndexMobileOperator(stream);

            // At least 15 bytes must come before the name to hold the IMEI; a match at 20 reads
            // bytes 5 to 19.
            if (nOperatorStartIndex == 0 || nOperatorStartIndex  < 15)
                return null;

            if (stream.Length >= 40)
            {
                byte[] imeibuf = new byte[15];
                
                Array.Copy(buffer, nOperatorStartIndex - 15, imeibuf, 0, 15);
                
                elgpinfo.IMEI = Encoding.Default.GetString(imeibuf).TrimEnd('\0');
            }

            if (stream.Length >= 40)
            {
                byte[] operatorbuf = new byte[25];

                // Copies 25 bytes from the match, which can include text after the name; only
                // trailing NULs are removed.
                Array.Copy(buffer, nOperatorStartIndex, operatorbuf, 0, 25);

                elgpinfo.MOBILE_OPERATOR = Encoding.Default.GetString(operatorbuf).TrimEnd('\0');
            }

            return elgpinfo;
        }
    }
}
