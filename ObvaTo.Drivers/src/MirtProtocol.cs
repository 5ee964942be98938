/*
 * Mirt frames start with 73 55 and carry a two-byte little-endian address at bytes 6–7. They end
 * with a CRC-8 (polynomial 0xA9, start 0) followed by one more byte. StaffingExclude strips the
 * byte inserted after 0x73 or 0x55 in received data. FindResponse sizes a frame from the low five
 * bits of byte 2.
 */
using System;
using System.IO;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class MirtProtocol : Protocol {
    public MirtProtocol() {
        StuffRequest.Before = 0x02;
        StuffRequest.After = 0x02;
        StuffResponse.Before = 0x02;
        StuffResponse.After = 0x02;
    }

    public override bool CheckAddress(ref byte[] buffer, int address) => ((buffer[7] << 8) + buffer[6]) == address;

    public override byte[] GetAddress(int address) => new byte[] { (byte)address, (byte)(address >> 8) };

    public override bool CheckSum(ref byte[] buffer) {
        // Skips the two header bytes and the last two, then compares the CRC over the rest with
        // the second-to-last byte.
        var sum = GetSum(ref buffer, 2, buffer.Length - 4);
        return sum.Length == 1 && sum[0] == buffer[buffer.Length - 2];
    }

    public override byte[] GetSum(ref byte[] buffer, int offset, int count) {
        int sum = 0;
        for (var i = 0; i < count; i++) {
            sum ^= buffer[offset + i];
            for (var j = 0; j < 8; j++) {
                // Shifts left eight times, XORing in 0xA9 whenever bit 7 was set; the byte cast
                // drops the bit shifted out.
                sum = (byte)((((byte)sum) & 0x80) > 0 ? (sum << 1) ^ 0xA9 : sum << 1);
            }
        }
        return new[] { (byte)sum };
    }

    public override bool CheckData(ref byte[] buffer) => true;

    /// <summary>
    /// Shifts the passed buffer in place and returns a trimmed copy; for example, 73 11 55 22 05
    /// becomes 73 55 05.
    /// </summary>
    public static byte[] StaffingExclude(byte[] buffer, int lenght) {
        int pre = 0;

        for (var i = 0; i < lenght;) {
            byte cur = buffer[i];
            if ((pre == 0x73 && cur == 0x11) || (pre == 0x55 && cur == 0x22)) {
                for (var j = i; j < lenght - 1; j++) {
                    buffer[j] = buffer[j + 1];
                }
                lenght--;
                // Resetting pre stops the kept byte from pairing with the byte that follows.
                pre = 0;
            } else {
                pre = cur;
                i++;
            }
        }

        var tempBuffer = new byte[lenght];
        Array.Copy(buffer, 0, tempBuffer, 0, lenght);

        return tempBuffer;
    }

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();
        if (stream.Length >= 15) {
            var buffer = stream.GetBuffer();
            int count = 0;
            if (buffer[0] == 0x73 && buffer[1] == 0x55) {
                // For example, byte 2 = 0x23 gives 15 + 3 = 18 bytes.
                count = 15 + (buffer[2] & 0x1F);
            }

            if (stream.Length >= count) {
                // Without the 73 55 header, count stays 0 and the whole stream of at least 15
                // bytes is taken.
                var length = count > 0 ? count : (int)stream.Length;
                rInfo.ReviewedBytes = length;
                rInfo.ResponseLink = new ResponseLink(0, length);
            }
        }

        return rInfo;
    }
}
