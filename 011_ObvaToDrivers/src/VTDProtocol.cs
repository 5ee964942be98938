using System.IO;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол ВТД: запрос драйвер формирует целиком (идентификатор загрузчика, команда, CRC32, адрес),
    /// ответом считается всё принятое.
    /// </summary>
    public class VTDProtocol : Protocol
    {
        public override bool CheckAddress(ref byte[] buffer, int address) => true;

        public override byte[] GetAddress(int address) => System.BitConverter.GetBytes(address);

        public override bool CheckSum(ref byte[] buffer) => true;

        public override byte[] GetSum(ref byte[] buffer, int offset, int count) => new byte[0];

        public override bool CheckData(ref byte[] buffer) => buffer.Length > 0;

        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var info = new ResponseStreamInfo();
            if (stream.Length > 0)
            {
                info.ReviewedBytes = (int)stream.Length;
                info.ResponseLink = new ResponseLink(0, (int)stream.Length);
            }
            return info;
        }
    }
}
