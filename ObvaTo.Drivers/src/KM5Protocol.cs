/*
 * KM5 uses a four-byte little-endian address whose decimal digits are reread as hex. The frame
 * ends with a two-byte check holding an XOR and a byte sum. FindResponse decides the frame length
 * from the sub-command in request byte 4 and accepts the stream only at exactly that length.
 * OnCheckResponse then rejects error frames before the base checks run.
 */
using System.IO;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class KM5Protocol : Protocol {
    public KM5Protocol() {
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
    public override bool CheckAddress(ref byte[] buffer, int address) {
        // Reads the decimal digits as hex, so address 1234 becomes 0x1234; if parsing fails,
        // TryParse sets address to 0.
        int.TryParse(address.ToString(), System.Globalization.NumberStyles.HexNumber, VspGlobal.CultureRu, out address);
        // A frame starting 51 52 53 54 passes whatever the address.
        if (buffer[0] == 0x51 && buffer[1] == 0x52 && buffer[2] == 0x53 && buffer[3] == 0x54) {
            return true;
        }

        // Bytes 0–2 must match the low three address bytes, while byte 3 may be 0x01, 0x02 or the
        // top address byte, as the last return tests.
        if (buffer[3] == 0x01 && buffer[2] == (byte)(address >> 16) && buffer[1] == (byte)(address >> 8) && buffer[0] == (byte)address) {
            return true;
        }

        if (buffer[3] == 0x02 && buffer[2] == (byte)(address >> 16) && buffer[1] == (byte)(address >> 8) && buffer[0] == (byte)address) {
            return true;
        }

        return buffer[3] == (byte)(address >> 24) && buffer[2] == (byte)(address >> 16) && buffer[1] == (byte)(address >> 8) && buffer[0] == (byte)address;
    }

    public override byte[] GetAddress(int address) {
        int.TryParse(address.ToString(), System.Globalization.NumberStyles.HexNumber, VspGlobal.CultureRu, out address);

        // Little-endian: 12345678 is read as 0x12345678 and sent as 78 56 34 12.
        return new[] { (byte)address, (byte)(address >> 8), (byte)(address >> 16), (byte)(address >> 24) };
    }

    /// <summary>
    /// Проверка контрольной суммы в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckSum(ref byte[] buffer) {
        // GetSum covers bytes 0 through Length-3 whatever arguments it gets, leaving the last two
        // bytes for the XOR and the sum it is compared with.
        var sum = GetSum(ref buffer, 0, buffer.Length);
        return sum.Length == 2 && sum[0] == buffer[buffer.Length - 2] && sum[1] == buffer[buffer.Length - 1];
    }

    public override byte[] GetSum(ref byte[] buffer, int offset, int count) {
        byte blockCheckCharacter = buffer[0];
        byte arithmeticSum = buffer[0];
        // Both accumulators start from byte 0 and fold in bytes 1 to Length-3, with the sum
        // wrapping at 8 bits.
        for (var i = 0; i < buffer.Length - 3; i++) {
            blockCheckCharacter = (byte)(blockCheckCharacter ^ buffer[1 + i]);
            arithmeticSum = (byte)(arithmeticSum + buffer[1 + i]);
        }
        return new[] { blockCheckCharacter, arithmeticSum };
    }
    /// <summary>
    /// Проверка данных в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckData(ref byte[] buffer) => true;

    protected override ErrorEnum OnCheckResponse(ref EquipRequest equipRequest) {
        // A response longer than 5 bytes, a multiple of 8 long, with 0xF1 at byte 4 is reported as
        // invalid data without the base checks.
        if (equipRequest.ResponseData.Length > 5 &&
            equipRequest.ResponseData.Length % 8 == 0 &&
            equipRequest.ResponseData[4] == 0xF1)
            return ErrorEnum.ResponseDataIsInvalid;

        return base.OnCheckResponse(ref equipRequest);
    }

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();
        if (stream.Length > 8) {
            var subCmd = equipRequest.RequestData[4];
            int count = 32;
            // Sub-commands up to 0x3F expect 32 bytes and those from 0x40 up expect 72; every byte
            // value falls into one branch.
            if (subCmd <= 0x3F) {
                count = 32;
            } else if (subCmd >= 0x40) {
                count = 72;
            }

            // The length must match exactly, so a stream with extra bytes is never accepted.
            if (stream.Length == count) {
                rInfo.ReviewedBytes = (int)stream.Length;
                rInfo.ResponseLink = new ResponseLink(0, (int)stream.Length);
            }
        }

        return rInfo;
    }
}
