/*
 * Describes a flowmeter device type marked for debug use; this constructor enables only the
 * IOT_Vega_Server connection group. It builds one measure system, one channel group and one
 * numbered channel, then four params: volume on the channel and three on the system. The
 * status-word param also feeds an event group. Settings always pass the check, device replies
 * update two settings values, and bit 0 of the status param gets a name.
 */
namespace ObvaTo.Data
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;
    using ObvaTo.Data.Transport;

    public sealed class EquipTypeInfo_Galleza_Tachometric_Flowmeter : EquipTypeInfo
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal EquipTypeInfo_Galleza_Tachometric_Flowmeter() : base(EquipTypeCodeEnum.Galleza_Tachometric_Flowmeter, EquipTypeCategoryEnum.Galleza_Tachometric_Flowmeter, ReprealCodeEnum.Galleza_Tachometric_Flowmeter, EquipSearchGroupEnum.Unknown)
        {
            base.Capability = EquipTypeCapabilityEnum.Params;
            base.State = UsageStateEnum.Debug;
            base.Name = StringTable.Get(0x99aa);
            base.Purpose = EquipTypePurposeEnum.FlowMeter;
            base.SetConnectionGroupType(ConnectionGroupTypeEnum.IOT_Vega_Server, ConnectionTypeCaseEnum.All);
            base.SchemeSystemType = SchemeSystemTypeEnum.GVS | SchemeSystemTypeEnum.HVS | SchemeSystemTypeEnum.Refill;
            MeasureSystem measureSystem = new MeasureSystem(1, StringTable.Get(0x3b2a));
            base.DefineMeasureSystem(measureSystem);
            MeasureChannelGroup measureChannelGroup = new MeasureChannelGroup();
            base.DefineMeasureChannelGroup(measureChannelGroup);
            // Channel number 1 is used both as the channel's number and as the value formatted
            // into its display name.
            MeasureChannel measureChannel = new MeasureChannel(measureChannelGroup, 1, string.Format(StringTable.Get(0x14e6), 1), measureSystem, new SchemeChannelTypeEnum[] { SchemeChannelTypeEnum.HVS, SchemeChannelTypeEnum.GVS_in, SchemeChannelTypeEnum.Refill });
            base.DefineMeasureChannel(measureChannel);
            base.DefineMeasureParam(new MeasureParam((MeasureChannelBase) measureChannel, StringTable.Get(0x1ff6), 0x1a197, new CommonParamEnum[] { CommonParamEnum.Volume }));
            base.DefineMeasureParam(new MeasureParam((MeasureChannelBase) measureSystem, StringTable.Get(0x3b50), 0x1a196));
            base.DefineMeasureParam(new MeasureParam((MeasureChannelBase) measureSystem, StringTable.Get(0x1f86), 0x1a198, new CommonParamGroupEnum[] { CommonParamGroupEnum.TimeWork }));
            base.DefineMeasureParam(new MeasureParam((MeasureChannelBase) measureSystem, StringTable.Get(0x3b5c), 0x1a199, new CommonParamEnum[] { CommonParamEnum.StatusWord }));
            // The param from the line above is found here by the same StringTable text. That param
            // must already be defined, and both lines must use the same string id.
            base.DefineEquipEventGroup(base.MeasureParams[StringTable.Get(0x3b5c)], new EquipEventGroup(StringTable.Get(0x3b5c), BitNumberStyleEnum.BitNumber));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override EquipSettingsCheckResultEnum CheckEquipSettings(EquipSettingsInfo equipSettings, EquipSettingsCheckReasonEnum checkReason)
        {
            // No setting is checked, so every settings value and check reason yields Ok.
            return EquipSettingsCheckResultEnum.Ok;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        protected override void OnProcessEquipSettingResponses(EquipSettingProcessInfo esProcessInfo, List<RequestDef> responses)
        {
            // Each reply is parsed and routed by its ParamId, and only two ids are handled. From
            // each, only the first parsed value is kept: one goes into the settings themselves and
            // one into their TempData store. Replies with other ids are parsed and then dropped.
            foreach (RequestDef def in responses)
            {
                ResponseData data = ResponseData.Parse(def);
                switch (def.ParamId)
                {
                    case 0x19e10:
                        esProcessInfo.EquipSettingsInfo[StringTable.Get(0x156a)] = data.Values[0];
                        break;

                    case 0x19f3c:
                        esProcessInfo.EquipSettingsInfo.TempData[StringTable.Get(0x159c)] = data.Values[0];
                        break;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal override void OnDefineEventBitNames(EventBitNameArgs args)
        {
            // StartsWith also matches params whose names merely begin with the status-word text.
            if (args.GetMeasureParam().Name.StartsWith(StringTable.Get(0x3b5c)))
            {
                args.SetBitName(0, StringTable.Get(0x9600));
            }
        }
    }
}
