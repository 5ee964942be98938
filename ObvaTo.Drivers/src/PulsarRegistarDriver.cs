/*
 * Extends the Pulsar base driver for a pulse registrar through three overrides, each driven by the
 * request parameters of the task inside ProcessResponseData. ParseSpecificParamInternal turns one
 * bit of a response buffer into 1 or 0. OnGetMeasureUnitInfo picks an integral or rate unit from a
 * per-channel equipment setting. ParseArchive reads raw archive responses already held in the
 * task's PulsarTagInfo tag, keyed by table field, and turns them into strings.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Net.Sockets;
using ObvaTo.Data;
using ObvaTo.Services;

namespace ObvaTo.Drivers
{
    /// <summary>
    /// Pulse registrar driver: input test bits, integral and rate units per channel, and archive
    /// values.
    /// </summary>
    public class PulsarRegistarDriver : PulsarBaseDriver
    {
        #region Consts

        /// <summary>
        /// Поле для первого формата
        /// </summary>
        public const int FORMAT_PRESENT_REGISTAR_VALUE = 300;
   
        /// <summary>
        /// Format code that selects the bit-test branch of ParseSpecificParamInternal.
        /// </summary>
        public const int FORMAT_INPUT_TEST = 301;
        #endregion Consts



        #region CtorAndDtor
  
        /// <summary>
        /// Keeps no state of its own; the type info goes straight to the base driver.
        /// </summary>
        public PulsarRegistarDriver(EquipTypeInfo equipTypeInfo)
            :base(equipTypeInfo)
        { }

        #endregion CtorAndDtor




        /// <summary>
        /// Returns null for every format except FORMAT_INPUT_TEST. The buffer is read as a UInt32
        /// from offset 0 in the machine's byte order, so it needs at least four bytes.
        /// </summary>
        protected override object ParseSpecificParamInternal(ProcessResponseData data, byte[] buffer, TypeCode dataTypeCode)
        {
            if (data.EquipTask.ReqParam.Format == FORMAT_INPUT_TEST)
            {
                // Subtraction binds tighter than the shift, so this is 1 << (ReadCode - 1);
                // ReadCode 1 tests bit 0.
                uint byteToSet = (uint)1 << data.EquipTask.ReqParam.ReadCode - 1;
                // Example: ReadCode 3 gives mask 4, and a buffer value of 5 gives 5 & 4 = 4, so 1
                // is returned.
                if ((BitConverter.ToUInt32(buffer, 0) & byteToSet) == byteToSet)
                {
                    return 1;
                }
                else
                {
                    return 0;
                }
            }
            return null;
        }

        /// <summary>
        /// Only unit code 36 yields a unit. The parameter number then tells the kind: channel
        /// number plus 1000 asks for the integral unit and plus 1100 for the rate unit. For channel
        /// 2 that means 1002 and 1102; anything else returns null.
        /// </summary>
        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.MeasureUnitCode == 36)
            {
                // Единица измерения интеграла
                if (data.EquipTask.ReqParam.ParamNumber == data.EquipTask.ReqParam.ChannelNumber + 1000)
                {
                    int meausureUnitValue;
                    var intMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();

                    // If the setting does not parse, the value stays 0 and is matched like any
                    // other unit code; if nothing matches, null is returned.
                    Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{data.EquipTask.ReqParam.ChannelCode.ToString()}"], out meausureUnitValue);
                    // Units are matched by casting their Type to int and comparing it with the
                    // setting value.
                    return intMeasureUnits.FirstOrDefault(item => (int)item.Type == meausureUnitValue);
                }

                // Единица измерения экспресса
                else if (data.EquipTask.ReqParam.ParamNumber == data.EquipTask.ReqParam.ChannelNumber + 1100)
                {
                    int meausureUnitValue;
                    // The rate branch starts from the same integral list and setting key, so both
                    // branches depend on the UnitCode setting of the channel.
                    var intMeasureUnits = MeasureUnitHelper.GetIntegralMeasureUnits();

                    Int32.TryParse(data.EquipTask.Equip.EquipDef.Settings[$"UnitCode{data.EquipTask.ReqParam.ChannelCode.ToString()}"], out meausureUnitValue);
                    var integralUnit = intMeasureUnits.FirstOrDefault(item => (int)item.Type == meausureUnitValue);
                    // Without a matching integral unit no rate unit can be derived.
                    if (integralUnit == null) return null;

                    MeasureUnitInfo vigrUnit = null;
                    var unitName = integralUnit.Name;
                    var unitGroup = integralUnit.Group;

                    // The rate unit is derived from the integral unit: a name ending in "*ч" loses
                    // its last two characters, and any other name gets "/ч" appended.
                    if (integralUnit.Name.Contains("*ч"))
                    {
                        // The search runs in the expense group that matches the integral unit's
                        // group. For example "кВт*ч" becomes "кВт", while "м3" in the other branch
                        // becomes "м3/ч".
                        vigrUnit = MeasureUnitHelper.FindMeasureUnit(unitName.Substring(0, unitName.Length - 2), MeasureUnitHelper.GetExpenseMeasureUnitGroup(unitGroup), false);
                    }
                    else
                    {
                        vigrUnit = MeasureUnitHelper.FindMeasureUnit(unitName + "/ч", MeasureUnitHelper.GetExpenseMeasureUnitGroup(unitGroup), false);
                    }
                    return vigrUnit;
                }

            }
            return null;
        }

        protected override IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            var result = new List<string>();
            IEnumerable<TableFieldInfo> tableFieldInfos = new List<TableFieldInfo>();

            List<TableFieldInfo> fullFieldList = new List<TableFieldInfo>();

            // Only fields with both StoreNatural and DataTypeRealDevice set are kept, taken from
            // the table keyed by the request Id.
            fullFieldList = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();

            object dataValue = null;
            PulsarTagInfo tagInfo = (PulsarTagInfo)data.EquipTask.Tag;

            // The first matching field is left out of the result.
            foreach (var info in fullFieldList.Skip(1))
            {
                if (info.DataTypeRealDevice == null || info.StoreNatural == null) continue;

                // Fields with no stored response are skipped, so the result can be shorter than
                // the field list. Item2 holds the raw bytes, which are copied before decoding from
                // offset 0 by the field's device type code.
                if (tagInfo.ArchiveResponsesDictionary.TryGetValue(info, out var list))
                {
                    var bytes = new byte[list.Item2.Length];
                    Array.Copy(list.Item2, bytes, list.Item2.Length);

                    var typeCode = Type.GetTypeCode(info.DataTypeRealDevice.Type);
                    if (typeCode != TypeCode.Empty) dataValue = bytes.GetRawDataValue(0, typeCode);
                    result.Add(ConvertDataValueToStrValue(dataValue, true));
                }
            }
            return result;
        }

    }
}
