/*
 * Describes one meter type to the data layer. The constructor registers its capabilities, its
 * setting parameters and one measure system with three channels. It also registers two status-word
 * event groups and an hourly and a daily archive table, each keyed by a name or a numeric id.
 * Base-class callbacks later look those registrations up again: OnDefineTable builds each
 * archive's field layout by fetching measure params by name, and OnGetEquipEvents labels the bits
 * of the two status-word groups. OnProcessEquipSettingResponses copies the values read for the
 * settings into the settings store, which OnCheckEquipSettings and OnGetSoftwareVersion then read
 * back. Names and ids are the shared keys between these methods, so a name or id changed in one
 * place must be changed everywhere else it is used.
 */
using System;
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>Прибор Магика</summary>
    public sealed class EquipTypeInfo_Magika : EquipTypeInfoGallezaModbus
    {
        /// <summary>
        /// Internal, so only code in this assembly creates the type, and settings pass unchanged to
        /// the Modbus base. The definitions run in a fixed order because later steps read what
        /// earlier ones registered: the event groups near the end index MeasureParams by names
        /// added just before them.
        /// </summary>
        internal EquipTypeInfo_Magika(EquipTypeInfoSettings settings) : base(settings)
        {
            // The flags are combined bitwise, so dropping either one removes that capability for
            // this device type.
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            DefineProtocol(0, "Д2");

            // Set explicitly here, so equal requests are not merged for this device whatever the
            // base class default is.
            AllowEqualRequestMerge = false;

            DefaultBusAddress = 1;

            // Each setting carries a numeric param id. OnProcessEquipSettingResponses matches
            // replies by that same id, so the ids here and the cases in its switch must stay in
            // step.
            DefineSettings(new EquipSettingParam(156034, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            // Both unit codes are read-only and are filled from device replies.
            // OnCheckEquipSettings reports NoSettings when either one is null.
            DefineSettings(new EquipSettingParam(156001, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Программная версия", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            DefineSettings(new EquipSettingParam(156002, EquipSettingParamPurposeEnum.All, null, "UnitCode2", "Аппаратная версия", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // Version is defined with the same id as UnitCode2, and the response handler writes
            // that single reply to both keys. The list offers one entry, keyed "0".
            DefineSettings(new EquipSettingParam(156002, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("0", "Магика");

            // The scheme system types are OR-ed flags describing which kinds of system this device
            // can serve.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Time is the only param registered without a measure system or channel.
            DefineMeasureParam(new MeasureParam("Time", CommonParamEnum.DateTime));

            // A single system with id 1 carries the time counters, the totals, M4, t4 and both
            // status words. The channels created below also point back to it.
            var measureSystemTotal = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(measureSystemTotal);
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tnorm", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tnorm_ГВС", CommonParamGroupEnum.TimeWork));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tmin", CommonParamGroupEnum.TimeGLessGmin));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tmax", CommonParamGroupEnum.TimeGMoreGmax));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tdelta", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tdelta_ГВС", CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures));
            // Tfull is the only param marked with SetIsNoDefault, and both archive layouts still
            // include it.
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tfull", CommonParamGroupEnum.TimeWork).SetIsNoDefault());
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tsuh", CommonParamGroupEnum.TimeIdleStatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tavaria", CommonParamGroupEnum.TimeIdleSensorFailure));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Tavaria_ГВС", CommonParamGroupEnum.TimeIdleSensorFailure));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Terror", CommonParamGroupEnum.TimeIdleStatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Min", CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Mout", CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Min_ГВС", CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Mout_ГВС", CommonParamEnum.Weight));

            // One group holds all three channels.
            var measureChannelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(measureChannelGroup);

            MeasureChannel measureChannel = null;

            // Creates channels 1 to 3. Each accepts the same list of scheme channel types and gets
            // four params whose names end in the channel number; for example, i = 2 gives M2, t2,
            // P2 and Q2. OnDefineTable looks these up by exactly those names.
            for (int i = 1; i <= 3; i++)
            {
                measureChannel = new MeasureChannel(measureChannelGroup, i, string.Format("Канал {0}", i), measureSystemTotal, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.SO_out_rev, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
                DefineMeasureChannel(measureChannel);
                DefineMeasureParam(new MeasureParam(measureChannel, "M" + i, CommonParamEnum.Weight));
                DefineMeasureParam(new MeasureParam(measureChannel, "t" + i, CommonParamEnum.Temperature));
                DefineMeasureParam(new MeasureParam(measureChannel, "P" + i, CommonParamEnum.Pressure));
                DefineMeasureParam(new MeasureParam(measureChannel, "Q" + i, CommonParamEnum.ThermalEnergy));
            }

            // M4 and t4 belong to the system rather than to a channel, since only three channels
            // exist. OnDefineTable still uses them next to M1–M3 and t1–t3.
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "M4", CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "t4", CommonParamEnum.Temperature));

            // ErrorCode and Mode must be defined before the event-group calls below, which fetch
            // them from MeasureParams by these names.
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "ErrorCode", CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(measureSystemTotal, "Mode", CommonParamEnum.StatusWord));

            // Each status-word param gets an event group of the same name with bit-number style.
            // OnGetEquipEvents matches these group names to label the bits.
            DefineEquipEventGroup(MeasureParams["ErrorCode"], new EquipEventGroup("ErrorCode", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Mode"], new EquipEventGroup("Mode", BitNumberStyleEnum.BitNumber));

            // These table ids must match the cases in OnDefineTable; for any other id, that method
            // adds no fields.
            DefineTable(new TableInfo(156032, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2616, 64), null, null);   // часовых 2616
            DefineTable(new TableInfo(156033, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 366, 64), null, null);     // суточных 366
        }

        /// <summary>
        /// Any non-blank version maps to group 0, so every version string is treated alike. Null,
        /// empty or whitespace gives -1, which OnCheckEquipSettings turns into NoVersion. For
        /// example, "" gives -1 and "1.0" gives 0.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            else
                return 0;
        }

        /// <summary>
        /// Replies are matched by ParamId to the ids defined in the constructor. Only the first
        /// parsed value of each reply is kept, and replies with other ids are parsed but then
        /// ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var request in responses)
            {
                var resp = ResponseData.Parse(request);
                switch (request.ParamId)
                {
                    case 156001:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = resp.Values[0];
                        break;
                    // One reply fills both UnitCode2 and Version because both settings are defined
                    // with this id.
                    case 156002:
                        esProcessInfo.EquipSettingsInfo["UnitCode2"] = resp.Values[0];
                        esProcessInfo.EquipSettingsInfo["Version"] = resp.Values[0];
                        break;
                    case 156034:
                        // The serial number goes into TempData rather than the main settings
                        // dictionary, so it is not among the keys OnCheckEquipSettings checks.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = resp.Values[0];
                        break;
                }
            }
        }

        ///<summary>Получает строку, представляющую версию ПО прибора</summary>
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Reads the value that OnProcessEquipSettingResponses stored from the reply with id
            // 156001.
            return equipSettingsInfo["UnitCode1"];
        }

        ///<summary>Проверяет параметры</summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // result starts at Ok and each failing check adds its flag with |=, so both problems
            // can be reported at once. For example, a blank version together with a null UnitCode2
            // yields Ok | NoVersion | NoSettings.
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            // Either missing unit code is enough to add NoSettings; the serial number is not
            // checked here.
            if (equipSettings["UnitCode1"] == null || equipSettings["UnitCode2"] == null)
                result |= EquipSettingsCheckResultEnum.NoSettings;
            return result;
        }

        /// <summary>
        /// Called for the tables the constructor defined, with the switch choosing a layout by
        /// table param id. Fields appear in args in the order they are added. Each measure param is
        /// fetched by the name registered in the constructor, so renaming a param there means
        /// renaming it here too.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                case 156032: //Часовые
                    // Time is a plain DateTime field with no measure param, and it comes first in
                    // both layouts.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    // Hourly time counters are read as Byte and widened to Double. The daily table
                    // below stores the same counters as Int16 or Int32.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType()));
                    // Status words go through DefineEventPair rather than DefineMakeTotal, as Byte
                    // fields with no unit.
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode", TableFieldDataType.Byte, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdelta"], "Tdelta", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tfull"], "Tfull", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tsuh"], "Tsuh", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tavaria"], "Tavaria", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror"], "Terror", MeasureUnitTypeEnum.Minute, TableFieldDataType.Byte, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Mode"], "Mode", TableFieldDataType.Byte, new RealDeviceDataType()));
                    // Energies Q1–Q3 in gigacalories and masses M1–M4 in tons are read as Float
                    // and widened to Double.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));

                    // Temperatures and pressures are added directly with Fields.Add instead of
                    // through DefineMakeTotal.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    break;
                // The daily layout repeats the hourly kinds of fields and adds the ГВС counters,
                // the in and out masses, and the _итог fields. Here Tnorm and Tfull are Int32,
                // while the other time counters are Int16.
                case 156033: //Суточные
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmin"], "Tmin", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tmax"], "Tmax", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdelta"], "Tdelta", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tfull"], "Tfull", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tsuh"], "Tsuh", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tavaria"], "Tavaria", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Terror"], "Terror", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode", TableFieldDataType.Byte, new RealDeviceDataType()));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["Mode"], "Mode", TableFieldDataType.Byte, new RealDeviceDataType()));
                    args.DefineEventPair(new TableFieldInfo(MeasureParams["ErrorCode"], "ErrorCode_ГВС", TableFieldDataType.Byte, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tnorm_ГВС"], "Tnorm_ГВС", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tavaria_ГВС"], "Tavaria_ГВС", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tdelta_ГВС"], "Tdelta_ГВС", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int16, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Q3"], "Q3", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M2"], "M2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M3"], "M3", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M4"], "M4", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t2"], "t2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t3"], "t3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["t4"], "t4", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P2"], "P2", MeasureUnitTypeEnum.AtmospherePressure, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));

                    // Mout, Min and their ГВС variants appear only in the daily table.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mout"], "Mout", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Mout_ГВС"], "Mout_ГВС", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Min"], "Min", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Min_ГВС"], "Min_ГВС", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()));

                    // The _итог fields reuse the M and Q params under new field names and go
                    // through DefineMakeDelta, with ZeroValue_Int32 as the integrator maximum.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()), TableIntegratorMaxValue.ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M2"], "M2_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()), TableIntegratorMaxValue.ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M3"], "M3_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()), TableIntegratorMaxValue.ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M4"], "M4_итог", MeasureUnitTypeEnum.Ton, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()), TableIntegratorMaxValue.ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q1"], "Q1_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()), TableIntegratorMaxValue.ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q2"], "Q2_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()), TableIntegratorMaxValue.ZeroValue_Int32);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Q3"], "Q3_итог", MeasureUnitTypeEnum.GigaCalorie, TableFieldDataType.Float, TableFieldDataType.Double, new RealDeviceDataType()), TableIntegratorMaxValue.ZeroValue_Int32);

                    // The three running time totals instead get a fixed integrator maximum of
                    // 16777216, cast to TableIntegratorMaxValue.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm"], "Tnorm_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double, new RealDeviceDataType()), (TableIntegratorMaxValue)16777216d);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tnorm_ГВС"], "Tnorm_ГВС_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double, new RealDeviceDataType()), (TableIntegratorMaxValue)16777216d);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tfull"], "Tfull_итог", MeasureUnitTypeEnum.Minute, TableFieldDataType.Int32, TableFieldDataType.Double, new RealDeviceDataType()), (TableIntegratorMaxValue)16777216d);
                    break;
            }
        }

        /// <summary>
        /// Called once per event group, with names matching the groups created in the constructor.
        /// Each number passed is a bit number, since both groups use BitNumber style. ErrorCode
        /// labels bits 0 to 7, while Mode labels bits 0 to 5 and bit 7, with no entry for bit 6.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name == "ErrorCode")
            {
                args.DefineEquipEvent(0, "Зарегистрирован расход больше максимального");
                args.DefineEquipEvent(1, "Зарегистрирован расход меньше минимального");
                args.DefineEquipEvent(2, "Разность температур меньше минимума");
                args.DefineEquipEvent(3, "Неисправность при измерении температуры");
                args.DefineEquipEvent(4, "Неисправность при измерении давления");
                args.DefineEquipEvent(5, "Неисправность при измерении расхода");
                args.DefineEquipEvent(6, "Внутренняя ошибка прибора");
                args.DefineEquipEvent(7, "Было выключено питание");
            }
            // A separate if rather than else; a group with any other name gets no events from this
            // method.
            if (args.EquipEventGroup.Name == "Mode")
            {
                args.DefineEquipEvent(0, "ЗИМА");
                args.DefineEquipEvent(1, "ЛЕТО1");
                args.DefineEquipEvent(2, "ЛЕТО2");
                args.DefineEquipEvent(3, "ЛЕТО3");
                args.DefineEquipEvent(4, "ЛЕТО4");
                args.DefineEquipEvent(5, "Зима закрытая");
                args.DefineEquipEvent(7, "СТОП");
            }
        }

        /// <summary>
        /// Every table, hourly or daily, gets StartNextInterval, and tableInfo is not consulted.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }
    }
}
