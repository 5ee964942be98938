using System;
using System.Drawing;
using System.Windows.Forms;
using ObvaTo.Data;
using ObvaTo.Forms;
using Xunit;

// WinForms, VspClient.Default and the form manager's events are one per process: the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObvaTo.Forms.Tests
{
    [Collection("Client")]
    public class FormManagerTests
    {
        /// <summary>Creates the form through the manager as the program does (its data loaded).</summary>
        private static T Create<T>(params object[] objects) where T : Form, new()
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            try
            {
                var result = VspFormManager.CreateForm<T>(null, VspFormShowTypeEnum.Dialog, VspFormReasonTypeEnum.Default, objects);
                Assert.Null(error);
                Assert.NotNull(result);
                return result.Form;
            }
            finally
            {
                VspFormManager.CatchError -= handler;
            }
        }

        /// <summary>The archive view passes its settings with the default unit of each group (VspFormPollDataView.OnLoadData).</summary>
        private static PollDataViewSettings ArchiveViewSettings()
        {
            var settings = new PollDataViewSettings();
            foreach (var entry in MeasureUnitHelper.MeasureUnitGroups)
            {
                var unit = MeasureUnitHelper.GetDefaultMeasureUnitForView(entry.Value);
                if (unit != null)
                    settings.MeasureUnits[entry.Key] = unit;
            }
            return settings;
        }

        /// <summary>
        /// A screen closed with another size opens the next time with that size: the form engine keeps the
        /// window's bounds in the user's window configuration file (the program makes the user folder at start).
        /// </summary>
        [Fact]
        public void ScreenReopensWithItsSavedSize()
        {
            VspFormCommonHelper.CreateUserPathIfDontExist();
            Size size;
            using (var form = Create<VspFormPollDataViewSettings>(ArchiveViewSettings(), PollDataTypeEnum.Integral))
            {
                form.Show();
                Application.DoEvents();
                form.Size = size = new Size(form.Width == 600 ? 620 : 600, 470);
                form.Close();
            }
            using (var form = Create<VspFormPollDataViewSettings>(ArchiveViewSettings(), PollDataTypeEnum.Integral))
            {
                form.Show();
                Application.DoEvents();
                Assert.Equal(size, form.Size);
                form.Close();
            }
        }
    }
}
