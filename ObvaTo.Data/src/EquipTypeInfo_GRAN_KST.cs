/*
 * Declares the GRAN_KST device type on top of the Galleza Modbus base: its driver DLL, two
 * settings read from the device, a set of named measure parameters, and two tables. During setting
 * polling, responses for ids 81001 and 81019 are written back. Settings count as incomplete until
 * both the Version and SerialNumber entries are non-null. Table 81002 gets its column layout in
 * OnDefineTable, and that layout refers back to the measure parameters defined in the constructor
 * by name.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_GRAN_KST : EquipTypeInfoGallezaModbus
    {
        internal EquipTypeInfo_GRAN_KST(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The device declares parameter reading and archive reading only.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DriverFileName = "Gran_KST.dll";

            // DefineSettings returns the defined parameter, which lets ReadOnly be set inline. Id
            // 81001 is the same id the response handler below matches to store Version.
            DefineSettings(new EquipSettingParam(81001, EquipSettingParamPurposeEnum.Equip, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(81019, EquipSettingParamPurposeEnum.Equip, null, "SerialNumber", "Заводской номер прибора"));

            // Only Time is given a parameter id here. The other measure parameters are defined by
            // name and common-parameter category alone.
            DefineMeasureParam(new MeasureParam("Time", 81000, new[] { CommonParamEnum.DateTime }));
            // These names are looked up again through MeasureParams["..."] in OnDefineTable. Each
            // string must match there character for character, or the lookup fails.
            DefineMeasureParam(new MeasureParam("Траб", new[] { CommonParamEnum.TimeWork }));
            DefineMeasureParam(new MeasureParam("Tогр", new[] { CommonParamEnum.TimeIdle }));
            DefineMeasureParam(new MeasureParam("Тавр", new[] { CommonParamEnum.TimeIdle }));
            DefineMeasureParam(new MeasureParam("tнар", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("tпр", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("tобр", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("tгвс", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("tобрТС", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("tнарв", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("tпрв", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("tобрв", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("tгвсв", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("tобрТСв", new[] { CommonParamEnum.Temperature }));
            DefineMeasureParam(new MeasureParam("Q1", new[] { CommonParamEnum.ExpenseVolume }));

            // Table 81002 is time-keyed and tied to the hourly archive. It is also the only table
            // whose columns OnDefineTable adds.
            DefineTable(new TableInfo(81002, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour));
            // Index-keyed table with no archive type. OnDefineTable adds no fields for it.
            DefineTable(new TableInfo(81003, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 65535, 0));
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // A null Version or SerialNumber ORs NoSettings into Ok. The check reason is ignored.
            if (equipSettings["Version"] == null || equipSettings["SerialNumber"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;

            return result;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Only the first parsed value of each response is used, and responses with other
            // ParamIds are skipped.
            foreach (RequestDef def in responses)
            {
                ResponseData responseData = ResponseData.Parse(def);

                switch (def.ParamId)
                {
                    case 81001:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 81019:
                        // The serial number goes into TempData, not into the settings map that
                        // Version is written to and that OnCheckEquipSettings reads.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                }
            }
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Only table 81002 gets columns, and the order of the calls below is the column order.
            if (args.Table.ParamId == 81002)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // Running-time and idle-time counters go through DefineMakeTotal rather than
                // Fields.Add. They are declared in seconds, with Int32 and Double data types.
                args.DefineMakeTotal(new TableFieldInfo("Траб", MeasureUnitTypeEnum.Second, TableFieldDataType.Int32, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo("Tогр", MeasureUnitTypeEnum.Second, TableFieldDataType.Int32, TableFieldDataType.Double));
                args.DefineMakeTotal(new TableFieldInfo("Тавр", MeasureUnitTypeEnum.Second, TableFieldDataType.Int32, TableFieldDataType.Double));
                // These columns reuse the measure parameter of the same name and are all stored as
                // Celsius doubles.
                args.Fields.Add(new TableFieldInfo(MeasureParams["tнар"], "tнар", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tпр"], "tпр", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tобр"], "tобр", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tгвс"], "tгвс", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tобрТС"], "tобрТС", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                // Q1 is the only flow column. Like the time counters it is registered with
                // DefineMakeTotal, and its unit is cubic metres per hour.
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tнарв"], "tнарв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tпрв"], "tпрв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tобрв"], "tобрв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tгвсв"], "tгвсв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                args.Fields.Add(new TableFieldInfo(MeasureParams["tобрТСв"], "tобрТСв", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double));
                // The two final columns are plain Int16 fields with no measure parameter and no
                // unit.
                args.Fields.Add(new TableFieldInfo("Отказы", TableFieldDataType.Int16));
                args.Fields.Add(new TableFieldInfo("Отклонения", TableFieldDataType.Int16));
            }
        }
    }
}
