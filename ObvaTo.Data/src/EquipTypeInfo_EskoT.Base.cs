/*
 * Describes one device type to the surrounding framework: its exchange capabilities, driver file,
 * allowed connections, setup parameters, a single measurement system with three channels, and
 * three time-keyed archive tables. The constructor builds the whole description once by calling
 * the base class Define* and Set* methods. Later lookups such as MeasureParams["Ошибки"] depend on
 * names registered earlier in that same constructor. The overrides serve later stages:
 * OnGetVersionGroup maps the version text to a group, OnCheckEquipSettings flags a version that
 * does not parse, and OnProcessEquipSettingResponses copies the version and serial number read
 * from the device into the settings being filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public sealed partial class EquipTypeInfo_EskoT: EquipTypeInfo
    {
        #region Constructors

        /// <summary>
        /// Order matters in this body: the measurement system and the channel group are defined
        /// before the parameters and channels that reference them, and each parameter is defined
        /// before MeasureParams is indexed by its name to attach an event group. The settings
        /// object is passed on to the base constructor together with the Custom category.
        /// </summary>
        internal EquipTypeInfo_EskoT(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Custom)
        {
            // Варианты обменов (см. EquipTypeCapabilityEnum)
            this.Capability = EquipTypeCapabilityEnum.Params | EquipTypeCapabilityEnum.Archives;

            // Имя файла с методами обмена (без пути, только *.dll файл (не обязательное поле))
            this.DriverFileName = "Esco_t.dll";

            // Адрес прибора при обмене по умолчанию
            this.DefaultBusAddress = 0;

            // Доступные интерфейсы связи 
            this.SetConnectionType(ConnectionTypeEnum.ComPort_RS232, ConnectionTypeCaseEnum.All);
            // Every connection type and every connection group below is registered with the same
            // ConnectionTypeCaseEnum.All value.
            this.SetConnectionType(ConnectionTypeEnum.ComPort_RS485, ConnectionTypeCaseEnum.All);
            this.SetConnectionType(ConnectionTypeEnum.ComPort_RSEthernet, ConnectionTypeCaseEnum.All);

            // Доступные группы интерфейсов связи 
            {
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Modem, ConnectionTypeCaseEnum.All);

                this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASSV, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASEV, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.TELEOFIS_WRX, ConnectionTypeCaseEnum.All);

                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Esco_GPRS, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis210x_GPRS, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Eldis310x_GPRS, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.GPRS, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Bars02Multiport_GPRS, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Usr_Gprs232_730, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.iRZ_ATM, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.BitCordSprutNet, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.PulsarGPRS, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Robustel, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Ebyte, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Lite, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Lers_Plus, ConnectionTypeCaseEnum.All);
                this.SetConnectionGroupType(ConnectionGroupTypeEnum.Karat902, ConnectionTypeCaseEnum.All);
            }

            // Настроечные параметры
            {
                // Версия прибора
                var espVersion = this.DefineSettings(new EquipSettingParam(
                    63487, EquipSettingParamPurposeEnum.All, null,
                    "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
                // The list keys "1" and "3" are the strings OnGetVersionGroup parses, so "1" falls
                // into group 0 (below 3) and "3" into group 1.
                espVersion.values.Add("1", "ниже 3");
                espVersion.values.Add("3", "3 и выше");

                // The serial number setting is given no value type argument, unlike the version
                // list above; its value read from the device is stored in TempData rather than
                // under a settings key (see OnProcessEquipSettingResponses).
                this.DefineSettings(new EquipSettingParam(
                    63486, EquipSettingParamPurposeEnum.All, null,
                    "SerialNumber", "Заводской номер прибора"));
            }

            // Типы теплосистем (вариантов открытых и закрытых систем не поддерживаем => задаем только один свойства) 
            this.SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.SV | SchemeSystemTypeEnum.STV;

            // Параметры измерений / Мгновенные значения для ТС (см. MeasureParam)
            this.DefineMeasureParam(new MeasureParam("Time", 63491, new CommonParamEnum[] { CommonParamEnum.DateTime }));

            // Each array holds one parameter id per channel and is indexed by channel number minus
            // one in the loop below; e.g. channel 2 gets M id 63468, V id 63465 and t id 63454.
            var paramIdM = new int[] { 63467, 63468, 63469 };
            var paramIdV = new int[] { 63464, 63465, 63466 };
            var paramIdt = new int[] { 63453, 63454, 63455 };
            var paramIdP = new int[] { 63459, 63460, 63461 };
            var paramIdGv = new int[] { 63450, 63451, 63452 };
            var paramIdGm = new int[] { 63456, 63457, 63458 };

            // There is only one measurement system, number 1, and the format string names it
            // "ТВ1".
            var msSystem = new MeasureSystem(1, string.Format("ТВ{0}", 1));
            this.DefineMeasureSystem(msSystem);

            // Параметры измерений
            this.DefineMeasureParam(new MeasureParam(msSystem, "Ошибки", new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            // События типа Срабатывания (ошибки) => парный параметр для определения типов/значений событий и их анализом
            this.DefineEquipEventGroup(MeasureParams["Ошибки"], new EquipEventGroup("Ошибки", BitNumberStyleEnum.BitNumber));

            // Unlike "Ошибки", the current-errors word carries its own parameter id and is read as
            // a binary status word; its events are addressed by byte and bit through GetNumBit in
            // the other part of the class.
            this.DefineMeasureParam(new MeasureParam(msSystem, "Ошибки_тек", 63462, true, StatusWordFormatEnum.Binary, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            this.DefineEquipEventGroup(MeasureParams["Ошибки_тек"], new EquipEventGroup("Ошибки_тек", BitNumberStyleEnum.BitNumber));

            // These system-level integrators and timers are looked up again by name when the
            // archive table fields are declared, so a name changed here must also be changed
            // there.
            this.DefineMeasureParam(new MeasureParam(msSystem, "Q", 63463, new CommonParamGroupEnum[] { CommonParamGroupEnum.ThermalEnergyConsumed }));
            this.DefineMeasureParam(new MeasureParam(msSystem, "Tн", 63479, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeWork }));
            this.DefineMeasureParam(new MeasureParam(msSystem, "TGmin", 63480, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeGLessGmin }));
            this.DefineMeasureParam(new MeasureParam(msSystem, "TGmax", 63481, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeGMoreGmax }));
            this.DefineMeasureParam(new MeasureParam(msSystem, "Tdtmin", 63482, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeDeltaTMoreDifferenceTemperatures}));
            this.DefineMeasureParam(new MeasureParam(msSystem, "Terr", 63483, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeIdle }));
            {
                // Группа каналов с одинаковым набором параметров измерений
                var mcGroup = new MeasureChannelGroup();
                // The group is defined before the loop so that every channel created inside the
                // loop can reference it.
                this.DefineMeasureChannelGroup(mcGroup);

                MeasureChannel mCh = null;
                // Channels are numbered 1 to 3; the number serves both as the index into the id
                // arrays (i - 1) and as the suffix in parameter names such as M1 or Gv3.
                for (int i = 1; i <= 3; i++)
                {
                    switch (i)
                    {
                        case 1:
                            // Channel 1 may take the *_in scheme roles plus Refill, HVS and STV.
                            mCh = new MeasureChannel(mcGroup, i, string.Format("Канал {0}", i), new SchemeChannelTypeEnum[] {
                                SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill,
                                SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV
                            });
                            break;

                        case 2:
                            // Channel 2 is the only channel allowed the SO_out_rev role.
                            mCh = new MeasureChannel(mcGroup, i, string.Format("Канал {0}", i), new SchemeChannelTypeEnum[] {
                                SchemeChannelTypeEnum.SO_out, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.SO_out_rev,
                                SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV
                            });
                            break;

                        case 3:
                            // Channel 3 differs from channel 1 only in lacking SO_in.
                            mCh = new MeasureChannel(mcGroup, i, string.Format("Канал {0}", i), new SchemeChannelTypeEnum[] {
                                SchemeChannelTypeEnum.GVS_in,
                                SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV
                            });
                            break;
                    } // switch

                    // Группа каналов с одинаковым набором параметров измерений
                    this.DefineMeasureChannel(mCh);

                    // Six parameters are added per channel, so the loop registers eighteen in all;
                    // for i = 3 it adds M3 with id 63469 and Gm3 with id 63458.
                    this.DefineMeasureParam(new MeasureParam(mCh, string.Format("M{0}", i), paramIdM[i - 1], new CommonParamEnum[] { CommonParamEnum.Weight }));
                    this.DefineMeasureParam(new MeasureParam(mCh, string.Format("V{0}", i), paramIdV[i - 1], new CommonParamEnum[] { CommonParamEnum.Volume }));
                    this.DefineMeasureParam(new MeasureParam(mCh, string.Format("t{0}", i), paramIdt[i - 1], new CommonParamEnum[] { CommonParamEnum.Temperature }));
                    this.DefineMeasureParam(new MeasureParam(mCh, string.Format("P{0}", i), paramIdP[i - 1], new CommonParamEnum[] { CommonParamEnum.Pressure }));
                    this.DefineMeasureParam(new MeasureParam(mCh, string.Format("Gv{0}", i), paramIdGv[i - 1], new CommonParamEnum[] { CommonParamEnum.ExpenseVolume }));
                    this.DefineMeasureParam(new MeasureParam(mCh, string.Format("Gm{0}", i), paramIdGm[i - 1], new CommonParamEnum[] { CommonParamEnum.ExpenseWeight }));
                }
            }

            // Общие параметры измерений (целиком не вместились в прочие группы каналов, т.к. в параметрах могут быть группы каналов - несколько каналов)
            this.DefineMeasureParam(new MeasureParam("tхв", new CommonParamEnum[] { CommonParamEnum.TemperatureColdWater}));
            // These two cold-water parameters have no parameter id and no channel, so they sit at
            // device level outside the channel group.
            this.DefineMeasureParam(new MeasureParam("Pхв", new CommonParamEnum[] { CommonParamEnum.PressureColdWater }));

            // Описание архивов 
            this.DefineTable(new TableInfo(63488, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Hour, 1504, 0));
            // The three archives share key type and flags and differ in archive type and numeric
            // arguments (1504, 512, 30). Their ids are the ones OnDefineTable switches on.
            this.DefineTable(new TableInfo(63489, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Day, 512, 0));
            this.DefineTable(new TableInfo(63490, TableKeyTypeEnum.Time, true, ArchiveTypeEnum.Month, 30, 0));
        }

        #endregion

      
        #region Methods

        /// <summary>
        /// Returns 0 for an integer version below 3, 1 for 3 and above, and -1 when the text does
        /// not parse as an integer, which includes null or empty text; e.g. "2" gives 0, "10" gives
        /// 1, "3.1" gives -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            var result = -1;
            var ivVersion = 0;
            if (Int32.TryParse(version, out ivVersion))
            {
                if (ivVersion < 3)
                {
                    result = 0;
                }
                else if (ivVersion >= 3)
                {
                    result = 1;
                }
            }

            return result;
        }
        
        // Тип метки прошедшего врмени в интервальной записи архива (см. TableRowTimeTypeEnum)
        protected override TableRowTimeTypeEnum OnGetTableRowTimeType(TableInfo tableInfo)
        {
            // The same time-label type is returned for every table, whichever tableInfo is passed.
            return TableRowTimeTypeEnum.StartNextInterval;
        }
        
        // Проверка настроечных параметров прибора (сверяем свойства класса, выдаем рекомендации, предупреждения, ошибки)
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(
            EquipSettingsInfo equipSettings,      // !-н ссылка, но содержимое можно изменять
            EquipSettingsCheckReasonEnum checkReason)
        {
            // Flags are OR-ed onto Ok, so the result can carry several flags at once.
            var result = EquipSettingsCheckResultEnum.Ok;

            // Пример проверки версии прибора
            int version = this.OnGetVersionGroup(equipSettings.Version);
            // -1 is the value OnGetVersionGroup returns for a version that is not an integer.
            if (version == -1)
            {
                result |= EquipSettingsCheckResultEnum.NoVersion; // неизвестная версия
            }
            
            return result;
        }

        // Интерпретация ответов прибора в процессе чтения настроечных параметров прибора (это поля для записи)
        protected override void OnProcessEquipSettingResponses(
            EquipSettingProcessInfo esProcessInfo,    // ссылка, содержимое можно изменять (параметры читаемые + доп.свойства, которые заполняются, например при опросе)
            List<Transport.RequestDef> responses  // Ответы по запросам чтения параметров (нужно выполнить интерпретацию ответа и обработать результат)
            )
        {
            // Every response is parsed before the switch, but a response whose ParamId is neither
            // setting id is then ignored.
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    // Only the first parsed value is used; the version is stored under the
                    // "Version" key of the settings.
                    case 63487:
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;

                    case 63486:
                        // The serial number goes into TempData instead of under a settings key.
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                } // switch
            } // foreach
        } // OnProcessEquipSettingResponses

        // Получить версию ПО для прибора (если протокол обмена и прибор это поддерживают)
        public override string OnGetSoftwareVersion(EquipSettingsInfo equipSettingsInfo)
        {
            // The reported software version is simply the device version string from the settings,
            // unchanged.
            var result = equipSettingsInfo.Version; // по умолч версия прибора
            return result;
        }

        #endregion
    }
}
