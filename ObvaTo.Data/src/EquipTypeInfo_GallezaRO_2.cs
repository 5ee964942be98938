/*
 * Describes one regulator equipment type for the monitoring program. The constructor fills the
 * inherited registries with identity properties, a connection group and type, two settings, one
 * system with outside and inside temperatures, two channel groups of sensor channels, and five
 * status words that become event groups. The numeric ids given to the two settings reappear as
 * case labels in OnProcessEquipSettingResponses, which copies each response's first value under
 * the same setting names. OnGetVersionGroup maps a firmware version string to a group number, and
 * CheckEquipSettings uses it to flag unknown firmware. OnEquipEventListCreate labels the bits of
 * each status word, found by the same name strings the constructor registered.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>Тип оборудования: СПТ-961.х_2</summary>
    public sealed class EquipTypeInfo_GallezaRO_2 : EquipTypeInfoGallezaModbus
    {
        #region Methods

        /// <summary>Конструктор класса (он скрыт и не может быть вызван из кода)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EquipTypeInfo_GallezaRO_2() : base(EquipTypeCodeEnum.GallezaRO_2, ReprealCodeEnum.GallezaRO_2)
        {
            #region Основные свойства

            // Identity of the type: a params-only, released regulator with its own display name
            // and driver file name.
            Capability = EquipTypeCapabilityEnum.Params;
            State = UsageStateEnum.Release;
            Name = "СПТ-961.х v.2+: Роса МС РО";
            DriverFileName = "ObvaTot961_2.dll";
            Purpose = EquipTypePurposeEnum.Regulator;

            #endregion

            #region Группы связи
            // The connection group is set with case None, while the concrete connection type below
            // is set with case AsAlone.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.None);
            #endregion

            #region Настройки оборудования

            // Тип подключения
            SetConnectionType(ConnectionTypeEnum.Ethernet_TFTP, ConnectionTypeCaseEnum.AsAlone);

            // -- Настройки, хранящиеся в оборудовании (считываются при подключении)

            // тип подключения (а все настройки получения прочих параметров)
            EquipSettingParam esp = DefineSettings(new EquipSettingParam(41192, EquipSettingParamPurposeEnum.Equip, null, "conType", "Тип подключ.", EquipSettingParamValueTypeEnum.List));
            // esp is the parameter returned by DefineSettings, so both choices go into the list of
            // the list-typed conType setting, whose id 41192 is also handled in
            // OnProcessEquipSettingResponses.
            esp.ListValues.Add("48520", "Ethernet по V1.08");
            esp.ListValues.Add("48522", "Ethernet");

            // -- Кастомные настройки (хранятся в программе мониторинга)

            // список зарегистрированных входных параметров
            DefineSettings(new EquipSettingParam(40824, EquipSettingParamPurposeEnum.All, null, "paramsIn", "Сп.входных"));

            #endregion

            #region Измеряемые параметры

            #region Системные

            // The archive time parameter is created without a system or channel, so it is not
            // attached to system 1 like the parameters that follow.
            SchemeSystemType = SchemeSystemTypeEnum.SO_GVS;
            DefineMeasureParam(new MeasureParam("Архивное время", 41144, CommonParamEnum.DateTime));

            // Параметры системы 1
            MeasureSystem ms = new MeasureSystem(1, "C1");
            // ms is registered first and then passed to both temperatures, to every channel and to
            // all five status words, so all of them belong to system 1.
            DefineMeasureSystem(ms);
            DefineMeasureParam(new MeasureParam(ms, "TH УЛИЦА", 41170, CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam(ms, "TH С1", 41171, CommonParamEnum.TemperatureInside));

            // Параметры Контура 1 (СО)
            MeasureChannelGroup mgr = new MeasureChannelGroup(1, "Контур 1 (СО)");
            // Group 1 holds four temperature channels numbered 1 to 4; channel numbers restart at
            // 1 in each group, so a channel is identified by group and number together.
            DefineMeasureChannelGroup(mgr);

            // датчик температуры 1.1 в контуре 1
            MeasureChannel mch = new MeasureChannel(mgr, 1, string.Format("Датчик {0}", 1), ms, SchemeChannelTypeEnum.SO_in);
            DefineMeasureChannel(mch);
            // Each channel is registered before the parameter that references it, and each channel
            // carries exactly one parameter with its own id.
            DefineMeasureParam(new MeasureParam(mch, "Температура", 41172, CommonParamEnum.Temperature));

            // датчик температуры 1.2 в контуре 1
            mch = new MeasureChannel(mgr, 2, string.Format("Датчик {0}", 2), ms, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mch);
            DefineMeasureParam(new MeasureParam(mch, "Температура", 41182, CommonParamEnum.Temperature));

            // датчик температуры 1.3 в контуре 1
            mch = new MeasureChannel(mgr, 3, string.Format("Датчик {0}", 3), ms, SchemeChannelTypeEnum.GVS_in);
            DefineMeasureChannel(mch);
            DefineMeasureParam(new MeasureParam(mch, "Температура", 41183, CommonParamEnum.Temperature));

            // датчик температуры 1.4 в контуре 1
            mch = new MeasureChannel(mgr, 4, string.Format("Датчик {0}", 4), ms, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mch);
            DefineMeasureParam(new MeasureParam(mch, "Температура", 41184, CommonParamEnum.Temperature));

            // Параметры Контура 2 (ГВС)
            mgr = new MeasureChannelGroup(2, "Контур 2 (ГВС)");
            // Group 2 holds two volume flow channels, still tied to the same system ms.
            DefineMeasureChannelGroup(mgr);

            // датчик расх. объема повод. 1
            mch = new MeasureChannel(mgr, 1, string.Format("Датчик {0}", 1), ms, SchemeChannelTypeEnum.SO_in);
            DefineMeasureChannel(mch);
            DefineMeasureParam(new MeasureParam(mch, "Расх. объема", 41176, CommonParamEnum.ExpenseVolume));

            // датчик расх. объема повод. 2
            mch = new MeasureChannel(mgr, 2, string.Format("Датчик {0}", 2), ms, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.HVS);
            DefineMeasureChannel(mch);
            DefineMeasureParam(new MeasureParam(mch, "Расх. объема", 41177, CommonParamEnum.ExpenseVolume));

            #endregion

            #region Дополнительные для событий (статусы: базовые)

            // слово статуса
            DefineMeasureParam(new MeasureParam(ms, "Слово состояния привода задвижки (P71)", 41141, CommonParamEnum.StatusWord));
            // These names are the keys the event section looks up in MeasureParams and the names
            // OnEquipEventListCreate compares against, so a name changed here must be changed
            // identically in both places.
            DefineMeasureParam(new MeasureParam(ms, "Слово состояния насоса (C1)", 41106, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ms, "Слово состояния привода (C1)", 41107, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ms, "Слово состояния датчика перепада давл. (C1)", 41108, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ms, "Слово состояния датчика протечек (C1)", 41109, CommonParamEnum.StatusWord));

            #endregion

            #endregion

            #region События оборудования

            //bitNumber - фактический № битового регистра (отсчёт от 0, а не от 1)
            DefineEquipEventGroup(MeasureParams["Слово состояния привода задвижки (P71)"] as MeasureParam, new EquipEventGroup("Слово состояния привода задвижки (P71)", BitNumberStyleEnum.BitNumber));
            // MeasureParams is indexed by name and the as cast gives null if the entry is not a
            // MeasureParam; each group reuses the parameter name as its own name.
            DefineEquipEventGroup(MeasureParams["Слово состояния насоса (C1)"] as MeasureParam, new EquipEventGroup("Слово состояния насоса (C1)", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Слово состояния привода (C1)"] as MeasureParam, new EquipEventGroup("Слово состояния привода (C1)", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Слово состояния датчика перепада давл. (C1)"] as MeasureParam, new EquipEventGroup("Слово состояния датчика перепада давл. (C1)", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Слово состояния датчика протечек (C1)"] as MeasureParam, new EquipEventGroup("Слово состояния датчика протечек (C1)", BitNumberStyleEnum.BitNumber));

            #endregion
        }


        /// <summary>Определить номер группы оборудований по версии прошивки оного</summary>
        /// <param name="version">Версия</param>
        /// <returns>Номер группы или -1, если прошивка не распознана</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override int OnGetVersionGroup(string version)
        {
            List<int> vp;

            // GetVersionParts is called with 2 and 4; a null result skips both rules and the
            // method returns -1.
            if ((vp = EquipTypeInfo.GetVersionParts(version, 2, 4)) != null)
            {
                // Group 0 needs parts 76, 11, 1 and a fourth part up to 53: parts 76, 11, 1, 40
                // give 0, while 76, 11, 1, 54 match neither rule and give -1.
                if (vp[0] == 76 && vp[1] == 11 && vp[2] == 1 && vp[3] <= 53)
                    return 0;
                // Group 1 needs parts 76, 11, 10 and a fourth part up to 7: parts 76, 11, 10, 7
                // give 1, while 76, 11, 10, 8 give -1.
                if (vp[0] == 76 && vp[1] == 11 && vp[2] == 10 && vp[3] <= 7)
                    return 1;
            }

            return -1;
        }


        /// <summary>Проверить настройки устройства на правильность</summary>
        /// <param name="equipSettings">Настройки оборудования, считанные из оборудования</param>
        /// <param name="checkReason">Причина проверки - при чтении/записи настроек</param>
        /// <returns>Результат проверки (может быть несколько)</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EquipSettingsCheckResultEnum CheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            // The result is a flag set starting at Ok; only unrecognized firmware adds NoVersion,
            // and checkReason does not change the outcome.
            if (OnGetVersionGroup(equipSettings.Version) == -1)  // неизвестная версия прошивки
                result |= EquipSettingsCheckResultEnum.NoVersion;

            return result;
        }


        /// <summary>Обработка полученных ответов об настройках устройства</summary>
        /// <param name="esProcessInfo">Информация о чтении\записи настроек устройства</param>
        /// <param name="responses">Ответы об настройках</param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (RequestDef response in responses)  // ответы на запросы о настройках
            {
                ResponseData data = ResponseData.Parse(response);
                // Responses are dispatched by ParamId, the same id given to the EquipSettingParam
                // constructor; ids not listed in the switch are skipped.
                int itemNum = response.ParamId;

                switch (itemNum)
                {
                    case 40824:  // список зарегистрированных входных параметров
                        // Only the first parsed value is kept; paramsIn goes into TempData, while
                        // conType below goes through the settings indexer under its setting name.
                        esProcessInfo.EquipSettingsInfo.TempData["paramsIn"] = data.Values[0];
                        break;
                    case 41192:  // тип подключения
                        esProcessInfo.EquipSettingsInfo["conType"] = data.Values[0];
                        break;
                }
            }
        }


        /// <summary>Обработка события создания списков событий (оборудование-специфическое)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void OnEquipEventListCreate(EquipEventListCreateEventArgs args)
        {

            #region Слово состояния привода задвижки (P71)

            // Each call carries one event list, whose name is compared with every status word
            // name; a name that matches none adds no parts. The first argument is the bit number,
            // the second its label.
            if (args.WriteEvents.Name == "Слово состояния привода задвижки (P71)")
            {
                args.AddWriteEvPart(0, "Авария");
                args.AddWriteEvPart(1, "Открыть/Закрыть");
                args.AddWriteEvPart(2, "Готов/Не готов");
                args.AddWriteEvPart(3, "Датчик конечного положения \"Закрыто\"");
                args.AddWriteEvPart(4, "Датчик конечного положения \"Открыто\"");
                args.AddWriteEvPart(5, "Свободно");
            }

            #endregion

            #region Слово состояния насоса (C1)

            if (args.WriteEvents.Name == "Слово состояния насоса (C1)")
            {
                args.AddWriteEvPart(0, "Подача частоты");
                args.AddWriteEvPart(1, "Работа частоты");
                args.AddWriteEvPart(2, "Авария преобразователя частоты");
                args.AddWriteEvPart(3, "Завышение момента на валу насоса");
                args.AddWriteEvPart(4, "Резервный вход от оборудования по наличию аварии");
                args.AddWriteEvPart(5, "Потеря связи с оборудованием");
            }

            #endregion

            #region Слово состояния привода (С1)

            if (args.WriteEvents.Name == "Слово состояния привода (C1)")
            {
                args.AddWriteEvPart(0, "Авария по перегреву статора");
                args.AddWriteEvPart(1, "Авария по низкому уровню масла");
                args.AddWriteEvPart(2, "Коротко замкнут");
                args.AddWriteEvPart(3, "Открыт");
                args.AddWriteEvPart(4, "Закрыт");
                args.AddWriteEvPart(5, "Свободно");
            }

            #endregion

            #region Слово состояния датчика перепада давл. (С1)

            // This word labels eight bits, 0 to 7, the last three as free, while the leak sensor
            // word below labels only bits 0 to 3.
            if (args.WriteEvents.Name == "Слово состояния датчика перепада давл. (C1)")
            {
                args.AddWriteEvPart(0, "Подача питания");
                args.AddWriteEvPart(1, "Датчик работает");
                args.AddWriteEvPart(2, "Авария");
                args.AddWriteEvPart(3, "Потеря связи с оборудованием");
                args.AddWriteEvPart(4, "Включён контроль перепада давления");
                args.AddWriteEvPart(5, "Свободно");
                args.AddWriteEvPart(6, "Свободно");
                args.AddWriteEvPart(7, "Свободно");
            }

            #endregion

            #region Слово состояния датчика протечек (С1)

            if (args.WriteEvents.Name == "Слово состояния датчика протечек (C1)")
            {
                args.AddWriteEvPart(0, "Подача питания");
                args.AddWriteEvPart(1, "Датчик работает");
                args.AddWriteEvPart(2, "Авария");
                args.AddWriteEvPart(3, "Потеря связи с оборудованием");
            }

            #endregion
        }

        #endregion

    }
}
