/*
 * TST-1M frames begin with 0xFF, hold a two-byte little-endian address at bytes 3–4 and end with a
 * one-byte additive checksum. FindResponse sizes the frame from byte 5 and hands over the whole
 * stream. CheckSum then tests the header byte and the checksum together.
 */
using System;
using System.IO;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class TST_1MProtocol : Protocol {
    public TST_1MProtocol() {
        StuffRequest.Before = 0x03;
        StuffRequest.After = 0x01;
        StuffResponse.Before = 0x03;
        StuffResponse.After = 0x01;
    }

    /// <summary>
    /// Проверка данных в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckData(ref byte[] buffer) => true;

    /// <summary>
    /// Проверка адреса в ответе на адрес запроса
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="address"></param>
    /// <returns></returns>
    public override bool CheckAddress(ref byte[] buffer, int address) {
        //Бродкаст запрос
        if (buffer[3] == 0x00 && buffer[4] == 0x00)
            return true;

        // The low address byte sits at index 3 and the high byte at 4; a zero pair passes the
        // check above for any address.
        return buffer[4] == (byte)(address >> 8) && buffer[3] == (byte)address;
    }

    public override byte[] GetAddress(int address) {
        // BitConverter follows host byte order, so the low byte comes first on little-endian
        // hosts.
        var bytes = BitConverter.GetBytes(address);
        return new[] { bytes[0], bytes[1] };
    }

    /// <summary>
    /// Проверка контрольной суммы в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckSum(ref byte[] buffer) => buffer[0] == 0xFF && (GetSum(ref buffer, 0, buffer.Length - 1)[0] == buffer[buffer.Length - 1]);

    /// <summary>
    /// Sums count bytes from offset into 16 bits and returns the first BitConverter byte, which is
    /// the low one on little-endian hosts; for example, 0x01+0xFF = 0x100 gives 0x00.
    /// </summary>
    public override byte[] GetSum(ref byte[] buffer, int offset, int count) {
        ushort sum = 0;
        for (var i = 0; i < count; i++) {
            sum += buffer[offset + i];
        }
        var bytes = BitConverter.GetBytes(sum);
        return new[] { bytes[0] };
    }

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();
        if (stream.Length >= 8) {
            var buffer = stream.GetBuffer();
            int count = 0;
            // A stream that does not start with 0xFF is never accepted.
            if (buffer[0] == 0xFF) {
                // Byte 5 counts the bytes after the six-byte head, so a value of 10 waits for 16
                // bytes.
                count = buffer[5] + 6;

                if (stream.Length >= count) {
                    rInfo.ReviewedBytes = (int)stream.Length;
                    rInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }
        }

        return rInfo;
    }
}
