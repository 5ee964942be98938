/*
 * Registers one equipment type with twelve discrete inputs, plus a version list setting, a
 * serial-number setting and a clock parameter that belongs to no channel. Device replies to the
 * settings request pass through OnProcessEquipSettingResponses, which stores the serial number in
 * temporary data and the version in the settings themselves. OnCheckEquipSettings relies on
 * OnGetVersionGroup to report whether a version is present. Ids 274000 and 274001 appear both in
 * the constructor and in the response switch, and the two places must agree.
 */
using System.Collections.Generic;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования - ОВЕН ПР100-230.1208.01.1
    /// </summary>
    public sealed class EquipTypeInfo_OWEN_PR100_230_1208_01_1 : EquipTypeInfo_OWEN_PR
    {
        internal EquipTypeInfo_OWEN_PR100_230_1208_01_1(EquipTypeInfoSettings settings) : base(settings)
        {
            Capability = EquipTypeCapabilityEnum.Params;

            // The list holds a single choice keyed "0"; the device's reply under this id becomes
            // the stored "Version".
            var versionSetting = DefineSettings(new EquipSettingParam(274001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.List));
            versionSetting.values.Add("0", "ОВЕН ПР100-230.1208.01.1");
            DefineSettings(new EquipSettingParam(274000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            DefineMeasureParam(new MeasureParam("Time", 274057, CommonParamEnum.DateTime));

            SchemeSystemType = SchemeSystemTypeEnum.All;

            // Twelve ids, one per input in loop order: DI1 uses 274002 and DI12 uses 274013
            // through index i - 1, so adding inputs means growing this array and the loop bound
            // together.
            var di_paramId = new int[] { 274002, 274003, 274004, 274005, 274006, 274007, 274008, 274009, 274010, 274011, 274012, 274013 };

            var measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);

            var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.AllowDifferentChannels);
            DefineMeasureChannelGroup(mcg);

            // Channels are created before their parameters because each MeasureParam is built with
            // the channel it belongs to.
            for (int i = 1; i <= 12; i++)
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

        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            return 0;
        }

        /// <summary>
        /// Each response is parsed, but only ids 274000 and 274001 are kept, each from its first
        /// parsed value; replies with any other id are dropped, and a repeated id is simply written
        /// again in list order.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var rq in responses)
            {
                var response = ResponseData.Parse(rq);
                switch (rq.ParamId)
                {
                    case 274000:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 274001:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                }
            }
        }
        /// <summary>
        /// The result starts as Ok and gains NoVersion only when the stored version is null or
        /// blank.
        /// </summary>
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }
    }
}
