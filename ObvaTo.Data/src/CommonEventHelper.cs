/*
 * Builds, once in the static constructor, a read-only table that holds one CommonEvent for each
 * CommonEventTypeEnum value carrying a CommonEventAttribute. It also maps a measured-parameter
 * kind to unit groups and to scheme parameters. GetCommonEvent resolves each attribute's Parent
 * first, recursively, so a child inherits group, source, measure parameter and sensor from its
 * parent and is appended to the parent's Childs. The Find methods translate a measure parameter
 * into a CommonParamEnum or CommonParamGroupEnum and then ask the channel or scheme for the
 * matching parameter, returning null when no mapping exists.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public static class CommonEventHelper
    {
        #region Event Groups
        /// <summary>
        /// Built separately from the Events table. Because equality uses Type alone, it equals any
        /// Season entry in the table, but it is a different object and nothing here adds children
        /// to it.
        /// </summary>
        public static CommonEvent Season = new CommonEvent(CommonEventTypeEnum.Season, CommonEventGroupTypeEnum.Season, CommonEventSourceTypeEnum.None) { Name = "Режим работы" };
        #endregion

        public static ReadOnlyDictionary<CommonEventTypeEnum, CommonEvent> Events { get; private set; }

        static CommonEventHelper()
        {
            Dictionary<CommonEventTypeEnum, CommonEvent> events = new Dictionary<CommonEventTypeEnum, CommonEvent>();

            // Every enum value is visited; a value already built as the parent of an earlier value
            // is simply returned from the dictionary, so each event is created once.
            foreach (var eventType in VspCommonHelper.GetEnumValues<CommonEventTypeEnum>())
                GetCommonEvent(events, eventType);

            Events = new ReadOnlyDictionary<CommonEventTypeEnum, CommonEvent>(events);
        }

        private static CommonEvent GetCommonEvent(Dictionary<CommonEventTypeEnum, CommonEvent> events, CommonEventTypeEnum commonEventType)
        {
            CommonEvent res;
            // This memo check keeps parents reached through recursion from being rebuilt, and
            // keeps a later top-level visit from calling events.Add with a key that is already
            // present.
            if (events.TryGetValue(commonEventType, out res) == true)
                return res;

            // Enum values without the attribute yield null and never enter Events.
            CommonEventAttribute commonEventAttribute = VspCommonHelper.GetAttribute<CommonEventTypeEnum, CommonEventAttribute>(commonEventType);
            if (commonEventAttribute != null)
            {
                // The recursion builds the parent before the child. If the parent value has no
                // attribute, parent is null and the child falls back to the group and source from
                // its own attribute.
                CommonEvent parent = commonEventAttribute.Parent != CommonEventTypeEnum.None ? GetCommonEvent(events, commonEventAttribute.Parent) : null;

                if (parent != null)
                {
                    // A child copies group, source, measure parameter and sensor from its parent
                    // and ignores the Group, Source, MeasureParam and Sensor in its own attribute.
                    // Example: a child of a Pressure-parameter event gets MeasureParamType
                    // Pressure whatever its own attribute says.
                    res = new CommonEvent(commonEventType, parent.EventGroupType, parent.SourceType)
                    {
                        MeasureParamType = parent.MeasureParamType,
                        SensorType = parent.SensorType,
                        Parent = parent
                    };
                    parent.Childs.Add(res);
                }
                else
                    res = new CommonEvent(commonEventType, commonEventAttribute.Group, commonEventAttribute.Source)
                    {
                        MeasureParamType = commonEventAttribute.MeasureParam,
                        SensorType = commonEventAttribute.Sensor
                    };

                // Name and Out always come from the event's own attribute, whether or not it has a
                // parent.
                res.Name = commonEventAttribute.Name;
                res.OutOfRangeType = commonEventAttribute.Out;
                events.Add(commonEventType, res);
                return res;
            }

            return null;
        }

        /// <summary>
        /// Volume and VolumeStandart share the Volume unit group; any parameter without a mapping
        /// gives None, which MeasureUnitGroupsForAnalyse then skips.
        /// </summary>
        public static MeasureUnitGroupTypeEnum GetMeasureUnitGroupType(CommonEventMeasureParamTypeEnum measureParam)
        {
            switch (measureParam)
            {
                case CommonEventMeasureParamTypeEnum.Pressure: return MeasureUnitGroupTypeEnum.Pressure;

                case CommonEventMeasureParamTypeEnum.Weight: return MeasureUnitGroupTypeEnum.Weight;
                case CommonEventMeasureParamTypeEnum.Volume:
                case CommonEventMeasureParamTypeEnum.VolumeStandart: return MeasureUnitGroupTypeEnum.Volume;

                case CommonEventMeasureParamTypeEnum.Temperature: return MeasureUnitGroupTypeEnum.Temperature;

                case CommonEventMeasureParamTypeEnum.ThermalEnergy: return MeasureUnitGroupTypeEnum.ThermalEnergy;
                case CommonEventMeasureParamTypeEnum.ExpenseVolume: return MeasureUnitGroupTypeEnum.VolumeExpense;
                case CommonEventMeasureParamTypeEnum.Level: return MeasureUnitGroupTypeEnum.Level;
                case CommonEventMeasureParamTypeEnum.TimeWork: return MeasureUnitGroupTypeEnum.TimeSpan;

                case CommonEventMeasureParamTypeEnum.ExpenseWeight: return MeasureUnitGroupTypeEnum.WeightExpense;

                default: return MeasureUnitGroupTypeEnum.None;
            }
        }

        /// <summary>
        /// Only Volume depends on the channel: a GS channel gives VolumeWork and any other channel
        /// gives Volume. Parameters without a mapping give None.
        /// </summary>
        public static CommonParamEnum GetChannelCommonParam(CommonEventMeasureParamTypeEnum measureParam, SchemeChannelTypeEnum channel)
        {
            switch (measureParam)
            {
                case CommonEventMeasureParamTypeEnum.Pressure: return CommonParamEnum.Pressure;
                case CommonEventMeasureParamTypeEnum.Weight: return CommonParamEnum.Weight;

                case CommonEventMeasureParamTypeEnum.Volume:
                    switch (channel)
                    {
                        case SchemeChannelTypeEnum.GS: return CommonParamEnum.VolumeWork;
                        default: return CommonParamEnum.Volume;
                    }
                case CommonEventMeasureParamTypeEnum.VolumeStandart: return CommonParamEnum.VolumeStandart;

                case CommonEventMeasureParamTypeEnum.Temperature: return CommonParamEnum.Temperature;

                case CommonEventMeasureParamTypeEnum.ThermalEnergy: return CommonParamEnum.ThermalEnergy;
                case CommonEventMeasureParamTypeEnum.ExpenseVolume: return CommonParamEnum.ExpenseVolume;
                case CommonEventMeasureParamTypeEnum.Level: return CommonParamEnum.Level;
                case CommonEventMeasureParamTypeEnum.TimeWork: return CommonParamEnum.TimeWorkChannel;

                case CommonEventMeasureParamTypeEnum.ExpenseWeight: return CommonParamEnum.ExpenseWeight;

                default: return CommonParamEnum.None;
            }
        }

        /// <summary>
        /// Uses the channel's own type for the mapping, and returns null without calling FindParam
        /// when the measure parameter has no channel-level counterpart.
        /// </summary>
        public static SchemeParamInfo FindChannelSchemeParam(SchemeChannelInfo channel, CommonEventMeasureParamTypeEnum measureParam)
        {
            CommonParamEnum channelCommonParam = GetChannelCommonParam(measureParam, channel.Key.ChannelType);

            if (channelCommonParam == CommonParamEnum.None) return null;

            return channel.FindParam(channelCommonParam);
        }

        /// <summary>
        /// Most kinds resolve to a parameter group that is searched within the given system, while
        /// VolumeStandart, and Volume on a GS system, resolve to a single scheme-wide parameter.
        /// Example: Volume on GS looks up VolumeWorkGas with scheme.FindParam(param), and Volume on
        /// any other system looks up VolumeConsumed with scheme.FindParam(group, system). All other
        /// kinds return null.
        /// </summary>
        public static SchemeParamInfo FindSystemSchemeParam(SchemeInfo scheme, SchemeSystemTypeEnum system, CommonEventMeasureParamTypeEnum measureParam)
        {
            CommonParamGroupEnum systemGroup = CommonParamGroupEnum.None;
            CommonParamEnum systemCommonParam = CommonParamEnum.None;

            switch (measureParam)
            {
                case CommonEventMeasureParamTypeEnum.ThermalEnergy: systemGroup = CommonParamGroupEnum.ThermalEnergyConsumed; break;
                case CommonEventMeasureParamTypeEnum.Weight: systemGroup = CommonParamGroupEnum.WeightConsumed; break;
                case CommonEventMeasureParamTypeEnum.Volume:
                    if (system == SchemeSystemTypeEnum.GS) { systemCommonParam = CommonParamEnum.VolumeWorkGas; } else { systemGroup = CommonParamGroupEnum.VolumeConsumed; }
                    break;
                case CommonEventMeasureParamTypeEnum.VolumeStandart: systemCommonParam = CommonParamEnum.VolumeStandartGas; break;

                case CommonEventMeasureParamTypeEnum.Temperature: systemGroup = CommonParamGroupEnum.DifferenceOfTemperatures; break;

                default: return null;
            }

            // Each case sets only one of the two, so at most one lookup runs, and the group lookup
            // is tried first.
            if (systemGroup != CommonParamGroupEnum.None) return scheme.FindParam(systemGroup, system);
            if (systemCommonParam != CommonParamEnum.None) return scheme.FindParam(systemCommonParam);

            return null;
        }

        /// <summary>
        /// Only thermal energy, weight and volume have a TS-level consumption parameter; any other
        /// kind returns null immediately.
        /// </summary>
        public static SchemeParamInfo FindTSSchemeParam(SchemeInfo scheme, CommonEventMeasureParamTypeEnum measureParam)
        {
            CommonParamEnum systemParam = CommonParamEnum.None;

            switch (measureParam)
            {
                case CommonEventMeasureParamTypeEnum.ThermalEnergy: systemParam = CommonParamEnum.ThermalEnergyConsumedTS; break;
                case CommonEventMeasureParamTypeEnum.Weight: systemParam = CommonParamEnum.WeightConsumedTS; break;
                case CommonEventMeasureParamTypeEnum.Volume: systemParam = CommonParamEnum.VolumeConsumedTS; break;

                default: return null;
            }

            if (systemParam != CommonParamEnum.None) return scheme.FindParam(systemParam);
            return null;
        }
    }
}
