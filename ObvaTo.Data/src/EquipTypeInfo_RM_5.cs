/*
 * Describes the RM-5 meter as a Modbus device type. The constructor declares the device settings,
 * the status word, one measuring system with one channel, and five archive tables. The framework
 * hooks then fill in the rest: they parse setting responses, check the version and modification,
 * name the status-word bits, set the field layout of each table and zero year-boundary increments.
 * OnDefineTable looks up measure parameters by name, so those parameters must already be defined
 * in the constructor. The day and month tables are built on the hourly table, so the hourly table
 * has to be defined before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    //******************************

    public sealed class EquipTypeInfo_RM_5 : EquipTypeInfoModbus
    {
        //**********

        internal EquipTypeInfo_RM_5(EquipTypeInfoSettings settings)
            : base(settings)
        {
            // The device supports reading current parameters and archives; other capabilities are
            // left unset.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);

            //------------------------в этой области объявить все вычитываемые параметры

            // настройки прибора.
            DefineSettings(new EquipSettingParam(155001, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // Version is the only setting marked read-only, and it is kept as a string so that
            // OnGetVersionGroup and OnGetSoftwareVersion can search its text.
            DefineSettings(new EquipSettingParam(155000, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;

            #region Модификация прибора
            // A list setting whose keys are the strings "1" to "6"; a value that is not one of
            // these keys has no display name.
            var settings_155004 = DefineSettings(new EquipSettingParam(155004, EquipSettingParamPurposeEnum.All, null, "UnitCode1", "Модификация прибора", EquipSettingParamValueTypeEnum.List));
            settings_155004.values.Add("1", "РМ-5-Т");
            settings_155004.values.Add("2", "РМ-5-Б1");
            settings_155004.values.Add("3", "РМ-5-Б3");
            settings_155004.values.Add("4", "РМ-5-П");
            settings_155004.values.Add("5", "РМ-5-Э");
            settings_155004.values.Add("6", "РМ-5-ПГ");
            #endregion

            // These flags list the schemes the device can serve and match the channel types given
            // to mc_1 below.
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            // параметры измерения
            DefineMeasureParam(new MeasureParam("Time", 155002, CommonParamEnum.DateTime));
            // The status word arrives as a hex string with the low byte on the left, so byte 1 is
            // the leftmost pair of hex digits.
            DefineMeasureParam(new MeasureParam("НС", 155003, true, StatusWordFormatEnum.HexStringLowAtLeft, CommonParamEnum.StatusWord));

            // Ties the event group to the status word; the bit meanings come later from
            // OnGetEquipEvents, which matches the group by its "НС" name prefix.
            DefineEquipEventGroup(base.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));

            // канал измерения ИС
            var sys_1 = new MeasureSystem(1, "ИС");
            // The system is registered before any parameter that refers to it.
            DefineMeasureSystem(sys_1);
            DefineMeasureParam(new MeasureParam(sys_1, "tприб", 155017, CommonParamEnum.TemperatureInside));
            DefineMeasureParam(new MeasureParam(sys_1, "Vи", 155012, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(sys_1, "Tр", 155014, CommonParamGroupEnum.TimeWork));

            var mcg = new MeasureChannelGroup();
            // The channel group is registered before the channel that is created in it.
            DefineMeasureChannelGroup(mcg);

            // Channel 1 belongs to system 1 and may be placed in a refill, hot-water inlet,
            // cold-water or STV scheme.
            var mc_1 = new MeasureChannel(mcg, 1, string.Format("Канал {0}", 1), sys_1, SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV);
            DefineMeasureChannel(mc_1);
            DefineMeasureParam(new MeasureParam(mc_1, "t1", 155008, CommonParamEnum.Temperature));
            DefineMeasureParam(new MeasureParam(mc_1, "P1", 155007, CommonParamEnum.Pressure));
            DefineMeasureParam(new MeasureParam(mc_1, "M1", 155011, CommonParamEnum.Weight));
            DefineMeasureParam(new MeasureParam(mc_1, "V1", 155013, CommonParamEnum.Volume));

            // определяем таблицы с 1 часа с 2240
            DefineTable(new TableInfo(155018, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 2240));
            //из почасового по 24 часа дать  768
            DefineTable(new TableInfo(155019, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 768), base.Tables[155018]);
            //из почасового по 31 день дать 64 месяцев
            DefineTable(new TableInfo(155020, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 64), base.Tables[155018]);
            //годовой с суммированием дать 32 года
            DefineTable(new TableInfo(155021, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Year, 32));
            //событийный
            DefineTable(new TableInfo(155022, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 4096, 8));
        }

        //**********

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef rd in responses)
            {
                // Each response is parsed on its own; only the first parsed value is used below.
                var rdResponses = ResponseData.Parse(rd);

                // Responses with any other parameter id are skipped.
                switch (rd.ParamId)
                {
                    case 155000:
                        esProcessInfo.EquipSettingsInfo["Version"] = rdResponses.Values[0];
                        break;
                    case 155001:
                        // The serial number goes into TempData rather than into an indexed
                        // setting.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = rdResponses.Values[0];
                        break;
                    case 155004:
                        // The raw value is shifted up by one before it is stored, so a raw "2" is
                        // saved as 3; Int32.Parse throws if the value is not an integer.
                        esProcessInfo.EquipSettingsInfo[1] = Int32.Parse(rdResponses.Values[0]) + 1;
                        break;
                }
            }
        }

        //******************************

        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // Takes the first dotted number from the version text, for example 2.17 from a version
            // string that contains "2.17".
            return StringHelper.RegexMatch(equipSettingsInfo.Version, @"\d+\.\d+", 0);
        }

        /// <summary>
        /// The result flags are combined with OR, so a single check can report both NoVersion and
        /// NoSettings.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var checkResult = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                checkResult |= EquipSettingsCheckResultEnum.NoVersion;

            // Only the modification setting is required; a missing serial number does not fail the
            // check.
            if (equipSettings["UnitCode1"] == null)
                checkResult |= EquipSettingsCheckResultEnum.NoSettings;

            return checkResult;
        }

        /// <summary>
        /// There is one version group. Any text that contains "RM-5" maps to 0, and everything
        /// else, including null or blank text, maps to -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;

            // String.Contains is ordinal and case-sensitive, so "rm-5" gives -1.
            if (version.Contains("RM-5"))
                return 0;

            return -1;
        }

        //******************************

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // A prefix match, so any group whose name begins with "НС" gets the same bit names.
            if (args.EquipEventGroup.Name.StartsWith("НС"))
            {
                // Positions are given as byte 1-based and bit 0-based, and GetNumBit turns them
                // into one flat index: byte 2, bit 2 becomes 10.
                args.DefineEquipEvent(GetNumBit(2, 2), "Результирующий признак датчика пустой трубы РМ-5 (с антидребезгом)");
                args.DefineEquipEvent(GetNumBit(2, 4), "Признак обнуления G1(-G1min < G1 < G1min)");
                args.DefineEquipEvent(GetNumBit(2, 6), "Признак реверса G1(G1 < -G1min)");
                args.DefineEquipEvent(GetNumBit(3, 0), "Признак - ток в катушке G1 < допустимого значения");
                args.DefineEquipEvent(GetNumBit(3, 1), "Признак - ток в катушке G1 > допустимого значения");
                args.DefineEquipEvent(GetNumBit(3, 2), "Признак - входное напряжение канала G1 > допустимого значения");                
                args.DefineEquipEvent(GetNumBit(3, 3), "Признак неисправности в цепи термопреобразователей РМ - 5");
                args.DefineEquipEvent(GetNumBit(5, 0), "Состояние переключателя наладки(внутр.), 0 - включен, 1 - выключен");
                args.DefineEquipEvent(GetNumBit(5, 1), "Состояние переключателя наладки(платф.), 0 - включен, 1 - выключен");
                args.DefineEquipEvent(GetNumBit(5, 2), "Флаг режима останова счета");
                args.DefineEquipEvent(GetNumBit(5, 3), "Флаг останова счета Q и времени работы при ошибках");
                args.DefineEquipEvent(GetNumBit(6, 0), "Флаг обрыва в цепи датчика P1 РМ - 5");                
                args.DefineEquipEvent(GetNumBit(6, 4), "Флаг ошибки чтения EEPROM");
                args.DefineEquipEvent(GetNumBit(6, 5), "Флаг ошибки записи EEPROM");
                args.DefineEquipEvent(GetNumBit(6, 6), "Флаг ошибки чтения RTC");
                args.DefineEquipEvent(GetNumBit(6, 7), "Флаг ошибки записи RTC");
            }
        }

        /// <summary>
        /// Turns a 1-based byte number and a 0-based bit number into a 0-based bit index. Byte 3,
        /// bit 0 gives 16, and byte 6, bit 7 gives 47. Nothing checks the ranges.
        /// </summary>
        private int GetNumBit(int numByte, int numBit)
        {
            return (numByte - 1) * 8 + numBit;
        }


        /// <summary>
        /// Runs at the start of every presented row.
        /// </summary>
        internal override void OnMakePresentRowBegin(MakePresentRowEventArgs args)
        {
            // Only rows that have contract time information are affected; otherwise the row is
            // left unchanged.
            if (args.TableContractTimeInfo != null)
            {
                // для архива за год зануляем приращения в самой дате переключения
                var yearArchStamp = new ArchiveTimeStamp(ArchiveTimeSpan.ArchiveSpans[ArchiveTypeEnum.Year], args.RowPresent.Key.TimeStamp, null);
                // The row's key timestamp is placed in the year archive span, and both times are
                // shifted to the contract start. If the presented row starts at that same moment,
                // the row falls on the year switch.
                if (args.TableContractTimeInfo.ContractStartToContractStartTime(args.TimeStampPresentStart) == args.TableContractTimeInfo.ContractStartToContractStartTime(yearArchStamp))
                {
                    // Only MakeDelta integrators are reset; MakeTotal integrators, which the year
                    // table uses, keep their totals.
                    var delta = args.Integrators.Where(c => c.Integrator.Type == TableIntegratorTypeEnum.MakeDelta);
                    foreach (var d in delta)
                        d.TotalValue = 0.0;
                }
            }
        }

        //******************************

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // The layout is chosen by table id; a table with any other id gets no fields.
            switch (args.Table.ParamId)
            {
                // The hour, day and month archives share one layout.
                case 155018:
                case 155019:
                case 155020:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    // The device stores each value as a 4-byte single, and the table presents it
                    // as a double.
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tприб"], "tприб", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));
                    // M1, V1, Vи and Tр go through DefineMakeDelta rather than Fields.Add. These
                    // are the fields whose MakeDelta integrators OnMakePresentRowBegin resets at
                    // the year switch.
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)), 2000000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)), 2000000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Vи"], "Vи", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)), 2000000000);
                    args.DefineMakeDelta(new TableFieldInfo(MeasureParams["Tр"], "Tр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)), 2000000000);


                    break;

                // The year table has the same columns, but its four counters are defined with
                // DefineMakeTotal instead.
                case 155021:
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["tприб"], "tприб", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));

                    args.Fields.Add(new TableFieldInfo(MeasureParams["t1"], "t1", MeasureUnitTypeEnum.Celsius, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));
                    args.Fields.Add(new TableFieldInfo(MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloGramForceSquareCentimeter, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["M1"], "M1", MeasureUnitTypeEnum.Ton, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["V1"], "V1", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Vи"], "Vи", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));
                    args.DefineMakeTotal(new TableFieldInfo(MeasureParams["Tр"], "Tр", MeasureUnitTypeEnum.Hour, TableFieldDataType.Double, new RealDeviceDataType(typeof(System.Single), 4, null)));
                    break;
                // The event table has an index, a time and three raw bytes, none of them tied to a
                // measure parameter.
                case 155022:
                    args.Fields.Add(new TableFieldInfo("Index", TableFieldDataType.Int32, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("НС", TableFieldDataType.Byte, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Флаг_устр_НС", TableFieldDataType.Byte, new RealDeviceDataType()));
                    args.Fields.Add(new TableFieldInfo("Спец_признак", TableFieldDataType.Byte, new RealDeviceDataType()));
                    break;
            }
        }

        //******************************

        public override bool ValidateBusAddress(int busAddress)
        {
            // 00000000..99999999
            return 0 <= busAddress && busAddress <= 99999999;
        }

        /// <summary>
        /// TryParse rejects null, non-numeric and overflowing text. Parsed numbers are then
        /// range-checked, so "-5" and "100000000" fail while "99999999" passes.
        /// </summary>
        public override bool ValidateBusAddress(string busAddress)
        {
            int address;
            return Int32.TryParse(busAddress, out address) && ValidateBusAddress(address);
        }

        /// <summary>
        /// Every table returns the same row time type, whatever tableInfo is passed.
        /// </summary>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            return TableRowTimeTypeEnum.StartNextInterval;
        }
    }

    //******************************
}
