/*
 * Turns a version-query response into text, choosing the fields by the request's read code, and
 * supplies a fallback version string for the Vkt9Driver base class.
 */
using System;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class TmkN90Driver : Vkt9Driver
    {
        public TmkN90Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {

        }

        protected override string GetEquipVersion(ProcessResponseData data)
        {
            // The array is at least 10 long so indexes 6-9 are always valid. A 4-byte payload
            // still gives 10 slots, and bytes 4-9 stay zero.
            byte[] payload = new byte[Math.Max((int)data.ResponseData[2] + 1, 10)];
            Array.Copy(data.ResponseData, 3, payload, 0, (int)data.ResponseData[2]);

            string equipVersion = string.Empty;

            switch (data.EquipTask.ReqParam.ReadCode)
            {
                case 0:
                    // The 6-byte model name is followed by two dot-joined number pairs from bytes
                    // 6-7 and 8-9.
                    equipVersion += Encoding.Default.GetString(payload, 0, 6) + " " + payload[6].ToString() + "." + payload[7].ToString() + " Ver " + payload[8].ToString() + "." +
                        payload[9].ToString();
                    break;
                case 1:
                    equipVersion += payload[6].ToString() + "." + payload[7].ToString();
                    break;
                case 2:
                    equipVersion += payload[8].ToString() + "." + payload[9].ToString();
                    break;
                // Any other read code yields an empty string.
                default:
                    break;
            }

            return equipVersion;
        }

        protected override string GetDefaultSoftwareVersion()
        {
            return "TMK090 1.0 Ver 1.0";
        }
    }
}
