/*
 * Supplies the TMK terminal rules as Protocol overrides: zero stuffing counts in both directions,
 * no address or checksum test, data accepted when non-empty, and a reply taken as complete once
 * the stream holds byte 5 plus seven bytes.
 */
using System;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол терминала ТМК (ТИП:3; МОДЕЛЬ:0)
    /// Производитель ГК ТЕРМОКОМПЛЕКС
    /// </summary>
    public class TMKProtocol : Protocol
    {

        public TMKProtocol() : base()
        {
            StuffRequest.Before = 0;
            StuffRequest.After = 0;

            StuffResponse.Before = 0;
            StuffResponse.After = 0;
        }

        public override Boolean CheckAddress(ref byte[] buffer, int address) { return true; }
        /// <summary>
        /// An empty buffer is rejected; any other content passes.
        /// </summary>
        public override Boolean CheckData(ref byte[] buffer) { return buffer.Length != 0; }
        public override Boolean CheckSum(ref byte[] buffer) { return true; }

        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            var result = new ResponseStreamInfo();

            if (stream.Length > 5)// ADR, 0x03, (byte)(patternLength * 2), 0x08, 0x05, 0x01, 0x07
            {
                var length = stream.GetBuffer()[5] + 7;
                if (stream.Length >= length)
                {
                    // Once the computed size is reached, the link covers the whole stream, so
                    // bytes past the computed end become part of the same response.
                    result.ReviewedBytes = (int)stream.Length;
                    result.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }
            return result;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[] { (byte)address };
        }

        /// <summary>
        /// Returns the complement of the byte sum modulo 256 as one byte; this class's own CheckSum
        /// does not call it and returns true.
        /// </summary>
        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte s = 0;
            for (int i = 0; i < count; i++)
                s += buffer[offset + i];
            return new[] { (byte)~s };
        }


    }
}
