/*
 * Carries one parameter's name, its heat input number, optional pipeline details and its scheme
 * field pair.
 */
using ObvaTo.Data;

namespace ObvaTo.Services.Extension.Itb
{
    public class ItbParameterData
    {
        public string Name { get; set; }
        public int HeatInputNumber { get; set; }
        public int? PipeLineNumber { get; set; }
        public string PipeLinePurpose { get; set; }

        public SchemeFieldPairInfo SchemeFieldPair { get; set; }
    }
}
