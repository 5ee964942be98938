/*
 * Describes one device type for the program: it reads parameters through the MP400.dll driver and
 * can be set up for hot water, cold water, refill, level and STV schemes. The constructor declares
 * two settings read by request id: 23155 (version) and 23160 (serial number). It also declares a
 * status word, an operating-time parameter, and one channel with forward volume, reverse volume
 * and flow. When setting requests are answered, OnProcessEquipSettingResponses writes the version
 * into the settings. OnCheckEquipSettings then validates it through OnGetVersionGroup.
 * OnGetEquipEvents gives names to bits 0 to 12 of the status word, which the constructor binds to
 * an event group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpo;
using Newtonsoft.Json.Linq;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public sealed class EquipTypeInfo_Galleza_ER_ERSV_3XX_0XX : EquipTypeInfoGallezaBitbus
    {
        #region Construct

        internal EquipTypeInfo_Galleza_ER_ERSV_3XX_0XX(EquipTypeInfoSettings settings)
            : base(settings)
        {
            //----------
            this.Capability = EquipTypeCapabilityEnum.Params;
            //----------
            this.DriverFileName = "MP400.dll";

            #region Настройки

            /* Версия прибора    группа
             * 
             * 25.13.xx.xx       0 
             */

            var EquipSettingOfMP400Version = DefineSettings(new EquipSettingParam(23155, EquipSettingParamPurposeEnum.All) { Name = "Version", Caption = "Версия прибора", ValueType = EquipSettingParamValueTypeEnum.List, });
            // The list holds a single entry, so every device of this type gets the same version
            // value. OnGetVersionGroup decides whether that value is accepted.
            EquipSettingOfMP400Version.values.Add("MP400 25.13.00.00", "25.13.xx.xx и выше"); 

            DefineSettings(new EquipSettingParam(23160, EquipSettingParamPurposeEnum.All) { Name = "SerialNumber", Caption = "Заводской номер прибора", });

            #endregion


            #region Схема

            // The flags are OR-ed together, so one device of this type can be placed in any of
            // these five system kinds.
            this.SchemeSystemType = SchemeSystemTypeEnum.GVS 
                                  | SchemeSystemTypeEnum.HVS 
                                  | SchemeSystemTypeEnum.Refill 
                                  | SchemeSystemTypeEnum.Level 
                                  | SchemeSystemTypeEnum.STV;

            #endregion


            #region Параметры

            //---------- Общие ----------//
            DefineMeasureParam(new MeasureParam("СловоСостояния", 23173, true, StatusWordFormatEnum.Binary,
                CommonParamEnum.StatusWord));

            //---------- Изм. система ----------//
            var MS1 = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(MS1);
            DefineMeasureParam(new MeasureParam(MS1, "Tраб", 23156, CommonParamGroupEnum.TimeWork));

            //---------- Группа каналов ----------//
            var MCG1 = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(MCG1);

            //---------- Канал 1 ----------//
            var MC1 = new MeasureChannel(MCG1, 1, String.Format("Канал 1"), SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(MC1);
            // Forward and reverse volume each carry a specific tag and the shared Volume tag, so
            // either one can be found by its direction or as a plain volume.
            DefineMeasureParam(new MeasureParam(MC1, "Vплюс", 23150, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(MC1, "Vминус", 23161, CommonParamEnum.VolumeReverse,CommonParamEnum.Volume));
            DefineMeasureParam(new MeasureParam(MC1, "Q", 23151, CommonParamEnum.ExpenseVolume));

            #endregion


            #region Событийные параметры

            // The group name must match the string tested in OnGetEquipEvents exactly. If it
            // differs, the status word bits get no event names.
            DefineEquipEventGroup(this.MeasureParams["СловоСостояния"], new EquipEventGroup("СловоСостояния", BitNumberStyleEnum.BitNumber));

            #endregion



        }

        #endregion


        #region Events

        /// <param name="version">Версия из настроек.</param>
        /// <returns>Если -1 то версия не поддерживается.</returns>
        protected override int OnGetVersionGroup(string version)
        {
            //----------
            List<int> vers = GetVersionParts(version, 2, 3);
            // Group 0 needs parts whose first number is 25 and second is at least 13. For example,
            // [25, 13] and [25, 40] give 0, while [25, 12], [24, 99] or a null result fall through
            // to -1.
            if (vers != null)
                if (vers[0] == 25)
                    if (vers[1] >= 13)
                        return 0;
            //----------
            return -1;
        }

        /// <summary>
        /// A version outside group 0 adds the NoSettings flag. The check reason is not used.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            //----------
            var ret = EquipSettingsCheckResultEnum.Ok;
            //----------
            if (OnGetVersionGroup(equipSettings.Version) == -1)
                ret |= EquipSettingsCheckResultEnum.NoSettings;

            return ret;
        }


        /// <summary>
        /// Заполнение версии прибора.
        /// </summary>
        /// <param name="esProcessInfo"></param>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            //----------
            foreach (var c in responses)
            {
                // Every response is parsed, but only the two known ids are used. The first parsed
                // value is taken as the whole answer.
                var r = ResponseData.Parse(c);
                //----------
                switch (c.ParamId)
                {
                    case 23155:
                        // The version goes into the settings themselves, where
                        // OnCheckEquipSettings reads it. The serial number only goes into
                        // TempData.
                        esProcessInfo.EquipSettingsInfo["Version"] = r.Values[0];
                        break;
                    case 23160:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = r.Values[0];
                        break;
                }
            }
        }



        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            //----------
            if (args.EquipEventGroup.Name == "СловоСостояния")
            {
                // Bit numbers follow BitNumberStyleEnum.BitNumber, which the constructor chose for
                // this group. Bits 7, 8 and 11 are named as reserved rows.
                args.DefineEquipEvent(0, "Отказ в доступе к конфигурационной памяти");
                args.DefineEquipEvent(1, "Отказ измерительного канала расходомера");
                args.DefineEquipEvent(2, "Сбой при измерении");
                args.DefineEquipEvent(3, "Отсутствие измерительного сигнала");
                args.DefineEquipEvent(4, "Частота на импульсном выходе в режиме вывода среднего расхода превышает максимально-возможную частоту");
                args.DefineEquipEvent(5, "Частота на импульсном выходе в режиме вывода среднего расхода ниже минимально-возможной частоты");
                args.DefineEquipEvent(6, "Перегрузка на импульсном выходе в режиме вывода объема");
                args.DefineEquipEvent(7, "Резервная строка таблицы нештатных ситуаций (не используется)");
                args.DefineEquipEvent(8, "Резервная строка таблицы нештатных ситуаций (не используется)");
                args.DefineEquipEvent(9, "Текущий расход превышает наибольшее значение расхода");
                args.DefineEquipEvent(10, "Текущий расход превышает значение отсечки по токовому выходу");
                args.DefineEquipEvent(11, "Резервная строка таблицы нештатных ситуаций (не используется)");
                args.DefineEquipEvent(12, "Неисправимая ошибка данных");
            }
        }

        #endregion
    }
}
