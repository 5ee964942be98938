/*
 * Supplies the Teross terminal rules as Protocol overrides. The configured address is
 * reinterpreted as hexadecimal and sent as four little-endian bytes, and the checksum is an XOR
 * and additive byte pair in the last two bytes. FindResponse picks an expected frame size from the
 * function byte at index 4, and for some functions from a sub-code or the request format, and
 * accepts the stream only when its length equals that size exactly. Replies with function 0xF1 are
 * reported as a format error before the base check runs.
 */
using System;
using System.Threading.Tasks;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол терминала Теросс
    /// Производитель ООО "НПΩ Гранит"
    /// </summary>
    public class TerossProtocol : Protocol
    {
        public TerossProtocol()
        {
            StuffRequest.Before = 4;
            StuffRequest.After = 2;

            StuffResponse.Before = 4;
            StuffResponse.After = 2;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            // The decimal digits of address are parsed as hex, e.g. 1234 becomes 0x1234 (4660); if
            // parsing fails, TryParse leaves address 0.
            int.TryParse(address.ToString(), System.Globalization.NumberStyles.HexNumber, ObvaTo.VspGlobal.CultureRu, out address);
            // Bytes 0 to 3 must hold the address low byte first, e.g. 0x12345678 as 78 56 34 12.
            return buffer[3] == (byte)(address >> 24)
                      && buffer[2] == (byte)(address >> 16)
                      && buffer[1] == (byte)(address >> 8)
                      && buffer[0] == (byte)(address);
        }
        public override byte[] GetAddress(int address)
        {
            int.TryParse(address.ToString(), System.Globalization.NumberStyles.HexNumber, ObvaTo.VspGlobal.CultureRu, out address);
            // Same byte order that CheckAddress expects.
            return new byte[] { (byte)(address), (byte)(address >> 8), (byte)(address >> 16), (byte)(address >> 24) };
        }

        //Переопределено
        public override Boolean CheckSum(ref byte[] buffer)
        {
            // GetSum covers bytes 0 through Length-3 whatever offset and count say, so the whole
            // buffer is passed and its last two bytes are compared with the result.
            var sum = GetSum(ref buffer, 0, buffer.Length);
            return sum.Length == 2 && sum[0] == buffer[buffer.Length - 2] && sum[1] == buffer[buffer.Length - 1];
        }

        public override byte[] GetSum(ref byte[] buffer, int offset, int count)
        {
            byte xor = buffer[0];
            byte add = buffer[0];

            // Starts from byte 0 and folds in bytes 1 through Length-3, giving XOR and sum modulo
            // 256; e.g. 01 02 03 followed by two checksum bytes gives XOR 0x00 and sum 0x06.
            for (int i = 0; i < (buffer.Length - 3); i++)
            {
                xor = (byte)(xor ^ buffer[1 + i]);
                add += buffer[1 + i];
            }
            return new[] { xor, add };
        }

        public override Boolean CheckData(ref byte[] buffer) { return true; }

        protected override ErrorEnum OnCheckResponse(ref EquipRequest equipRequest)
        {
            // Byte 4 is the function code; 0xF1 there maps to ErrorAnswerFormat, while shorter
            // replies and other codes go to the base check.
            if (equipRequest.ResponseData.Length > 4 && equipRequest.ResponseData[4] == 0xF1)
                return ErrorEnum.ErrorAnswerFormat;
            else
                return base.OnCheckResponse(ref equipRequest);
        }

        public override ResponseStreamInfo FindResponse(ref System.IO.MemoryStream stream, ref EquipRequest equipRequest)
        {
            var result = new ResponseStreamInfo();

            if (stream.Length > 8)//HDR[3]+FUNCT[1]
            {
                var buff = stream.GetBuffer();
                // Unmatched function codes and sub-codes keep this 16-byte size; only function
                // 0x10 with the second sub-code group (32) and function 0x0F with request format
                // 0x4C (72) change it.
                var length = 16;  //HDR[3]+FUNC[1]+DATA[9]+CRC16[2]+FTR[1]; Полный формат - код ошибки или 0x00, 0x0D или 0x12
                if (buff[4] == 0xEF || buff[4] == 0xF0 || buff[4] == 0xF1 || buff[4] == 0xFE)
                {
                    length = 16;
                }
                else if (buff[4] == 0x00 || buff[4] == 0x0D || buff[4] == 0x12)
                {
                    length = 16;
                }
                else if (buff[4] == 0x10)
                {
                    // For function 0x10, byte 7 is a sub-code that selects a 16- or 32-byte reply.
                    switch (buff[7])
                    {
                        case 0x07:
                        case 0x11://Интегратор 1
                        case 0x08:
                        case 0x12://Интегратор 2
                        case 0x09:
                        case 0x13://Интегратор 3


                        case 0x0E:
                        case 0x0F:
                        case 0x10:
                        case 0x14://Интегратор 4
                        case 0x32://Интегратор 4 оригинал

                        case 0x0A://Интегратор накопленный отданный в сети
                        case 0x0B://Интегратор накопленный отобранный из сети
                        case 0x0C://Интегратор накопленный в закрытой цепи
                        case 0x0D://Интегратор (сумма)

                        case 0x16://Найти регистратор

                            length = 16;//HDR[3]+FUNC[1]+DATA[9]+CRC16[2]+FTR[1]
                            break;
                        case 0x01:
                        case 0x02:
                        case 0x03:
                        case 0x06:

                        case 0x04://dt
                        case 0x05://V


                        case 0x15://Интегратор без сброса

                        case 0x00://Об.дв.

                            length = 32;//HDR[3]+FUNC[1]+DATA[25]+CRC16[2]+FTR[1]
                            break;
                    }
                }
                else if (buff[4] == 0x12)
                {
                    length = 16;
                }
                else if (buff[4] == 0x0F)
                {
                    // Here the size depends on the request that was sent: format 0xDD keeps 16,
                    // format 0x4C expects 72, any other format keeps 16.
                    if (equipRequest.Task.ReqParam.Format == 0xDD)//Поиск архива по дате
                        length = 16;
                    if (equipRequest.Task.ReqParam.Format == 0x4C)//Запрос архива
                        length = 72;
                }

                // Exact equality: a stream already holding more than the expected size is never
                // linked, and nothing is linked below nine bytes.
                if (stream.Length == length)
                {
                    result.ReviewedBytes = (int)stream.Length;
                    result.ResponseLink = new ResponseLink(0, (int)stream.Length);
                }
            }
            return result;
        }

    }
}
