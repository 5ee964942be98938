/*
 * Holds measure parameters of one scheme type at two levels: per channel in Channels and
 * system-wide in MeasureParams. The Add methods register entries, and FindMeasureParamTuple reads
 * them back by channel and parameter code.
 */
using System;
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class SchemeMeasureSystem
    {
        /// <summary>
        /// Тип измерения схемы (норматив|измерения)
        /// </summary>
        public SchemeTypeEnum Type { get; set; }

        /// <summary>
        /// Справочник каналов измерений
        /// </summary>
        public Dictionary<SchemeChannelKey, SchemeMeasureChannel> Channels { get; private set; }

        /// <summary>
        /// Справочник параметров измерений
        /// </summary>
        public Dictionary<CommonParamEnum, SchemeMeasureParam> MeasureParams { get; private set; }

        public SchemeMeasureSystem()
        {
            Channels = new Dictionary<SchemeChannelKey, SchemeMeasureChannel>();
            MeasureParams = new Dictionary<CommonParamEnum, SchemeMeasureParam>();
        }

        public SchemeMeasureChannel AddChannel(SchemeChannelTypeEnum channelType)
        {
            var it = new SchemeMeasureChannel(new SchemeChannelKey(channelType));
            // A second channel with an equal key replaces the first, along with all parameters
            // already added to it.
            Channels[it.Channel] = it;
            return it;
        }

        public SchemeMeasureParam AddMeasureParam(MeasureParam measureParam, CommonParamEnum commonParam)
        {
            var it = new SchemeMeasureParam(commonParam, measureParam);

            MeasureParams[it.CommonParam] = it;
            return it;
        }

        public MeasureParamTuple FindMeasureParamTuple(SchemeChannelKey channel, CommonParamEnum commonParam)
        {
            SchemeMeasureParam schemeMeasureParam = null;
            // With a channel given, only that channel's parameters are searched, with no fallback
            // to the system-wide ones. A null channel searches only the system-wide dictionary.
            if (channel != null)
            {
                SchemeMeasureChannel schemeMeasureChannel = null;
                if (Channels.TryGetValue(channel, out schemeMeasureChannel))
                {
                    schemeMeasureChannel.MeasureParams.TryGetValue(commonParam, out schemeMeasureParam);
                }
            }
            else
            {
                MeasureParams.TryGetValue(commonParam, out schemeMeasureParam);
            }

            // Null comes back when the channel or the parameter code is not registered.
            if (schemeMeasureParam != null)
            {
                return schemeMeasureParam.MeasureParamTuple;
            }
            return null;
        }
    }
}
