/*
 * EscoT frames begin with a zero byte followed by a one-byte address and end with a one-byte
 * additive checksum. FindResponse picks the expected response length from the device type and the
 * reply code in byte 2. It then runs GetSum over that span, which is the same check CheckSum
 * applies to a finished frame. Address and data checks are separate calls.
 */
using System.IO;
using ObvaTo.Data;

namespace ObvaTo.Drivers;

public class EscoTProtocol : Protocol {
    public EscoTProtocol() {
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
    public override bool CheckAddress(ref byte[] buffer, int address) => buffer[1] == address;

    /// <summary>
    /// The leading 0x00 matches the first-byte test in FindResponse and puts the address at index
    /// 1, where CheckAddress reads it.
    /// </summary>
    public override byte[] GetAddress(int address) => new byte[] { 0x00, (byte)address };

    /// <summary>
    /// Проверка контрольной суммы в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckSum(ref byte[] buffer) {
        // Covers every byte except the last. For example, in 00 01 FF 00 the first three bytes
        // give 0x00+0x01+0xFF = 0x100, whose low byte 0x00 must equal the last byte.
        var sum = GetSum(ref buffer, 1, buffer.Length - 1);
        return sum.Length == 1 && sum[0] == buffer[buffer.Length - 1];
    }

    public override byte[] GetSum(ref byte[] buffer, int offset, int count) {
        int sum = 0;
        for (var i = 0; i < count; i++) {
            // Adds the first count bytes of the buffer; any overflow past 255 is dropped by the
            // byte cast below.
            sum += buffer[i];
        }
        return new[] { (byte)sum };
    }

    /// <summary>
    /// Проверка данных в ответе
    /// </summary>
    /// <param name="buffer"></param>
    /// <returns></returns>
    public override bool CheckData(ref byte[] buffer) => true;

    public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest) {
        var rInfo = new ResponseStreamInfo();
        if (stream.Length >= 14) {
            var buffer = stream.GetBuffer();
            if (buffer[0] == 0x00) {
                int? respLenght = null;
                // A null request, equipment or definition falls to the default branch, so the
                // 14-byte length applies.
                switch (equipRequest?.Equip?.EquipDef?.EquipTypeCode) {
                    case EquipTypeCodeEnum.Соло:
                        // A Соло response grows to 69 bytes only when byte 2 is the DOS code of
                        // 'A' with bit 7 set.
                        if (buffer[2] == (StringHelper.ToByteDos('A') | 0x80))
                            respLenght = 69;
                        break;
                    case EquipTypeCodeEnum.Терем:
                    case EquipTypeCodeEnum.ТМТ110:
                        if (buffer[2] == (StringHelper.ToByteDos('A') | 0x80))
                            respLenght = 261;
                        break;
                    default:
                        break;
                }

                if (!respLenght.HasValue)
                    respLenght = 14;

                // Only respLenght bytes are marked as reviewed, not the whole stream, and they are
                // accepted only if their last byte matches the sum of the ones before it.
                if (respLenght <= stream.Length && GetSum(ref buffer, 1, respLenght.Value - 1)[0] == buffer[respLenght.Value - 1]) {
                    rInfo.ReviewedBytes = respLenght.Value;
                    rInfo.ResponseLink = new ResponseLink(0, respLenght.Value);
                }
            }
        }

        return rInfo;
    }
}
