/*
 * Registers an equipment type that derives directly from EquipTypeInfo with its own category, and
 * declares its protocol, default bus address and connection group. Its constructor adds version
 * and serial-number settings and two channels, each carrying five parameters. The allowed system
 * types are limited to the four channel types the channels accept. When settings are read,
 * OnProcessEquipSettingResponses stores the serial number in temporary data and the version in the
 * settings, and OnCheckEquipSettings flags a blank version through OnGetVersionGroup.
 */
using ObvaTo.Data.Transport;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    /// <summary>
    /// Тип оборудования - ВоСток
    /// </summary>
    public sealed class EquipTypeInfo_VoStok : EquipTypeInfo
    {
        internal EquipTypeInfo_VoStok(EquipTypeInfoSettings settings)
            : base(settings, EquipTypeCategoryEnum.VoStok)
        {
            Capability = EquipTypeCapabilityEnum.Params;
            DefineProtocol(0, "Modbus TCP");
            DefaultBusAddress = 1;
            SetConnectionGroupType(ConnectionGroupTypeEnum.ComPort, ConnectionTypeCaseEnum.All);

            // Unlike a list setting, the version here is a free string, so no predefined values
            // are added.
            DefineSettings(new EquipSettingParam(283001, EquipSettingParamPurposeEnum.All, null, "Version", "Версия прибора", EquipSettingParamValueTypeEnum.String));
            DefineSettings(new EquipSettingParam(283000, EquipSettingParamPurposeEnum.All, null, "SerialNumber", "Заводской номер прибора"));

            // Each table holds one id per channel and is read with index i - 1; channel 2's ids
            // are channel 1's plus five, so V1 is 283002 and V2 is 283007.
            int[] v_paramId = new int[] { 283002, 283007 };
            int[] tnarab_paramId = new int[] { 283003, 283008 };
            int[] q_paramId = new int[] { 283004, 283009 };
            int[] h_paramId = new int[] { 283005, 283010 };

            // The system types are OR-ed flags that cover the same four kinds each channel below
            // accepts: HVS, Refill, Level and STV.
            SchemeSystemType = SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill | SchemeSystemTypeEnum.Level | SchemeSystemTypeEnum.STV;
            var measureSystem = new MeasureSystem(1, "ИС");
            DefineMeasureSystem(measureSystem);

            // Unlike the other types, this group is created with no flags.
            var mcg = new MeasureChannelGroup(1, MeasureChannelGroupFlagsEnum.None);
            DefineMeasureChannelGroup(mcg);

            // Each pass creates one channel, named "Канал 1" or "Канал 2", and binds its
            // parameters to it: for i = 2 these are Tнараб2 283008, H2 283010, Q2 283009 and V2
            // 283007.
            for (int i = 1; i <= 2; i++)
            {
                var measureChannel = new MeasureChannel(mcg, i, string.Format("Канал {0}", i), SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.STV, SchemeChannelTypeEnum.Level, SchemeChannelTypeEnum.Refill);
                DefineMeasureChannel(measureChannel);
                DefineMeasureParam(new MeasureParam(measureChannel, "Tнараб" + i, tnarab_paramId[i - 1], CommonParamEnum.TimeWorkChannel));
                DefineMeasureParam(new MeasureParam(measureChannel, "H" + i, h_paramId[i - 1], CommonParamEnum.Level));
                DefineMeasureParam(new MeasureParam(measureChannel, "Q" + i, q_paramId[i - 1], CommonParamEnum.ExpenseVolume));
                DefineMeasureParam(new MeasureParam(measureChannel, "V" + i, v_paramId[i - 1], CommonParamEnum.Volume));
                // The C parameter is created with the constructor that takes only a channel and a
                // name, so it gets no id from the tables above.
                DefineMeasureParam(new MeasureParam(measureChannel, "C" + i));
            }
        }

        /// <summary>
        /// Null, empty or whitespace returns -1; any other version string is group 0.
        /// </summary>
        protected override int OnGetVersionGroup(string version)
        {
            if (StringHelper.IsNullOrWhiteSpace(version)) return -1;
            return 0;
        }
        protected override EquipSettingsCheckResultEnum OnCheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            var result = EquipSettingsCheckResultEnum.Ok;
            if (OnGetVersionGroup(equipSettings.Version) == -1) result |= EquipSettingsCheckResultEnum.NoVersion;
            return result;
        }

        /// <summary>
        /// Only the first parsed value is used, and only for ids 283000 (serial number into
        /// TempData) and 283001 (version into the settings); other replies are ignored.
        /// </summary>
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            foreach (var rq in responses)
            {
                var response = ResponseData.Parse(rq);
                switch (rq.ParamId)
                {
                    case 283000:
                        esProcessInfo.EquipSettingsInfo.TempData["SerialNumber"] = response.Values[0];
                        break;
                    case 283001:
                        esProcessInfo.EquipSettingsInfo["Version"] = response.Values[0];
                        break;
                }
            }
        }
    }
}
