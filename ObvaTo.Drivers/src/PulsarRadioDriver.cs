/*
 * Overrides three PulsarBaseDriver hooks. ParseSpecificParamInternal decodes two formats from a
 * response buffer: a single flag bit tested in a 32-bit word, and a BCD number.
 * OnGetMeasureUnitInfo picks a unit from the equipment's UnitCode settings for one kind of channel
 * parameter. ParseArchive turns the responses stored on the task's PulsarTagInfo into strings, one
 * for each table field that has a response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class PulsarRadioDriver : PulsarBaseDriver
    {
        public PulsarRadioDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo) { }
        public const int FORMAT_MAGNET_AVAILABLE = 300;

        protected override object ParseSpecificParamInternal(ProcessResponseData data, byte[] buffer, TypeCode dataTypeCode)
        {
            switch (data.EquipTask.ReqParam.Format)
            {
                case FORMAT_MAGNET_AVAILABLE:
                    // ReadCode is a 1-based bit number: ReadCode 3 gives checkVal 4, so the result
                    // is 1 when bit 2 of the first four buffer bytes, read as a UInt32 in machine
                    // byte order, is set, and 0 otherwise.
                    uint checkVal = (uint)1 << (data.EquipTask.ReqParam.ReadCode - 1);
                    return (((BitConverter.ToUInt32(buffer, 0) & checkVal) == checkVal) ? 1 : 0);
                case FORMAT_RADIOMODULE_NUMBER_BCD:
                    // Reverse().ToArray() builds a reversed copy, so GetLongFromBCD sees the last
                    // buffer byte first while the buffer itself stays unchanged.
                    return GetLongFromBCD(buffer.Reverse().ToArray());
                default:
                    return null;
            }
        }

        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            // Applies only when the unit code is 36 and the parameter number is the channel number
            // plus 1000; for example, channel 2 with parameter 1002 reads the UnitCode2 setting,
            // and an unparsable setting leaves the value at 0.
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36 && data.EquipTask.ReqParam.ParamNumber == data.EquipTask.ReqParam.ChannelNumber + 1000)
            {
                int meausureUnitValue;
                var list = MeasureUnitHelper.GetIntegralMeasureUnits();
                int.TryParse(data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{data.EquipTask.ReqParam.ChannelNumber}"],
                    out meausureUnitValue);
                return list.FirstOrDefault(item => (int)item.Type == meausureUnitValue);
            }
            return null;
        }
        protected override IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            var cleanValues = new List<string>();

            var tableFields = new List<TableFieldInfo>();
            var fields = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields;
            tableFields = fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();
            object cleanValue = null;

            var tagInfo = (PulsarTagInfo)data.EquipTask.Tag;
            // The first qualifying field is skipped, and fields with no stored response add no
            // string, so the result can be shorter than the field list.
            foreach (var dbRec in tableFields.Skip(1))
            {
                if (dbRec.DataTypeRealDevice != null &&
                   dbRec.StoreNatural != null &&
                   tagInfo.ArchiveResponsesDictionary.TryGetValue(dbRec, out var qw))
                {
                    var bytearray = new byte[qw.Item2.Length];
                    Array.Copy(qw.Item2, bytearray, qw.Item2.Length);
                    var type = Type.GetTypeCode(dbRec.DataTypeRealDevice.Type);
                    // For TypeCode.Empty no decoding happens, and cleanValue keeps whatever the
                    // previous field set, or null for the first field.
                    if (type != 0)
                    {
                        cleanValue = VspCommonHelper.GetRawDataValue(bytearray, 0, type);
                    }
                    cleanValues.Add(this.ConvertDataValueToStrValue(cleanValue, true));
                }
            }
            return cleanValues;
        }
    }
}
