/*
 * Describes one metering device type to the framework: the constructor registers its capabilities,
 * setting parameters, a single measure system with three channels, a status-word event group and
 * three time-keyed archive tables. The overrides then build each table's field list, check and
 * fill device settings from parsed responses, pick heat units, and remap the hourly table's
 * combined columns into per-channel values according to the Mode setting. The overrides look up
 * measure params by the names "t1", "V3", "Q", "НС" and so on, so those names must stay in step
 * with the constructor. Table and setting ids such as 34802 and 34805 also appear in several
 * methods and must match everywhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_SPT941 : EquipTypeInfoM4
    {
        /// <summary>
        /// The order matters: "НС" and the per-channel params must be defined before the event
        /// group and tables, because those steps and the later OnDefineTable look them up in
        /// MeasureParams by name.
        /// </summary>
        internal EquipTypeInfo_SPT941(EquipTypeInfoSettings settings) : base(settings)
        {
            // Description
            ConnectionTypeEnum supportedConnections = ConnectionTypeEnum.ASDV;

            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;
            this.SetConnectionType(supportedConnections, ConnectionTypeCaseEnum.All);
            this.DataBufferSize = 69;

            // Settings
            this.DefineSettings(new EquipSettingParam(34801, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // The setting ids here are the same ones switched on in
            // OnProcessEquipSettingResponses. The serial number response goes into TempData there
            // rather than into the settings indexer used for the other three.
            this.DefineSettings(new EquipSettingParam(34800, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            {
                EquipSettingParam val;
                // The list keys "0" and "1" match the two cases GetTableFieldSettings handles when
                // it switches on equipSettings.Units1 to choose GigaCalorie or GigaJoule.
                val = this.DefineSettings(new EquipSettingParam(34805, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Единицы измерения тепла и давления", EquipSettingParamValueTypeEnum.List));
                val.values.Add("0", "Гкал, кгс/см2");
                val.values.Add("1", "ГДж, МПа");
                // Mode keys are the strings "0" to "9", and OnMakePresentRowBegin switches on
                // exactly these strings. A stored value outside this set leaves the hourly row's
                // per-channel fields unassigned.
                val = this.DefineSettings(new EquipSettingParam(34804, EquipSettingParamPurposeEnum.Equip, null, "Mode", "Схема потребления", EquipSettingParamValueTypeEnum.List));
                val.values.Add("0", "СП0");
                val.values.Add("1", "СП1");
                val.values.Add("2", "СП2");
                val.values.Add("3", "СП3");
                val.values.Add("4", "СП4");
                val.values.Add("5", "СП5");
                val.values.Add("6", "СП6");
                val.values.Add("7", "СП7");
                val.values.Add("8", "СП8");
                val.values.Add("9", "СП9");
            }

            // Scheme
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS
                | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Params
            this.DefineMeasureParam(new MeasureParam("Time", 77505, CommonParamEnum.DateTime));

            MeasureSystem tvRichMeasureSystem = new MeasureSystem(1, "ТВ");
            this.DefineMeasureSystem(tvRichMeasureSystem);

            // Unlike "НС" below, "Ти" and "Q" get no device param id here. They appear only as
            // table columns, tied to these params by OnDefineTable.
            this.DefineMeasureParam(new MeasureParam(tvRichMeasureSystem, "Ти", CommonParamGroupEnum.TimeWork));
            // "НС" is the binary status word read by id 34837. The same param anchors the event
            // group defined below and the event-pair column in every table layout.
            this.DefineMeasureParam(new MeasureParam(tvRichMeasureSystem, "НС", 34837, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineMeasureParam(new MeasureParam(tvRichMeasureSystem, "Q", CommonParamGroupEnum.ThermalEnergyConsumed));

            MeasureChannelGroup commonMeasureChannelGroup = new MeasureChannelGroup();
            this.DefineMeasureChannelGroup(commonMeasureChannelGroup);
            // Creates channels 1 to 3, each accepting the same list of scheme channel types.
            // OnGetEquipEvents later finds them again by their Number.
            for (int chN = 1; chN <= 3; chN++)
            {
                MeasureChannel measureChannel = new MeasureChannel(commonMeasureChannelGroup, chN, string.Format("Канал {0}", chN), tvRichMeasureSystem,
                    SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);

                this.DefineMeasureChannel(measureChannel);

                // Only channels 1 and 2 get a temperature param (t1, t2). Channel 3 gets just mass
                // and volume, tagged with the consumed groups, so "t3" never exists and must not
                // be looked up.
                if (chN <= 2)
                {
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "t" + chN, CommonParamEnum.Temperature));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "M" + chN, CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "V" + chN, CommonParamEnum.Volume));
                }
                else
                {
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "M" + chN, CommonParamGroupEnum.WeightConsumed, CommonParamEnum.Weight));
                    this.DefineMeasureParam(new MeasureParam(measureChannel, "V" + chN, CommonParamGroupEnum.VolumeConsumed, CommonParamEnum.Volume));
                }
            }

            // Events
            this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // Tables
            this.DefineTable(new TableInfo(34802, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1080, 0), null, null);
            // The day and month tables share one field layout in OnDefineTable. The hourly table
            // 34802 above gets a different layout that includes combined columns.
            this.DefineTable(new TableInfo(34803, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 185, 0), null, null);
            this.DefineTable(new TableInfo(34806, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 48, 0), null, null);

            //  name version / ReqVersion
            VersionAlgorithm = EquipTypeCategoryEnum.M4Data;
            VersionPositions = new int[] { 255, 0 };

            //  name serialnumber / ReqSerialNumber
            SerialNumberAlgorithm = EquipTypeCategoryEnum.M4Data;
            SerialNumberPositions = new int[] { 255, 1 };

        }

        /// <summary>
        /// Every table of this type treats a row's timestamp as the end of its interval; tableInfo
        /// is not consulted.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.EndOfInterval;
        }

        public override int GetFirstStage() => 1;

        /// <summary>
        /// Builds the column list for each table by its param id. An id other than the three
        /// defined in the constructor gets no columns from this method.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            int tableParamId = args.Table.ParamId;

            if (tableParamId == 34802)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                // The "СП" column has no measure param, so it is stored as a plain integer column.
                args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 1, 5, null)));
                // "НС" is added through DefineEventPair rather than Fields.Add, tying the column
                // to the status-word param whose bits OnGetEquipEvents defines.
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 1, 6, null)));
                for (int measureChignN = 1; measureChignN <= 2; measureChignN++)
                {
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t" + measureChignN], "t" + measureChignN, MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.Float));
                }
                // V12, V23, M12 and M23 are raw hourly columns not bound to any measure param.
                // OnMakePresentRowBegin copies them into V1..V3 and M1..M3 depending on Mode.
                args.DefineMakeTotal(new TableFieldInfo("V12", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
                args.DefineMakeTotal(new TableFieldInfo("V23", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
                args.DefineMakeTotal(new TableFieldInfo("M12", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));
                args.DefineMakeTotal(new TableFieldInfo("M23", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));
                for (int measureChignN = 1; measureChignN <= 3; measureChignN++)
                {
                    // In the hourly layout the per-channel V and M columns carry no device data
                    // type, unlike the day/month layout. Their values are assigned in
                    // OnMakePresentRowBegin from the combined columns rather than given a device
                    // type here.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + measureChignN], "V" + measureChignN, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double));
                }
                for (int measureChignN = 1; measureChignN <= 3; measureChignN++)
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + measureChignN], "M" + measureChignN, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double));
                }
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, RealDeviceDataType.Float));
            }
            else if (tableParamId == 34803 || tableParamId == 34806)
            {
                args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                args.Fields.Add(new TableFieldInfo("СП", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 1, 5, null)));
                args.DefineEventPair(new TableFieldInfo(MeasureParams["НС"], "НС", TableFieldDataType.Int32, new RealDeviceDataType(typeof(int), 1, 6, null)));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.Float));
                args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, RealDeviceDataType.Float));
                for (int measureChignN = 1; measureChignN <= 3; measureChignN++)
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V" + measureChignN], "V" + measureChignN, MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, RealDeviceDataType.Float));
                }
                for (int measureChignN = 1; measureChignN <= 3; measureChignN++)
                {
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M" + measureChignN], "M" + measureChignN, MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, RealDeviceDataType.Float));
                }
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q"], "Q", MeasureUnitGroupTypeEnum.ThermalEnergy, TableFieldDataType.Double, RealDeviceDataType.Float));
                args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Ти"], "Ти", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, RealDeviceDataType.Float));
            }
        }

        /// <summary>
        /// Flags are OR-ed onto Ok, so the result stays Ok only when both UnitCode1 and Mode are
        /// present. checkReason does not affect the outcome.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum res = EquipSettingsCheckResultEnum.Ok;

            // UnitCode1 is read through the settings indexer, while Mode uses its own property.
            // This matches how OnProcessEquipSettingResponses stores them.
            if (equipSettings["UnitCode1"] == null || equipSettings.Mode == null)
            {
                res |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return res;
        }

        /// <summary>
        /// Each response is parsed and only its first value is kept. Responses whose ParamId is not
        /// one of the four setting ids fall through the switch and are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<Transport.RequestDef> responses)
        {
            foreach (Transport.RequestDef r in responses)
            {
                ResponseData rd = ResponseData.Parse(r);

                switch (r.ParamId)
                {
                    case 34801:
                        esProcessInfo.EquipSettingsInfo["Version"] = rd.Values[0]; break;

                    case 34800:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rd.Values[0]; break;

                    case 34805:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = rd.Values[0]; break;

                    case 34804:
                        esProcessInfo.EquipSettingsInfo.Mode = rd.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// Overrides the unit only for columns whose unit group is ThermalEnergy, which in these
        /// layouts is the "Q" column. For example, Units1 = 1 returns GigaJoule. Columns without
        /// Settings, other groups, or any other Units1 value return null.
        /// </summary>
        public override TableFieldSettings GetTableFieldSettings(TableFieldInfo tableField, EquipSettingsInfo equipSettings)
        {
            if (tableField.Settings != null)
            {
                if (tableField.Settings.MeasureUnitGroup.Type == MeasureUnitGroupTypeEnum.ThermalEnergy)
                {
                    switch (equipSettings.Units1)
                    {
                        case 0: return new TableFieldSettings(MeasureUnitTypeEnum.GigaCalorie);
                        case 1: return new TableFieldSettings(MeasureUnitTypeEnum.GigaJoule);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Runs only for the hourly table. Each Mode case routes V12/V23 and M12/M23 into the
        /// per-channel fields and nulls the channels that scheme does not use. The other tables
        /// already carry per-channel values, so they need no remapping.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            if (args.Table.ParamId == 34802)
            {
                switch (args.EquipSettings["Mode"])
                {
                    case "0":
                        args.Fields["V1"].Value = args.Fields["V12"].Value;
                        args.Fields["V2"].Value = args.Fields["V23"].Value;
                        args.Fields["V3"].Value = null;
                        args.Fields["M1"].Value = args.Fields["M12"].Value;
                        args.Fields["M2"].Value = args.Fields["M23"].Value;
                        // M3 is derived only when both masses are present; if either is null, M3
                        // becomes null instead of being computed.
                        if (args.Fields["M1"].Value == null || args.Fields["M2"].Value == null)
                        {
                            args.Fields["M3"].Value = null;
                        }
                        else
                        {
                            // Both values are cast to double, so the mass columns must hold boxed
                            // doubles. For example, M1 = 10.5 and M2 = 8.0 give M3 = 2.5.
                            args.Fields["M3"].Value = (double)args.Fields["M1"].Value - (double)args.Fields["M2"].Value;
                        }
                        break;

                    case "1":
                        args.Fields["V1"].Value = args.Fields["V12"].Value;
                        args.Fields["V2"].Value = null;
                        args.Fields["V3"].Value = args.Fields["V23"].Value;
                        args.Fields["M1"].Value = args.Fields["M12"].Value;
                        args.Fields["M2"].Value = args.Fields["M23"].Value;
                        if (args.Fields["M1"].Value == null || args.Fields["M2"].Value == null)
                        {
                            args.Fields["M3"].Value = null;
                        }
                        else
                        {
                            args.Fields["M3"].Value = (double)args.Fields["M1"].Value - (double)args.Fields["M2"].Value;
                        }
                        break;

                    case "2":
                        args.Fields["V1"].Value = null;
                        args.Fields["V2"].Value = args.Fields["V12"].Value;
                        args.Fields["V3"].Value = args.Fields["V23"].Value;
                        args.Fields["M1"].Value = args.Fields["M12"].Value;
                        args.Fields["M2"].Value = args.Fields["M23"].Value;
                        if (args.Fields["M1"].Value == null || args.Fields["M2"].Value == null)
                        {
                            args.Fields["M3"].Value = null;
                        }
                        else
                        {
                            args.Fields["M3"].Value = (double)args.Fields["M1"].Value - (double)args.Fields["M2"].Value;
                        }
                        break;

                    // Modes "3" and "4" map identically: channels 1 and 2 get the combined
                    // columns, and channel 3 gets neither volume nor mass.
                    case "3":
                        args.Fields["V1"].Value = args.Fields["V12"].Value;
                        args.Fields["V2"].Value = args.Fields["V23"].Value;
                        args.Fields["V3"].Value = null;
                        args.Fields["M1"].Value = args.Fields["M12"].Value;
                        args.Fields["M2"].Value = args.Fields["M23"].Value;
                        args.Fields["M3"].Value = null;
                        break;

                    case "4":
                        args.Fields["V1"].Value = args.Fields["V12"].Value;
                        args.Fields["V2"].Value = args.Fields["V23"].Value;
                        args.Fields["V3"].Value = null;
                        args.Fields["M1"].Value = args.Fields["M12"].Value;
                        args.Fields["M2"].Value = args.Fields["M23"].Value;
                        args.Fields["M3"].Value = null;
                        break;

                    // In mode "5" channel 2 is empty, and the second combined column feeds channel
                    // 3 for both volume and mass.
                    case "5":
                        args.Fields["V1"].Value = args.Fields["V12"].Value;
                        args.Fields["V2"].Value = null;
                        args.Fields["V3"].Value = args.Fields["V23"].Value;
                        args.Fields["M1"].Value = args.Fields["M12"].Value;
                        args.Fields["M2"].Value = null;
                        args.Fields["M3"].Value = args.Fields["M23"].Value;
                        break;

                    // Mode "6" shifts both combined columns up one channel, leaving channel 1
                    // empty.
                    case "6":
                        args.Fields["V1"].Value = null;
                        args.Fields["V2"].Value = args.Fields["V12"].Value;
                        args.Fields["V3"].Value = args.Fields["V23"].Value;
                        args.Fields["M1"].Value = null;
                        args.Fields["M2"].Value = args.Fields["M12"].Value;
                        args.Fields["M3"].Value = args.Fields["M23"].Value;
                        break;

                    // Mode "7" keeps only channel 1; the second combined column is discarded.
                    case "7":
                        args.Fields["V1"].Value = args.Fields["V12"].Value;
                        args.Fields["V2"].Value = null;
                        args.Fields["V3"].Value = null;
                        args.Fields["M1"].Value = args.Fields["M12"].Value;
                        args.Fields["M2"].Value = null;
                        args.Fields["M3"].Value = null;
                        break;

                    // Mode "8" keeps both volumes but only channel 1's mass.
                    case "8":
                        args.Fields["V1"].Value = args.Fields["V12"].Value;
                        args.Fields["V2"].Value = args.Fields["V23"].Value;
                        args.Fields["V3"].Value = null;
                        args.Fields["M1"].Value = args.Fields["M12"].Value;
                        args.Fields["M2"].Value = null;
                        args.Fields["M3"].Value = null;
                        break;

                    // Mode "9" keeps the volumes for channels 1 and 2 but nulls every mass field.
                    case "9":
                        args.Fields["V1"].Value = args.Fields["V12"].Value;
                        args.Fields["V2"].Value = args.Fields["V23"].Value;
                        args.Fields["V3"].Value = null;
                        args.Fields["M1"].Value = null;
                        args.Fields["M2"].Value = null;
                        args.Fields["M3"].Value = null;
                        break;
                }
            }
        }

        /// <summary>
        /// Defines the status-word bits only for groups whose name starts with "НС". Each bit
        /// number passed to DefineEquipEvent is the bit index, since the group uses
        /// BitNumberStyleEnum.BitNumber.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Building the map with ToDictionary requires channel numbers to be unique. The
                // lookups below expect channels 1 and 2 from the constructor's loop to exist.
                Dictionary<int, MeasureChannel> measureChannelsByNumber = MeasureChannels.ToDictionary(it => it.Number);
                args.DefineEquipEvent(0, "Разряд батареи (Uб < 3,1 В)").DefineMeaning(CommonEventTypeEnum.LowBattery_Equip);
                args.DefineEquipEvent(1, "Выход температуры на ТС1 за диапазон 0-176 С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelsByNumber[1]);
                args.DefineEquipEvent(2, "Выход температуры на ТС2 за диапазон 0-176 С").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_Temperature, measureChannelsByNumber[2]);
                // Bit 3 gets a description but no mapped meaning, so it has no common event type
                // attached.
                args.DefineEquipEvent(3, "Перегрузка цепи питания ВС (ток > 5,8 мА)");
                // Bit 4 is tied to channels 1 and 2 together, passed as an array.
                args.DefineEquipEvent(4, "Масса М3 (ГВС) меньше минус 0,04 М1").DefineMeaning(CommonEventTypeEnum.ReverseMoreDirect_ExpenseWeight, new MeasureChannelBase[] { measureChannelsByNumber[1], measureChannelsByNumber[2] });
                // Bit 5 is tied to the "Q" measure param rather than to a channel.
                args.DefineEquipEvent(5, "Отрицательная тепловая энергия").DefineMeaning(CommonEventTypeEnum.Minus_ThermalEnergyConsumed, MeasureParams["Q"]);
            }
        }
    }
}
