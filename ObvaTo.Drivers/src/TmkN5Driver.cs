/*
 * Adds one case to the TmkN3Driver parsing: FORMAT_DAY_MONTH on devices whose ExtendedVersion
 * passes the check decodes a per-channel scaled value, and every other request goes to the N3
 * parser, which returns null for this format.
 */
using System;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Driver of TMK-N5 device
    /// </summary>
    public class TmkN5Driver : TmkN3Driver
    {
        public TmkN5Driver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo)
        {
            TmkNBaseHelper = new TmkN5Helper();
        }

        protected override object ParseSpecificParamInternal(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.Format == FORMAT_DAY_MONTH)
            {
                if (int.TryParse(data.EquipTask.Equip.EquipDef.Settings["ExtendedVersion"], out int extendedVersion))
                {
                    //поддержка инженерных параметров появилась с версии software 3.20
                    if ((extendedVersion & 0b11) == 0b11 && extendedVersion >= 0b1010_0000) //3.20
                    {
                        byte[] b = data.EquipTask.TempData.Skip(7 + (data.EquipTask.ReqParam.ChannelNumber - 1) * 2).Take(2).ToArray();
                        // Channel N reads two bytes at 7 + (N-1)*2. The mantissa is byte 0 plus
                        // the low nibble of byte 1 as bits 8–11, and it is multiplied by 2 to the
                        // high nibble of byte 1; bytes 0x10 and 0x21 give 272 × 4 = 1088.
                        double res = ((b[0]) + ((b[1] & 0b1111) << 8)) * Math.Pow(2, (b[1] & 0b1111_0000) >> 4);
                        return res;
                    }
                }
            }

            return base.ParseSpecificParamInternal(data);
        }
    }
}
