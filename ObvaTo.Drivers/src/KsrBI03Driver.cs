/*
 * Adapts the TMK-N30 driver to the BI03 input unit by replacing the fallback software version
 * string and the way a version is parsed from a device reply.
 */
using System;
using System.Text;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Драйвер для блока ввода БИ03 на основе ТМК-N30
    /// </summary>
    public class KsrBI03Driver : TmkN30Driver
    {
        public KsrBI03Driver(EquipTypeInfo equipTypeInfo)
            : base(equipTypeInfo)
        { }

        protected override string GetDefaultSoftwareVersion()
        {
            return "BI03 2.0 Ver 1.0";
        }

        protected override string GetEquipVersion(ProcessResponseData data)
        {
            // Reply byte 2 holds the payload length and the payload starts at byte 3; both cases
            // below read up to payload byte 7, so the payload needs at least 8 bytes.
            byte[] buffer = new byte[data.ResponseData[2]];
            Array.Copy(data.ResponseData, 3, buffer, 0, data.ResponseData[2]);
            var retval = string.Empty;
            switch (data.EquipTask.ReqParam.ReadCode)
            {
                case 0:
                    // The first 4 payload bytes are read as text, so bytes 2, 0, 1, 0 after them
                    // give "text 2.0 Ver 1.0"; read codes other than 0 and 2 return an empty
                    // string.
                    retval += System.Text.Encoding.Default.GetString(buffer, 0, 4) + " " + buffer[4] + "." + buffer[5] + " Ver " + buffer[6] + "." + buffer[7];
                    break;
                case 2:
                    retval += System.Text.Encoding.Default.GetString(buffer, 0, 4) + " " + buffer[6] + "." + buffer[7];
                    break;
            }

            return retval;
        }
    }
}
