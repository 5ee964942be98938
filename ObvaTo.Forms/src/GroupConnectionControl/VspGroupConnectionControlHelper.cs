/*
 * Refills a speed combo box with the integer values of ComPortSpeedEnum and keeps either the
 * requested speed or the current one selected.
 */
using System.Runtime.CompilerServices;
using DevExpress.XtraEditors;
using ObvaTo.Data;

namespace ObvaTo.Forms.GroupConnectionControl
{
    public static class VspGroupConnectionControlHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateSerialPortSpeeds(ComboBoxEdit comboComPortSpeed, int? speedToSelect)
        {
            // The current selection is read here, before the items are cleared, so that it can be
            // restored afterwards. A selection that is not an int gives null.
            if (!speedToSelect.HasValue)
                speedToSelect = comboComPortSpeed.SelectedItem as int?;

            var speedValues = VspCommonHelper.GetEnumValues<ComPortSpeedEnum>();

            comboComPortSpeed.Properties.Items.Clear();
            foreach (var speed in speedValues)
            {
                // Items hold plain ints rather than enum values, so the speed is selected and read
                // as an int.
                comboComPortSpeed.Properties.Items.Add((int)speed);
            }

            if (speedToSelect.HasValue)
                comboComPortSpeed.SelectedItem = speedToSelect.Value;
        }


    }
}
