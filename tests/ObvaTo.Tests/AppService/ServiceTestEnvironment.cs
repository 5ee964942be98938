using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using Npgsql;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Services;
using ObvaTo.Services.Clients;
using ObvaTo.Tests.Update;
using ObvaTo.Update;

namespace ObvaTo.Tests.AppService
{
    /// <summary>
    /// A database made by the setup code (SyncBase of ObvaTo.Update on the data the install ships, as in SyncBaseTests;
    /// made once per process and copied) with this server's node, and the services started as programs on
    /// 127.0.0.1 against it.
    /// </summary>
    internal sealed class ServiceTestEnvironment : IDisposable
    {
        /// <summary>The password of the account admin that the install makes.</summary>
        public const string AdminPassword = "admin";

        public TestDatabase Database { get; } = new TestDatabase(Template());
        public Guid InstanceId { get; } = Guid.NewGuid();
        public int SystemNodeId { get; }
        public int AppServicePort { get; } = FreePort();
        public int TransportServicePort { get; } = FreePort();
        public int DataServicePort { get; } = FreePort();
        public int OpcServicePort { get; } = FreePort();

        private readonly string root = Path.Combine(Path.GetTempPath(), "obvato-services-" + Guid.NewGuid().ToString("N"));
        private readonly System.Collections.Generic.List<Process> processes = new System.Collections.Generic.List<Process>();
        // The licence server's stand-in (the services' OBVATO_SPLURL): it takes each connection and closes it, so it always refuses.
        private readonly TcpListener licenceServer = new TcpListener(IPAddress.Loopback, 0);

        public ServiceTestEnvironment(bool licenceHolder = false)
        {
            try
            {
                InitHelperOfData.Init();
                RegisterContentClasses();
                licenceServer.Start();
                new Thread(() => { try { while (true) licenceServer.AcceptTcpClient().Close(); } catch { } }) { IsBackground = true }.Start();
                Directory.CreateDirectory(root);
                using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
                using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
                using (var uow = new UnitOfWork(dataLayer))
                {
                    var node = new DbSystemNode(uow) { Name = "test", Guid = InstanceId.ToString("D"), InternalAddress = "127.0.0.1", ApplicationServicePort = AppServicePort, TransportServicePort = TransportServicePort };
                    // SyncBase gives each database an identity of its own; the copy gets one too.
                    uow.Query<DbSystemProperty>().Single(p => p.Name == "Db.Ident").Value = Guid.NewGuid().ToString("D");
                    // The setup program stores the product version after the update (the setup wizard's MainForm.WorkInstall); the services check it.
                    (uow.Query<DbSystemProperty>().FirstOrDefault(p => p.Name == "Product.Version") ?? new DbSystemProperty(uow) { Name = "Product.Version" }).Value = VspCommonHelper.GetVersionText(VspGlobal.ProductVersion, 2);
                    uow.CommitChanges();
                    SystemNodeId = node.Id;
                    if (licenceHolder)
                    {
                        var commonProperties = CommonProperties.FromDb(uow);
                        commonProperties.LicenseSystemNode = node.Id;
                        commonProperties.ToDb(uow);
                        uow.CommitChanges();
                    }
                }
            }
            catch
            {
                // A failed setup leaves no database or folder behind.
                licenceServer.Stop();
                Database.Dispose();
                if (Directory.Exists(root))
                    Directory.Delete(root, true);
                throw;
            }
        }

        private static string template;

        /// <summary>
        /// The database that SyncBase makes from the data the install ships, once per process; each environment
        /// copies it (PostgreSQL copies a database only while no one is connected to it). It is dropped when the
        /// process exits.
        /// </summary>
        private static string Template()
        {
            lock (typeof(ServiceTestEnvironment))
                if (template == null)
                {
                    InitHelperOfData.Init();
                    RegisterContentClasses();
                    var database = new TestDatabase();
                    AppDomain.CurrentDomain.ProcessExit += (s, e) => { try { database.Dispose(); } catch { } };
                    var syncBase = new SyncBase { WorkType = SetupWorkType.Install, progressInfo = new ProgressInfo(), DataSource = database.DataSource, SqlIsSource = false };
                    syncBase.Sync(new SyncTask { ProjectPath = SyncBaseTests.InstallDataPath, DBVersionOld = null, DBVersionNew = VspGlobal.DatabaseVersion });
                    NpgsqlConnection.ClearAllPools();
                    template = database.DataSource.Database;
                }
            return template;
        }

