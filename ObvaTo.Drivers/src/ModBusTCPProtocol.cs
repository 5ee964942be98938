/*
 * Frames Modbus TCP replies: the unit address sits at byte 6, after the 6-byte header. Checksums
 * always pass and GetSum returns two zero bytes. FindResponse derives the expected frame size from
 * the big-endian length field at bytes 4–5, or uses a fixed size for exception replies.
 * OnCheckResponse compares the function codes of request and reply at byte 7.
 */
using System;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class ModBusTCPProtocol : Protocol
    {
        public ModBusTCPProtocol() : base()
        {
            StuffRequest.Before = 1;
            StuffRequest.After = 0;
            StuffResponse.Before = 1;
            StuffResponse.After = 0;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // Needs at least 7 bytes in the buffer.
            return buffer[6] == address;
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[] { (byte)address };
        }

        public override bool CheckSum(ref byte[] buffer)
        {
            return true;
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            return new byte[2] { 0, 0 };
        }

        public override bool CheckData(ref byte[] buffer)
        {
            return true;
        }

        /// <summary>
        /// Проверка соответствия функции в запросе и в ответе
        /// </summary>
        /// <param name="equipRequest"></param>
        /// <returns></returns>
        protected override ErrorEnum OnCheckResponse(ref EquipRequest equipRequest)
        {
            // Only a request of at least 12 bytes paired with a reply of more than 9 is checked
            // here; shorter pairs fall back to the base check.
            if (equipRequest.RequestData?.Length >= 12)
            {
                if (equipRequest.ResponseData?.Length > 9)
                {
                    // Masking with 0x7F clears the exception bit, so an exception reply to the
                    // same function still matches; e.g. request 0x03 with reply 0x83 gives Ok.
                    return equipRequest.RequestData[7] == (byte)(equipRequest.ResponseData[7] & 0x7F)
                        ? ErrorEnum.Ok
                        : ErrorEnum.InvalidResponseFunctionCode;
                    // проверка номера функции в пакете запроса с номером функции в пакете ответа
                }
            }

            return base.OnCheckResponse(ref equipRequest);
        }

        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            ResponseStreamInfo info = new ResponseStreamInfo();

            // Запрос состоит минимум из 6 байт
            if (stream.Length > 5)
            {
                byte[] buffer = stream.GetBuffer();
                int length;
                // Tests bit 0x80 of the function code at offset 7, which marks an exception reply.
                if (stream.Length > 7 && (buffer[7] & 0x80) > 0)
                {
                    // Every equipment type takes the default branch, so an exception frame is 9
                    // bytes.
                    switch (equipRequest.Equip.EquipDef.EquipTypeCode)
                    {
                        default:
                            length = 9;  // В ответе ошибка
                            break;
                    }
                }
                else length = BitConverter.ToInt16(buffer.Skip(4).Take(2).Reverse().Take(2).ToArray(), 0) + 6;

                // The length field is reversed into host order and counts the bytes after itself,
                // so 6 is added; e.g. bytes 00 06 give 12, and 12 buffered bytes complete the
                // reply.
                if (stream.Length >= length)
                {
                    // The whole stream is claimed, including any bytes past the computed length.
                    info.ReviewedBytes = (int)stream.Length;
                    info.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }

            return info;
        }

        /// <summary>
        /// получаем чистую полезную часть из ModbusTCP
        /// </summary>
        /// <param name="buffer"></param>
        /// <returns></returns>
        public static byte[] GetClearedModbusRTU(byte[] buffer)
        {
            // Reads the same big-endian length as FindResponse and returns that many bytes after
            // the 6-byte header, starting with the unit address; Take stops early if the buffer is
            // shorter.
            var messageByteCount = BitConverter.ToInt16(buffer.Skip(4).Take(2).Reverse().Take(2).ToArray(), 0);
            var pduByteArray = buffer.Skip(6).Take(messageByteCount).ToArray();
            return pduByteArray;
        }
    }
}
