using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.DataService
{
    // The data service's core in this process reads the process-wide settings: one test at a time.
    [Collection("DataServiceCore")]
    public class MailingTests
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// The data service's mailing task, started in this process on its core after the core's first read of the
        /// database, finds a report-file message of the system to a user, sends the report file to the user's e-mail
        /// through the SMTP server of the system mailing settings and marks the message done.
        /// </summary>
        [Fact]
        public void MailingTaskSendsTheReportFileToTheUser()
        {
            using var env = new ServiceTestEnvironment();
            var (messageIds, mail) = Send(env, new[] { "Meter7" }, false, SystemPropertiesMailing.DefaultReportEmailMaxFilesCount);
            var messageId = messageIds.Single();

            // The mail to the user's address, with the report file's rows as its attachment, and the message sent without error.
            Assert.Equal((int)ErrorEnum.Ok, env.Database.Scalar("select \"SentError\" from \"MailingMessage\" where \"Id\" = $1", messageId));
            Assert.Contains("RCPT TO:<reader@example.com>", mail);
            var attachment = (MimeKit.MimePart)MimeKit.MimeMessage.Load(new MemoryStream(Encoding.ASCII.GetBytes(mail.Substring(mail.IndexOf("\r\n", mail.IndexOf("DATA")) + 2)))).Attachments.Single();
            Assert.Contains("Meter7", attachment.FileName);
            using var content = new MemoryStream();
            attachment.Content.DecodeTo(content);
            Assert.Contains("41.000", Encoding.UTF8.GetString(content.ToArray()));
        }

        /// <summary>
        /// Two report-file messages of a user that may be merged, with at most three files a mail: both reports go in
        /// one mail and both messages are sent without error.
        /// </summary>
        [Fact]
        public void MergedReportFilesAreSentInOneMail()
        {
            using var env = new ServiceTestEnvironment();
            var (messageIds, mail) = Send(env, new[] { "Meter7", "Meter8" }, true, 3);

            foreach (var messageId in messageIds)
                Assert.Equal((int)ErrorEnum.Ok, env.Database.Scalar("select \"SentError\" from \"MailingMessage\" where \"Id\" = $1", messageId));
            var attachments = MimeKit.MimeMessage.Load(new MemoryStream(Encoding.ASCII.GetBytes(mail.Substring(mail.IndexOf("\r\n", mail.IndexOf("DATA")) + 2)))).Attachments.Cast<MimeKit.MimePart>().Select(a => a.FileName).ToArray();
            Assert.Equal(2, attachments.Length);
            Assert.Contains(attachments, name => name.Contains("Meter7"));
            Assert.Contains(attachments, name => name.Contains("Meter8"));
        }

        /// <summary>
        /// A report-file message of the system to a user for each named equipment (the equipment's day report file
        /// holds 41.000), merged or not, with the system's limit of files a mail; the data service's mailing task,
        /// started in this process on its core after the core's first read of the database, is woken until the
        /// messages are done or a minute has passed. Returns the messages and what the SMTP server received.
        /// </summary>
        static (int[], string) Send(ServiceTestEnvironment env, string[] equipNames, bool allowMerge, int maxFilesCount)
        {
            // A small SMTP server: it answers each command and keeps what the client sends.
            var (smtp, received) = (new TcpListener(IPAddress.Loopback, 0), new StringBuilder());
            smtp.Start();
            new Thread(() => { try { while (true) using (var client = smtp.AcceptTcpClient()) {
                var (reader, writer) = (new StreamReader(client.GetStream(), Encoding.ASCII), new StreamWriter(client.GetStream(), Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" });
                writer.WriteLine("220 test");
                for (string line, command = null; command != "QUIT" && (line = reader.ReadLine()) != null;)
                {
                    lock (received) received.Append(line).Append("\r\n");
                    if ((command = line.Split(' ')[0].ToUpperInvariant()) == "DATA")
                        for (writer.WriteLine("354 go on"); (line = reader.ReadLine()) != null && line != ".";)
                            lock (received) received.Append(line).Append("\r\n");
                    writer.WriteLine(command == "QUIT" ? "221 bye" : new[] { "EHLO", "HELO", "MAIL", "RCPT", "DATA" }.Contains(command) ? "250 ok" : "500 no");
                }
            } } catch { } }) { IsBackground = true }.Start();

            int[] messageIds;
            using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Simple))
            using (var uow = database.CreateUnitOfWork())
            {
                var commonProperties = CommonProperties.FromDb(uow);
                commonProperties.CommonTasksSystemNode = env.SystemNodeId;
                commonProperties.ToDb(uow);
                var mailing = SystemPropertiesMailing.FromDb(uow);
                (mailing.ReportEmailEnable, mailing.Email.Host, mailing.Email.Port, mailing.Email.SenderEmail, mailing.ReportEmailMaxFilesCount) = (true, "127.0.0.1", ((IPEndPoint)smtp.LocalEndpoint).Port, "system@example.com", maxFilesCount);
                mailing.Save(uow);
                var user = new DbUser(uow) { Name = "reader", Email = "reader@example.com" };
                var group = new DbGroupConnection(uow) { Name = "Группа", SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId), Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equipType = new DbEquipType(uow) { Name = "ТСРВ-024М", Code = (int)EquipTypeCodeEnum.TSRV_024M, Guid = Guid.NewGuid().ToString("D") };
                var task = new DbReportTask(uow) { Name = "Ведомости", DataSource = (int)ReportDataSourceEnum.Day, StoreType = (int)ReportTaskStoreTypeEnum.Database, MailingFileFormat = (int)FileFormatEnum.Csv, MailingSubject = "Ведомости", TimeStart = new DateTime(2026, 11, 1), TimeEnd = new DateTime(2026, 11, 1) };
                // The install's equipment report form and a report file of it as the report task stores it: the saved document of one equipment's day.
                var report = new DbReport(uow);
                ReportInfo.Load(FileStore.FromFile(Path.Combine(AppContext.BaseDirectory, "install", "Reports", "Equip.vspr"))).Save(FileStore.FromDatabase(report));
                var files = equipNames.Select((name, i) => new DbReportFile(uow) { ReportTaskId = task, EquipId = new DbEquip(uow) { Name = name, SerialNumber = (i + 1).ToString(), EquipTypeId = equipType, GroupConnectionId = group }, ReportId = report, DataSource = (int)ReportDataSourceEnum.Day, TimeStart = new DateTime(2026, 11, 1), TimeEnd = new DateTime(2026, 11, 1), StoreType = (int)ReportTaskStoreTypeEnum.Database, FileFormat = (int)FileFormatEnum.Flex, Data = Encoding.UTF8.GetBytes($"<Document Name=\"{name}\"><Page><Row><Cell>41.000</Cell></Row></Page></Document>") }).ToArray();
                uow.CommitChanges();
                var messages = files.Select(file => new DbMailingMessage(uow) { Type = (int)MailingMessageTypeEnum.Email, SenderType = (int)MailingEndpointTypeEnum.System, RecipientType = (int)MailingEndpointTypeEnum.User, RecipientId = user.Id, ContentType = (int)MailingMessageContentTypeEnum.ReportFile, ContentId = file.Id, CreateTime = DateTime.UtcNow, IsAllowMerge = allowMerge, MergeGroupId = allowMerge ? 1 : 0 }).ToArray();
                uow.CommitChanges();
                messageIds = messages.Select(message => message.Id).ToArray();
            }

            // The data service's core in this process, with its settings and its first read of the database.
            object Get(object target, string name) => target.GetType().GetProperty(name, Members).GetValue(target);
            var (ds, configured) = (env.Database.DataSource, VspGlobal.ServerConfiguration.DataSource);
            (configured.Provider, configured.Server, configured.Port, configured.Database, configured.User, configured.Password) = (ds.Provider, ds.Server, ds.Port, ds.Database, ds.User, ds.Password);
            (VspGlobal.ServerConfiguration.SystemNode.Id, VspGlobal.RegistrySettings.InstanceId) = (env.SystemNodeId, env.InstanceId);
            var program = Type.GetType("ObvaTo.Services.DataService.Program, ObvaTo.Services.DataService");
            var logPath = Directory.CreateTempSubdirectory().FullName;
            var log = new VspLog(new VspLogConfiguration { MinLogLevel = Microsoft.Extensions.Logging.LogLevel.None }, logPath, "mailing-tests", null);
            program.GetProperty("Log", Members).SetValue(null, log);
            var core = Activator.CreateInstance(Type.GetType("ObvaTo.Services.DataService.ServiceCore, ObvaTo.Services.DataService"), Members, null, new object[] { log, ServiceTestEnvironment.FreePort() }, null);
            program.GetProperty("ServiceCore", Members).SetValue(null, core);
            CachedTableCollection.Default.Clear(); // rows another test read from its own database
            using var coreDatabase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(ds), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.Client, CachedTableCollection.Default, true);
            using var coreSession = coreDatabase.CreateSession();
            core.GetType().GetProperty("DatabaseSession", Members).SetValue(core, coreSession);
            core.GetType().GetMethod("DatabaseWorker_InitializeData", Members).Invoke(core, new object[] { coreSession });

            // The service's mailing task, woken until the message is done.
            using var cancellation = new CancellationTokenSource();
            var mailingTask = Get(core, "MailingEmailTask");
            mailingTask.GetType().GetMethod("Start", Members).Invoke(mailingTask, new object[] { cancellation.Token });
            var until = DateTime.UtcNow.AddSeconds(60);
            while (messageIds.Any(messageId => !(env.Database.Scalar("select \"IsDone\" from \"MailingMessage\" where \"Id\" = $1", messageId) is true)) && DateTime.UtcNow < until)
            {
                ((ManualResetEventSlim)Get(mailingTask, "WaitHandle")).Set();
                Thread.Sleep(1000);
            }
            cancellation.Cancel();
            mailingTask.GetType().GetMethod("Stop", Members).Invoke(mailingTask, null);
            smtp.Stop();
            log.Close();
            Directory.Delete(logPath, true);
            lock (received)
                return (messageIds, received.ToString());
        }
    }
}
