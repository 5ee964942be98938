/*
 * Eu20M frames use a one-byte address and a CRC-16 with polynomial 0x1021 and start value 0xFFFF,
 * placed high byte first. Because this CRC is unreflected and has no final XOR, running it over a
 * frame that ends with its own CRC gives zero. Both CheckSum overloads test for that zero instead
 * of comparing fields. FindResponse only waits for enough bytes, then accepts the whole stream.
 */
using System.IO;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class Eu20MProtocol : Protocol {
    public Eu20MProtocol() {
        StuffRequest.Before = 0x00;
        StuffRequest.After = 0x00;
        StuffResponse.Before = 0x00;
        StuffResponse.After = 0x00;
    }

    /// <summary>
    /// Проверка адреса в ответе на адрес запроса
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="address"></param>
    /// <returns></returns>
    public override bool CheckAddress(ref byte[] buffer, int address) => true;


    public override byte[] GetAddress(int address) => new[] { (byte)address };

    /// <summary>
    /// Applies the same zero-remainder test to a caller-chosen range.
    /// </summary>
    public bool CheckSum(ref byte[] buffer, int offset, int count) {
        var sum = GetSum(ref buffer, offset, count);
        return sum.Length == 2 && sum[0] == 0x00 && sum[1] == 0x00;
    }


    /// <summary>
    /// Проверка контрольной суммы в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckSum(ref byte[] buffer) {
        var sum = GetSum(ref buffer, 0, buffer.Length);
        return sum.Length == 2 && sum[0] == 0x00 && sum[1] == 0x00;
    }

    public override byte[] GetSum(ref byte[] buffer, int offset, int count) {
        var crc16_C = 0xFFFF;
        int i = offset;

        while (count-- > 0) {
            // Each byte enters the top of the 16-bit register, then eight shifts divide by the
            // polynomial; the ushort casts keep the register to 16 bits.
            crc16_C ^= buffer[i++] << 8;

            for (ushort j = 0; j < 8; j++) {
                if ((crc16_C & 0x8000) > 0) {
                    crc16_C = (ushort)((ushort)(crc16_C << 1) ^ 0x1021);
                } else {
                    crc16_C = (ushort)(crc16_C << 1);
                }
            }
        }

        return new byte[] { (byte)(crc16_C >> 8), (byte)(crc16_C) };
    }

    /// <summary>
    /// Проверка данных в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckData(ref byte[] buffer) => true;

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();
        if (stream.Length > 4) {
            // Byte 4 holds the payload length and 10 framing bytes are added, so a value of 6 in
            // byte 4 waits for 16 bytes.
            int count = stream.GetBuffer()[4] + 10;
            if (stream.Length >= count) {
                rInfo.ReviewedBytes = (int)stream.Length;
                rInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
            }
        }

        return rInfo;
    }
}
