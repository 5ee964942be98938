/*
 * Round-trips settings files that live beside the program or under the user data folder. Registry
 * settings are saved and loaded again. The server configuration is read from a hand-written file
 * and saved with its password. The client configuration is read from the user path. The tests
 * write real files into the output folder, so the collection turns off parallel runs. The client
 * test points XDG_DATA_HOME at a temporary folder and restores it in finally.
 */
using System;
using System.IO;
using System.Linq;
using ObvaTo;
using Xunit;

namespace ObvaTo.Tests.Core
{
    /// <summary>
    /// These tests write the settings files beside the program (the test's output folder),
    /// where VspGlobal.GetPath puts them on Linux, so they run one after another.
    /// </summary>
    [CollectionDefinition(nameof(SettingsFiles), DisableParallelization = true)]
    public class SettingsFiles
    {
    }

    [Collection(nameof(SettingsFiles))]
    public class SettingsFilesTests
    {
        /// <summary>
        /// Full path of the file that VspRegistrySettings saves to and loads from in the output
        /// folder.
        /// </summary>
        private static string RegistryFile => Path.Combine(AppContext.BaseDirectory, "RegistrySettings.cfg");

        private static string ServerFile => Path.Combine(AppContext.BaseDirectory, "VspServerConfiguration.cfg");

        [Fact]
        public void RegistrySettingsAreSavedAndLoadedAgainOnLinux()
        {
            // One field of each kind is set (a four-part version, a path, an enum, a Guid and a
            // flags combination), so the round trip checks each conversion.
            var saved = new VspRegistrySettings
            {
                ProductVersion = new Version(1, 2, 3, 4),
                InstallPath = "/var/ObvaTo",
                LogLevel = VspLogMessageTypeEnum.Debug,
                InstanceId = Guid.NewGuid(),
                InstallComponents = SetupComponent.Server | SetupComponent.OpcService,
            };
            // InternalFlags is a collection, and it must come back holding the same single entry.
            saved.InternalFlags.Add("AllowSchemes");
            Assert.True(saved.Save());

            var loaded = new VspRegistrySettings();
            Assert.True(loaded.Load());
            Assert.Equal(saved.ProductVersion, loaded.ProductVersion);
            Assert.Equal("/var/ObvaTo", loaded.InstallPath);
            Assert.Equal(VspLogMessageTypeEnum.Debug, loaded.LogLevel);
            Assert.Equal(saved.InstanceId, loaded.InstanceId);
            Assert.Equal(SetupComponent.Server | SetupComponent.OpcService, loaded.InstallComponents);
            Assert.Equal(new[] { "AllowSchemes" }, loaded.InternalFlags.ToArray());
        }

        [Fact]
        public void RegistrySettingsRefuseAMissingOrBrokenFile()
        {
            // Deleting the file first makes Load see it missing, whatever an earlier test wrote.
            File.Delete(RegistryFile);
            Assert.False(new VspRegistrySettings().Load());

            // A file that has a product version but no install path is refused by Load, and
            // InstallPath stays null.
            File.WriteAllText(RegistryFile, "<RegistrySettings><ProductVersion>1.0.0.0</ProductVersion></RegistrySettings>");
            var settings = new VspRegistrySettings();
            Assert.False(settings.Load());
            Assert.Null(settings.InstallPath);
        }

