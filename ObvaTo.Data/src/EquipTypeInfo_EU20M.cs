/*
 * Describes one electricity meter type. The constructor declares its capabilities, driver file,
 * default password and address, the connections it accepts and its settings. It also declares its
 * measured parameters, grouped into one system with five tariff channels and three phase channels,
 * and its three tables. Later overrides build on those declarations: OnDefineTable looks up E0 to
 * E5 to give both energy archives delta-computed fields, OnProcessEquipSettingResponses copies
 * read values into the settings that OnCheckEquipSettings requires, and
 * OnMakePresentEquipSettingsChanged rescales energy by the transformation ratios. OnGetEquipEvents
 * names bits of the two status words whose event groups the constructor registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaTo.Data.Common;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Информация о типе прибора "ЕУ20М167.2/4".
    /// </summary>
    public sealed class EquipTypeInfo_EU20M : EquipTypeInfo
    {
        /// <summary>
        /// The constructor is internal and the class is sealed, so only this assembly creates the
        /// type and nothing can extend it. The definition order inside matters, because later steps
        /// look up parameters by name, for example MeasureParams["СС1"] and the E0 to E5 lookups in
        /// OnDefineTable.
        /// </summary>
        internal EquipTypeInfo_EU20M(EquipTypeInfoSettings settings) : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Возможности прибора
            Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // Драйвер
            DriverFileName = "EU20m.dll";

            // Пароль доступа к прибору
            DefaultPassword = "0";

            // Заводской адрес прибора
            DefaultBusAddress = 1;

            // Подключение
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);
            // ASDV is enabled here where the M4Extended and Galleza types list Radio, so Radio is
            // not among this type's connection groups.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
            SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);

            // Параметры
            DefineSettings(new EquipSettingParam(71649, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String)).ReadOnly = true;
            // The ids 71600, 71603 and 71649 are the ones matched in
            // OnProcessEquipSettingResponses. There the serial number goes to TempData, while
            // UnitCode1 and Version are written through the settings indexer.
            DefineSettings(new EquipSettingParam(71600, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            // OnCheckEquipSettings reports NoSettings while this value is still null, so it has to
            // be read or set before the settings pass the check.
            DefineSettings(new EquipSettingParam(71603, EquipSettingParamPurposeEnum.Equip, null, "UnitCode1", "Постоянная счетчика", EquipSettingParamValueTypeEnum.String));
            // This setting and the next have id 0 and purpose None, so no response in
            // OnProcessEquipSettingResponses fills them. A default of "1" means no scaling.
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode2", "Коэффициент трансформации по току", EquipSettingParamValueTypeEnum.String)).DefaultValue = "1";
            DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UnitCode3", "Коэффициент трансформации по напряжению", EquipSettingParamValueTypeEnum.String)).DefaultValue = "1";
            // OnMakePresentEquipSettingsChanged compares this value with the string "1" exactly.
            // Any other value, including a missing one, gives a ratio of 1. The default "1"
            // therefore applies the ratios unless it is switched to "0".
            var defUtrs = DefineSettings(new EquipSettingParam(0, EquipSettingParamPurposeEnum.None, null, "UsingTransformationRatio", "Использование коэффициентов трансформации", EquipSettingParamValueTypeEnum.List));
            defUtrs.DefaultValue = "1"; defUtrs.values.Add("0", "нет"); defUtrs.values.Add("1", "да");


            // Тип схемы прибора
            SchemeSystemType = SchemeSystemTypeEnum.ES;

            // Текущее время
            DefineMeasureParam(new MeasureParam("Time", 71602, CommonParamEnum.DateTime));

            // Измеряемые системы
            var electricSystem = new MeasureSystem(1, $@"ЭС");
            // This single system owns E0, F, the status words and, through the channels below,
            // every tariff and phase parameter.
            DefineMeasureSystem(electricSystem);

            // Группы тарифов
            var electricTarifGroup = new MeasureChannelGroup(1, "Тариф", MeasureChannelGroupFlagsEnum.None);
            // The tariff group has id 1 and the phase group below has id 3. Each loop further down
            // adds its channels to one of them.
            DefineMeasureChannelGroup(electricTarifGroup);

            // Группа фаз
            var electricPhaseGroup = new MeasureChannelGroup(3, "Фаза", MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(electricPhaseGroup);

            // Измеряемые величины системы
            DefineMeasureParam(new MeasureParam(electricSystem, "E0", 71593, CommonParamEnum.ElectricEnergyActiveDirectSum));
            DefineMeasureParam(new MeasureParam(electricSystem, "F", 71622, CommonParamEnum.ElectricFrequency));
            // The parameter must be defined before the event group line below, which fetches it
            // back by name. That name must also match the string tested in OnGetEquipEvents
            // character for character, or no events are attached.
            DefineMeasureParam(new MeasureParam(electricSystem, "СС1", 71591, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["СС1"], new EquipEventGroup("СС1", BitNumberStyleEnum.BitNumber));
            DefineMeasureParam(new MeasureParam(electricSystem, "СС2", 71592, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            DefineEquipEventGroup(MeasureParams["СС2"], new EquipEventGroup("СС2", BitNumberStyleEnum.BitNumber));

            // Тарифы электрической системы
            var eac = new int[] { 71594, 71595, 71596, 71597, 71598 };
            // This loop creates channels "Тариф 1" to "Тариф 5", each with one energy parameter
            // taking its id from eac. For example, i = 3 gives E3 with eac[2] = 71596. Together
            // with E0 above, this yields the E0 to E5 names that OnDefineTable expects.
            for (int i = 1; i <= 5; i++)
            {
                var ch = new MeasureChannel(electricTarifGroup, i, $@"Тариф {i}", electricSystem, SchemeChannelTypeEnum.ES_Tarif);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, "E" + i, eac[i - 1], CommonParamEnum.ElectricEnergyActiveDirect));
            }

            // Каналы электрической системы
            var pC = new int[] { 71610, 71614, 71618 };
            var iC = new int[] { 71611, 71615, 71619 };
            var uC = new int[] { 71612, 71616, 71620 };
            // The three id arrays are indexed by i - 1, so each must keep exactly three entries.
            // For example, i = 2 gives P2 = 71614, I2 = 71615 and U2 = 71616 on channel "Фаза 2".
            for (int i = 1; i <= 3; i++)
            {
                var ch = new MeasureChannel(electricPhaseGroup, i, $@"Фаза {i}", electricSystem, SchemeChannelTypeEnum.ES_Phase);
                DefineMeasureChannel(ch);
                DefineMeasureParam(new MeasureParam(ch, "P" + i, pC[i - 1], CommonParamEnum.ElectricPowerActive));
                DefineMeasureParam(new MeasureParam(ch, "I" + i, iC[i - 1], CommonParamEnum.ElectricAmperage));
                DefineMeasureParam(new MeasureParam(ch, "U" + i, uC[i - 1], CommonParamEnum.ElectricVoltage));
            }

            // Архив ЭС: на начало интервала за сутки
            this.DefineTable(new TableInfo(71635, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 31, 0), null, null);

            // Архив ЭС: на начало интервала за месяц
            this.DefineTable(new TableInfo(71599, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 12, 0), null, null);

            // Журнал вскрытия корпуса
            this.DefineTable(new TableInfo(71638, TableKeyTypeEnum.Index, false, ArchiveTypeEnum.None, 0, 0), null, null);
        }

        /// <summary>
        /// Определить тип оси времени архива.
        /// </summary>
        /// <param name="tableInfo"> Информация об архиве. </param>
        /// <returns> Тип оси времени. </returns>
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // Every table of this type, including the index-keyed journal, gets the
            // start-of-next-interval axis, because tableInfo is ignored.
            return TableRowTimeTypeEnum.StartNextInterval;
        }

        /// <summary>
        /// Проверить настройки прибора.
        /// </summary>
        /// <param name="equipSettings"> Настройки прибора. </param>
        /// <param name="checkReason"> Причина проверки. </param>
        /// <returns> Результат проверки настроек прибора. </returns>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // The result starts at Ok, and each failing check ORs NoSettings into it. Several
            // failures therefore give the same value as one, and checkReason plays no part.
            var chk = EquipSettingsCheckResultEnum.Ok;
            if (equipSettings[@"Version"] == null) chk |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings["UnitCode1"] == null) chk |= EquipSettingsCheckResultEnum.NoSettings;
            // Units2 and Units3 must each lie in 1 to 65535. A value of 0 or 65536 fails, while
            // the bounds themselves pass.
            if (equipSettings.Units2 < 1 || equipSettings.Units2 > 65535) chk |= EquipSettingsCheckResultEnum.NoSettings;
            if (equipSettings.Units3 < 1 || equipSettings.Units3 > 65535) chk |= EquipSettingsCheckResultEnum.NoSettings;
            return chk;
        }

        /// <summary>
        /// Обработать ответы настроек прибора.
        /// </summary>
        /// <param name="esProcessInfo"> Информация об обработке настроек. </param>
        /// <param name="responses"> Ответы. </param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed and dispatched by its ParamId. Only the first parsed value
            // is used, and ids other than the three listed are skipped without effect.
            foreach (var req in responses)
            {
                var r = ResponseData.Parse(req);
                switch (req.ParamId)
                {
                    case 71600:
                        // The serial number is placed in TempData rather than the settings
                        // indexer, so OnCheckEquipSettings does not look at it.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = r.Values[0];
                        break;
                    case 71603:
                        esProcessInfo.EquipSettingsInfo["UnitCode1"] = r.Values[0];
                        break;
                    case 71649:
                        esProcessInfo.EquipSettingsInfo["Version"] = r.Values[0];
                        break;
                }
            }
        }

        /// <summary>
        /// [INTERNAL: Определение архива.]
        /// </summary>
        /// <param name="args"> Аргументы события. </param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {
            // Only the daily (71635) and monthly (71599) archives receive fields here. The journal
            // 71638 gets none from this method.
            switch (args.Table.ParamId)
            {
                // Both archives get a Time field and then E0 to E5 through DefineMakeDelta with
                // ZeroValue_1_000_000. That same value is later multiplied by cK to form each
                // MakeDelta integrator's MaxValue.
                case 71599:
                case 71635:
                    // Поле времени
                    args.Fields.Add(new TableFieldInfo("Time", new TableFieldDataType(typeof(DateTime))));

                    // Энергии
                    for (int tarif = 0; tarif <= 5; tarif++)
                        args.DefineMakeDelta(new TableFieldInfo(MeasureParams["E" + tarif], $"E{tarif}", MeasureUnitTypeEnum.KiloWattHour_E, TableFieldDataType.Double), ZeroValue_1_000_000);
                    break;
            }
        }

        /// <summary>
        /// Проверить номер прибора.
        /// </summary>
        /// <param name="busAddress"> Номер прибора. </param>
        /// <returns> Результат выполнения. </returns>
        public override bool ValidateBusAddress(int busAddress)
        {
            // Since every int is at most int.MaxValue, only the lower bound decides the result: 0
            // and any positive address pass, and negatives fail.
            return 0 <= busAddress && busAddress <= int.MaxValue;
        }

        /// <summary>
        /// [INTERNAL: Изменить представление строки.]
        /// </summary>
        /// <param name="args"> Аргументы события. </param>
        internal override void OnMakePresentEquipSettingsChanged(MakePresentRowEventArgs args)
        {
            // cK is the product of the two ratios when the flag is "1", otherwise 1. For example,
            // Units2 = 100 and Units3 = 10 give cK = 1000.
            var cK = args.EquipSettings["UsingTransformationRatio"] == "1" ? (args.EquipSettings.Units2 * args.EquipSettings.Units3) : 1;
            switch (args.Table.ParamId)
            {
                // Every field whose name starts with "E" (E0 to E5, not Time) gets a Multiply
                // conversion by cK. Each MakeDelta integrator's MaxValue is scaled by the same
                // factor, keeping the limit in the same units as the converted values.
                case 71599:
                case 71635:
                    // Коэффициенты трансформации
                    foreach (var f in args.Fields.Values.Where(c => c.Field.Name.StartsWith(@"E")).ToArray())
                        f.Settings = new TableFieldSettings(f.Field.Settings.MeasureUnit, new ConvertInfo(ConvertTypeEnum.Multiply, cK));

                    // Максимальные значения
                    foreach (var integrator in args.Integrators)
                        if (integrator.Integrator.Type == TableIntegratorTypeEnum.MakeDelta)
                            integrator.MaxValue = ZeroValue_1_000_000 * cK;
                    break;
            }
        }

        /// <summary>
        /// [INTERNAL: Получить события прибора.]
        /// </summary>
        /// <param name="args"> Аргументы события. </param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // Groups are matched by the names given in the constructor. СС1 defines events for
            // bits 0 and 2, and СС2 for bits 0 and 1, so other set bits get no event from this
            // method.
            if (args.EquipEventGroup.Name == "СС1")
            {
                args.DefineEquipEvent(0, "EEPROM не отвечает");
                args.DefineEquipEvent(2, "Ошибка CRC при чтении сохраненной энергии");
            }
            else if (args.EquipEventGroup.Name == "СС2")
            {
                args.DefineEquipEvent(0, "Сбой часов реального времени");
                args.DefineEquipEvent(1, "Напряжение батарейки часов меньше 2,7В");
            }
        }

    }
}
