/*
 * Maps set-data purposes to the common parameters that may carry set values, and maps those
 * parameters back to the measured parameters they stand for. The static constructor fills the
 * lookup before any member can read it. Only cold water has an entry, holding set temperature and
 * set pressure.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaTo.Data
{
    public static class SetDataHelper
    {
        public static ReadOnlyDictionary<SetDataPurposeEnum, CommonParamEnum[]> SetDataCommonParams;

        public static CommonParamEnum[] GetSetDataCommonParams(SetDataPurposeEnum purpose)
        {
            CommonParamEnum[] commonParams;

            // A purpose with no entry in the map throws NotImplementedException rather than
            // returning an empty array.
            if (SetDataCommonParams.TryGetValue(purpose, out commonParams))
                return commonParams;

            throw new NotImplementedException();
        }

        public static List<CommonParamEnum> GetCommonParams(this EquipPropertiesSetDataColdWater properties)
        {
            var rs = new List<CommonParamEnum>();

            // Temperature is added before pressure, and with both flags off the list is empty.
            if (properties.TemperatureEnable)
                rs.Add(CommonParamEnum.SetDataTemperatureColdWater);

            if (properties.PressureEnable)
                rs.Add(CommonParamEnum.SetDataPressureColdWater);

            return rs;
        }

        public static CommonParamEnum GetSetDataCommonParam(IEnumerable<CommonParamEnum> commonParams, SetDataPurposeEnum purpose)
        {
            var validCommonParams = GetSetDataCommonParams(purpose);

            // Returns the first parameter, in the caller's order, that is valid for the purpose;
            // when none matches the result is default(CommonParamEnum). For example,
            // [PressureColdWater, SetDataPressureColdWater] with ColdWater yields
            // SetDataPressureColdWater.
            return commonParams.FirstOrDefault((it) => validCommonParams.Contains(it));
        }

        public static CommonParamEnum GetSourceCommonParam(CommonParamEnum commonParam)
        {
            // Only the two cold-water set parameters have a source parameter; any other value
            // throws NotImplementedException.
            switch (commonParam)
            {
                case CommonParamEnum.SetDataTemperatureColdWater: return CommonParamEnum.TemperatureColdWater;
                case CommonParamEnum.SetDataPressureColdWater: return CommonParamEnum.PressureColdWater;
                default: throw new NotImplementedException();
            }
        }

        static SetDataHelper()
        {
            var dict = new Dictionary<SetDataPurposeEnum, CommonParamEnum[]>();
            {
                dict[SetDataPurposeEnum.ColdWater] = new CommonParamEnum[] {
                    CommonParamEnum.SetDataTemperatureColdWater,
                    CommonParamEnum.SetDataPressureColdWater
                };
            }
            // The filled map is wrapped in ReadOnlyDictionary before being published through the
            // static field.
            SetDataCommonParams = new ReadOnlyDictionary<SetDataPurposeEnum, CommonParamEnum[]>(dict);
        }
    }
}
