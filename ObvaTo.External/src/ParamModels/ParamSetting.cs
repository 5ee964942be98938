/*
 * Pairs a raw string parameter value with the CommonParamEnum it belongs to; the value is set in
 * the constructor and can be replaced through SetParamValue.
 */
using ObvaTo.Data;
using ObvaTo.Drivers;

namespace ParamModels
{
    internal class ParamSetting
    {
        private string _ValueStr;

        internal string GetParamValue()
        {
            return _ValueStr;
        }

        internal void SetParamValue(string value)
        {
            _ValueStr = value;
        }

        internal CommonParamEnum CommonParam { get; set; }

        internal ParamSetting(string valueStr, ObvaTo.Data.CommonParamEnum param)
        {
            this.SetParamValue(valueStr);
            this.CommonParam = param;
        }
    }
}
