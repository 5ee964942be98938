/*
 * Frames replies for a protocol that has no stuffing bytes, no address and no checksum.
 * CheckAddress and CheckSum always pass, CheckData rejects only an empty buffer, and GetAddress
 * and GetSum throw NotSupportedException. FindResponse picks a minimum reply length from the task
 * stage and function number. Once the stream holds at least that many bytes, it takes the whole
 * stream as one response.
 */
using System;
using System.IO;


namespace ObvaTo.Drivers;

public class SA94_Protocol : Protocol
{
    public SA94_Protocol()
    {
        this.StuffRequest.Before = 0;
        this.StuffRequest.After = 0;
        this.StuffResponse.Before = 0;
        this.StuffResponse.After = 0;
    }
    public override bool CheckAddress(ref byte[] buffer, int address)
    {
        return true;
    }

    public override bool CheckData(ref byte[] buffer)
    {
        return buffer.Length!=0;
    }

    public override bool CheckSum(ref byte[] buffer)
    {
        return true;
    }

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
    {
        var res = new ResponseStreamInfo();
        var buffer = stream.GetBuffer();
        int len = 0;

        // At stage 0 a single byte is enough. At later stages, function 4 needs 128 bytes and
        // function 3 needs 4. Function 0x41 needs 4 bytes only for a one-byte request of 0x8A or
        // 0x8B, and 128 otherwise. Any other function leaves len at 0, so an empty
        // ResponseStreamInfo is returned.
        if (equipRequest.EquipTasks[0].Stage > 0)
        {
            if (equipRequest.Task.ReqParam.FunctionNumber == 4)
            {
                len = 128;
            }
            else if (equipRequest.Task.ReqParam.FunctionNumber == 3)
            {
                len = 4;
            }
            else if (equipRequest.Task.ReqParam.FunctionNumber == 0x41)
            {
                if (equipRequest.RequestData.Length == 1 && (equipRequest.RequestData[0] == 0x8A || equipRequest.RequestData[0] == 0x8B))
                {
                    len = 4;
                }
                else
                {
                    len = 128;
                }
            }
        }
        else
        {
            len = 1;
        }

        if (len != 0 && stream.Length >= len)
        {
            // Example: with function 3 and a 6-byte stream, ReviewedBytes becomes 6 and the link
            // is built from 0 and 6. Bytes past the minimum length are kept, not trimmed.
            res.ReviewedBytes = (int)stream.Length;
            res.ResponseLink = new(0, (int)stream.Length);
        }
        return res;
    }

    public override byte[] GetAddress(int address)
    {
        throw new NotSupportedException();
    }

    public override byte[] GetSum(ref byte[] buffer, int offset, int count)
    {
        throw new NotSupportedException();
    }
}
