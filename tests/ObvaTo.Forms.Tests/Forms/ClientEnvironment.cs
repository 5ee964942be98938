using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Npgsql;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.External;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Update;

namespace ObvaTo.Forms.Tests
{
    /// <summary>
    /// The desktop client's surroundings: a database made by the setup code (SyncBase of ObvaTo.Update; made once per process
    /// and copied) with this server's node and a known admin password, the application service (018, built beside
    /// the tests) started as a program on 127.0.0.1, and VspClient.Default signed in as the client program does after its sign-in form.
    /// </summary>
    public sealed class ClientEnvironment : IDisposable
    {
        public const string AdminPassword = "obvato";

        private readonly string root = Path.Combine(Path.GetTempPath(), "obvato-client-" + Guid.NewGuid().ToString("N"));
        private readonly string serverConnectionString;
        private readonly DataSourceConfiguration dataSource;
        private readonly StringBuilder output = new StringBuilder();
        private Process service;
        private Process transportService;
        private int transportServicePort;
        private static bool initialized;
        private static string template;

        /// <summary>The environment's database (its archive tables are made and filled by the data service, not through the client).</summary>
        public DataSourceConfiguration DataSource => dataSource;

        public ClientEnvironment()
        {
            var builder = new NpgsqlConnectionStringBuilder(Environment.GetEnvironmentVariable("OBVATO_TEST_PG") ?? "Host=127.0.0.1;Port=5432;Username=postgres;Password=postgres");
            dataSource = new DataSourceConfiguration { Provider = "Postgres", Server = builder.Host, Port = builder.Port, Database = "obvato_forms_" + Guid.NewGuid().ToString("N"), User = builder.Username, Password = builder.Password };
            builder.Pooling = false;
            builder.Database = "postgres";
            serverConnectionString = builder.ConnectionString;
            try
            {
                Start();
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private void Start()
        {
            var instanceId = Guid.NewGuid();
            int appServicePort = FreePort();
            // The client program's start (ObvaTo.Client's Program), once per process.
            lock (typeof(ClientEnvironment))
                if (!initialized)
                {
                    InitHelperOfData.Init();
                    InitHelperOfForms.Init(true);
                    VspContentClasses.RegisterClasses();
                    VspExternalGlobal.RegisterClasses();
                    VspFormManager.Log = new VspLog(new VspLogConfiguration());
                    initialized = true;
                }
            Directory.CreateDirectory(VspGlobal.GetPath(VspPathEnum.DataPath, root));
            // The setup code's database is made once per process and copied for each environment (PostgreSQL
            // copies a database only while no one is connected to it); it is dropped when the tests end.
            lock (typeof(ClientEnvironment))
                if (template == null)
                {
                    var name = "obvato_forms_template_" + Guid.NewGuid().ToString("N");
                    Run("CREATE DATABASE \"" + name + "\"");
                    EventHandler drop = (s, e) => { try { Run("DROP DATABASE IF EXISTS \"" + name + "\" WITH (FORCE)"); } catch { } };
                    // xunit runs the tests of a .NET Framework assembly in an application domain of their own, which
                    // is unloaded before the process exits.
                    AppDomain.CurrentDomain.ProcessExit += drop;
                    AppDomain.CurrentDomain.DomainUnload += drop;
                    var syncBase = new SyncBase { WorkType = SetupWorkType.Install, progressInfo = new ProgressInfo(), DataSource = new DataSourceConfiguration { Provider = "Postgres", Server = dataSource.Server, Port = dataSource.Port, Database = name, User = dataSource.User, Password = dataSource.Password }, SqlIsSource = false };
                    // The data the install ships (the device-type catalogue), as the setup program loads it.
                    syncBase.Sync(new SyncTask { ProjectPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "install", "Data"), DBVersionOld = null, DBVersionNew = VspGlobal.DatabaseVersion });
                    NpgsqlConnection.ClearAllPools();
                    template = name;
                }
            Run("CREATE DATABASE \"" + dataSource.Database + "\" TEMPLATE \"" + template + "\"");
            int systemNodeId;
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(dataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                var node = new DbSystemNode(uow) { Name = "test", Guid = instanceId.ToString("D"), InternalAddress = "127.0.0.1", ApplicationServicePort = appServicePort, TransportServicePort = FreePort() };
                // SyncBase gives each database an identity of its own; the copy gets one too.
                uow.Query<DbSystemProperty>().Single(p => p.Name == "Db.Ident").Value = Guid.NewGuid().ToString("D");
                uow.Query<DbUser>().Single(u => u.Name == "admin").Password = CryptHelper.GetHashFromString(AdminPassword);
                // The setup program stores the product version after the update (the setup wizard's MainForm.WorkInstall); the services check it.
                (uow.Query<DbSystemProperty>().FirstOrDefault(p => p.Name == "Product.Version") ?? new DbSystemProperty(uow) { Name = "Product.Version" }).Value = VspCommonHelper.GetVersionText(VspGlobal.ProductVersion, 2);
                uow.CommitChanges();
                systemNodeId = node.Id;
            }

            // The settings files of the service programs (each copies them into its folder, StartProgram).
            var installPath = Path.Combine(root, "install");
            Directory.CreateDirectory(installPath);
            transportServicePort = FreePort();
            File.WriteAllText(Path.Combine(root, "RegistrySettings.cfg"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><RegistrySettings><ProductVersion>1.0.0.0</ProductVersion><LogLevel>3</LogLevel><InstanceId>" + instanceId.ToString("D") + "</InstanceId>" +
                "<InternalFlags></InternalFlags><InstallPath>" + installPath + "</InstallPath><InstallComponents>4305</InstallComponents></RegistrySettings>");
            File.WriteAllText(Path.Combine(root, "VspServerConfiguration.cfg"),
                "<?xml version=\"1.0\" encoding=\"utf-8\"?><VspServerConfiguration Version=\"1.0\"><DataSource><Provider>Postgres</Provider><Server>" + dataSource.Server + "</Server><Port>" + dataSource.Port + "</Port>" +
                "<UseSSL>false</UseSSL><Database>" + dataSource.Database + "</Database><User>" + dataSource.User + "</User><PasswordNoCrypt>" + dataSource.Password + "</PasswordNoCrypt></DataSource>" +
                "<SystemNode><Id>" + systemNodeId + "</Id></SystemNode><Network><ApplicationServicePort>" + appServicePort + "</ApplicationServicePort><DataServicePort>" + FreePort() + "</DataServicePort>" +
                "<TransportServicePort>" + transportServicePort + "</TransportServicePort><TransportServiceAssvPort>" + FreePort() + "</TransportServiceAssvPort><OpcServicePort>" + FreePort() + "</OpcServicePort>" +
                "<OpcServiceClientPort>" + FreePort() + "</OpcServiceClientPort><LoRaUplinkPort>" + FreePort() + "</LoRaUplinkPort></Network></VspServerConfiguration>");
            service = StartProgram("AppService");

            // The client signs in as its sign-in form does; the service opens its database in the background,
            // so the sign-in is repeated until it answers.
            var settings = new VspClientConnectionSettings { Address = "127.0.0.1", Port = appServicePort, ConnectTimeOut = 10, User = "admin", Password = CryptHelper.GetHashFromString(AdminPassword) };
            var until = DateTime.UtcNow.AddSeconds(60);
            VspClientConnectResult result;
            while ((result = VspClient.Default.Connect(settings, CancellationToken.None, true)).Error != null && DateTime.UtcNow < until && !service.HasExited)
                Thread.Sleep(500);
            if (result.Error != null)
                lock (output)
                    throw new InvalidOperationException("The client did not sign in: " + result.Error.Message + Environment.NewLine + output, result.Error);
            // The main window loads the user's objects and statuses when it starts (as the data reader's FormMain does).
            StatusInfo.Default.Init(CancellationToken.None, true);
        }

        /// <summary>
        /// Starts the transport service (023, built beside the tests) on the node's transport port, where the
        /// application service hands on the client's requests to it; returns when it listens.
        /// </summary>
        public void StartTransportService()
        {
            transportService = StartProgram("TransportService");
            var until = DateTime.UtcNow.AddSeconds(60);
            while (true)
                try
                {
                    using (var tcp = new TcpClient())
                        tcp.Connect(IPAddress.Loopback, transportServicePort);
                    return;
                }
                catch (SocketException) when (DateTime.UtcNow < until && !transportService.HasExited)
                {
                    Thread.Sleep(200);
                }
        }

        /// <summary>
        /// Starts a service program from a folder of its own holding its settings files (its own files copied, the
        /// rest linked), as an installation has them beside the program. Its licence calls go to a port of 127.0.0.1
        /// where nothing listens.
        /// </summary>
        private Process StartProgram(string name)
        {
            var program = typeof(ClientEnvironment).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>().Single(a => a.Key == name).Value;
            var bin = Path.GetDirectoryName(program);
            var dir = Path.Combine(root, name);
            Directory.CreateDirectory(dir);
            foreach (var file in Directory.GetFiles(bin).Where(f => !f.EndsWith(".cfg")))
            {
                if (Path.GetFileName(file).StartsWith(Path.GetFileNameWithoutExtension(program) + "."))
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                else
                    Process.Start("ln", "-s \"" + file + "\" \"" + Path.Combine(dir, Path.GetFileName(file)) + "\"").WaitForExit();
            }
            foreach (var sub in Directory.GetDirectories(bin))
                Process.Start("ln", "-s \"" + sub + "\" \"" + Path.Combine(dir, Path.GetFileName(sub)) + "\"").WaitForExit();
            foreach (var file in Directory.GetFiles(root, "*.cfg"))
                File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));

            var process = new Process { StartInfo = new ProcessStartInfo("dotnet", Path.GetFileName(program)) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true } };
            process.StartInfo.EnvironmentVariables["OBVATO_SPLURL"] = "https://127.0.0.1:" + FreePort() + "/spl";
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            return process;
        }

