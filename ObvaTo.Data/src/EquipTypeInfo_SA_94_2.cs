/*
 * Describes one device type for the framework. The constructor registers two setting requests
 * (version and serial number), a "ТС" measure system, three standalone parameters, three channels
 * with their per-channel parameters, and three archive tables. OnDefineTable then lays out the
 * fields of each table, identified by the table ids registered in the constructor, and finds
 * parameters through MeasureParams by the names the constructor gave them, so the two places must
 * agree. Device replies to the setting requests are routed by parameter id into the settings
 * object, and the settings check flags a blank version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;


namespace ObvaTo.Data
{
    /// <summary>
    /// Archive and parameter ids here are fixed device request ids; the same ids reappear in the
    /// switch statements below.
    /// </summary>
    public class EquipTypeInfo_SA_94_2 : EquipTypeInfo_SA_94_Base
    {
        public EquipTypeInfo_SA_94_2(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // Registers the version (119265) and serial number (119250) requests whose replies
            // OnProcessEquipSettingResponses handles.
            DefineEquipSettings();

            // Archive ids per channel, indexed by channel number minus one; Q, V and p hold two
            // entries, so only channels 1 and 2 get them, while T holds three, one per channel.
            int[] archiveQ = new int[] { 119251, 119252 };
            int[] archiveT = new int[] { 119253, 119254, 119255 };
            int[] archiveVu = new int[] { 119259, 119260 };
            int[] archivePu = new int[] { 119263, 119264 };

            // Параметры
            MeasureSystem measureSystemTc = new MeasureSystem(1, "ТС");
            DefineMeasureSystem(measureSystemTc);

            // Time is tied to neither the measure system nor a channel.
            DefineMeasureParam(new MeasureParam("Time", 119261, CommonParamEnum.DateTime));
            // These four belong to the whole "ТС" system rather than to a channel.
            DefineMeasureParam(new MeasureParam(measureSystemTc, "dt", 119256, CommonParamGroupEnum.DifferenceOfTemperatures));
            DefineMeasureParam(new MeasureParam(measureSystemTc, "P", 119257, CommonParamGroupEnum.ThermalPowerSystem));
            DefineMeasureParam(new MeasureParam(measureSystemTc, "E", 119258, CommonParamGroupEnum.ThermalEnergyConsumed));
            DefineMeasureParam(new MeasureParam(measureSystemTc, "Tраб", 119262, CommonParamGroupEnum.TimeWork));

            MeasureChannelGroup group = new MeasureChannelGroup();
            DefineMeasureChannelGroup(group);
            // Channel numbers start at 1, which is why the array lookups below subtract one.
            for (int i = 1; i <= 3; i++)
            {
                // Every channel accepts the same seven scheme channel types, so any channel can be
                // assigned to any of them.
                MeasureChannel channel = new MeasureChannel(group, i, string.Format("Канал {0}", i), measureSystemTc,
                    SchemeChannelTypeEnum.SO_in,
                    SchemeChannelTypeEnum.SO_out,
                    SchemeChannelTypeEnum.GVS_in,
                    SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill,
                    SchemeChannelTypeEnum.HVS, 
                    SchemeChannelTypeEnum.STV);

                DefineMeasureChannel(channel);

                // For i = 3 this defines "T3" with archiveT[2] = 119255.
                DefineMeasureParam(new MeasureParam(channel, "T" + i, archiveT[i - 1], CommonParamEnum.Temperature));
                // Needed because archiveQ, archiveVu and archivePu have two entries; for i = 3 the
                // index 2 would be out of range.
                if (i <= 2)
                {
                    DefineMeasureParam(new MeasureParam(channel, "Q" + i, archiveQ[i - 1], CommonParamEnum.ExpenseVolume));
                    // G is defined without an archive id, unlike Q, V and p.
                    DefineMeasureParam(new MeasureParam(channel, "G" + i, CommonParamEnum.Weight));
                    DefineMeasureParam(new MeasureParam(channel, "V" + i, archiveVu[i - 1], CommonParamEnum.Volume));
                    DefineMeasureParam(new MeasureParam(channel, "p" + i, archivePu[i - 1], CommonParamEnum.Pressure));
                }
            }

            // Архивы
            DefineTable(new TableInfo(119267, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2048), null, null);        // Архив часовой
            DefineTable(new TableInfo(119268, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 2048), null, null);         // Архив суточный
            // Unlike the hourly and daily tables, this one is keyed by record index, has no
            // archive type and passes false where the others pass true; its fields are defined
            // under case 119269.
            DefineTable(new TableInfo(119269, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 16384, 0), null, null);  // Архив НС
        }


        #region Settings

        private void DefineEquipSettings()
        {
            DefineSettings(new EquipSettingParam(119265, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(119250, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
        }

        /// <summary>
        /// Every non-blank version falls into the single group 0; only a null, empty or whitespace
        /// version yields -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {            
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            return 0;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;
            // Flags are combined with |=, so the result stays Ok unless the version is blank.
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }

        /// <summary>
        /// Replies are matched to requests by ParamId; each reply is parsed, but only the two
        /// setting ids are stored, and any other id is ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef response in responses)
            {
                ResponseData data = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    // Only the first parsed value is taken; the serial number goes into TempData,
                    // not the settings indexer used for the version.
                    case 119250: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = data.Values[0]; break;
                    case 119265: esProcessInfo.EquipSettingsInfo["Version"] = data.Values[0]; break; // ПО УСО
                }
            }
        }

        #endregion // Settings

        #region Table

        /// <summary>
        /// The cases must match the table ids passed to DefineTable in the constructor, and every
        /// MeasureParams key must match a name defined there ("T3", "Tраб", etc.); a table id
        /// without a case gets no fields.
        /// </summary>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            switch (args.Table.ParamId)
            {
                // Hourly table: a Time column, then current values, then the counters.
                case 119267:
                    // Поля
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));

                    // Each device value is a 4-byte float read through SA94Field(false) and stored
                    // as a double.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    // The cumulative readings V1, V2, G1, G2, Tраб and E go through
                    // DefineMakeTotal instead of Fields.Add, unlike the instantaneous Q, T, P and
                    // p values above.
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["E"], "E", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    break;
                // Daily table: same columns as the hourly one, differing only in how the counters
                // are defined.
                case 119268:
                    // Поля
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q1"], "Q1", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["Q2"], "Q2", MeasureUnitTypeEnum.MeterCubicHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["T1"], "T1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T2"], "T2", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["T3"], "T3", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["P"], "P", MeasureUnitTypeEnum.KiloWatt, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["p1"], "p1", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["p2"], "p2", MeasureUnitTypeEnum.MegaPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))));

                    // Here the same counters go through DefineMakeDelta, each with float.MaxValue
                    // cast to TableIntegratorMaxValue as its maximum value.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))), (TableIntegratorMaxValue)float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V2"], "V2", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))), (TableIntegratorMaxValue)float.MaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G1"], "G1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))), (TableIntegratorMaxValue)float.MaxValue);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["G2"], "G2", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))), (TableIntegratorMaxValue)float.MaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tраб"], "Tраб", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))), (TableIntegratorMaxValue)float.MaxValue);

                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E"], "E", MeasureUnitTypeEnum.MegaWattHour, TableFieldDataType.Double, new RealDeviceDataType(typeof(float), 4, new SA94Field(false))), (TableIntegratorMaxValue)float.MaxValue);
                    break;
                // Event table: plain columns with no measure parameter or device float layout,
                // matching its index key.
                case 119269:
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    // The event code is read as Int32, while the device flag column is a single
                    // byte.
                    args.Fields.Add(new TableFieldInfo("НС", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Флаг_устр_НС", TableFieldDataType.Byte, new RealDeviceDataType()));
                    break;
            }
        }

        #endregion // Table
    }
}
