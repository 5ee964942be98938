using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using ObvaTo.Services;
using ObvaTo.Services.Console;
using Xunit;

namespace ObvaTo.Forms.Tests.Setup
{
    /// <summary>The services console: its main window as Program.Main creates it.</summary>
    [Collection("Client")]
    public class ServicesConsoleTests
    {
        [Fact]
        public void MainWindowListsTheServicesWithTheirState()
        {
            var result = VspFormManager.CreateForm<FormMain>();
            using (var form = result.Form)
            {
                form.Show();
                var groups = form.Controls.OfType<GroupControl>().ToList();

                // The state of each service comes from the service control manager; here (Linux) no service is installed.
                var watch = Stopwatch.StartNew();
                while (groups.Any(c => c.Controls.OfType<DropDownButton>().Single().Text == "...") && watch.ElapsedMilliseconds < 15000)
                    Application.DoEvents();
                Assert.Equal(ServiceControl.ServiceDescriptions.Select(c => c.DisplayName + ": Служба не установлена"), groups.Select(c => c.Text));
                Assert.All(groups, group => Assert.False(group.Controls.OfType<DropDownButton>().Single().Enabled));
                form.Close();
            }
        }
    }
}
