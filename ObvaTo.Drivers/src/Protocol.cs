/*
 * Defines the contract each device protocol implements and the shared logic that cuts responses
 * out of a receive buffer. A subclass sets the StuffRequest and StuffResponse byte counts in its
 * constructor and implements FindResponse. GetResponse calls FindResponse, copies out the bytes it
 * points to, and removes the reviewed bytes from the front of the stream so later data stays
 * buffered. CheckResponse forwards to OnCheckResponse, which reports Ok unless overridden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Number of framing bytes before and after the payload for one direction.
    /// </summary>
    public class ProtocolStuff
    {
        public int Before { get; set; }
        public int After { get; set; }
    }

    /// <summary>
    /// Position and length of one response inside the stream's buffer.
    /// </summary>
    public class ResponseLink
    {
        public int Offset { get; private set; }
        public int Count { get; private set; }

        public ResponseLink(int offset, int count)
        {
            Offset = offset;
            Count = count;
        }
    }

    public class ResponseStreamInfo
    {
        /// <summary>
        /// Bytes at the start of the stream that are consumed, with or without a response; zero
        /// means more data is needed.
        /// </summary>
        public int ReviewedBytes { get; internal set; }
        public ResponseLink ResponseLink { get; set; }
        
    }

    public abstract class Protocol
    {
        public abstract bool CheckAddress(ref byte[] buffer, int address);        
        public abstract byte[] GetAddress(int address);
        public abstract bool CheckSum(ref byte[] buffer);
        public abstract byte[] GetSum(ref byte[] buffer, int offset, int count);
        public abstract bool CheckData(ref byte[] buffer);
        public abstract ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest);
        public ObvaTo.Data.ErrorEnum CheckResponse(ref EquipRequest equipRequest)
        {
            return OnCheckResponse(ref equipRequest);
        }

        protected virtual ObvaTo.Data.ErrorEnum OnCheckResponse(ref EquipRequest equipRequest)
        {
            return ObvaTo.Data.ErrorEnum.Ok;
        }

        /* Таблица характеристик протокола */
        public ProtocolStuff StuffRequest { get; private set; }
        public ProtocolStuff StuffResponse { get; private set; }

        protected Protocol()
        {
            // Created here so that derived constructors can set Before and After directly.
            StuffRequest = new ProtocolStuff();
            StuffResponse = new ProtocolStuff();
        }

        public byte[] GetResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var responseInfo = FindResponse(ref stream, ref equipRequest);
            // With zero reviewed bytes the stream is left untouched and null is returned.
            if (responseInfo.ReviewedBytes > 0)
            {
                byte[] tmp_buffer = stream.GetBuffer();
                byte[] result = null;
                // Bytes are copied out only when a link is set; reviewed bytes without a link,
                // such as a request echo, are dropped.
                if (responseInfo.ResponseLink != null)
                {
                    result = new byte[responseInfo.ResponseLink.Count];
                    Array.Copy(tmp_buffer, responseInfo.ResponseLink.Offset, result, 0, responseInfo.ResponseLink.Count);
                }
                // Remaining bytes move to the front of the buffer. With 10 bytes and 6 reviewed,
                // bytes 6 to 9 move to 0 to 3 and the length becomes 4.
                if (responseInfo.ReviewedBytes >= stream.Length)
                    stream.SetLength(0);
                else
                {
                    Array.Copy(tmp_buffer, responseInfo.ReviewedBytes, tmp_buffer, 0, stream.Length - responseInfo.ReviewedBytes);
                    stream.SetLength(stream.Length - responseInfo.ReviewedBytes);
                }
                return result;
            }
            return null;
        }

        /// <summary>
        /// Yields every index where pattern starts, overlaps included. Near the end, Take returns
        /// fewer bytes, so a partial match there is not reported.
        /// </summary>
        public static IEnumerable<int> PatternAt(byte[] source, byte[] pattern)
        {
            for (int i = 0; i < source.Length; i++)
            {
                if (source.Skip(i).Take(pattern.Length).SequenceEqual(pattern))
                {
                    yield return i;
                }

            }
        }
    }
}
