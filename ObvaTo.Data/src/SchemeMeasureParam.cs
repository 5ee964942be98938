/*
 * Links a common parameter code to a tuple of archive and current measure parameters. The tuple is
 * either given directly or split from one measure parameter by its type flags.
 */
using System;

namespace ObvaTo.Data
{
    public class SchemeMeasureParam
    {
        /// <summary>
        /// Код параметра
        /// </summary>
        public CommonParamEnum CommonParam { get; set; }

        /// <summary>
        /// Параметр измерения
        /// </summary>
        public MeasureParamTuple MeasureParamTuple { get; set; }

        public SchemeMeasureParam(CommonParamEnum commonParam, MeasureParam measureParam)
        {
            Init(commonParam, GetMeasureTupleParam(measureParam));
        }

        public SchemeMeasureParam(CommonParamEnum commonParam, MeasureParamTuple measureParamTuple)
        {
            Init(commonParam, measureParamTuple);
        }

        MeasureParamTuple GetMeasureTupleParam(MeasureParam measureParam)
        {
            // Each slot is filled by flag. A parameter marked both archive and current fills both
            // slots with the same object, and one with neither flag leaves both null.
            return new MeasureParamTuple(
                measureParam.Type.HasFlag(MeasureTypeEnum.Archive) ? measureParam : null,
                measureParam.Type.HasFlag(MeasureTypeEnum.Current) ? measureParam : null
                );
        }

        void Init(CommonParamEnum commonParam, MeasureParamTuple measureParamTuple)
        {
            CommonParam = commonParam;
            MeasureParamTuple = measureParamTuple;
        }
    }
}
