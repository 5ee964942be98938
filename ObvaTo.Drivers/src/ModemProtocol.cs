/*
 * Decides when a modem's text reply is complete, using a marker chosen by the task's request type
 * and stage. The address, data and checksum hooks accept any buffer. FindResponse decodes the
 * stream's buffer as UTF-8 and searches it for that marker. Once the marker appears, the whole
 * stream becomes the response.
 */
using System;
using System.IO;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class ModemProtocol : Protocol
    {
        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return true;
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            return true;
        }

        public override byte[] GetAddress(int address)
        {
            // Only the low 8 bits are kept, so address 300 becomes the single byte 44.
            return new[] { (byte)address };
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            // Returns null instead of an array, so no checksum bytes are produced.
            return null;
        }

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var response = new ResponseStreamInfo();

            var bytes = stream.GetBuffer();
            var s = Encoding.UTF8.GetString(bytes);
            bool ready = false;

            switch (equipRequest.Task.RequestType)
            {
                case RequestTypeEnum.PowerON:
                    // Each stage waits for its own marker. A stage outside the listed ones leaves
                    // ready false.
                    if (equipRequest.Task.Stage == 0) ready = s.Contains("OK");
                    else if (equipRequest.Task.Stage == 1) ready = s.Contains(">");
                    else if (equipRequest.Task.Stage == 2) ready = s.Contains("+CMGS:") || s.Contains("ERROR");
                    break;
                case RequestTypeEnum.GetSMS:
                    if (equipRequest.Task.Stage == 0) ready = s.Contains("OK");
                    else if (equipRequest.Task.Stage == 1) ready = s.Contains("+CPMS:") || s.Contains("ERROR");
                    else if (equipRequest.Task.Stage == 2) ready = s.Contains("+CMGL") && s.Contains("OK") || s.Contains("OK");
                    else if (equipRequest.Task.Stage == 3) ready = s.Contains("OK");
                    break;
                // Request types other than PowerON and GetSMS finish on either OK or CONNECT.
                default:
                    ready = s.Contains("OK") || s.Contains("CONNECT");
                    break;
            }

            // A match yields a link from offset 0 over the full stream, so 12 buffered bytes give
            // (0, 12).
            if (ready)
            {
                response.ReviewedBytes = (int)stream.Length;
                response.ResponseLink = new ResponseLink(0, (int)stream.Length);
            }
            return response;
        }
    }
}
