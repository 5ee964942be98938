/*
 * Describes a LoRa flow meter reached through a Vega IoT server connection. The constructor
 * registers the version and serial-number settings, the water scheme systems, a date/time
 * parameter, one channel with a volume parameter, and system-level status-word and run-time
 * parameters. The status word is tied to an event group, and the meaning of its bits is filled in
 * by OnGetEquipEvents. Version text is mapped to groups 0–2 by OnGetVersionGroup. That result,
 * together with whether the version setting is present, drives OnCheckEquipSettings.
 * OnProcessEquipSettingResponses stores the device's answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    /// <summary>
    /// Настройки типа прибора "ВЗЛЕТ МР УРСВ-311 LoRa".
    /// </summary>
    public sealed class EquipTypeInfo_Galleza_MR_URSV_311_LoRa : EquipTypeInfo
    {
        /// <summary>
        /// All parameters, channels and events are registered in this constructor; later lookups
        /// such as MeasureParams["НС"] depend on this order.
        /// </summary>
        internal EquipTypeInfo_Galleza_MR_URSV_311_LoRa(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.Vega)
        {
            Capability = EquipTypeCapabilityEnum.Params;
            ////
            SetConnectionGroupType(ConnectionGroupTypeEnum.IOT_Vega_Server, ConnectionTypeCaseEnum.All);
            ////
            DefineSettings(new EquipSettingParam(161501, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            // The serial number answer goes to TempData; only the version is written to the
            // setting values.
            DefineSettings(new EquipSettingParam(161500, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));
            //// Схема водоучета
            SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.STV;

            ////
            #region Измеряемые величины
            DefineMeasureParam(new MeasureParam("Time", 161502, CommonParamEnum.DateTime));

            // System 1 owns the status word and run time; the channel below also refers to it.
            MeasureSystem system = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(system);

            MeasureChannelGroup channelGroup;
            MeasureChannel channel;

            // A single channel group holds the one channel of this device.
            channelGroup = new MeasureChannelGroup();
            DefineMeasureChannelGroup(channelGroup);

            #region Канал 1
            // The allowed channel types HVS, STV, GVS_in and Refill correspond to the scheme
            // systems set above.
            channel = new MeasureChannel(channelGroup, 1, string.Format("Канал {0}", 1), system, SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill);
            DefineMeasureChannel(channel);
            // Объем
            DefineMeasureParam(new MeasureParam(channel, "V", 161503, CommonParamEnum.VolumeDirect, CommonParamEnum.Volume));
            #endregion

            #region Параметры прибора
            // Слово состояния
            DefineMeasureParam(new MeasureParam(system, "НС", 161506, true, StatusWordFormatEnum.Binary, CommonParamEnum.StatusWord));
            // Время наработки
            DefineMeasureParam(new MeasureParam(system, "Tнар", 161504, CommonParamGroupEnum.TimeWork));
            #region Предустановленные События
            // This must follow the definition of "НС", because the indexer looks that parameter up
            // by name; the bit texts come from OnGetEquipEvents.
            DefineEquipEventGroup(MeasureParams["НС"], new EquipEventGroup("НС", BitNumberStyleEnum.BitNumber));
            #endregion
            #endregion
            #endregion
        }

        #region EquipTypeInfo members
        /// <summary>
        /// Getting version.
        /// </summary>
        /// <param name="version"></param>
        /// <returns></returns>
        protected override int OnGetVersionGroup(string version)
        {
            List<int> versionParts;

            // A null parts list means the version could not be split, and the method returns -1.
            if ((versionParts = GetVersionParts(version, 2, 4)) != null)
            {
                // Only major 78 and minor 0 are accepted. The third part selects the group:
                // "78.0.1" gives 0, "78.0.10" gives 1, "78.0.20" gives 2, and "78.0.5" gives -1.
                if (versionParts[0] == 78 && versionParts[1] == 0 && versionParts[2] == 1)
                    return 0;
                else if (versionParts[0] == 78 && versionParts[1] == 0 && versionParts[2] == 10)
                    return 1;
                else if (versionParts[0] == 78 && versionParts[1] == 0 && versionParts[2] == 20)
                    return 2;
            }

            return -1;
        }
        /// <summary>
        /// Checking the settings of equipment.
        /// <param name="equipSettings">Настройки прибора.</param>
        /// <param name="checkReason">Причина проверки.</param>
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            EquipSettingsCheckResultEnum result = EquipSettingsCheckResultEnum.Ok;

            if (OnGetVersionGroup(equipSettings.Version) == -1)
            {
                // Both NoVersion and NoSettings can be set together, because each is OR-ed onto
                // the result.
                result |= EquipSettingsCheckResultEnum.NoVersion;
            }

            // The version is the setting this type reads from the device; without it the settings
            // are flagged as incomplete.
            if (equipSettings["Version"] == null) // Обязательные
            {
                result |= EquipSettingsCheckResultEnum.NoSettings;
            }

            return result;
        }
        /// <summary>
        /// Обработка ответов запроса на установку параметров прибора.
        /// </summary>
        /// <param name="responses"></param>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<ObvaTo.Data.Transport.RequestDef> responses)
        {
            foreach (var response in responses)
            {
                var responseData = ResponseData.Parse(response);

                switch (response.ParamId)
                {
                    // Parameter ids match those given to DefineSettings in the constructor; any
                    // other id is skipped.
                    case 161500: // Серийный номер прибора
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = responseData.Values[0];
                        break;
                    case 161501: // Версия
                        esProcessInfo.EquipSettingsInfo["Version"] = responseData.Values[0];
                        break;
                }
            }
        }
        /// <summary>
        /// Define table.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnDefineTable(DefineTableEventArgs args)
        {

        }
        /// <summary>
        /// Getting equipment events.
        /// </summary>
        /// <param name="args"></param>
        internal override void OnGetEquipEvents(DefineEquipEventGroupEventArgs args)
        {
            // This matches the "НС" group registered in the constructor; other groups get no
            // events here.
            if (args.EquipEventGroup.Name.StartsWith("НС")) // Слово состояния
            {
                // Bit numbers follow BitNumberStyleEnum.BitNumber, as set on the group.
                args.DefineEquipEvent(0, "Аппаратная неисправность прибора");
                args.DefineEquipEvent(1, "Напряжение батареи ниже заданного порога супервизора питания");
                args.DefineEquipEvent(2, "Нет УЗС");
                // Bit 3 is linked to channel 1 as a high expense/volume range event. First throws
                // if no channel numbered 1 exists, so the channel must stay defined in the
                // constructor.
                args.DefineEquipEvent(3, "Расход больше максимального").DefineMeaning(CommonEventTypeEnum.OutOfMeasuerRange_ExpenseVolume_Hi, MeasureChannels.First(it => it.Number == 1));
                args.DefineEquipEvent(4, "Расход выше установленного верхнего порога для универсального выхода №1");
                args.DefineEquipEvent(5, "Расход ниже установленного нижнего порога для универсального выхода №1");
            }
        }
        #endregion
    }
}
