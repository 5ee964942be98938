/*
 * Registers one equipment type with four discrete and four analog inputs, plus version and
 * serial-number settings and a clock parameter that belongs to no channel. Both input kinds share
 * one measuring system and one channel group that allows different channel types, and they are
 * numbered consecutively in it. When the device answers the settings request,
 * OnProcessEquipSettingResponses copies the serial number into temporary data and the version into
 * the settings. OnCheckEquipSettings uses OnGetVersionGroup to flag a missing version. The setting
 * ids defined here must match the case labels in the response switch.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования - ОВЕН ПР100-24.0804.03.1
    /// </summary>
    public sealed class EquipTypeInfo_OWEN_PR100_24_0804_03_1 : EquipTypeInfo_OWEN_PR
    {
        internal EquipTypeInfo_OWEN_PR100_24_0804_03_1(EquipTypeInfoSettings settings) : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params;

            // A list setting with one entry keyed "0"; the response to id 271001 fills the
            // "Version" value it describes.
            var versionSetting = DefineSettings(new EquipSettingParam(271001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            versionSetting.values.Add("0", "ОВЕН ПР100-24.0804.03.1");
            DefineSettings(new EquipSettingParam(271000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            DefineMeasureParam(new MeasureParam("Time", 271057, CommonParamEnum.DateTime));

            SchemeSystemType = SchemeSystemTypeEnum.All;

            // Discrete-input ids for DI1 to DI4 (271002 to 271005) and analog-input ids for AI1 to
            // AI4 (271026 to 271029), each read with index i - 1 in its loop.
            var di_paramId = new int[] { 271002, 271003, 271004, 271005 };
            var ai_paramId = new int[] { 271026, 271027, 271028, 271029 };

            var measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);

            var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(mcg);

            // Discrete inputs take channel numbers 1 to 4 in the shared group.
            for (int i = 1; i <= 4; i++)
            {
                var measureChannel = new MeasureChannel(
                    mcg, i, "DI" + i,
                    measureSystem,
                    SchemeChannelTypeEnum.Pressure,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out);
                DefineMeasureChannel(measureChannel);
                DefineMeasureParam(new MeasureParam(measureChannel, "DI" + i, di_paramId[i - 1], CommonParamEnum.Unknown));
            }

            // Analog inputs continue the numbering after the discrete ones through i + 4: AI1
            // becomes channel 5 and AI4 channel 8, reading ids 271026 and 271029. Changing the
            // discrete count means changing this offset too, or channel numbers collide.
            for (int i = 1; i <= 4; i++)
            {
                var measureChannel = new MeasureChannel(
                    mcg, i + 4, "AI" + i,
                    measureSystem,
                    SchemeChannelTypeEnum.Pressure,
                    SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level,
                    SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.GVS_out,
                    SchemeChannelTypeEnum.Refill, SchemeChannelTypeEnum.SO_in, SchemeChannelTypeEnum.SO_out);
                DefineMeasureChannel(measureChannel);
                DefineMeasureParam(new MeasureParam(measureChannel, "AI" + i, ai_paramId[i - 1], CommonParamEnum.Unknown));
            }
        }

        /// <summary>
        /// Returns -1 only for a null, empty or whitespace version; any other text, whatever it
        /// says, is group 0.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            return 0;
        }
        /// <summary>
        /// Parses each response in turn and keeps just the serial number (271000, into TempData)
        /// and the version (271001, into the settings indexer), each taken from the first parsed
        /// value.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var rq in responses)
            {
                var response = ResponseData.Parse(rq);
                switch (rq.ParamId)
                {
                    case 271000:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 271001:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                }
            }
        }
        /// <summary>
        /// NoVersion is OR-ed into Ok, so the result is either Ok alone or Ok with that flag.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
    }
}
