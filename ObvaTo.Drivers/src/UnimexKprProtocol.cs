/*
 * Unimex KPR frames start with 0x10, put a one-byte address at index 1 and a length at index 2,
 * and end with a 16-bit additive checksum. FindResponse cuts a frame of the announced length.
 * CheckSum sums everything between the first byte and the checksum.
 */
using System;
using System.IO;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class UnimexKPRProtocol : Protocol {
    public UnimexKPRProtocol() {
        StuffRequest.Before = 0x02;
        StuffRequest.After = 0x02;
        StuffResponse.Before = 0x02;
        StuffResponse.After = 0x02;
    }

    /// <summary>
    /// Проверка адреса в ответе на адрес запроса
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="address"></param>
    /// <returns></returns>
    public override bool CheckAddress(ref byte[] buffer, int address) => buffer[1] == address;

    public override byte[] GetAddress(int address) => new[] { (byte)address };

    /// <summary>
    /// Проверка данных в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckData(ref byte[] buffer) => true;

    /// <summary>
    /// Проверка контрольной суммы в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckSum(ref byte[] buffer) {
        // Offset 1 and count Length-3 cover bytes 1 to Length-3, leaving the last two bytes for
        // the checksum.
        var sum = GetSum(ref buffer, 1, buffer.Length - 3);
        return sum.Length == 2 && sum[0] == buffer[buffer.Length - 2] && sum[1] == buffer[buffer.Length - 1];
    }

    public override byte[] GetSum(ref byte[] buffer, int offset, int count) {
        ushort sum = 0;
        for (var i = 0; i < count; i++) {
            sum += buffer[offset + i];
        }
        var bytes = BitConverter.GetBytes(sum);
        // Returns the low byte first on little-endian hosts, matching the order CheckSum compares.
        return new[] { bytes[0], bytes[1] };
    }

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();
        if (stream.Length >= 8) {
            var buffer = stream.GetBuffer();
            int count = 0;
            if (buffer[0] == 0x10) {
                // Byte 2 plus four, so a value of 5 gives 9 bytes.
                count = buffer[2] + 4;
            }

            if (stream.Length >= count) {
                // Without the 0x10 header, the whole stream of at least 8 bytes is taken.
                var length = count > 0 ? count : (int)stream.Length;
                rInfo.ReviewedBytes = length;
                rInfo.ResponseLink = new ResponseLink(0, length);
            }
        }

        return rInfo;
    }
}
