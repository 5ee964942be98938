using System;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using Xunit;

namespace ObvaTo.Forms.Tests
{
    /// <summary>The client's main screens, each opened over the signed-in client as a window of the main form.</summary>
    [Collection("Client")]
    public class MainScreensTests : IClassFixture<ClientEnvironment>
    {
        [Theory]
        [InlineData(typeof(VspFormUsers))]
        [InlineData(typeof(VspFormUserGroups))]
        [InlineData(typeof(VspFormEquipsV2))]
        [InlineData(typeof(VspFormMeasureSchemes))]
        [InlineData(typeof(VspFormSchemes))]
        [InlineData(typeof(VspFormSets))]
        [InlineData(typeof(VspFormReports))]
        [InlineData(typeof(VspFormReportFileNameTemplates))]
        [InlineData(typeof(VspFormTemperatureGraphs))]
        [InlineData(typeof(VspFormTemperatureOutsides))]
        [InlineData(typeof(VspFormCustomProperties))]
        [InlineData(typeof(VspFormTerritories))]
        [InlineData(typeof(VspFormTransportSessions))]
        [InlineData(typeof(VspFormSystemMessage))]
        [InlineData(typeof(VspFormMeasureSchemesSeasons))]
        [InlineData(typeof(VspFormDataImport))]
        [InlineData(typeof(VspFormDataExport))]
        public void MainScreenOpens(Type screen)
        {
            Exception error = null;
            VspFormErrorEventHandler handler = (s, e) => error = e.Error;
            VspFormManager.CatchError += handler;
            using (var main = new XtraForm { IsMdiContainer = true })
            {
                main.Show();
                VspFormManager.MainForm = main;
                try
                {
                    var open = typeof(MainScreensTests).GetMethod(nameof(Open), System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).MakeGenericMethod(screen);
                    var form = (Form)open.Invoke(null, new object[] { main });
                    Application.DoEvents();
                    Assert.Null(error);
                    Assert.NotNull(form);
                    Assert.True(form.Visible);
                    form.Close();
                }
                finally
                {
                    VspFormManager.CatchError -= handler;
                    VspFormManager.MainForm = null;
                }
            }
        }

        private static Form Open<T>(Form main) where T : Form, new()
        {
            VspFormManager.OpenForm<T>(main, VspFormShowTypeEnum.Mdi, VspFormReasonTypeEnum.Default, out CreateFormResult<T> result);
            return result?.Form;
        }
    }
}
