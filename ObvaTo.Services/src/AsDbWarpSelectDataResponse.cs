/*
 * Carries the answer bytes of the DbWarpSelectData request in Result. The XML form keeps them as a
 * hex string in a Data element, and the byte form passes the segment through unchanged.
 */
using System;
using System.Xml.Linq;

namespace ObvaTo.Services
{
    [VspContentIdent("Request:As\\DbWarpSelectDataResponse")]
    public class AsDbWarpSelectDataResponse : VspContentResponse, IBytesContent
    {
        public ArraySegment<byte> Result { get; set; }

        protected override void OnToXml(XElement xObject)
        {
            xObject.Add(new XElement("Data", HexString.FromBytes(Result)));
        }

        protected override void OnFromXml(XElement xObject)
        {
            // A missing Data element makes Element return null, so reading Value throws.
            Result = new ArraySegment<byte>(HexString.ToBytes(xObject.Element("Data").Value));
        }

        ArraySegment<byte> IBytesContent.ToBytes()
        {
            return Result;
        }

        void IBytesContent.FromBytes(in ArraySegment<byte> data)
        {
            // The segment keeps the caller's array rather than a copy, so that buffer must stay
            // unchanged while Result is in use.
            Result = data;
        }
    }
}
