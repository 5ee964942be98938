using System;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.Xpo.DB;
using DevExpress.XtraWizard;
using Npgsql;
using ObvaTo.Data;
using ObvaTo.Update;
using ObvaTo.Update.Setup;
using Xunit;

namespace ObvaTo.Forms.Tests.Setup
{
    /// <summary>
    /// The setup wizard on a distribution folder of its own and a PostgreSQL database name of its own
    /// (server from OBVATO_TEST_PG, else 127.0.0.1:5432 postgres/postgres); the database is dropped afterwards.
    /// </summary>
    [Collection("Client")]
    public class SetupWizardTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "obvato-setup-" + Guid.NewGuid().ToString("N"));
        private readonly string serverConnectionString;
        private readonly DataSourceConfiguration dataSource;
        private readonly MainForm form;

        public SetupWizardTests()
        {
            // The distribution as the setup finds it: <setup>/Program Files/Bin (the setup program, libraries, both platforms,
            // the server's programs) and the data the install ships (Data, Schemes, Reports); the wizard runs from Program Files/Bin.
            var root = Path.Combine(dir, "Program Files");
            foreach (var file in new[] { "Bin/ObvaTo.Update.Setup.exe", "Bin/ObvaTo.dll", "Bin/appsettings.json", "Bin/x86/native.dll", "Bin/x64/native.dll", "Bin/libgrpc_csharp_ext.x64.so",
                         "Bin/ObvaTo.Services.AppService.exe", "Bin/ObvaTo.Services.DataService.exe", "Bin/ObvaTo.Services.TransportService.exe" })
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(root, file)));
                File.WriteAllText(Path.Combine(root, file), file);
            }
            // The services console as the build makes it, with the libraries beside it that it references.
            foreach (var file in ConsoleProgram.GetReferencedAssemblies().Select(c => c.Name + ".dll").Append("ObvaTo.Services.Console.exe").Where(c => File.Exists(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, c))))
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file), Path.Combine(root, "Bin", file), true);
            var install = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install");
            foreach (var file in Directory.GetFiles(install, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(root, file.Substring(install.Length + 1));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // Beside Program Files: the setup and the outside installers the update package carries.
            foreach (var file in new[] { "Setup.exe", "Install/aspnetcore-runtime-5.0.13-win-x64.exe", "Install/aspnetcore-runtime-5.0.13-win-x86.exe", "Install/VC_redist.x64.exe", "Install/VC_redist.x86.exe",
                         "Install/Windows6.1-KB3063858-x64.msu", "Install/Windows6.1-KB3063858-x86.msu", "Install/windowsdesktop-runtime-5.0.13-win-x64.exe", "Install/windowsdesktop-runtime-5.0.13-win-x86.exe" }
                         .Concat(new[] { "Win7/dpinst_amd64.exe", "Win7/dpinst_x86.exe", "Win7/stmcdc.cat", "Win7/stmcdc.inf", "Win7/w7_install.bat", "Win8/dpinst_amd64.exe", "Win8/dpinst_x86.exe", "Win8/stmcdc.cat", "Win8/stmcdc.inf", "Win8/w8_install.bat", "readme.txt", "version.txt" }
                         .Select(c => "Install/Driver ASSV-030 v2.0/" + c)))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(dir, file)));
                File.WriteAllText(Path.Combine(dir, file), file);
            }
            var program = typeof(MainForm).Assembly.GetType("ObvaTo.Update.Setup.Program");
            program.GetProperty("RootPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, root);
            program.GetProperty("SetupPath", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, dir);
            program.GetProperty("VersionNewProduct", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, VspGlobal.ProductVersion);

            var builder = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("OBVATO_TEST_PG") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres");
            dataSource = new DataSourceConfiguration { Provider = "Postgres", Server = builder.Host, Port = builder.Port, Database = "obvato_setup_" + Guid.NewGuid().ToString("N"), User = builder.Username, Password = builder.Password };
            builder.Database = "postgres";
            builder.Pooling = false;
            serverConnectionString = builder.ConnectionString;

            InitHelperOfData.Init();
            form = new MainForm();
            // The wizard finds an installation through the settings file beside the program (the test host's): it names the
            // test's own install folder, so an installation in the sample's folder on this machine is not found.
            VspGlobal.RegistrySettings.Load();
            VspGlobal.RegistrySettings.InstallPath = Path.Combine(dir, "Installed");
            VspGlobal.RegistrySettings.Save();
        }

        // The install records its folder in the settings file beside the program (the test host's); it is put back afterwards.
        private static readonly string RegistrySettingsFile = VspUtils.CombinePath(VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.RegistrySettings), "RegistrySettings.cfg");
        private readonly string registrySettings = File.Exists(RegistrySettingsFile) ? File.ReadAllText(RegistrySettingsFile) : null;

        private static Version ForceProductVersion
        {
            set => typeof(MainForm).Assembly.GetType("ObvaTo.Update.Setup.Program").GetProperty("ForceProductVersion", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, value);
        }

        public void Dispose()
        {
            ForceProductVersion = null;
            if (registrySettings != null)
                File.WriteAllText(RegistrySettingsFile, registrySettings);
            else if (File.Exists(RegistrySettingsFile))
                File.Delete(RegistrySettingsFile);
            VspGlobal.RegistrySettings.Load();
            form.Dispose();
            NpgsqlConnection.ClearAllPools();
            using (var connection = new NpgsqlConnection(serverConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand($"DROP DATABASE IF EXISTS \"{dataSource.Database}\" WITH (FORCE)", connection))
                    command.ExecuteNonQuery();
            }
            Directory.Delete(dir, true);
        }

        private static readonly Assembly ConsoleProgram = typeof(ObvaTo.Services.Console.FormMain).Assembly;

        private T Get<T>(string name) => (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

        private void Call(string name, params object[] args) => typeof(MainForm).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, args);

        private static ObvaToSetupInfo SetupInfo => (ObvaToSetupInfo)typeof(MainForm).Assembly.GetType("ObvaTo.Update.Setup.Program").GetField("SetupInfo", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        private BaseWizardPage PageToOpen => Get<WorkerState>("workerState").PageToOpen;

        /// <summary>
        /// What the wizard does up to its connection page for a new installation of the server: WorkInit on the distribution,
        /// the components, the install folder (no shortcuts) and a database that does not exist yet.
        /// </summary>
        private void PrepareNewServerInstall()
        {
            form.WorkInit(new VspThreadWorkEventArgs(null));
            Assert.Same(Get<WizardPage>("wpSetupType"), PageToOpen);
            Assert.Equal(SetupWorkType.Install, SetupInfo.WorkType);
            Assert.True(SetupInfo.AvailableComponents.HasFlag(SetupComponent.Server));

            SetupInfo.Components = SetupComponent.Server;
            SetupInfo.InstallPath = Path.Combine(dir, "Installed");
            SetupInfo.CreateDesktopLinks = false;
            SetupInfo.CreateStartPathLinks = false;
            SetupInfo.DataSource = dataSource;
            Assert.True(Work.TryDbConnected(SetupInfo, out var errorText), errorText);
            Assert.Null(SetupInfo.DataBaseVersion);
        }

        [Fact]
        public void WizardOpensOnTheSetupTypePage()
        {
            // As Program.Main opens it: the window runs WorkInit on its worker once shown, then shows the page it chose.
            using (var wizardForm = VspFormManager.CreateForm<MainForm>().Form)
            {
                wizardForm.Show();
                var wizard = (WizardControl)typeof(MainForm).GetField("wizard", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizardForm);
                var wpSetupType = typeof(MainForm).GetField("wpSetupType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizardForm);
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while (wizard.SelectedPage != wpSetupType && watch.ElapsedMilliseconds < 20000)
                    System.Windows.Forms.Application.DoEvents();
                Assert.Same(wpSetupType, wizard.SelectedPage);
                wizardForm.Close();
            }
        }

        /// <summary>
        /// The user's steps through the wizard's buttons: the licence page lets the user go on only once the licence
        /// is accepted, and the last page ends the wizard with its Finish button.
        /// </summary>
        [Fact]
        public void LicencePageEnablesNextWhenAcceptedAndTheLastPageClosesWithFinish()
        {
            using (var wizardForm = VspFormManager.CreateForm<MainForm>().Form)
            {
                wizardForm.Show();
                T Field<T>(string name) => (T)typeof(MainForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(wizardForm);
                var wizard = Field<WizardControl>("wizard");
                System.Windows.Forms.Button Button(string text) => Descendants(wizard).OfType<System.Windows.Forms.Button>().Single(b => b.Visible && b.Text == text);
                var watch = System.Diagnostics.Stopwatch.StartNew();
                while (wizard.SelectedPage != Field<WizardPage>("wpSetupType") && watch.ElapsedMilliseconds < 20000)
                    System.Windows.Forms.Application.DoEvents();

                typeof(MainForm).GetMethod("linkInstall_LinkClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wizardForm, new object[] { Field<System.Windows.Forms.LinkLabel>("linkInstall"), null });
                Assert.Same(Field<WizardPage>("wpLicense"), wizard.SelectedPage);
                Assert.False(Button(wizard.NextText).Enabled);
                Field<DevExpress.XtraEditors.CheckEdit>("checkAcceptLicense").Checked = true;
                Assert.True(Button(wizard.NextText).Enabled);

                typeof(MainForm).GetMethod("ShowPage", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(wizardForm, new object[] { Field<CompletionWizardPage>("wpComplete") });
                Button(wizard.FinishText).PerformClick();

                Assert.False(wizardForm.Visible);
            }
        }

        private static System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> Descendants(System.Windows.Forms.Control control) =>
            control.Controls.Cast<System.Windows.Forms.Control>().SelectMany(c => new[] { c }.Concat(Descendants(c)));

        private void Install()
        {
            Call("WorkInstall", new VspThreadWorkEventArgs(new VspThread()));
            Assert.True(SetupInfo.SetupIsDone, string.Join(Environment.NewLine, Get<WorkerState>("workerState").RichCompleteItems.Select(c => c.Text)));
        }

        [Fact]
        public void InstallMakesTheDatabase()
        {
            PrepareNewServerInstall();

            Install();

            Assert.Same(Get<WizardPage>("pageSystemNode"), PageToOpen);
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(dataSource), AutoCreateOption.SchemaAlreadyExists, true))
            {
                Assert.Equal(CheckBaseVersionEnum.BaseIsOK, CheckDatabaseVersion.Check(provider).CheckBaseStatus);
                // The shipped data is in the new database: the device types, the system scheme and report forms.
                using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
                using (var uow = new DevExpress.Xpo.UnitOfWork(dataLayer))
                {
                    Assert.Equal(EquipTypeHelper.EquipTypeMakers.Count, uow.Query<ObvaTo.Data.SpDef.DbEquipType>().Count());
                    Assert.Equal(Directory.GetFiles(Path.Combine(dir, "Program Files", "Schemes")).Length, uow.Query<ObvaTo.Data.SpDef.DbScheme>().Count(it => it.IsSystem));
                    Assert.Contains(uow.Query<ObvaTo.Data.SpDef.DbReport>().ToArray(), it => it.ReportIsBase());
                    Assert.Equal(Directory.GetFiles(Path.Combine(dir, "Program Files", "Reports")).Length, uow.Query<ObvaTo.Data.SpDef.DbReport>().Count(it => it.IsSystem));
                }
            }
            Assert.True(File.Exists(Path.Combine(SetupInfo.InstallPath, "Bin", "ObvaTo.Services.AppService.exe")));
            // The native gRPC library the installed programs load from beside them.
            Assert.True(File.Exists(Path.Combine(SetupInfo.InstallPath, "Bin", "libgrpc_csharp_ext.x64.so")));
            // The installed programs read the installation from the settings file beside them.
            Assert.Contains($"<InstallPath>{SetupInfo.InstallPath}</InstallPath>", File.ReadAllText(Path.Combine(SetupInfo.InstallPath, "Bin", "RegistrySettings.cfg")));

            // The wizard run again on the database it made finds it current.
            Assert.True(Work.TryDbConnected(SetupInfo, out var errorText), errorText);
            Assert.Equal(0, SetupInfo.DataBaseVersion.VspCompareTo(VspGlobal.DatabaseVersion));

            // Started again (the installed version taken as older), the wizard finds the installation in its settings file and
            // offers its update; the update puts back a program file and a system report form deleted since.
            var installPath = SetupInfo.InstallPath;
            File.Delete(Path.Combine(installPath, "Bin", "ObvaTo.Services.AppService.exe"));
            string reportName;
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(dataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new DevExpress.Xpo.UnitOfWork(dataLayer))
            {
                var report = uow.Query<ObvaTo.Data.SpDef.DbReport>().ToArray().First(it => it.IsSystem && !it.ReportIsBase());
                reportName = report.Name;
                report.Delete();
                uow.CommitChanges();
            }
            ForceProductVersion = new Version(4, 0, 32, 3);
            form.WorkInit(new VspThreadWorkEventArgs(null));
            Assert.Equal(SetupWorkType.Update, SetupInfo.WorkType);
            Assert.Equal(installPath, SetupInfo.InstallPath);
            Assert.Equal(SetupComponent.Server, SetupInfo.Components);
            Assert.True(Work.TryDbConnected(SetupInfo, out errorText), errorText);
            Install();
            Assert.True(File.Exists(Path.Combine(installPath, "Bin", "ObvaTo.Services.AppService.exe")));
            // The updated console finds beside it every library of the distribution that it references.
            Assert.All(ConsoleProgram.GetReferencedAssemblies().Select(c => c.Name + ".dll").Where(c => File.Exists(Path.Combine(dir, "Program Files", "Bin", c))),
                c => Assert.True(File.Exists(Path.Combine(SetupInfo.InstallPath, "Bin", c)), c));
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(dataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new DevExpress.Xpo.UnitOfWork(dataLayer))
                Assert.Contains(uow.Query<ObvaTo.Data.SpDef.DbReport>().ToArray(), it => it.IsSystem && it.Name == reportName);
        }

        /// <summary>
        /// make-distribution.sh run again into the folder the wizard was started from (a newer distribution, over stand-in
        /// build outputs and a `dotnet` that builds nothing) keeps the settings files the install recorded beside the wizard,
        /// so the wizard started again from there offers the update of the recorded installation.
        /// </summary>
        [Fact]
        public void NewerDistributionMadeIntoTheSameFolderFindsTheInstallation()
        {
            var checkout = Path.Combine(dir, "checkout");
            var dist = Path.Combine(dir, "dist");
            foreach (var file in new[] { "ObvaTo.Update.Setup/bin/Release/net48/ObvaTo.Update.Setup.exe", "ObvaTo.Update.Setup/bin/Release/net48/RegistrySettings.cfg",
                         "ObvaTo.Services.Console/bin/Release/net48/ObvaTo.Services.Console.exe", "ObvaTo.Update/install/Data/EquipType.dbtd", "bin/dotnet" }
                         .Concat(new[] { "ObvaTo.Adapters.Modem/ObvaTo.Adapters.Modem", "ObvaTo.Adapters.Setup/ObvaTo.Adapters.Setup", "ObvaTo.Client/ObvaTo.Client", "ObvaTo.DataReader/ObvaTo.DataReader", "ObvaTo.ReportViewer/ObvaTo.ReportViewer" }
                             .SelectMany(c => new[] { c + ".exe", Path.GetDirectoryName(c) + "/ObvaTo.dll" }).Select(c => Path.GetDirectoryName(c) + "/bin/Release/net48/" + Path.GetFileName(c)))
                         .Concat(new[] { "ObvaTo.Services.AppService/ObvaTo.Services.AppService", "ObvaTo.Services.DataService/ObvaTo.Services.DataService", "ObvaTo.Services.TransportService/ObvaTo.Services.TransportService" }
                             .SelectMany(c => new[] { "", ".dll", ".runtimeconfig.json" }.Select(e => Path.GetDirectoryName(c) + "/bin/Release/net10.0/" + Path.GetFileName(c) + e))))
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(checkout, file)));
                File.WriteAllText(Path.Combine(checkout, file), file.EndsWith("RegistrySettings.cfg") ? registrySettings : "#!/bin/sh\n");
            }
            Directory.CreateDirectory(Path.Combine(checkout, "ObvaTo.Update.Setup"));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "make-distribution.sh"), Path.Combine(checkout, "ObvaTo.Update.Setup", "make-distribution.sh"));
            System.Diagnostics.Process.Start("chmod", "+x \"" + Path.Combine(checkout, "bin", "dotnet") + "\"").WaitForExit();
            void MakeDistribution()
            {
                var start = new System.Diagnostics.ProcessStartInfo("bash", "\"" + Path.Combine(checkout, "ObvaTo.Update.Setup", "make-distribution.sh") + "\" \"" + dist + "\"") { UseShellExecute = false };
                start.EnvironmentVariables["PATH"] = Path.Combine(checkout, "bin") + ":" + start.EnvironmentVariables["PATH"];
                using (var process = System.Diagnostics.Process.Start(start))
                {
                    process.WaitForExit();
                    Assert.Equal(0, process.ExitCode);
                }
            }
            var wizardSettings = Path.Combine(dist, "Program Files", "Bin", "x64", "RegistrySettings.cfg");

            MakeDistribution();
            // The install's record (the folder the constructor names, a server) beside the wizard of the distribution: the
            // test host's settings file stands for the wizard's own, so it is carried there and back.
            VspGlobal.RegistrySettings.InstallComponents = SetupComponent.Server;
            VspGlobal.RegistrySettings.Save();
            File.Copy(RegistrySettingsFile, wizardSettings, true);
            MakeDistribution();
            File.Copy(wizardSettings, RegistrySettingsFile, true);

            ForceProductVersion = new Version(4, 0, 32, 3);
            form.WorkInit(new VspThreadWorkEventArgs(null));
            Assert.Equal(SetupWorkType.Update, SetupInfo.WorkType);
            Assert.Equal(Path.Combine(dir, "Installed"), SetupInfo.InstallPath);
            Assert.Equal(SetupComponent.Server, SetupInfo.Components);
        }

        /// <summary>
        /// The Excel import's named connection in an installation the wizard made: the import saves it in the common data's
        /// Config folder (the install's off Windows) and, started again, reads it back and offers it.
        /// </summary>
        [Fact]
        public void ImportConnectionSavedInTheInstallationIsOfferedAgain()
        {
            PrepareNewServerInstall();
            Install();
            // The client program's start registers the import's connection classes (as ClientEnvironment does once a process).
            using (new ClientEnvironment())
            {
                var configuration = ObvaTo.External.VspExternalGlobal.Configuration;
                configuration.Connections["Котельная"] = new ObvaTo.External.AlritroExcel.ExternalConnectionSettingsAlritroExcel { Name = "Котельная", Path = dir };
                configuration.LastConnectionName = "Котельная";
                try
                {
                    Assert.True(configuration.Save());
                    configuration.Connections.Clear();
                    configuration.LastConnectionName = null;
                    // The import, opened again, reads the saved connections and offers the saved one, chosen.
                    VspFormManager.OpenForm<VspFormDataImport>(null, VspFormShowTypeEnum.Alone, VspFormReasonTypeEnum.Default, out CreateFormResult<VspFormDataImport> result);
                    using (var form = result.Form)
                    {
                        var connections = ExchangeFileTests.Field<DevExpress.XtraEditors.ComboBoxEdit>(form, "comboConnections");
                        Assert.Equal(new object[] { "Котельная" }, connections.Properties.Items.Cast<object>());
                        Assert.Equal("Котельная", connections.SelectedItem);
                        form.Close();
                    }
                    Assert.Equal(dir, ((ObvaTo.External.AlritroExcel.ExternalConnectionSettingsAlritroExcel)configuration.Connections["Котельная"]).Path);
                }
                finally
                {
                    configuration.Connections.Clear();
                    configuration.LastConnectionName = null;
                }
            }
        }

        [Fact]
        public void StartPageWarnsWhenNoLicenceIsFound()
        {
            PrepareNewServerInstall();
            Install();
            // A server in subscription mode: the wizard reads the licence before it updates (no dongle, no licence in the database).
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(dataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new DevExpress.Xpo.UnitOfWork(dataLayer))
                CommonProperties.SaveActiveServerMode(uow, ServerModeEnum.Subscription);
            SetupInfo.Components = SetupComponent.Server | SetupComponent.SpServices;
            Assert.True(Work.TryDbConnected(SetupInfo, out var errorText), errorText);
            Call("TryCheckLicense", System.Threading.CancellationToken.None);

            // The install link sets the pages of an installation; then the wizard goes from the connection page to the start page.
            Call("linkInstall_LinkClicked", Get<System.Windows.Forms.LinkLabel>("linkInstall"), null);
            Call("wizard_SelectedPageChanging", form, new WizardPageChangingEventArgs(Get<WizardPage>("wpConnection"), Get<WizardPage>("wpStart"), Direction.Forward));

            Assert.Contains("Дата окончания подписки: нет данных", Get<System.Windows.Forms.RichTextBox>("richStart").Text);
            var checkLicense = typeof(ObvaToSetupInfo).GetProperty("CheckLicense", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(SetupInfo);
            Assert.Contains("Не удалось прочитать сведения о лицензии", (string)checkLicense.GetType().GetProperty("ErrorMessage").GetValue(checkLicense));
        }

        [Fact]
        public void DatabaseLeftInTheMiddleOfAnUpdateIsOfferedItsBackup()
        {
            PrepareNewServerInstall();
            Install();
            // An update that stopped half way (Db.State not 0) after it took its backup (SyncBase writes such a row).
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(dataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new DevExpress.Xpo.UnitOfWork(dataLayer))
            {
                uow.Query<ObvaTo.Data.SpDef.DbSystemProperty>().First(c => c.Name == "Db.State").Value = "1";
                new ObvaTo.Data.SpDef.DbBackup(uow) { FileName = "backup.backup", DbVersion = "1.50", Time = DateTime.Now };
                uow.CommitChanges();
            }

            Assert.False(Work.TryDbConnected(SetupInfo, out var errorText));
            Assert.Equal("Указанная база находится в процессе обновления.", errorText);
            Assert.True(SetupInfo.SqlNeedRestore);
        }

        [Fact]
        public void ServerThatCannotBeReachedIsNotConnected()
        {
            PrepareNewServerInstall();
            SetupInfo.DataSource = new DataSourceConfiguration { Provider = "Postgres", Server = "127.0.0.1", Port = 1, Database = dataSource.Database, User = dataSource.User, Password = dataSource.Password };

            Assert.False(Work.TryDbConnected(SetupInfo, out var errorText));
            Assert.False(string.IsNullOrWhiteSpace(errorText));
            Assert.False(SetupInfo.SqlConnected);
        }
    }
}
