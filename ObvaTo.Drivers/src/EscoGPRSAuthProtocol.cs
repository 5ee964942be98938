/*
 * Recognises a login packet of more than 15 bytes that begins and ends with 0x7B. For such packets
 * it reads an 11-byte adapter identifier into an EscoGPRSSysInfo. decode repeats the same test and
 * returns null when it fails, so callers can use decode alone.
 */
using System;
using System.IO;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class EscoGPRSAuthProtocol
    {        

        public static bool isEscoGPRSAuthProtocol(MemoryStream stream)
        {
            byte[] buffer = stream.GetBuffer();

            if (stream.Length > 15 && buffer[0] == 0x7B && buffer[stream.Length-1] == 0x7B)
            {
                return true;
            }

            return false;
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
        
        
        public static  EscoGPRSSysInfo decode(MemoryStream stream)
        {
            byte[] buffer = stream.GetBuffer();

            EscoGPRSSysInfo ginfo    = null;
            
            if (stream.Length > 15 && buffer[0] == 0x7B && buffer[stream.Length-1] == 0x7B)
            {
                ginfo = new EscoGPRSSysInfo();
                
                byte[] reqbuf = new byte[11];
                // Decodes bytes 4 to 14 with Encoding.Default, without trimming. The length check
                // above keeps these bytes inside the stream.
                Array.Copy(buffer, 4, reqbuf, 0, 11);
                ginfo.AdapterId = Encoding.Default.GetString(reqbuf);
            }

            return ginfo;
        }
    }
}