        [Fact]
        public void ServerConfigurationIsLoadedFromItsFile()
        {
            // The file fills only some sections. Whatever it leaves out must come from the
            // defaults the configuration supplies.
            File.WriteAllText(ServerFile,
                "<VspServerConfiguration Version=\"1.0\">" +
                "<Settings><Transport><Modem><AfterCloseSerialDelay>7000</AfterCloseSerialDelay></Modem></Transport></Settings>" +
                "<DataSource><Provider>Postgres</Provider><Server>127.0.0.1</Server><Port>5432</Port><Database>ObvaTo</Database>" +
                "<User>postgres</User><PasswordNoCrypt>postgres</PasswordNoCrypt></DataSource>" +
                "<SystemNode><Id>1</Id></SystemNode>" +
                "<Network><ApplicationServicePort>6511</ApplicationServicePort><DataServicePort>6512</DataServicePort></Network>" +
                "</VspServerConfiguration>");

            var configuration = new VspServerConfiguration();
            Assert.True(configuration.Load());
            Assert.Equal("Postgres", configuration.DataSource.Provider);
            Assert.Equal("127.0.0.1", configuration.DataSource.Server);
            Assert.Equal(5432, configuration.DataSource.Port);
            // The file gives the value as PasswordNoCrypt, and the loaded value appears as
            // DataSource.Password.
            Assert.Equal("postgres", configuration.DataSource.Password);
            Assert.Equal(1, configuration.SystemNode.Id);
            Assert.Equal(6511, configuration.Network.ApplicationServicePort);
            Assert.Equal(6512, configuration.Network.DataServicePort);
            // The file has no TransportServicePort, so 5513 is the value the configuration
            // supplies by default.
            Assert.Equal(5513, configuration.Network.TransportServicePort);
            // AfterCloseSerialDelay holds its number in Value, and 7000 is read from the nested
            // Modem element.
            Assert.Equal(7000, configuration.Settings.Transport.Modem.AfterCloseSerialDelay.Value);
        }

        [Fact]
        public void ServerConfigurationPasswordSurvivesSaveAndLoad()
        {
            var configuration = new VspServerConfiguration();
            configuration.SetDataSource(new DataSourceConfiguration { Provider = "Postgres", Server = "127.0.0.1", Password = "s3cret" });
            Assert.True(configuration.Save());
            // The saved file must not contain the password in plain text, yet loading it gives the
            // password back.
            Assert.DoesNotContain("s3cret", File.ReadAllText(ServerFile));

            var loaded = new VspServerConfiguration();
            Assert.True(loaded.Load());
            Assert.Equal("s3cret", loaded.DataSource.Password);
        }

        [Fact]
        public void ClientConfigurationIsLoadedFromItsFile()
        {
            // A unique temporary folder serves as the user data home, so the test never touches
            // the real one.
            var home = Path.Combine(Path.GetTempPath(), "obvato-home-" + Guid.NewGuid().ToString("N"));
            // The previous value is kept so that finally can restore it, even when it was unset
            // (null).
            var previous = Environment.GetEnvironmentVariable("XDG_DATA_HOME");
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            try
            {
                // With XDG_DATA_HOME set, GetPath for the user path resolves under it, which the
                // next assert checks.
                var dir = VspGlobal.GetPath(VspPathEnum.Bin, VspPathStoreEnum.UserPath);
                Assert.StartsWith(home, dir);
                Directory.CreateDirectory(dir);
                File.WriteAllText(Path.Combine(dir, "VspClientConfiguration.cfg"),
                    "<VspClientConfiguration><Settings><DownloadFilePartSize>4096</DownloadFilePartSize></Settings>" +
                    "<Connections LastHostName=\"localhost\" AutoLogon=\"true\">" +
                    "<Connection Name=\"localhost\" Address=\"127.0.0.1\" Port=\"5511\" ConnectTimeOut=\"5\" LastUserName=\"admin\">" +
                    "<Users><User Name=\"admin\" /></Users></Connection></Connections>" +
                    "<Design SkinFormTitles=\"false\" /></VspClientConfiguration>");

                var configuration = new VspClientConfiguration();
                Assert.True(configuration.Load());
                Assert.Equal("localhost", configuration.LastHostName);
                Assert.True(configuration.AutoLogon);
                // Connections is indexed by the Name attribute of each Connection element.
                var connection = configuration.Connections["localhost"];
                Assert.Equal("127.0.0.1", connection.Address);
                Assert.Equal(5511, connection.Port);
                Assert.Equal("admin", Assert.Single(connection.Users).Name);
                // A User element without a password loads with Password null.
                Assert.Null(connection.Users[0].Password);
                Assert.Equal(4096, configuration.Settings.DownloadFilePartSize.Value);
                Assert.False(configuration.Design.SkinFormTitles);
            }
            finally
            {
                Environment.SetEnvironmentVariable("XDG_DATA_HOME", previous);
                // Removes the temporary home together with everything the test created in it.
                if (Directory.Exists(home)) Directory.Delete(home, true);
            }
        }
    }
}
