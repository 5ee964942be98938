/*
 * Describes the ventilation variant of the regulator type, built the same way: the constructor
 * registers identity properties, a connection group, two settings, one system with two
 * temperatures, one channel group of two temperature channels and three status words turned into
 * event groups. The setting ids 41774 and 41586 reappear as case labels in
 * OnProcessEquipSettingResponses, which stores each response's first value under conType or
 * paramsIn. OnGetVersionGroup recognizes firmware by its first two version parts, and
 * CheckEquipSettings flags any other firmware. OnEquipEventListCreate labels status word bits by
 * matching the same names the constructor gave the event groups.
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
    public sealed class EquipTypeInfo_GallezaRO_2_Vent : EquipTypeInfoGallezaModbus
    {
        #region Methods

        /// <summary>Конструктор класса (он скрыт и не может быть вызван из кода)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EquipTypeInfo_GallezaRO_2_Vent() : base(EquipTypeCodeEnum.GallezaRO_2_Vent, ReprealCodeEnum.GallezaRO_2_Vent)
        {
            #region Основные свойства

            Capability = EquipTypeCapabilityEnum.Params;
            State = UsageStateEnum.Release;
            // Display name and driver file name differ from the non-ventilation type, while
            // capability, state and purpose stay the same.
            Name = "СПТ-961.х v.2+: Роса МС РО (вент.)";
            DriverFileName = "ObvaTot961_2_Vent.dll";
            Purpose = EquipTypePurposeEnum.Regulator;

            #endregion

            #region Группы связи
            // The connection group is set here, but no SetConnectionType call follows in this
            // constructor.
            SetConnectionGroupType(ConnectionGroupTypeEnum.ASDV, ConnectionTypeCaseEnum.None);
            #endregion

            #region Настройки оборудования

            // -- Настройки, хранящиеся в оборудовании (считываются при подключении)

            // тип подключения (а все настройки получения прочих параметров)
            DefineSettings(new EquipSettingParam(41774, EquipSettingParamPurposeEnum.Equip, null, "conType", "Тип подключ.", EquipSettingParamValueTypeEnum.List))
                .ListValues.Add("48524", "Ethernet");

            // -- Кастомные настройки (хранятся в программе мониторинга)

            // список зарегистрированных входных параметров
            DefineSettings(new EquipSettingParam(41586, EquipSettingParamPurposeEnum.All, null, "paramsIn", "Сп.входных"));

            #endregion

            #region Измеряемые параметры

            #region Системные

            // The SV scheme system type is set before the archive time parameter, which is created
            // without a system or channel.
            SchemeSystemType = SchemeSystemTypeEnum.SV;
            DefineMeasureParam(new MeasureParam("Архивное время", 41585, CommonParamEnum.DateTime));

            // Параметры системы 1
            MeasureSystem ms = new MeasureSystem(1, "C1");
            // ms is registered before its two temperatures, both channels and the three status
            // words that reference it, so all of them belong to system 1.
            DefineMeasureSystem(ms);
            DefineMeasureParam(new MeasureParam(ms, "TH УЛИЦА", 41573, CommonParamEnum.TemperatureOutside));
            DefineMeasureParam(new MeasureParam(ms, "TH С1", 41574, CommonParamEnum.TemperatureInside));

            // Параметры Контура 1 (СО)
            MeasureChannelGroup mgr = new MeasureChannelGroup(1, "Контур 1 (СО)");
            // The only channel group; its two channels are numbered 1 and 2 and marked as supply
            // and return.
            DefineMeasureChannelGroup(mgr);

            // датчик температуры 1.1 в контуре 1
            MeasureChannel mch = new MeasureChannel(mgr, 1, string.Format("Датчик {0}", 1), ms, SchemeChannelTypeEnum.SO_in);
            DefineMeasureChannel(mch);
            // Each channel is registered before its single Temperature parameter; channel 1 uses
            // id 41577 and channel 2 the lower id 41576.
            DefineMeasureParam(new MeasureParam(mch, "Температура", 41577, CommonParamEnum.Temperature));

            // датчик температуры 1.2 в контуре 1
            mch = new MeasureChannel(mgr, 2, string.Format("Датчик {0}", 2), ms, SchemeChannelTypeEnum.SO_out);
            DefineMeasureChannel(mch);
            DefineMeasureParam(new MeasureParam(mch, "Температура", 41576, CommonParamEnum.Temperature));

            #endregion

            #region Дополнительные для событий (статусы: базовые)

            // слово статуса
            DefineMeasureParam(new MeasureParam(ms, "Слово состояния привода (P71)", 41578, CommonParamEnum.StatusWord));
            // These names double as lookup keys in the event section and as the names
            // OnEquipEventListCreate compares against, so they must stay identical in all three
            // places.
            DefineMeasureParam(new MeasureParam(ms, "Слово состояния вентилятора (V1)", 41579, CommonParamEnum.StatusWord));
            DefineMeasureParam(new MeasureParam(ms, "Слово состояния привода (V1)", 41580, CommonParamEnum.StatusWord));

            #endregion

            #endregion

            #region События оборудования

            //bitNumber - фактический № битового регистра (отсчёт от 0, а не от 1)
            DefineEquipEventGroup(MeasureParams["Слово состояния привода (P71)"] as MeasureParam, new EquipEventGroup("Слово состояния привода (P71)", BitNumberStyleEnum.BitNumber));
            // MeasureParams is indexed by name and the as cast gives null if the entry is not a
            // MeasureParam; each event group repeats the parameter name.
            DefineEquipEventGroup(MeasureParams["Слово состояния вентилятора (V1)"] as MeasureParam, new EquipEventGroup("Слово состояния вентилятора (V1)", BitNumberStyleEnum.BitNumber));
            DefineEquipEventGroup(MeasureParams["Слово состояния привода (V1)"] as MeasureParam, new EquipEventGroup("Слово состояния привода (V1)", BitNumberStyleEnum.BitNumber));

            #endregion
        }


        /// <summary>Определить номер группы оборудований по версии прошивки оного</summary>
        /// <param name="version">Версия</param>
        /// <returns>Номер группы или -1, если прошивка не распознана</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override int OnGetVersionGroup(string version)
        {
            List<int> vp;

            // GetVersionParts is called with 2 and 4; a null result skips the rule and the method
            // returns -1.
            if ((vp = EquipTypeInfo.GetVersionParts(version, 2, 4)) != null)
            {
                // Only the first two parts are checked, so any version parsed as 76, 80 followed
                // by anything gives group 0, while 76, 11, 1, 40 gives -1.
                if (vp[0] == 76 && vp[1] == 80)
                    return 0;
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

            // Starts from Ok and adds NoVersion only when OnGetVersionGroup returns -1;
            // checkReason does not affect the result.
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
                // ParamId is matched against the ids passed to the EquipSettingParam constructor;
                // other ids are skipped.
                int itemNum = response.ParamId;

                switch (itemNum)
                {
                    case 41586:  // список зарегистрированных входных параметров
                        // Only the first parsed value is kept; paramsIn goes into TempData and
                        // conType below goes through the settings indexer.
                        esProcessInfo.EquipSettingsInfo.TempData["paramsIn"] = data.Values[0];
                        break;
                    case 41774:  // тип подключения
                        esProcessInfo.EquipSettingsInfo["conType"] = data.Values[0];
                        break;
                }
            }
        }


        /// <summary>Обработка события создания списков событий (оборудование-специфическое)</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void OnEquipEventListCreate(EquipEventListCreateEventArgs args)
        {

            #region Слово состояния привода (P71)

            // Each call carries one event list; its name is compared with each status word name
            // and an unmatched name adds nothing. Here the drive words label bits 0 to 4 only.
            if (args.WriteEvents.Name == "Слово состояния привода (P71)")
            {
                args.AddWriteEvPart(0, "Авария");
                args.AddWriteEvPart(1, "Открыть/Закрыть");
                args.AddWriteEvPart(2, "Готов/Не готов");
                args.AddWriteEvPart(3, "Датчик конечного положения \"Закрыто\"");
                args.AddWriteEvPart(4, "Датчик конечного положения \"Открыто\"");
            }

            #endregion

            #region Слово состояния вентилятора (V1)

            if (args.WriteEvents.Name == "Слово состояния вентилятора (V1)")
            {
                // The fan word labels bits 0 to 5, the first argument being the zero-based bit
                // number.
                args.AddWriteEvPart(0, "Подача частоты");
                args.AddWriteEvPart(1, "Работа частоты");
                args.AddWriteEvPart(2, "Авария преобразователя частоты");
                args.AddWriteEvPart(3, "Завышение момента на валу насоса");
                args.AddWriteEvPart(4, "Резервный вход от оборудования по наличию аварии");
                args.AddWriteEvPart(5, "Потеря связи с оборудованием");
            }

            #endregion

            #region Слово состояния привода (V1)

            if (args.WriteEvents.Name == "Слово состояния привода (V1)")
            {
                args.AddWriteEvPart(0, "Авария по перегреву статора");
                args.AddWriteEvPart(1, "Авария по низкому уровню масла");
                args.AddWriteEvPart(2, "Коротко замкнут");
                args.AddWriteEvPart(3, "Открыт");
                args.AddWriteEvPart(4, "Закрыт");
            }

            #endregion
        }

        #endregion

    }
}
