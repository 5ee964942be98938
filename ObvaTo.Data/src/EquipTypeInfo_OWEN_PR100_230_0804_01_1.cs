/*
 * Describes one equipment type to the rest of the library through its constructor. The constructor
 * registers a version list setting, a serial-number setting, a clock parameter with no channel,
 * and eight discrete inputs, each with its own channel and parameter id. When settings are read
 * back from the device, OnProcessEquipSettingResponses copies the serial number and version out of
 * the parsed responses. OnCheckEquipSettings then asks OnGetVersionGroup whether a version was
 * stored. The two setting ids registered in the constructor must match the case labels in the
 * response switch, or those values are never stored.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования - ОВЕН ПР100-230.0804.01.1
    /// </summary>
    public sealed class EquipTypeInfo_OWEN_PR100_230_0804_01_1 : EquipTypeInfo_OWEN_PR
    {
        internal EquipTypeInfo_OWEN_PR100_230_0804_01_1(EquipTypeInfoSettings settings) : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params;

            // The version is a list-type setting whose only entry is keyed "0"; id 272001 is the
            // one the response switch below writes into "Version".
            var versionSetting = DefineSettings(new EquipSettingParam(272001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            versionSetting.values.Add("0", "ОВЕН ПР100-230.0804.01.1");
            DefineSettings(new EquipSettingParam(272000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            DefineMeasureParam(new MeasureParam("Time", 272057, CommonParamEnum.DateTime));

            SchemeSystemType = SchemeSystemTypeEnum.All;

            // Index i - 1 turns the 1-based loop counter into an array slot, so DI1 reads 272002
            // and DI8 reads 272009; the array must hold as many ids as the loop bound or the
            // lookup throws IndexOutOfRangeException.
            var di_paramId = new int[] { 272002, 272003, 272004, 272005, 272006, 272007, 272008, 272009 };

            var measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);

            var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(mcg);

            // Each pass creates channel i in the shared group and measuring system and then binds
            // one parameter to it, so channel numbers run 1 to 8.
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
        }

        /// <summary>
        /// Every non-blank version falls into group 0, and null, empty or whitespace gives -1,
        /// which OnCheckEquipSettings turns into the NoVersion flag.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            return 0;
        }

        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var rq in responses)
            {
                var response = ResponseData.Parse(rq);
                switch (rq.ParamId)
                {
                    case 272000:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 272001:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                }
            }
        }
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
    }
}
