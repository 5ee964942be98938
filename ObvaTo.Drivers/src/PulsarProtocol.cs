using System.IO;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол приборов Пульсар: адрес 4 байта двоично-десятичным числом (старший первым),
    /// функция, данные, CRC16 как в ModBus RTU.
    /// </summary>
    public class PulsarProtocol : ModBusRTUProtocol
    {
        public PulsarProtocol() : base()
        {
            StuffRequest.Before = 4;
            StuffResponse.Before = 4;
        }

        public override byte[] GetAddress(int address)
        {
            var result = new byte[4];
            for (int i = 3; i >= 0; i--, address /= 100)
                result[i] = (byte)((address % 100 / 10) << 4 | address % 10);
            return result;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            var expected = GetAddress(address);
            if (buffer.Length < 4)
                return false;
            for (int i = 0; i < 4; i++)
                if (buffer[i] != expected[i])
                    return false;
            return true;
        }

        /// <summary>
        /// Кадр - наименьшее начало потока (не короче 8 байт), CRC16 которого вместе с его контрольной суммой равна нулю
        /// </summary>
        public override ResponseStreamInfo FindResponse(ref MemoryStream stream, ref EquipRequest equipRequest)
        {
            var info = new ResponseStreamInfo();
            byte[] buffer = stream.GetBuffer();
            for (int length = 8; length <= stream.Length; length++)
            {
                var crc = GetSum(ref buffer, 0, length);
                if (crc[0] == 0 && crc[1] == 0)
                {
                    info.ReviewedBytes = length;
                    info.ResponseLink = new ResponseLink(0, length);
                    break;
                }
            }
            return info;
        }
    }
}
