/*
 * VKT-4 frames start with 0x10 and carry a one-byte address at index 1 and a 16-bit big-endian
 * length at bytes 3–4. They end with 0x16. The checksum is the byte negation of an additive sum,
 * so CheckSum tests that the covered bytes, checksum included, add up to zero.
 */
using System.IO;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class Vkt4Protocol : Protocol {
    public Vkt4Protocol() {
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
    /// Проверка контрольной суммы в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckSum(ref byte[] buffer) {
        // Covers bytes 1 to Length-2, which is everything except the first and last byte.
        var sum = GetSum(ref buffer, 1, buffer.Length - 2);
        return sum.Length == 1 && sum[0] == 0x00;
    }

    public override byte[] GetSum(ref byte[] buffer, int offset, int count) {
        byte sum = 0;
        for (var i = 0; i < count; i++) {
            sum += buffer[offset + i];
        }
        // For example, 01 02 sums to 3, so the checksum is 0xFD, and 01 02 FD then sums to 0x100,
        // giving 0.
        sum = (byte)(0 - sum);
        return new[] { sum };
    }

    /// <summary>
    /// Проверка данных в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckData(ref byte[] buffer) => true;

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();
        if (stream.Length >= 11) {
            var buffer = stream.GetBuffer();
            int count = 0;
            if (buffer[0] == 0x10) {
                // For example, bytes 3–4 of 00 05 give 12, and byte 11 must then be 0x16.
                count = 7 + (buffer[3] << 8) + buffer[4];
            }

            if (count > 0 && stream.Length >= count && buffer[count - 1] == 0x16) {
                rInfo.ReviewedBytes = (int)stream.Length;
                rInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
            }
        }

        return rInfo;
    }
}