        /// <summary>
        /// Starts a service program (its assembly is next to the tests) from a folder of its own that holds
        /// its settings files, as an installation has them beside the program.
        /// </summary>
        public void StartService(string assemblyName, int waitPort, string arguments = null, int logLevel = 3)
        {
            var bin = AppContext.BaseDirectory;
            var dir = Path.Combine(root, assemblyName);
            var installPath = Path.Combine(root, "install");
            Directory.CreateDirectory(dir);
            Directory.CreateDirectory(installPath);
            // The program's own files are copied: the runtime takes the program's folder (where it
            // reads its settings files) from the real path of its dll.
            foreach (var file in Directory.GetFiles(bin).Where(f => !f.EndsWith(".cfg")))
                if (Path.GetFileName(file).StartsWith(assemblyName + "."))
                    File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
                else
                    File.CreateSymbolicLink(Path.Combine(dir, Path.GetFileName(file)), file);
            foreach (var sub in Directory.GetDirectories(bin))
                Directory.CreateSymbolicLink(Path.Combine(dir, Path.GetFileName(sub)), sub);
            var runtimeConfig = Path.Combine(dir, assemblyName + ".runtimeconfig.json");
            if (!File.Exists(runtimeConfig))
                File.WriteAllText(runtimeConfig, "{\"runtimeOptions\":{\"tfm\":\"net10.0\",\"frameworks\":[{\"name\":\"Microsoft.NETCore.App\",\"version\":\"10.0.0\"},{\"name\":\"Microsoft.AspNetCore.App\",\"version\":\"10.0.0\"}]}}");

            File.WriteAllText(Path.Combine(dir, "RegistrySettings.cfg"),
                $"<?xml version=\"1.0\" encoding=\"utf-8\"?><RegistrySettings><ProductVersion>1.0.0.0</ProductVersion><LogLevel>{logLevel}</LogLevel><InstanceId>{InstanceId:D}</InstanceId>" +
                $"<InternalFlags></InternalFlags><InstallPath>{installPath}</InstallPath><InstallComponents>4305</InstallComponents></RegistrySettings>");
            var ds = Database.DataSource;
            File.WriteAllText(Path.Combine(dir, "VspServerConfiguration.cfg"),
                $"<?xml version=\"1.0\" encoding=\"utf-8\"?><VspServerConfiguration Version=\"1.0\"><DataSource><Provider>Postgres</Provider><Server>{ds.Server}</Server><Port>{ds.Port}</Port>" +
                $"<UseSSL>false</UseSSL><Database>{ds.Database}</Database><User>{ds.User}</User><PasswordNoCrypt>{ds.Password}</PasswordNoCrypt></DataSource>" +
                $"<SystemNode><Id>{SystemNodeId}</Id></SystemNode><Network><ApplicationServicePort>{AppServicePort}</ApplicationServicePort><DataServicePort>{DataServicePort}</DataServicePort>" +
                $"<TransportServicePort>{TransportServicePort}</TransportServicePort><TransportServiceAssvPort>{FreePort()}</TransportServiceAssvPort><OpcServicePort>{OpcServicePort}</OpcServicePort>" +
                $"<OpcServiceClientPort>{FreePort()}</OpcServiceClientPort><LoRaUplinkPort>{FreePort()}</LoRaUplinkPort></Network></VspServerConfiguration>");

            var output = new System.Text.StringBuilder();
            var process = new Process { StartInfo = new ProcessStartInfo("dotnet", assemblyName + ".dll" + (arguments == null ? "" : " " + arguments)) { WorkingDirectory = dir, UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true } };
            process.StartInfo.Environment["OBVATO_SPLURL"] = $"https://127.0.0.1:{((IPEndPoint)licenceServer.LocalEndpoint).Port}/spl";
            process.OutputDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.ErrorDataReceived += (s, e) => { lock (output) output.AppendLine(e.Data); };
            process.Start();
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
            processes.Add(process); outputs.Add((assemblyName, output));
            var until = DateTime.UtcNow.AddSeconds(60);
            while (true)
            {
                try
                {
                    using var tcp = new TcpClient();
                    tcp.Connect(IPAddress.Loopback, waitPort);
                    return;
                }
                catch (SocketException) when (DateTime.UtcNow < until && !process.HasExited)
                {
                    Thread.Sleep(200);
                }
                catch (SocketException ex)
                {
                    lock (output)
                        throw new InvalidOperationException(assemblyName + " did not start listening on " + waitPort + ":" + Environment.NewLine + output, ex);
                }
            }
        }

        /// <summary>
        /// A client as the programs use it, signed in as admin; the service opens its database in the
        /// background, so the sign-in is repeated until the service answers with success.
        /// </summary>
        public VspClient ConnectClient()
        {
            var client = new VspClient(new CachedTableCollection(), VspClient.DefaultDataLayerType);
            var settings = new VspClientConnectionSettings { Address = "127.0.0.1", Port = AppServicePort, ConnectTimeOut = 10, User = "admin", Password = CryptHelper.GetHashFromString(AdminPassword) };
            var until = DateTime.UtcNow.AddSeconds(60);
            VspClientConnectResult result;
            while ((result = client.Connect(settings, CancellationToken.None)).Error != null && DateTime.UtcNow < until)
                Thread.Sleep(500);
            if (result.Error != null)
                throw result.Error;
            return client;
        }

        /// <summary>Runs the change in a unit of work of its own on the test database (the change commits it).</summary>
        public void Seed(Action<UnitOfWork> fill)
        {
            using var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true);
            using var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider);
            using var uow = new UnitOfWork(dataLayer);
            fill(uow);
        }

        private static readonly object registerLock = new object();

        /// <summary>The content classes are registered once per process (as a program does at start).</summary>
        internal static void RegisterContentClasses()
        {
            lock (registerLock)
                if (VspContent.TypedContents.Count == 0)
                    VspContentClasses.RegisterClasses();
        }

        /// <summary>What a started service wrote to its console so far.</summary>
        public string Output(string assemblyName)
        {
            foreach (var (name, output) in outputs)
                if (name == assemblyName)
                    lock (output)
                        return output.ToString();
            return "";
        }

        private readonly System.Collections.Generic.List<(string, System.Text.StringBuilder)> outputs = new();

        // Ports are handed out in turn, from a random start below Linux's ephemeral range (32768-60999), where the kernel finds
        // ports for listeners bound to port 0 (this suite's stand-ins, the forms suite's ports) and outgoing connections: no such
        // listener takes a port between its release here and its service's bind (the service then failed to bind, and
        // StartService's wait found the other listener).
        private static int lastPort = Random.Shared.Next(20000, 30000);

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
            foreach (var process in processes)
            {
                if (!process.HasExited)
                    process.Kill(true);
                process.WaitForExit();
            }
            licenceServer.Stop();
            Database.Dispose();
            Directory.Delete(root, true);
        }
    }
}