        private void Run(string sql)
        {
            using (var connection = new NpgsqlConnection(serverConnectionString))
            {
                connection.Open();
                using (var command = new NpgsqlCommand(sql, connection))
                    command.ExecuteNonQuery();
            }
        }

        // Ports are handed out in turn, from a random start below the kernel's ephemeral range and apart from ObvaTo.Tests'
        // ports, as that suite's environment does: no listener bound to port 0 takes one before its service binds it.
        private static int lastPort = new Random().Next(10000, 20000);

        internal static int FreePort()
        {
            while (true)
            {
                var port = Interlocked.Increment(ref lastPort);
                var listener = new TcpListener(IPAddress.Loopback, port);
                try { listener.Start(); } catch (SocketException) { continue; }
                listener.Stop();
                return port;
            }
        }

        public void Dispose()
        {
            StatusInfo.Default.Dispose();
            VspClient.Default.Disconnect();
            foreach (var process in new[] { service, transportService }.Where(p => p != null && !p.HasExited))
            {
                process.Kill();
                process.WaitForExit();
            }
            NpgsqlConnection.ClearAllPools();
            Run("DROP DATABASE IF EXISTS \"" + dataSource.Database + "\" WITH (FORCE)");
            // rm removes the links, not what they point to.
            Process.Start("rm", "-rf \"" + root + "\"").WaitForExit();
        }
    }
}
