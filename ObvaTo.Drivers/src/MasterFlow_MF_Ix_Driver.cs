using System;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class MasterFlow_MF_Ix_Driver : Vkt9Driver
    {
        public MasterFlow_MF_Ix_Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
        }

        protected override string GetEquipVersion(ProcessResponseData data)
        {
            // Byte 2 of the response is the payload length and the payload starts at byte 3. A
            // shorter payload leaves the trailing bytes zero.
            byte[] payload = new byte[Math.Max((int)data.ResponseData[2] + 1, 8)];
            Array.Copy(data.ResponseData, 3, payload, 0, (int)data.ResponseData[2]);

            string equipVersion = string.Empty;

            switch (data.EquipTask.ReqParam.ReadCode)
            {
                case 0:
                    // Read code 0 reads 8 payload bytes: a 4-byte model name, then
                    // version bytes 4-5 and 6-7, each printed as two numbers joined by a dot.
                    equipVersion += Encoding.Default.GetString(payload, 0, 4) + " " + payload[4].ToString() + "." + payload[5].ToString() + " Ver " + payload[6].ToString() + "." +
                        payload[7].ToString();
                    break;
                case 1:
                    equipVersion += payload[4].ToString() + "." + payload[5].ToString();
                    break;
                case 2:
                    equipVersion += payload[6].ToString() + "." + payload[7].ToString();
                    break;
                // Any other read code yields an empty string.
                default:
                    break;
            }

            return equipVersion;
        }

        protected override string GetDefaultSoftwareVersion()
        {
            return "MFBI 1.0 Ver 1.0";
        }


    }
}
