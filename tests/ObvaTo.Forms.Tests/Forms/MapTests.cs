using System.Drawing;
using ObvaTo.Map;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>
    /// The colours the maps paint the states of their objects in.
    /// </summary>
    public class MapTests
    {
        /// <summary>
        /// A steady and a blink colour the user sets for a state are the colours the maps paint the state in: the raster
        /// map reads them by the state, the street maps by the level.
        /// </summary>
        [Fact]
        public void StateColoursSetAreTheColoursPainted()
        {
            var steady = Color.FromArgb(255, 0x10, 0x80, 0xF0);
            var blink = Color.FromArgb(255, 0xE0, 0x20, 0x30);
            try
            {
                MyColor.SetColor(steady, StatusEnum.Alarm, false);
                MyColor.SetColor(blink, StatusEnum.Alarm, true);
                Assert.Equal(new[] { steady.ToArgb(), blink.ToArgb() }, new[] { MyColor.GetColor(StatusEnum.Alarm, false).ToArgb(), MyColor.GetColor(StatusEnum.Alarm, true).ToArgb() });
                Assert.Equal(new[] { steady.ToArgb(), blink.ToArgb() }, new[] { Color.FromArgb(MyColor.GetColor((int)StatusEnum.Alarm, false)).ToArgb(), Color.FromArgb(MyColor.GetColor((int)StatusEnum.Alarm, true)).ToArgb() });
            }
            finally
            {
                MyColor.SetDef();
            }
        }
    }
}
