/*
 * Links a measure parameter name to a CommonParamEnum value, both set by the constructor and still
 * writable afterwards.
 */
using ObvaTo.Data;

namespace ObvaTo.External.GallezaDispatcher {
	internal class VsDefaultParam {

		internal string MeasureParamName { get; set; }
		internal CommonParamEnum CommonParam { get; set; }

		internal VsDefaultParam(string measureParamName, CommonParamEnum commonParam) {
			MeasureParamName = measureParamName;
			CommonParam = commonParam;
		}
	}
}
