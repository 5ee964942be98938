/*
 * Converts Pulsar device responses into measure units and archive strings for one equipment type,
 * as a specialisation of PulsarBaseDriver. Unit lookup reads the requested parameter and the
 * equipment's unit settings. Archive parsing walks the configured table fields in order and
 * decodes the raw responses that earlier requests stored in the task's PulsarTagInfo tag.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DevExpress.Xpo;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class PulsarGPRS_GSMDriver : PulsarBaseDriver
    {
        public PulsarGPRS_GSMDriver(EquipTypeInfo equipTypeInfo) : base(equipTypeInfo) { }

        /// <summary>
        /// Always returns null, so this driver decodes no device-specific parameter whatever the
        /// buffer or type code.
        /// </summary>
        protected override object ParseSpecificParamInternal(ProcessResponseData data, byte[] buffer, TypeCode dataTypeCode)
        {
            return null;
        }

        /// <summary>
        /// Only measure unit code 0x24 yields a unit. Parameter numbers 0x3E9, 0x3EA and 0x3ED read
        /// the Units3, Units4 and Units7 settings and match them against the integral units. Any
        /// other code or number returns null.
        /// </summary>
        protected override MeasureUnitInfo OnGetMeasureUnitInfo(ProcessResponseData data)
        {
            if (data.EquipTask.ReqParam.MeasureUnitCode == 0x24)
            {
                if (data.EquipTask.ReqParam.ParamNumber == 0x3E9)
                {
                    // FirstOrDefault returns null when the setting value matches no integral unit
                    // type.
                    return MeasureUnitHelper.GetIntegralMeasureUnits().FirstOrDefault(item => item.Type == (MeasureUnitTypeEnum)data.EquipTask.Equip.EquipDef.Settings.Units3);
                }
                if (data.EquipTask.ReqParam.ParamNumber == 0x3EA)
                {
                    return MeasureUnitHelper.GetIntegralMeasureUnits().FirstOrDefault(item => item.Type == (MeasureUnitTypeEnum)data.EquipTask.Equip.EquipDef.Settings.Units4);
                }
                if (data.EquipTask.ReqParam.ParamNumber == 0x3ED)
                {
                    return MeasureUnitHelper.GetIntegralMeasureUnits().FirstOrDefault(item => item.Type == (MeasureUnitTypeEnum)data.EquipTask.Equip.EquipDef.Settings.Units7);
                }
                if (data.EquipTask.ReqParam.ParamNumber == 0x3EB)
                {
                    // A setting of 1 returns Pa directly. Any other value is matched by type
                    // within the pressure group.
                    if (data.EquipTask.Equip.EquipDef.Settings.Units5 == 1)
                    {
                        return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Pa];
                    }
                    var measUnitGroupInfo = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure, false);
                    return measUnitGroupInfo.MeasureUnits.FirstOrDefault(item => item.Type == (MeasureUnitTypeEnum)data.EquipTask.Equip.EquipDef.Settings.Units5);
                }
                if (data.EquipTask.ReqParam.ParamNumber == 0x3EC)
                {
                    if (data.EquipTask.Equip.EquipDef.Settings.Units6 == 1)
                    {
                        return MeasureUnitHelper.MeasureUnits[MeasureUnitTypeEnum.Pa];
                    }
                    var measUnitGroupInfo = MeasureUnitHelper.FindMeasureUnitGroup(MeasureUnitGroupTypeEnum.Pressure, false);
                    return measUnitGroupInfo.MeasureUnits.FirstOrDefault(item => item.Type == (MeasureUnitTypeEnum)data.EquipTask.Equip.EquipDef.Settings.Units6);
                }
            }
            return null;
        }

        /// <summary>
        /// Yields one string per qualifying field that has a stored response, in table order, so
        /// the result can be shorter than the field list.
        /// </summary>
        protected override IEnumerable<string> ParseArchive(ProcessResponseData data)
        {
            var strings = new List<string>();

            // Keeps only fields that have both StoreNatural and a device data type; the checks
            // inside the loop repeat this filter.
            var fieldsTable = EquipTypeInfo.Tables[data.EquipTask.ReqParam.Id].Fields.Where(info => info.StoreNatural != null && info.DataTypeRealDevice != null).ToList();

            object dataValue = null;
            var pulsarTag = (PulsarTagInfo)data.EquipTask.Tag;

            TableFieldInfo fieldInfo;
            // Skip(1) drops the first qualifying field: for fields A, B and C, only B and C can
            // produce strings.
            foreach (var tableFieldInfo in fieldsTable.Skip(1))
            {
                fieldInfo = tableFieldInfo;
                if (fieldInfo.DataTypeRealDevice != null)
                {
                    if ((fieldInfo.StoreNatural != null) && pulsarTag.ArchiveResponsesDictionary.TryGetValue(fieldInfo, out var tuple))
                    {
                        // The decode reads from a copy, so the tag's stored buffer is not touched.
                        var newArray = new byte[tuple.Item2.Length];
                        Array.Copy(tuple.Item2, newArray, tuple.Item2.Length);

                        var dt = Type.GetTypeCode(fieldInfo.DataTypeRealDevice.Type);
                        // For TypeCode.Object no raw value is read here, so dataValue is null.
                        if (dt != TypeCode.Object)
                        {
                            // Decodes from offset 0 using the type code of the device data type.
                            dataValue = VspCommonHelper.GetRawDataValue(newArray, 0, dt);
                        }
                        else
                        {
                            dataValue = null;
                        }

                        strings.Add(ConvertDataValueToStrValue(dataValue, true));
                    }
                }
            }

            // Returns an empty list when no field has a stored response.
            return strings;

        }

    }

}
