/*
 * Registers one equipment type with eight discrete and four analog inputs, plus version and
 * serial-number settings and a clock parameter that belongs to no channel. All twelve inputs live
 * in one measuring system and one channel group, and each input is bound to its own parameter id.
 * The device's replies to the settings request reach OnProcessEquipSettingResponses, which stores
 * the serial number in temporary data and the version in the settings. OnCheckEquipSettings calls
 * OnGetVersionGroup to decide whether to add the NoVersion flag. The ids 273000 and 273001 must
 * stay identical in the constructor and the switch.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования - ОВЕН ПР100-24.1208.03.1
    /// </summary>
    public sealed class EquipTypeInfo_OWEN_PR100_24_1208_03_1 : EquipTypeInfo_OWEN_PR
    {
        internal EquipTypeInfo_OWEN_PR100_24_1208_03_1(EquipTypeInfoSettings settings) : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params;

            // Version is offered as a list with one choice keyed "0", and the reply to this id
            // overwrites the stored "Version".
            var versionSetting = DefineSettings(new EquipSettingParam(273001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            versionSetting.values.Add("0", "ОВЕН ПР100-24.1208.03.1");
            DefineSettings(new EquipSettingParam(273000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            DefineMeasureParam(new MeasureParam("Time", 273057, CommonParamEnum.DateTime));

            SchemeSystemType = SchemeSystemTypeEnum.All;

            // Two id tables indexed by i - 1: the discrete table needs eight entries for the first
            // loop and the analog table four for the second, otherwise the lookup throws
            // IndexOutOfRangeException.
            var di_paramId = new int[] { 273002, 273003, 273004, 273005, 273006, 273007, 273008, 273009 };
            var ai_paramId = new int[] { 273026, 273027, 273028, 273029 };

            var measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);

            var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(mcg);

            // DI1 to DI8 take channel numbers 1 to 8 in the shared group.
            for (int i = 1; i <= 8; i++)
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

            // Analog channels are offset by the eight discrete ones, so numbers stay unique within
            // the group: AI3 gets channel 3 + 8 = 11 and parameter id ai_paramId[2] = 273028.
            for (int i = 1; i <= 4; i++)
            {
                var measureChannel = new MeasureChannel(
                    mcg, i + 8, "AI" + i,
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
        /// Treats any non-blank text as version group 0 and a null or whitespace-only version as
        /// -1.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            return 0;
        }

        /// <summary>
        /// Responses whose id matches neither case are parsed and then ignored; for the two known
        /// ids, only Values[0] is used.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var rq in responses)
            {
                var response = ResponseData.Parse(rq);
                switch (rq.ParamId)
                {
                    case 273000:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 273001:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                }
            }
        }
        /// <summary>
        /// The check looks only at the version, so a missing serial number does not change the
        /// result.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
    }
}
