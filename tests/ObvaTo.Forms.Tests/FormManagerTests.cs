using System;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    public class FormManagerTests
    {
        /// <summary>Creates the form through the manager as the program does, shows it and closes it.</summary>
        private static void OpenAndClose<T>(params object[] objects) where T : Form, new()
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                var result = VspFormManager.CreateForm<T>(null, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, objects);
                Assert.Null(error);
                Assert.NotNull(result);
                using (var form = result.Form)
                {
                    form.Show();
                    Application.DoEvents();
                    form.Close();
                }
            }
            finally
            {
                VspFormManager.CatchError -= handler;
            }
        }

        [Fact]
        public void OpensSystemEnter()
        {
            OpenAndClose<VspFormSystemEnter>();
        }

        [Fact]
        public void OpensPollDataViewSettings()
        {
            // The archive view passes its settings with the default unit of each group (VspFormPollDataView.OnLoadData).
            var settings = new PollDataViewSettings();
            foreach (var entry in MeasureUnitHelper.MeasureUnitGroups)
            {
                var unit = MeasureUnitHelper.GetDefaultMeasureUnitForView(entry.Value);
                if (unit != null)
                    settings.MeasureUnits[entry.Key] = unit;
            }
            OpenAndClose<VspFormPollDataViewSettings>(settings, PollDataTypeEnum.Integral);
        }
    }
}
