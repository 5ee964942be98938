/*
 * Holds a parameter id and its four array settings as a value type, filled directly or from either
 * of two parameter definitions.
 */
using System.Collections.Generic;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;

namespace ObvaTo.Data
{
    public struct TableParamInfo
    {
        public int Id;
        public int ArrayCode;
        public int ArrayFormat;
        public int ArrayPeriod;
        public int ArrayParam;

        public TableParamInfo(int id, int arrayCode, int arrayFormat, int arrayPeriod, int arrayParam)
        {
            this.Id = id;
            this.ArrayCode = arrayCode;
            this.ArrayFormat = arrayFormat;
            this.ArrayPeriod = arrayPeriod;
            this.ArrayParam = arrayParam;
        }
        /// <summary>
        /// The array fields here are nullable; a missing value becomes 0, so an absent array code
        /// can't be told apart from a code of 0.
        /// </summary>
        public TableParamInfo(DbEquipTypeParam param)
        {
            this.Id = param.Id;
            this.ArrayCode = param.ArrayCode.GetValueOrDefault();
            this.ArrayFormat = param.ArrayFormat.GetValueOrDefault();
            this.ArrayPeriod = param.ArrayPeriod.GetValueOrDefault();
            this.ArrayParam = param.ArrayParam.GetValueOrDefault();
        }
        /// <summary>
        /// ParamDef supplies the array values without nullability, so they are copied as they are.
        /// </summary>
        public TableParamInfo(ParamDef param)
        {
            this.Id = param.Id;
            this.ArrayCode = param.ArrayCode;
            this.ArrayFormat = param.ArrayFormat;
            this.ArrayPeriod = param.ArrayPeriod;
            this.ArrayParam = param.ArrayParam;
        }
    }
}
