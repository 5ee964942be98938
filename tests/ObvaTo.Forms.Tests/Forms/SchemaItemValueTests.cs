using ObvaTo.Data;
using ObvaTo.Data.SymbolSchema;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>
    /// Values typed into the scheme's value elements and the analysis settings, turned back into what is stored.
    /// </summary>
    public class SchemaItemValueTests
    {
        /// <summary>
        /// A bit string shown by a value element turns back into the number whose bits it shows.
        /// </summary>
        [Fact]
        public void BitStringUnformatsToItsNumber()
        {
            using (var item = new SchemaItemLabelValue())
            {
                Assert.Equal("5", item.GetUnFormatedValue(SchemaItemStatus.Normal, ParamFormat.FormatBinary1, "101"));
                Assert.Equal("26", item.GetUnFormatedValue(SchemaItemStatus.Normal, ParamFormat.FormatBinary8, "11010"));
            }
        }

        /// <summary>
        /// Leak settings that share one time shift are saved again as loaded, without the field being edited.
        /// </summary>
        [Fact]
        public void LeakSettingsSavedWithTheirSharedTimeShift()
        {
            var settings = new[] { new AnalysisSettingLeak(null) { TimeShift = 3 }, new AnalysisSettingLeak(null) { TimeShift = 3 } };
            using (var control = new VspAnalysisSettingLeakControl())
            {
                control.LoadData(settings);
                var saved = new AnalysisSettingLeak(null);
                control.SaveData(saved);
                Assert.Equal(3, saved.TimeShift);
            }
        }
    }
}
