/*
 * Binds one scheme channel key to the measure parameters registered for it, keyed by common
 * parameter code.
 */
using System.Collections.Generic;

namespace ObvaTo.Data
{
    public class SchemeMeasureChannel
    {
        /// <summary>
        /// Тег схемы (канал)
        /// </summary>
        public SchemeChannelKey Channel { get; set; }

        /// <summary>
        /// Справочник параметров (тегов) измерений
        /// </summary>
        public Dictionary<CommonParamEnum, SchemeMeasureParam> MeasureParams { get; private set; }

        public SchemeMeasureChannel(SchemeChannelKey channel)
        {
            Channel = channel;
            MeasureParams = new Dictionary<CommonParamEnum, SchemeMeasureParam>();
        }

        public SchemeMeasureParam AddMeasureParam(MeasureParam measureParam, CommonParamEnum commonParam)
        {
            var it = new SchemeMeasureParam(commonParam, measureParam);
            // Indexer assignment replaces any earlier parameter for the same code instead of
            // throwing, and the new entry is returned.
            MeasureParams[it.CommonParam] = it;
            return it;
        }
    }
}
