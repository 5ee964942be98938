/*
 * Describes one device type on top of EquipTypeInfoGallezaModbus. The constructor registers two
 * readable settings, an outside-temperature parameter and two measure systems, each with its own
 * status word plus a supply and a return temperature channel. When settings are read,
 * OnProcessEquipSettingResponses routes each response by the same parameter id that DefineSettings
 * was given, so both places must carry matching ids. OnCheckEquipSettings then passes the stored
 * Version through OnGetVersionGroup and adds NoVersion when it is blank. OnGetEquipEvents names
 * individual bits of the two status words, choosing the list by the event group name set in the
 * constructor.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using ObvaTo.Data;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    ///     Сведения о типе оборудования: ОВЕН ТРМ1032
    /// </summary>
    public sealed class EquipTypeInfo_OWEN_TRM_1032: EquipTypeInfoGallezaModbus
    {
        

        /// <summary>
        ///     Создать экземпляр класса EquipTypeInfo_OWEN_TRM_1032
        /// </summary>
        /// <param name="settings">Настройки экземпляра EquipTypeInfoGallezaModbus</param>
        internal EquipTypeInfo_OWEN_TRM_1032(EquipTypeInfoSettings settings) : base(settings)
        {
            // Only the Params capability is declared, and the default bus address is 16.
            Capability = EquipTypeCapabilityEnum.Params;
            DefaultBusAddress = 16;
            #region Настройки
            // Version is a List setting with one entry under key "0". Its id 215535 is the one
            // OnProcessEquipSettingResponses matches to store the device's answer as Version.
            DefineSettings(new EquipSettingParam(
                                    215535, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "Version", 
                                                "Версия прибора", 
                                                EquipSettingParamValueTypeEnum.List) )
                .values.Add("0", "ОВЕН ТРМ1032");
            // This call uses the overload without a value type. The id 215573 is matched in
            // OnProcessEquipSettingResponses, which writes the answer into TempData rather than
            // into a named setting.
            DefineSettings(new EquipSettingParam(
                                    215573, 
                                                EquipSettingParamPurposeEnum.All, null, 
                                                "SerialNumber", 
                                                "Заводской номер прибора") );
            #endregion Настройки

            #region СО ВС ГВС
            // The flags are OR-ed, so this type declares all three scheme system kinds at once.
            SchemeSystemType = SchemeSystemTypeEnum.SO | SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.SV;
            
            // This parameter is defined without a system or channel argument, unlike the
            // parameters that follow.
            DefineMeasureParam(new MeasureParam("tнар", 215522, CommonParamEnum.TemperatureOutside ));
            
            // A single channel group holds all four channels below, across both measure systems.
            var mcg = new MeasureChannelGroup();
            DefineMeasureChannelGroup(mcg);

            var ms = new MeasureSystem(1, "Контур 1");
            DefineMeasureSystem(ms);

            // This is the status word of the first system. The next call looks it up in
            // MeasureParams by the same name, so this definition must come first and the two
            // strings must match exactly.
            DefineMeasureParam(new MeasureParam(
                ms, "Авар_конт1", 215539, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ));
            // The event group name is the string OnGetEquipEvents compares against, so renaming it
            // here means renaming it there too.
            DefineEquipEventGroup(MeasureParams["Авар_конт1"], new EquipEventGroup("Авар_конт1", BitNumberStyleEnum.BitNumber));

            // The channel numbers 1 and 2 are used again further down for the second system,
            // paired there with a different MeasureSystem.
            var mc = new MeasureChannel(mcg, 1, "Подача", ms, 
                new []{SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, 
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out } );
            DefineMeasureChannel(mc);
            
            DefineMeasureParam(new MeasureParam(
                mc, "tпод1", 215520, CommonParamEnum.Temperature ));
            
            // mc is reused. The previous channel is already registered, and the parameter that
            // follows attaches to this new channel.
            mc = new MeasureChannel(mcg, 2, "Обратка", ms, 
                new []{SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, 
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out } );
            DefineMeasureChannel(mc);

            DefineMeasureParam(new MeasureParam(
                mc, "tобр1", 215523, CommonParamEnum.Temperature ));
            
            // From here on, ms refers to the second system, so the status word and channels that
            // follow belong to it.
            ms = new MeasureSystem(2, "Контур 2");
            DefineMeasureSystem(ms);

            DefineMeasureParam(new MeasureParam(
                ms, "Авар_конт2", 215540, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord ));
            DefineEquipEventGroup(MeasureParams["Авар_конт2"], new EquipEventGroup("Авар_конт2", BitNumberStyleEnum.BitNumber));

            mc = new MeasureChannel(mcg, 1, "Подача", ms, 
                new []{SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, 
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out } );
            DefineMeasureChannel(mc);
            
            DefineMeasureParam(new MeasureParam(
                mc, "tпод2", 215521, CommonParamEnum.Temperature ));
            
            mc = new MeasureChannel(mcg, 2, "Обратка", ms, 
                new []{SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out, 
                        SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out } );
            DefineMeasureChannel(mc);

            DefineMeasureParam(new MeasureParam(
                mc, "tобр2", 215523, CommonParamEnum.Temperature ));
            #endregion СО ВС ГВС
            }
        
        #region Реализация абстрактных методов класса EquipTypeInfo

        /// <summary>
        ///     Получить группу версии по строке версии ПО оборудования
        /// </summary>
        /// <param name="version">Версия ПО</param>
        /// <returns>
        ///     Группа версии ПО оборудования
        /// </returns>
        protected override int OnGetVersionGroup(string version)
        {
            // Null, empty or whitespace text gives -1, and any other string gives group 0. For
            // example, "" returns -1 and "ver1" returns 0, so only the blank case is treated
            // differently.
            if (StringHelper.IsNullOrWhiteSpace(version))
                return -1;
            return 0;
        }
        /// <summary>
        ///     Метод обработки ответа при получении настроек EquipSettings
        /// </summary>
        /// <param name="esProcessInfo">Сведения о процессе чтения настроек</param>
        /// <param name="responses">Коллекция ответов</param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each response is parsed and sorted by its ParamId. Ids other than the two settings
            // are skipped, and only the first parsed value is kept.
            foreach (var r in responses)
            {
                var response = ResponseData.Parse(r);
                switch (r.ParamId)
                {
                    case 215535: esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0]; break;
                    case 215573: esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0]; break;
                }
            }
        }

        /// <summary>
        /// The result starts at Ok and flags are OR-ed into it. A blank Version makes
        /// OnGetVersionGroup return -1, so the result becomes Ok | NoVersion, while any non-blank
        /// Version leaves plain Ok.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
                result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
        /// <summary>
        /// Each DefineEquipEvent number is a bit position in the matching status word. Bits not
        /// listed, such as 2 to 7 in the first group, get no event, and any other group name
        /// defines nothing. Equals here is an exact, case-sensitive comparison.
        /// </summary>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            if (args.EquipEventGroup.Name.Equals("Авар_конт1"))
            {
                args.DefineEquipEvent(0, "Неисправен датчик температуры наружного воздуха");
                args.DefineEquipEvent(1, "Неисправен датчик обратной воды");
                args.DefineEquipEvent(8, "Неисправен датчик температуры воды");
                args.DefineEquipEvent(9, "Температура воды больше верхней аварийной границы");
                args.DefineEquipEvent(10, "Все насосы циркуляции в аварии");
                args.DefineEquipEvent(11, "Неисправен насос № 1 циркуляции");
                args.DefineEquipEvent(12, "Неисправен насос № 2 циркуляции");
                args.DefineEquipEvent(14, "Утечка");
                args.DefineEquipEvent(15, "Неисправен насос подпитки");
            }
            else if(args.EquipEventGroup.Name.Equals("Авар_конт2"))
            {
                args.DefineEquipEvent(0, "Неисправен датчик температуры воды");
                args.DefineEquipEvent(1, "Температура воды больше верхней аварийной границы");
                args.DefineEquipEvent(2, "Все насосы циркуляции в аварии");
                args.DefineEquipEvent(3, "Неисправен насос № 1 циркуляции");
                args.DefineEquipEvent(4, "Неисправен насос № 2 циркуляции");
                args.DefineEquipEvent(6, "Утечка");
                args.DefineEquipEvent(7, "Неисправен насос подпитки");
            }
        }
        #endregion Реализация абстрактных методов класса EquipTypeInfo
    }
}
