namespace ObvaTo.Drivers
{
    /// <summary>
    /// Метка прибора в файле АСДВ (6 байт): код и версия драйвера, контрольная сумма
    /// (та же раскладка, что у AsdvHeader: младший байт первым, сумма по остальным байтам в конце)
    /// </summary>
    public class AsdvMarkData
    {
        public const int Size = 6;

        public ushort DriverType;

        public ushort DriverVersion;

        public byte[] GetBytes()
        {
            byte[] retVal = new byte[Size];
            retVal[0] = (byte)DriverType;
            retVal[1] = (byte)(DriverType >> 8);
            retVal[2] = (byte)DriverVersion;
            retVal[3] = (byte)(DriverVersion >> 8);
            byte[] sum = Protocols.SpData.GetSum(ref retVal, 0, Size - 2);
            retVal[4] = sum[0];
            retVal[5] = sum[1];
            return retVal;
        }

        public static AsdvMarkData Parse(byte[] buffer)
        {
            if (buffer == null || buffer.Length < Size)
            {
                return null;
            }

            byte[] sum = Protocols.SpData.GetSum(ref buffer, 0, buffer.Length - 2);
            if (buffer[buffer.Length - 2] != sum[0] || buffer[buffer.Length - 1] != sum[1])
            {
                return null;
            }

            return new AsdvMarkData
            {
                DriverType = (ushort)(buffer[0] + (buffer[1] << 8)),
                DriverVersion = (ushort)(buffer[2] + (buffer[3] << 8))
            };
        }
    }
}
