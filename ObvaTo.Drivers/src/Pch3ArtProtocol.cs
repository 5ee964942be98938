/*
 * Checks replies of an ASCII protocol. A reply starts with 0x7E and carries the address as three
 * decimal digits, and it ends with a two-digit hex checksum and a carriage return. GetSum produces
 * exactly the three tail bytes that CheckSum compares, so the terminator is checked along with the
 * sum.
 */
using System;
using System.IO;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Pch3ArtProtocol : Protocol
    {
        #region Constructor

        /// <summary>
        /// Responses reserve four leading bytes where requests reserve none; both reserve three
        /// trailing bytes.
        /// </summary>
        public Pch3ArtProtocol()
        {
            StuffRequest.Before = 0;
            StuffRequest.After = 3;

            StuffResponse.Before = 4;
            StuffResponse.After = 3;
        }

        #endregion

        #region Methods

        public override bool CheckAddress(ref Byte[] buffer, Int32 address)
        {
            if (buffer.Length >= 4)
            {
                // The address is the low byte written as three digits, e.g. 5 becomes "005",
                // compared with buffer[1..3] after the start byte.
                byte[] addressBytes = Encoding.ASCII.GetBytes($"{(byte)address:d3}");
                for (int i = 0; i < addressBytes.Length; i++)
                {
                    if (addressBytes[i] != buffer[i + 1]) return false;
                }

                return true;
            }

            return false;
        }

        public override Byte[] GetAddress(Int32 address)
        {
            return new byte[0];
        }

        public override Boolean CheckSum(ref Byte[] buffer)
        {
            // The count is length-3, so the three tail bytes are not summed.
            Byte[] sumBytes = GetSum(ref buffer, 0, buffer.Length - 3);
            for (int i = 0; i < sumBytes.Length; i++)
            {
                if (sumBytes[i] != buffer[buffer.Length - (sumBytes.Length - i)])
                    return false;
            }

            return true;
        }

        public override Byte[] GetSum(ref Byte[] buffer, Int32 offset, Int32 count)
        {
            Byte sum = 0;
            for (Int32 i = 0; i < count; i++)
            {
                // Summing starts at index 0 whatever offset is, and wraps at 8 bits. Example: a
                // byte total of 0x1A3 gives 0xA3, returned as 'A', '3', 0x0D.
                sum += buffer[i];
            }

            byte[] calc = Encoding.ASCII.GetBytes($"{sum:X2}");

            return new Byte[] { calc[0], calc[1], 0x0D };
        }

        public override Boolean CheckData(ref Byte[] buffer)
        {
            return true;
        }

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var result = new ResponseStreamInfo();
            // More than 7 bytes that start with 0x7E and end with 0x0D count as one whole reply.
            if (stream.Length > 7)
            {
                Byte[] data = stream.GetBuffer();
                if (data[0] == 0x7e && data[stream.Length - 1] == 0x0D)
                {
                    result.ReviewedBytes = (Int32)stream.Length;
                    result.ResponseLink = new ResponseLink(0, (Int32)stream.Length);
                }
            }

            return result;
        }

        #endregion
    }
}
