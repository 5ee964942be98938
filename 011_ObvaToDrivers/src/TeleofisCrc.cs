using System.Collections.Generic;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// CRC-16 кадров WRX/OFFICE GATE, младший байт в младших разрядах. Код не называет вариант CRC:
    /// берётся CRC16 ModBus, который 011 уже считает (ModBusRTUProtocol.GetSum).
    /// </summary>
    public static class TeleofisCrc
    {
        public static int crc16Block(List<byte> data, int offset, int count)
        {
            byte[] buffer = data.ToArray();
            byte[] crc = Protocols.ModBusRTU.GetSum(ref buffer, offset, count);
            return crc[0] | (crc[1] << 8);
        }
    }
}
