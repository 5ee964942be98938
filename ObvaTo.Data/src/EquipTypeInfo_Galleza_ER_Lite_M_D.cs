/*
 * Describes one Galleza device type on the Modbus base. The constructor registers its settings,
 * one measuring channel, its parameters, four status words and three time-keyed archives, and the
 * overrides then shape how device data is read. Setting responses are routed by parameter id into
 * the settings info. The version string is mapped to a version group, and the settings check uses
 * that group. Archive tables get a fixed 38-byte field layout, and status-word event groups get
 * their bit names by group name. The parameter names given in the constructor are the keys the
 * later overrides look up, so the two must stay in step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Galleza_ER_Lite_M_D : EquipTypeInfoGallezaModbus
    {
        internal EquipTypeInfo_Galleza_ER_Lite_M_D(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.GallezaModbus)
        {
            // Only parameter reading and archive reading are declared for this type.
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            #region Настройки прибора

            // The version setting is a list with a single entry, so only the 41.85.23 family is
            // offered.
            this.DefineSettings(new EquipSettingParam(226159, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List)).values.Add("GALLEZA 41.85.23.00", "41.85.23.xx");
            this.DefineSettings(new EquipSettingParam(226072, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора", EquipSettingParamValueTypeEnum.String));
            // These two settings reuse ids 226123 and 226124, which are also the ids of the КС and
            // КСПО measure parameters. They are read-only, so they can be read back but not
            // written.
            var paramCrcSettings = this.DefineSettings(new EquipSettingParam(226123, EquipSettingParamPurposeEnum.All, null, "CrcSettings", "Контрольная сумма базы"));
            paramCrcSettings.ReadOnly = true;
            var paramCrcSoftware = this.DefineSettings(new EquipSettingParam(226124, EquipSettingParamPurposeEnum.All, null, "CrcSoftware", "Контрольная сумма ПО"));
            paramCrcSoftware.ReadOnly = true;
            this.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            #endregion

            #region Измерительные параметры (вне измерительных каналов)

            // Time is tagged with both DateTime and SetDateTime, so the one parameter serves for
            // reading the clock and for setting it.
            this.DefineMeasureParam(new MeasureParam("Time", 226074, CommonParamEnum.DateTime, CommonParamEnum.SetDateTime));
            this.DefineMeasureParam(new MeasureParam("КС", 226123, CommonParamEnum.CrcSettings));
            this.DefineMeasureParam(new MeasureParam("КСПО", 226124, CommonParamEnum.CrcSoftware));

            #endregion

            #region Измерительные параметры (канал 1)

            var measureSystem1 = new MeasureSystem(1, "ИС");
            this.DefineMeasureSystem(measureSystem1);
            // A single unnamed group holds the channel, and it must be defined before the channel
            // that refers to it.
            var measureChannelGroup = new MeasureChannelGroup(); // Без группы
            this.DefineMeasureChannelGroup(measureChannelGroup);

            // Channel 1 is bound to measuring system 1 and accepts each of the listed scheme
            // channel types.
            var measureChannel1 = new MeasureChannel(measureChannelGroup, 1, string.Format("Канал {0}", 1), measureSystem1, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
            this.DefineMeasureChannel(measureChannel1);
            // Forward and reverse volume are both also tagged as Volume. Their names are looked up
            // again in OnDefineTable, so renaming here means renaming there.
            this.DefineMeasureParam(new MeasureParam(measureChannel1, "Vплюс", 226138, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
            this.DefineMeasureParam(new MeasureParam(measureChannel1, "Vминус", 226139, CommonParamEnum.VolumeReverse, CommonParamEnum.Volume));
            this.DefineMeasureParam(new MeasureParam(measureChannel1, "Gv", 226147, CommonParamEnum.ExpenseVolume));
            this.DefineMeasureParam(new MeasureParam(measureChannel1, "P1", 226157, CommonParamEnum.Pressure));
            this.DefineMeasureParam(new MeasureParam(measureChannel1, "P2", 226158, CommonParamEnum.Pressure));

            // These two have no parameter id, only a parameter group. OnDefineTable refers to them
            // as archive fields at offsets 20 and 24.
            this.DefineMeasureParam(new MeasureParam(measureSystem1, "Tнар", CommonParamGroupEnum.TimeWork));
            this.DefineMeasureParam(new MeasureParam(measureSystem1, "TНС", CommonParamGroupEnum.TimeIdle));

            // Each status word is defined before its event group because DefineEquipEventGroup
            // fetches the parameter from MeasureParams by the same name string. The group name
            // repeats that string, and OnGetEquipEvents matches it to decide which bits get names.
            this.DefineMeasureParam(new MeasureParam(measureSystem1, "НС", 226106, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            this.DefineMeasureParam(new MeasureParam(measureSystem1, "НС_Доп", 226115, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["НС_Доп"], new EquipEventGroup("НС_Доп", BitNumberStyleEnum.BitNumber));
            // НС_Все is the only status word defined with false for the flag, and it is also the
            // status word stored in the archive records.
            this.DefineMeasureParam(new MeasureParam(measureSystem1, "НС_Все", 226130, false, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["НС_Все"], new EquipEventGroup("НС_Все", BitNumberStyleEnum.BitNumber));
            this.DefineMeasureParam(new MeasureParam(measureSystem1, "НС_ДД", 226136, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            this.DefineEquipEventGroup(this.MeasureParams["НС_ДД"], new EquipEventGroup("НС_ДД", BitNumberStyleEnum.BitNumber));
            #endregion

            #region Архивы

            // The depths work out to 1440 hourly, 186 daily and 48 monthly records. The last
            // argument, 38, equals the end of the last field laid out in OnDefineTable, where CRC
            // sits at offset 36 with length 2.
            this.DefineTable(new TableInfo(226160, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 60 * 24, 38));
            this.DefineTable(new TableInfo(226161, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 31 * 6, 38));
            this.DefineTable(new TableInfo(226162, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12 * 4, 38));
            #endregion
        }

        protected override int OnGetVersionGroup(string version)
        {
            // GetVersionParts may return null, so the null check below comes before any index is
            // read.
            var versionParts = EquipTypeInfo.GetVersionParts(version, 3, 4);
            // Only parts 41, 85 and 23 in the first three places give group 0. Any other version,
            // or a null result, falls through to -1.
            if (versionParts != null && versionParts[0] == 41 && versionParts[1] == 85 && versionParts[2] == 23) return 0;

            return -1;
        }

        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            // The result is a flag set that starts at Ok. The only flag this check can add is
            // NoVersion, when the version maps to no group.
            if (this.OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;

        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Only the first parsed value of each response is used. Responses whose ParamId is not
            // among the four cases are ignored.
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    case 226159: // Версия прибора
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                    case 226072: // Заводской номер
                        // The serial number goes into TempData, unlike the other three values,
                        // which are stored through the settings indexer.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 226123: // Контрольная сумма настроек
                        esProcessInfo.EquipSettingsInfo["CrcSettings"] = responseData.Values[0];
                        break;
                    case 226124: // Контрольная сумма ПО
                        esProcessInfo.EquipSettingsInfo["CrcSoftware"] = responseData.Values[0];
                        break;
                }
            }
        }

        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // All three archives share one record layout. Tables with any other id get no fields
            // from this method.
            switch (args.Table.ParamId)
            {
                case 226160: // Архив часовой
                case 226161: // Архив суточный
                case 226162: // Архив месячный
                    // The fields are laid out back to back. Time takes bytes 0 to 3, Vплюс bytes 4
                    // to 11, Vминус bytes 12 to 19, Tнар 20 to 23, TНС 24 to 27, НС_Все 28 to 29,
                    // P1 30 to 31, P2 32 to 33, НС_ДД 34 to 35 and CRC 36 to 37. Changing a size
                    // means shifting every later offset.
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime)), new RealDeviceDataType(typeof(int), 4, 0)));
                    // Both volumes are read as 8-byte doubles and registered through
                    // DefineMakeDelta, with the same limit argument passed to each.
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Vплюс"], "Vплюс", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 4)), 2000000000);
                    args.DefineMakeDelta(new TableFieldInfo(this.MeasureParams["Vминус"], "Vминус", MeasureUnitTypeEnum.MeterCubic, TableFieldDataType.Double, new RealDeviceDataType(typeof(double), 8, 12)), 2000000000);

                    // The working-time and idle-time counters are 4-byte unsigned values stored as
                    // Double and registered through DefineMakeTotal.
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["Tнар"], "Tнар", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 20)));
                    args.DefineMakeTotal(new TableFieldInfo(this.MeasureParams["TНС"], "TНС", MeasureUnitTypeEnum.Second, TableFieldDataType.Double, new RealDeviceDataType(typeof(uint), 4, 24)));

                    // The status word is stored as a raw 2-byte value and registered as an event
                    // pair, so its bit names come from the НС_Все branch of OnGetEquipEvents.
                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС_Все"], "НС_Все", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 28)));

                    // Each pressure is read as a 2-byte unsigned value and exposed as a Double in
                    // kilopascals.
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P1"], "P1", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 30)));
                    args.Fields.Add(new TableFieldInfo(this.MeasureParams["P2"], "P2", MeasureUnitTypeEnum.KiloPascal, TableFieldDataType.Double, new RealDeviceDataType(typeof(ushort), 2, 32)));

                    args.DefineEventPair(new TableFieldInfo(this.MeasureParams["НС_ДД"], "НС_ДД", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 34)));

                    // CRC is a plain field with no measure parameter attached.
                    args.Fields.Add(new TableFieldInfo("CRC", TableFieldDataType.UInt16, new RealDeviceDataType(typeof(ushort), 2, 36)));

                    break;
            }
        }

        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Group names are compared exactly with Equals. A group whose name matches none of the
            // four branches gets no events.
            if (args.EquipEventGroup.Name.Equals("НС"))
            {
                var measureChannel = this.MeasureChannels.First(it => it.Number == 1);
                args.DefineEquipEvent(0, "Пустая труба"); // бит0 – признак заполнения трубопровода: 0 - труба полная, 1 - труба пустая;
                args.DefineEquipEvent(1, "Ошибка памяти"); //  бит1 – ошибка памяти: 0- нет, 1 - есть;
                args.DefineEquipEvent(2, "Значение КР универсального выхода 1 некорректно"); //  бит2 – ошибка КР универсального выхода 1: 0- нет, 1 - есть;
                args.DefineEquipEvent(3, "Значение КР универсального выхода 2 некорректно"); //  бит3 – ошибка КР универсального выхода 2: 0- нет, 1 - есть;
                args.DefineEquipEvent(4, "Некорректный входной сигнал, устойчивый зашкал"); //  бит4 – некорректный входной сигнал: 0- нет, 1 - есть;
                args.DefineEquipEvent(5, "Q > Qмакс"); //  бит5 – признак превышения ПРЗ (в направлении «вперёд»): 0- ПРЗ не превышен, 1 - ПРЗ превышен;
                args.DefineEquipEvent(6, "Аппаратная неисправность прибора – некорректная опора"); //  бит6 – аппаратная неисправность прибора: 0- нет неисправности, 1 - есть неисправность;
                args.DefineEquipEvent(7, "Рабочий режим без инициализации"); //  бит7 – признак инициализации: 0- прибор сконфигурирован, 1 - прибор не сконфигурирован
            }
            else if (args.EquipEventGroup.Name.Equals("НС_Доп"))
            {
                // Bit 4 has no event here, so a set bit 4 in this word gets no name.
                args.DefineEquipEvent(0, "Напряжение питания ниже допустимого");
                args.DefineEquipEvent(1, "Нет контакта нулевого потенциала с водой");
                args.DefineEquipEvent(2, "Воздействие внешним магнитом");
                args.DefineEquipEvent(3, "Загрязнение электродов");
                args.DefineEquipEvent(5, "Текущий расход меньше нижнего метрологического значения");
                args.DefineEquipEvent(6, "Протечка блока электроники");
                args.DefineEquipEvent(7, "Протечка датчика");
            }
            else if (args.EquipEventGroup.Name.Equals("НС_Все"))
            {
                // Bits 0 to 7 repeat the НС names, and bits 8 to 15 repeat the НС_Доп names
                // shifted up by 8. For example, magnet influence is bit 2 of НС_Доп and bit 10
                // here. Bit 12 is left undefined, matching the gap at bit 4 of НС_Доп.
                args.DefineEquipEvent(0, "Пустая труба"); // бит0 – признак заполнения трубопровода: 0 - труба полная, 1 - труба пустая;
                args.DefineEquipEvent(1, "Ошибка памяти"); //  бит1 – ошибка памяти: 0- нет, 1 - есть;
                args.DefineEquipEvent(2, "Значение КР универсального выхода 1 некорректно"); //  бит2 – ошибка КР универсального выхода 1: 0- нет, 1 - есть;
                args.DefineEquipEvent(3, "Значение КР универсального выхода 2 некорректно"); //  бит3 – ошибка КР универсального выхода 2: 0- нет, 1 - есть;
                args.DefineEquipEvent(4, "Некорректный входной сигнал, устойчивый зашкал"); //  бит4 – некорректный входной сигнал: 0- нет, 1 - есть;
                args.DefineEquipEvent(5, "Q > Qмакс"); //  бит5 – признак превышения ПРЗ (в направлении «вперёд»): 0- ПРЗ не превышен, 1 - ПРЗ превышен;
                args.DefineEquipEvent(6, "Аппаратная неисправность прибора – некорректная опора"); //  бит6 – аппаратная неисправность прибора: 0- нет неисправности, 1 - есть неисправность;
                args.DefineEquipEvent(7, "Рабочий режим без инициализации"); //  бит7 – признак инициализации: 0- прибор сконфигурирован, 1 - прибор не сконфигурирован
                args.DefineEquipEvent(8, "Напряжение питания ниже допустимого");
                args.DefineEquipEvent(9, "Нет контакта нулевого потенциала с водой");
                args.DefineEquipEvent(10, "Воздействие внешним магнитом");
                args.DefineEquipEvent(11, "Загрязнение электродов");
                args.DefineEquipEvent(13, "Текущий расход меньше нижнего метрологического значения");
                args.DefineEquipEvent(14, "Протечка блока электроники");
                args.DefineEquipEvent(15, "Протечка датчика");
            }
            else if (args.EquipEventGroup.Name.Equals("НС_ДД"))
            {
                // The first sensor uses bits 0 to 2 and the second sensor the same three meanings
                // at bits 8 to 10, so the other bits carry no names.
                args.DefineEquipEvent(0, "Нет связи с 1-м датчиком");
                args.DefineEquipEvent(1, "Измеренное 1-м датчиком давление меньше нижнего установленного предела измерения этим датчиком");
                args.DefineEquipEvent(2, "Измеренное 1-м датчиком давление больше верхнего установленного предела измерения этим датчиком");
                args.DefineEquipEvent(8, "Нет связи с 2-м датчиком");
                args.DefineEquipEvent(9, "Измеренное 2-м датчиком давление меньше нижнего установленного предела измерения этим датчиком");
                args.DefineEquipEvent(10, "Измеренное 2-м датчиком давление больше верхнего установленного предела измерения этим датчиком");
            }
        }
    }
}
