namespace ObvaTo.Drivers
{
    /// <summary>
    /// Протокол ИМ2300: адрес прибора два байта (младший первым), контрольная сумма CRC16 как в ModBus RTU
    /// </summary>
    public class IM2300Protocol : ModBusRTUProtocol
    {
        public IM2300Protocol() : base()
        {
            StuffRequest.Before = 2;
            StuffResponse.Before = 2;
        }

        public override bool CheckAddress(ref byte[] buffer, int address)
        {
            return buffer.Length > 1 && buffer[0] == (byte)address && buffer[1] == (byte)(address >> 8);
        }

        public override byte[] GetAddress(int address)
        {
            return new byte[] { (byte)address, (byte)(address >> 8) };
        }
    }
}
