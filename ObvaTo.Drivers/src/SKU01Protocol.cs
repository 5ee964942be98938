/*
 * Frames replies that start with 0x68 and end with 0x16, with a three-byte checksum just before
 * the final byte. GetSum builds that checksum from an XOR and an additive byte sum. CheckSum
 * compares GetSum's result with the received bytes, and FindResponse decides when a complete frame
 * is in the stream.
 */
using System;
using System.IO;

namespace ObvaTo.Drivers;

public class SKU01Protocol : Protocol
{
    public SKU01Protocol()
    {
        this.StuffRequest.Before = 1;
        this.StuffRequest.After = 3;
        this.StuffResponse.Before = 1;
        this.StuffResponse.After = 3;
    }

    public override bool CheckAddress(ref byte[] buffer, int address)
    {
        return true;
    }

    public override byte[] GetAddress(int address)
    {
        return new byte[] { (byte)address };
    }

    public override bool CheckData(ref byte[] buffer)
    {
        return true;
    }

    public override bool CheckSum(ref byte[] buffer)
    {
        // count is Length-1, and GetSum stops three bytes short of it, so bytes 0 through Length-5
        // are summed. The result is compared with bytes Length-4 to Length-2.
        var sum = this.GetSum(ref buffer, 0, buffer.Length - 1);
        var ckSum = new byte[3];
        Array.Copy(buffer, buffer.Length - 4, ckSum, 0, 3);
        return ckSum[0] == sum[0] && ckSum[1] == sum[1] && ckSum[2] == sum[2];
    }

    public override byte[] GetSum(ref byte[] buffer, int offset, int count)
    {
        int i;
        byte xor = 0;
        byte sum = 0;
        for (i = 0; i < count - 3; i++)
        {
            xor ^= buffer[offset + i];
            sum += buffer[offset + i];
        }
        var res = new byte[] { xor, 0, 0 };
        // Example: for bytes 68 05, xor and sum are both 6D. Adding 2*xor (DA, kept to one byte)
        // makes sum 47, so the result is 6D B8 47.
        sum += (byte)(xor * 2);
        res[1] = (byte)~sum;
        res[2] = sum;
        return res;
    }

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
    {
        var res = new ResponseStreamInfo();
        if (stream.Length >= 8)
        {
            var arr = stream.GetBuffer();
            int len = 0;

            if (arr[0] == 0x68 && arr[stream.Length - 1] == 0x16)
            {
                // arr[2] is taken as the needed length. A reply counts as found once at least 8
                // bytes have arrived, it starts with 0x68, its current last byte is 0x16, and the
                // stream is at least arr[2] bytes long.
                len = arr[2];
                if (stream.Length >= len)
                {
                    res.ReviewedBytes = (int)stream.Length;
                    res.ResponseLink = new(0, (int)stream.Length);
                }
            }
        }
        return res;
    }
}
