/*
 * Detects when the reply to a request is complete, and hands address and checksum handling to
 * Protocols.ModBusRTU. FindResponse reads no length field from the reply. It predicts the reply
 * length from the request: the request's total length and bytes 1 and 2, plus byte 3 or 5 for some
 * shapes. Once the buffered stream is at least that long, the whole stream is taken as the reply.
 * Request shapes not listed leave the expected length at 0, so no reply is ever reported for them.
 */
using System;
using System.IO;
using System.Net.Sockets;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class Set4Tm03Protocol : Protocol
    {
        #region Constructor

        /// <summary>
        /// One byte before and two bytes after, for both requests and responses.
        /// </summary>
        public Set4Tm03Protocol()
        {
            StuffRequest.Before = 1;
            StuffRequest.After = 2;

            StuffResponse.Before = 1;
            StuffResponse.After = 2;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Address, checksum and sum building follow the Modbus RTU rules unchanged.
        /// </summary>
        public override Boolean CheckAddress(ref Byte[] buffer, Int32 address)
        {
            return Protocols.ModBusRTU.CheckAddress(ref buffer, address);
        }

        public override Byte[] GetAddress(Int32 address)
        {
            return Protocols.ModBusRTU.GetAddress(address);
        }

        public override Boolean CheckSum(ref Byte[] buffer)
        {
            return Protocols.ModBusRTU.CheckSum(ref buffer);
        }

        public override Byte[] GetSum(ref Byte[] buffer, Int32 offset, Int32 count)
        {
            return Protocols.ModBusRTU.GetSum(ref buffer, offset, count);
        }

        public override Boolean CheckData(ref Byte[] buffer)
        {
            return true;
        }

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var result = new ResponseStreamInfo();
            // Nothing is checked without request bytes or with fewer than 4 received bytes.
            if (equipRequest.RequestData != null && stream.Length > 3)
            {
                Byte[] data = stream.GetBuffer();

                Int32 sizeResult = 0;
                // The same bytes 1 and 2 can mean different sizes for different request lengths.
                // Example: 0x08, 0x0B in a 5-byte request waits for 19 bytes, while in a 6-byte
                // request it gives 0 and never completes.
                switch (equipRequest.RequestData.Length)
                {
                    // A 4-byte request matches only when byte 1 is 0x00, and then expects 4 bytes.
                    case 4:
                        if (equipRequest.RequestData[1] == 0x00)
                        {
                            sizeResult = 4;
                        }
                        break;
                    // Byte 1 = 0x04 with byte 2 = 0x00 expects 11. Byte 1 = 0x08 picks a size from
                    // 4 to 19 by byte 2, and byte-2 values not listed, such as 0x04, leave 0.
                    case 5:
                        if (equipRequest.RequestData[1] == 0x04 && equipRequest.RequestData[2] == 0x00) sizeResult = 11;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x00) sizeResult = 10;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x01) sizeResult = 5;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x02) sizeResult = 13;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x03) sizeResult = 6;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x06) sizeResult = 6;
                        else if (equipRequest.RequestData[1] == 0x08 && (equipRequest.RequestData[2] == 0x07 || equipRequest.RequestData[2] == 0x08)) sizeResult = 6;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x09) sizeResult = 5;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x0A) sizeResult = 8;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x0B) sizeResult = 19;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x0E) sizeResult = 10;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x12) sizeResult = 6;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x13) sizeResult = 4;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x15) sizeResult = 6;
                        break;
                    // For 6-byte requests with byte 1 = 0x08, byte 2 values 0x06, 0x11, 0x15, 0x18
                    // and 0x04 expect 5, 6, 6, 8 and 10 bytes. The same 0x06 in a 5-byte request
                    // expects 6.
                    case 6:
                        // With byte 1 = 0x09, byte 2 selects one of two fixed sizes: the first
                        // group of codes expects 17 bytes and the second group 10. Byte 2 = 0x00
                        // or above 0x47 falls in neither group and leaves 0.
                        if (equipRequest.RequestData[1] == 0x09)
                        {
                            switch (equipRequest.RequestData[2])
                            {
                                case 0x01:
                                case 0x07:
                                case 0x08:
                                case 0x09:
                                case 0x0A:
                                case 0x0B:
                                case 0x0C:
                                case 0x0D:
                                case 0x0E:
                                case 0x0F:
                                case 0x10:
                                case 0x11:
                                case 0x12:
                                case 0x13:
                                case 0x14:
                                case 0x15:
                                case 0x16:
                                case 0x17:
                                case 0x18:
                                case 0x19:
                                case 0x1A:
                                case 0x1B:
                                case 0x1C:
                                case 0x1D:
                                case 0x1E:
                                case 0x1F:
                                case 0x20:
                                case 0x21:
                                case 0x22:
                                case 0x23:
                                case 0x24:
                                case 0x25:
                                case 0x26:
                                case 0x27:
                                case 0x28:
                                case 0x29:
                                case 0x2A:
                                case 0x2B:
                                case 0x2C:
                                case 0x2D:
                                case 0x2E:
                                case 0x2F:
                                case 0x30:
                                case 0x31:
                                case 0x32:
                                case 0x33:
                                case 0x34:
                                case 0x35:
                                case 0x36:
                                case 0x37:
                                case 0x38:
                                case 0x39:
                                case 0x3A:
                                case 0x3B:
                                case 0x3C:
                                case 0x42:
                                case 0x43:
                                case 0x44:
                                case 0x40:
                                case 0x41:
                                case 0x02:
                                case 0x45:
                                case 0x46:
                                case 0x47:
                                    sizeResult = 17; //read_point
                                    break;

                                case 0x03:
                                case 0x04:
                                case 0x3E:
                                case 0x3F:
                                case 0x05:
                                case 0x06:
                                case 0x3D:
                                    sizeResult = 10; //read_point_error
                                    break;
                            }
                        }
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x06) sizeResult = 5;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x11) sizeResult = 6;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x15) sizeResult = 6;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x18) sizeResult = 8;
                        else if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x04) sizeResult = 10;
                        break;

                    case 7:
                        // Byte 3 tells the two 0x08, 0x1C forms apart: 0x00 in a 7-byte request
                        // expects 11, and 0x01 in an 8-byte request expects 22.
                        if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x1C && equipRequest.RequestData[3] == 0x00) sizeResult = 11;
                        break;

                    case 8:
                        // For byte 1 = 0x06 the size comes from the request itself, byte 5 plus 3,
                        // e.g. byte 5 = 0x10 expects 19.
                        if (equipRequest.RequestData[1] == 0x08 && equipRequest.RequestData[2] == 0x1C && equipRequest.RequestData[3] == 0x01) sizeResult = 22;
                        else if (equipRequest.RequestData[1] == 0x06) sizeResult = (Int32)equipRequest.RequestData[5] + 3;
                        break;

                    case 9:
                        // Byte 5 = 0xFF expects 35 bytes; any other byte 5 value expects 7.
                        if (equipRequest.RequestData[1] == 0x0A && equipRequest.RequestData[5] == 0xFF) sizeResult = 35;
                        else if (equipRequest.RequestData[1] == 0x0A && equipRequest.RequestData[5] != 0xFF) sizeResult = 7;
                        break;

                    case 10:
                        // 10-byte requests with byte 1 = 0x01 and 14-byte requests with byte 1 =
                        // 0x03 both expect a 4-byte reply.
                        if (equipRequest.RequestData[1] == 0x01) sizeResult = 4;
                        break;

                    case 14:
                        if (equipRequest.RequestData[1] == 0x03) sizeResult = 4;
                        break;


                }
                // Bytes past the expected size are kept in the response rather than trimmed.
                if (sizeResult > 0 && stream.Length >= sizeResult)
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
