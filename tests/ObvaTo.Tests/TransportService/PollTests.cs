using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services;
using ObvaTo.Tests.AppService;
using Xunit;

namespace ObvaTo.Tests.TransportService
{
    /// <summary>
    /// The data service polls a meter through the transport service, both started as programs; the meter is a
    /// Modbus RTU simulator on 127.0.0.1 behind a serial-to-Ethernet group connection (ComPort_RSEthernet).
    /// </summary>
    public class PollTests
    {
        const int StatusRegister = 0x0200, VolumeRegister = 0x0400;

        /// <summary>Parameters of the poll set: id, name, register, type and unit (read with function 4).</summary>
        static readonly Dictionary<EquipTypeCodeEnum, (int Id, string Name, int Register, TypeCode Type, MeasureUnitTypeEnum Unit)[]> SetParams = new()
        {
            [EquipTypeCodeEnum.Galleza_ASPD051A] = new[] { (148606, "НС", StatusRegister, TypeCode.UInt32, MeasureUnitTypeEnum.None), (148607, "V", VolumeRegister, TypeCode.Single, MeasureUnitTypeEnum.MeterCubic) },
            [EquipTypeCodeEnum.GallezaTSRK] = new[] { (105254, "НС", StatusRegister, TypeCode.UInt32, MeasureUnitTypeEnum.None), (105302, "V", VolumeRegister, TypeCode.Single, MeasureUnitTypeEnum.MeterCubic) },
        };

        static Dictionary<int, byte[]> Registers() => new()
        {
            [StatusRegister] = BitConverter.GetBytes(5u).Reverse().ToArray(),
            [VolumeRegister] = BitConverter.GetBytes(1234.5f).Reverse().ToArray(),
        };

        /// <summary>
        /// An ASPD-051A (a free type) is polled by the scheduler of the data service: the current values of its
        /// poll set land in the current-values table with the values the meter answered.
        /// </summary>
        [Fact]
        public void PolledValuesAreStored()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers());
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            StartServices(env);

            var values = WaitForRows(env, equipId, 2);
            Assert.Equal("5", values[148606].Value);
            Assert.Equal(1234.5, Parse(values[148607].Value), 1);
            Assert.All(values.Values, c => Assert.Equal((int)ErrorEnum.Ok, c.Error));
        }

        /// <summary>
        /// Once the poll is done and the channel to the meter stays idle for the keep-alive time of its group
        /// (5 s for a serial-to-Ethernet converter), the transport service closes it.
        /// </summary>
        [Fact]
        public void IdleChannelIsClosedAfterTheKeepAliveTime()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers());
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            StartServices(env);
            WaitForRows(env, equipId, 2);

            var until = DateTime.UtcNow.AddSeconds(30);
            while (meter.Closed == 0 && DateTime.UtcNow < until)
                Thread.Sleep(200);
            Assert.True(meter.Closed > 0, env.Output("ObvaTo.Services.TransportService"));
        }

        /// <summary>
        /// A second meter added to the group while the services run is polled without a restart: the data service
        /// learns of it from the database's change events.
        /// </summary>
        [Fact]
        public void MeterAddedWhileTheServicesRunIsPolled()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers());
            var firstId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            StartServices(env);
            WaitForRows(env, firstId, 2);

            int equipId;
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                var first = uow.GetObjectByKey<DbEquip>(firstId);
                var equip = new DbEquip(uow) { Name = "Теплосчетчик 2", SerialNumber = "2", BusAddress = 2, EquipTypeId = first.EquipTypeId, GroupConnectionId = first.GroupConnectionId };
                uow.CommitChanges();
                equipId = equip.Id;
            }
            Assert.Equal(1234.5, Parse(WaitForRows(env, equipId, 2)[148607].Value), 1);
        }

        /// <summary>
        /// A poll set for its devices only, holding the first of two meters: the second is added to the set by another
        /// session while the services run, and the data service polls it without a restart. Another session then opens
        /// the set to every device again (its device links deleted, as the set's dialog does): the data service keeps
        /// its database connection and goes on polling both meters. Another session then deletes the second meter: neither
        /// service loses its database connection, and the first meter is still polled.
        /// </summary>
        [Fact]
        public void MeterAddedToTheSetWhileTheServicesRunIsPolled()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            var registers = Registers();
            using var meter = new ModbusMeter(registers);
            var firstId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            int equipId, setId;
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                var first = uow.GetObjectByKey<DbEquip>(firstId);
                var set = uow.Query<DbSet>().Single(c => c.EquipTypeId == first.EquipTypeId && c.Name == "Текущие");
                set.AvailableForAll = false;
                new DbSetEquip(uow) { SetId = set, EquipId = first };
                var equip = new DbEquip(uow) { Name = "Теплосчетчик 2", SerialNumber = "2", BusAddress = 2, EquipTypeId = first.EquipTypeId, GroupConnectionId = first.GroupConnectionId };
                var pollData = PollDataProperties.FromDb(uow);
                pollData.Control.Properties.PeriodSetParams.Period = new PollDataPeriod(PollDataPeriodTypeEnum.EveryTimeSpan, 5);
                pollData.ToDb(uow, null);
                uow.CommitChanges();
                equipId = equip.Id;
                setId = set.Id;
            }
            StartServices(env);
            WaitForRows(env, firstId, 2);

            env.Seed(uow =>
            {
                new DbSetEquip(uow) { SetId = uow.GetObjectByKey<DbSet>(setId), EquipId = uow.GetObjectByKey<DbEquip>(equipId) };
                uow.CommitChanges();
            });
            Assert.Equal(1234.5, Parse(WaitForRows(env, equipId, 2)[148607].Value), 1);

            registers[VolumeRegister] = BitConverter.GetBytes(2345.5f).Reverse().ToArray();
            env.Seed(uow =>
            {
                uow.GetObjectByKey<DbSet>(setId).AvailableForAll = true;
                uow.Delete(uow.Query<DbSetEquip>().Where(c => c.SetId.Id == setId).ToList());
                uow.CommitChanges();
            });
            var until = DateTime.UtcNow.AddSeconds(60);
            while (new[] { firstId, equipId }.Any(id => Parse(WaitForRows(env, id, 2)[148607].Value) != 2345.5) && DateTime.UtcNow < until)
                Thread.Sleep(500);
            Assert.DoesNotContain("DB DISCONNECTED", env.Output("ObvaTo.Services.DataService"));
            Assert.All(new[] { firstId, equipId }, id => Assert.Equal(2345.5, Parse(WaitForRows(env, id, 2)[148607].Value), 1));

            // Another session deletes the second meter (a class with a lock field) as the desktop deletes a device.
            env.Seed(uow =>
            {
                uow.Delete(uow.GetObjectByKey<DbEquip>(equipId));
                uow.CommitChanges();
            });
            registers[VolumeRegister] = BitConverter.GetBytes(3456.5f).Reverse().ToArray();
            until = DateTime.UtcNow.AddSeconds(60);
            while (Parse(WaitForRows(env, firstId, 2)[148607].Value) != 3456.5 && DateTime.UtcNow < until)
                Thread.Sleep(500);
            Assert.All(new[] { "ObvaTo.Services.DataService", "ObvaTo.Services.TransportService" }, s => Assert.DoesNotContain("DB DISCONNECTED", env.Output(s)));
            Assert.Equal(3456.5, Parse(WaitForRows(env, firstId, 2)[148607].Value), 1);
        }

        /// <summary>
        /// A reply with a bad checksum is stored as the checksum error of its parameter, and the poll goes on:
        /// the other parameter is read and stored with its value.
        /// </summary>
        [Fact]
        public void ReplyWithBadChecksumIsRecordedAndPollingGoesOn()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers(), badChecksumRegister: StatusRegister);
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            StartServices(env);

            var values = WaitForRows(env, equipId, 2);
            Assert.Equal((int)ErrorEnum.ChecksumError, values[148606].Error);
            Assert.Equal(1234.5, Parse(values[148607].Value), 1);
        }

        /// <summary>
        /// A meter that could not be reached is connected again when it comes back: the data service (which stays
        /// connected to the transport service) polls it again and its values are stored.
        /// </summary>
        [Fact]
        public void MeterIsPolledAgainWhenBackAfterFailure()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            var port = ServiceTestEnvironment.FreePort();
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, port);
            env.StartService("ObvaTo.Services.TransportService", env.TransportServicePort, logLevel: 5);
            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);
            var until = DateTime.UtcNow.AddSeconds(60);
            while (!env.Output("ObvaTo.Services.TransportService").Contains("Result=\"124\"") && DateTime.UtcNow < until)
                Thread.Sleep(500);
            Assert.Contains("Result=\"124\"", env.Output("ObvaTo.Services.TransportService"));

            using var meter = new ModbusMeter(Registers(), port: port);
            var values = WaitForRows(env, equipId, 2);
            Assert.Equal(1234.5, Parse(values[148607].Value), 1);
        }

        /// <summary>
        /// The database connections of the data service or of the transport service are cut while the data service's poll
        /// of a group waits for the (slow) meter's answer: the service connects again (the transport service closes its
        /// clients' connections, and the answer never comes), the data service polls the group again, and the meter's
        /// values are stored.
        /// </summary>
        [Theory]
        [InlineData("ObvaTo.Services.DataService")]
        [InlineData("ObvaTo.Services.TransportService")]
        public void GroupIsPolledAgainAfterTheDatabaseConnectionIsCut(string service)
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers(), replyDelay: 1500);
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            StartTransportService(env);
            const string others = " from pg_stat_activity where datname = current_database() and pid <> pg_backend_pid()";
            var transport = (int[])env.Database.Scalar("select array_agg(pid)" + others);
            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);
            var until = DateTime.UtcNow.AddSeconds(60);
            while (meter.Requests == 0 && DateTime.UtcNow < until)
                Thread.Sleep(100);

            // The meter has the first request: the service's connections are cut (the transport service's are those it had before).
            env.Database.Scalar("select count(pg_terminate_backend(pid))" + others + (service == "ObvaTo.Services.DataService" ? " and pid <> all($1)" : " and pid = any($1)"), transport);
            Assert.Equal(1234.5, Parse(WaitForRows(env, equipId, 2)[148607].Value), 1);
            Assert.Contains("SERVICE: DB DISCONNECTED", env.Output(service));
        }

        /// <summary>
        /// A poll the desktop asks the data service for (the device list's "collect data" with the user's poll
        /// settings) reads the meter again though its values are fresh, and is answered once, with the device done.
        /// </summary>
        [Fact]
        public void PollAskedByTheDesktopIsAnsweredOnce()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers());
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            StartServices(env);
            WaitForRows(env, equipId, 2);
            var requests = meter.Requests;

            var request = new DsPollDataRequestContent { ProcessStyle = RequestProcessStyleEnum.SingleRequest, Task = new DsPollDataRequestTask { Data = PollDataTypeEnum.SetParams } };
            request.Equips.Add(new DsPollDataRequestEquip { Id = equipId });
            var responses = new System.Collections.Concurrent.BlockingCollection<DsPollDataResponseContent>();
            using var client = OpenDataService(env, responses);
            RequestPoll(env, client, request);

            Assert.True(responses.TryTake(out var response, TimeSpan.FromSeconds(60)), env.Output("ObvaTo.Services.DataService"));
            Assert.Equal(ErrorEnum.Ok, response.Error);
            Assert.Equal(ErrorEnum.Ok, Assert.Single(response.Equips).Error);
            Assert.True(meter.Requests > requests);
            Assert.False(responses.TryTake(out _, TimeSpan.FromSeconds(3)));
        }

        /// <summary>
        /// The poll sessions screen's request (TsHelper's AnalysisTransportSessions task for the node) is answered by
        /// the transport service with its sessions: the session of the polled meter's group is listed while it reads
        /// the meter (which answers slowly), with the meter and the action.
        /// </summary>
        [Fact]
        public void PollSessionsAreListedForTheNode()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers(), replyDelay: 1500);
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            env.StartService("ObvaTo.Services.AppService", env.AppServicePort);
            using var client = env.ConnectClient();
            StartServices(env);

            var sessions = new System.Collections.Concurrent.BlockingCollection<SessionDef>();
            using var tsHelper = new TsHelper { Client = client };
            tsHelper.Response += (s, e) => { if (e.ResponseContent is TsResponseContent r && r.CommandType == TransportServiceCommandEnum.AnalysisTransportSessions) foreach (var c in r.Sessions) sessions.Add(c); };
            tsHelper.Start(new TsHelperTask { SystemNodeId = env.SystemNodeId, Type = TsHelperTaskTypeEnum.AnalysisTransportSessions, ParamEvents = ResponseEventTypeEnum.Error });

            var until = DateTime.UtcNow.AddSeconds(60);
            SessionDef session;
            do Assert.True(sessions.TryTake(out session, TimeSpan.FromSeconds(60)), env.Output("ObvaTo.Services.TransportService"));
            while (session.EquipId != equipId && DateTime.UtcNow < until);
            Assert.Equal(equipId, session.EquipId);
            Assert.Equal(SessionType.Transport, session.SessionType);
            Assert.Equal("Чтение данных", session.SessionState);
            Assert.Contains($"порт:{meter.Port}", session.ConnectionPort);
        }

        /// <summary>
        /// Without a licence (no dongle, no licence file) a type that is not free, TSRK, is refused: the
        /// transport service answers the data service's request with the licence error and never calls the meter.
        /// </summary>
        [Fact]
        public void UnlicensedInstallRefusesNonFreeType()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers());
            var equipId = CreateMeter(env, EquipTypeCodeEnum.GallezaTSRK, meter.Port);

            var response = AskTransport(env, equipId, EquipTypeCodeEnum.GallezaTSRK);
            Assert.All(response.Responses, c => Assert.Equal(ErrorEnum.LicenseRestrictions_Code, c.Result));
            Assert.Equal(0, meter.Requests);
        }

        /// <summary>
        /// The data service's archive poll first connects to the device's group (a request with no device): the
        /// transport service opens the group's session and answers with the session's id. The poll of TSRK, a type the
        /// licence must allow, then ends with the licence error, and the meter is never called.
        /// </summary>
        [Fact]
        public void ArchivePollConnectsAndEndsWithLicenceErrorForLicensedType()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers());
            var equipId = CreateMeter(env, EquipTypeCodeEnum.GallezaTSRK, meter.Port);

            var connect = new TsConnectRequestContent { ParamEvents = ResponseEventTypeEnum.ReadWriteError };
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                var equip = uow.GetObjectByKey<DbEquip>(equipId);
                connect.GroupConnections.Add(GroupConnectionDef.FromDb(equip.GroupConnectionId));
                AddClock(uow, equip.EquipTypeId);
                uow.CommitChanges();
            }
            connect.Requests.Add(new RequestDef { RequestType = RequestTypeEnum.ReadSystemInfo2, GroupConnectionId = connect.GroupConnections[0].Id });
            var connected = Assert.Single(Assert.IsType<TsConnectResponseContent>(Ask(env, connect)).Responses);
            Assert.Equal(ErrorEnum.Ok, connected.Result);
            Assert.True(Assert.Single(connected.ListRows).CommSessionId > 0);

            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);
            var request = new DsPollDataRequestContent { ProcessStyle = RequestProcessStyleEnum.SingleRequest, Task = new DsPollDataRequestTask { Data = PollDataTypeEnum.ArchiveDay, TimeDepth = new PollDataTimeDepth(TimeSpan.FromDays(3)) } };
            request.Equips.Add(new DsPollDataRequestEquip { Id = equipId });
            var responses = new System.Collections.Concurrent.BlockingCollection<DsPollDataResponseContent>();
            using var client = OpenDataService(env, responses);
            var until = DateTime.UtcNow.AddSeconds(60);
            DsPollDataResponseEquip polled;
            do // the data service reads its devices in the background after its start
            {
                RequestPoll(env, client, request);
                Assert.True(responses.TryTake(out var response, TimeSpan.FromSeconds(90)), env.Output("ObvaTo.Services.DataService"));
                polled = Assert.Single(response.Equips);
            }
            while (polled.Error == ErrorEnum.NotFoundEquipment && DateTime.UtcNow < until);
            Assert.True(polled.Error == ErrorEnum.LicenseRestrictions_Code, polled.Error + env.Output("ObvaTo.Services.DataService") + env.Output("ObvaTo.Services.TransportService"));
            Assert.Equal(0, meter.Requests);
        }

        /// <summary>
        /// Two archive polls asked at once, on two groups: on the first a TSRK behind two ASPD-051A that the scheduler
        /// reads every 5 s from a slow meter, on the second a TSRK. The TSRK's poll of the first group ends (licence
        /// error) while the scheduler has put an ASPD-051A behind it, and the group goes on: its new value is stored.
        /// </summary>
        [Fact]
        public void CurrentPollGoesOnAfterTwoArchivePollsAtOnce()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            var registers = Registers();
            using var meter = new ModbusMeter(registers, replyDelay: 9000);
            using var other = new ModbusMeter(Registers());
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            var otherId = CreateMeter(env, EquipTypeCodeEnum.GallezaTSRK, other.Port);
            int tsrkId;
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                // The first group: two ASPD-051A (the meter answers in 9 s, within the group's time-out) and a TSRK.
                var aspd = uow.GetObjectByKey<DbEquip>(equipId);
                var type = uow.GetObjectByKey<DbEquip>(otherId).EquipTypeId;
                aspd.GroupConnectionId.TimeOut = 15;
                new DbEquip(uow) { Name = "Теплосчетчик 2", SerialNumber = "2", BusAddress = 2, EquipTypeId = aspd.EquipTypeId, GroupConnectionId = aspd.GroupConnectionId };
                var tsrk = new DbEquip(uow) { Name = "Теплосчетчик 3", SerialNumber = "3", BusAddress = 3, EquipTypeId = type, GroupConnectionId = aspd.GroupConnectionId };
                AddClock(uow, type);
                var pollData = PollDataProperties.FromDb(uow);
                pollData.Control.Properties.PeriodSetParams.Period = new PollDataPeriod(PollDataPeriodTypeEnum.EveryTimeSpan, 5);
                pollData.ToDb(uow, null);
                uow.CommitChanges();
                tsrkId = tsrk.Id;
            }
            StartServices(env);
            // The first ASPD-051A is read (18 s); the second is read now, and the scheduler puts the first behind the TSRK.
            WaitForRows(env, equipId, 2);

            var responses = new System.Collections.Concurrent.BlockingCollection<DsPollDataResponseContent>();
            using var client = OpenDataService(env, responses);
            foreach (var ids in new[] { new[] { equipId, tsrkId }, new[] { otherId } })
            {
                var request = new DsPollDataRequestContent { ProcessStyle = RequestProcessStyleEnum.SingleRequest, Task = new DsPollDataRequestTask { Data = PollDataTypeEnum.ArchiveHour | PollDataTypeEnum.ArchiveDay, TimeDepth = new PollDataTimeDepth(TimeSpan.FromDays(2)) } };
                foreach (var id in ids)
                    request.Equips.Add(new DsPollDataRequestEquip { Id = id });
                RequestPoll(env, client, request);
            }
            for (int i = 0; i < 2; i++)
                Assert.True(responses.TryTake(out _, TimeSpan.FromSeconds(90)), env.Output("ObvaTo.Services.DataService"));

            registers[VolumeRegister] = BitConverter.GetBytes(2345.5f).Reverse().ToArray();
            var until = DateTime.UtcNow.AddSeconds(60);
            while (Parse(WaitForRows(env, equipId, 2)[148607].Value) != 2345.5 && DateTime.UtcNow < until)
                Thread.Sleep(500);
            Assert.Equal(2345.5, Parse(WaitForRows(env, equipId, 2)[148607].Value), 1);
        }

        /// <summary>
        /// The poll data control, on with short periods, for a TSRK on the group of an ASPD-051A that the scheduler reads
        /// from a slow meter: while the group's connection is alive the control queues the TSRK's day archive poll, sees it
        /// end (licence error) and queues the next round: two CheckData start messages of the TSRK. The node's keep-alive
        /// time for the group's type is set longer than the test, so the idle channel is not closed between rounds.
        /// </summary>
        [Fact]
        public void PollDataControlQueuesTheNextRoundAfterAPollEnds()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            using var meter = new ModbusMeter(Registers(), replyDelay: 3000);
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, meter.Port);
            int tsrkId;
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                var aspd = uow.GetObjectByKey<DbEquip>(equipId);
                var type = uow.Query<DbEquipType>().First(c => c.Code == (int)EquipTypeCodeEnum.GallezaTSRK);
                aspd.GroupConnectionId.TimeOut = 5;
                var tsrk = new DbEquip(uow) { Name = "Теплосчетчик 3", SerialNumber = "3", BusAddress = 3, EquipTypeId = type, GroupConnectionId = aspd.GroupConnectionId };
                AddClock(uow, type);
                // The group's channel stays open between the scheduler's reads: a keep-alive time longer than the test.
                var keepAlive = SystemNodePropertiesKeepAlive.FromDb(uow, aspd.GroupConnectionId.SystemNodeId);
                keepAlive.TimeOutsByType[ConnectionTypeEnum.ComPort_RSEthernet] = 120000;
                keepAlive.Save(uow);
                var pollData = PollDataProperties.FromDb(uow);
                pollData.PollData.Properties.Data |= PollDataTypeEnum.ArchiveDay;
                pollData.Control.Enabled = true;
                pollData.Control.Properties.PeriodSetParams.Period = new PollDataPeriod(PollDataPeriodTypeEnum.EveryTimeSpan, 5);
                pollData.Control.Properties.PeriodArchive.RetryTime = TimeSpan.FromSeconds(1);
                pollData.ToDb(uow, null);
                uow.CommitChanges();
                tsrkId = tsrk.Id;
            }
            StartServices(env);

            const string starts = "select count(*) from \"SystemMessage\" where \"ObjectType\" = $1 and \"ObjectId\" = $2 and \"Type\" = $3 and \"Error\" is null";
            var until = DateTime.UtcNow.AddSeconds(90);
            while (Convert.ToInt32(env.Database.Scalar(starts, (int)SystemMessageObjectTypeEnum.Equip, tsrkId, (int)SystemMessageTypeEnum.CheckData)) < 2 && DateTime.UtcNow < until)
                Thread.Sleep(500);
            Assert.True(Convert.ToInt32(env.Database.Scalar(starts, (int)SystemMessageObjectTypeEnum.Equip, tsrkId, (int)SystemMessageTypeEnum.CheckData)) >= 2, env.Output("ObvaTo.Services.DataService"));
        }

        /// <summary>
        /// A meter that cannot be reached ends its session with the connection error, and the requests waiting in
        /// that session are answered with it.
        /// </summary>
        [Fact]
        public void UnreachableMeterIsAnsweredWithTheConnectionError()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            var equipId = CreateMeter(env, EquipTypeCodeEnum.Galleza_ASPD051A, ServiceTestEnvironment.FreePort());

            var response = AskTransport(env, equipId, EquipTypeCodeEnum.Galleza_ASPD051A);
            Assert.All(response.Responses, c => Assert.Equal(ErrorEnum.Err124, c.Result));
        }

        /// <summary>
        /// The transport service (started as a program) asked for the current values of the poll set the way the data
        /// service asks, with a callback; the answer to that request.
        /// </summary>
        static TsResponseContentBase AskTransport(ServiceTestEnvironment env, int equipId, EquipTypeCodeEnum code)
        {
            var request = new TsRequestContent { CommandType = TransportServiceCommandEnum.EquipData, ParamEvents = ResponseEventTypeEnum.OnlyStatusWordAndParamValue };
            using (var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true))
            using (var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider))
            using (var uow = new UnitOfWork(dataLayer))
            {
                var dbEquip = uow.GetObjectByKey<DbEquip>(equipId);
                request.GroupConnections.Add(GroupConnectionDef.FromDb(dbEquip.GroupConnectionId));
                request.Equips.Add(EquipDef.FromDb(dbEquip, false));
                foreach (var param in SetParams[code])
                {
                    request.Params.Add(ParamDef.FromDb(uow.GetObjectByKey<DbEquipTypeParam>(param.Id)));
                    request.Requests.Add(new RequestDef { EquipId = equipId, ParamId = param.Id, RequestType = RequestTypeEnum.Current, Properties = RequestPropertiesEnum.ParamValue });
                }
            }
            return Ask(env, request);
        }

        /// <summary>The TSRK's clock parameter row, which the archive poll reads after the connect (the install ships no parameter rows).</summary>
        static void AddClock(UnitOfWork uow, DbEquipType type)
        {
            var clockId = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.GallezaTSRK).FindMeasureParamOfCurrentDateTime().EquipTypeParamId.Value;
            if (uow.GetObjectByKey<DbEquipTypeParam>(clockId) == null)
                new DbEquipTypeParam(uow) { Id = clockId, EquipTypeId = type, Name = "Время" };
        }

        /// <summary>
        /// A client of the data service (started as a program), as the desktop's; the poll answers it is sent are added
        /// to the collection.
        /// </summary>
        static VspServiceClientCallback OpenDataService(ServiceTestEnvironment env, System.Collections.Concurrent.BlockingCollection<DsPollDataResponseContent> responses)
        {
            var client = new VspServiceClientCallback();
            client.ReceivedResponse += (s, e) => { if (e.Message.TryGetData<VspContentResponse>(false, out var content) && content is DsPollDataResponseContent r) responses.Add(r); };
            client.Open(new Uri($"http://127.0.0.1:{env.DataServicePort}"), CancellationToken.None, TimeSpan.FromSeconds(10));
            return client;
        }

        /// <summary>The data service asked for a poll as the desktop's "collect data" asks, with a callback; the request is taken.</summary>
        static void RequestPoll(ServiceTestEnvironment env, VspServiceClientCallback client, DsPollDataRequestContent request)
        {
            var message = new VspGrpcRequest { SenderType = VspMessageEndPointTypeEnum.Client, SenderSystemNodeId = env.SystemNodeId, RecipientType = VspMessageEndPointTypeEnum.DataService, RecipientSystemNodeId = env.SystemNodeId, AllowCallback = true };
            message.SetData(request);
            Assert.Equal(ErrorEnum.Ok, client.Request(message, CancellationToken.None).GetData<VspContentResponse>().Error);
        }

        /// <summary>
        /// The transport service (started as a program) asked as the data service asks, with a callback; the answer.
        /// </summary>
        static TsResponseContentBase Ask(ServiceTestEnvironment env, TsRequestContentBase request)
        {
            StartTransportService(env);
            var responses = new System.Collections.Concurrent.BlockingCollection<TsResponseContentBase>();
            using var client = new VspServiceClientCallback();
            client.ReceivedResponse += (s, e) => { if (e.Message.TryGetData<VspContentResponse>(false, out var content) && content is TsResponseContentBase r) responses.Add(r); };
            client.Open(new Uri($"http://127.0.0.1:{env.TransportServicePort}"), CancellationToken.None, TimeSpan.FromSeconds(10));
            var message = new VspGrpcRequest { SenderType = VspMessageEndPointTypeEnum.DataService, SenderSystemNodeId = env.SystemNodeId, RecipientType = VspMessageEndPointTypeEnum.TransportService, RecipientSystemNodeId = env.SystemNodeId, AllowCallback = true };
            message.SetData(request);
            var accepted = client.Request(message, CancellationToken.None).GetData<VspContentResponse>();
            Assert.Equal(ErrorEnum.Ok, accepted.Error);
            // The licence is read in the background after the start; until then the request waits unserved.
            Assert.True(responses.TryTake(out var response, TimeSpan.FromSeconds(60)), env.Output("ObvaTo.Services.TransportService"));
            Assert.Equal(accepted.RequestId, response.RequestId);
            return response;
        }

        /// <summary>
        /// The transport service started as a program; returns once it has read its database (it takes requests
        /// before that, and fails those that come earlier).
        /// </summary>
        static void StartTransportService(ServiceTestEnvironment env)
        {
            env.StartService("ObvaTo.Services.TransportService", env.TransportServicePort);
            var until = DateTime.UtcNow.AddSeconds(60);
            while (!env.Output("ObvaTo.Services.TransportService").Contains("SERVICE: DB CONNECTED") && DateTime.UtcNow < until)
                Thread.Sleep(200);
        }

        static double Parse(string value) => double.Parse(value, CultureInfo.InvariantCulture);

        static void StartServices(ServiceTestEnvironment env)
        {
            env.StartService("ObvaTo.Services.TransportService", env.TransportServicePort);
            env.StartService("ObvaTo.Services.DataService", env.DataServicePort);
        }

        /// <summary>
        /// The equipment type (the catalogue's row, if the database has it) with the parameters of its poll set,
        /// a group connection to the simulator, the meter, and polling of poll sets switched on.
        /// </summary>
        static int CreateMeter(ServiceTestEnvironment env, EquipTypeCodeEnum code, int port)
        {
            using var provider = (IVspProvider)VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true);
            using var dataLayer = VspSimpleDataLayer.Create(VspDataHelper.XpoDictionary, provider);
            using var uow = new UnitOfWork(dataLayer);
            var type = uow.Query<DbEquipType>().FirstOrDefault(c => c.Code == (int)code) ?? new DbEquipType(uow) { Name = code.ToString(), Code = (int)code, Guid = Guid.NewGuid().ToString("D") };
            var set = new DbSet(uow) { Name = "Текущие", EquipTypeId = type, IsPollAllowed = true, AvailableForAll = true };
            foreach (var (id, name, register, dataType, unit) in SetParams[code])
            {
                var param = uow.GetObjectByKey<DbEquipTypeParam>(id) ?? new DbEquipTypeParam(uow) { Id = id, EquipTypeId = type, Name = name };
                param.FunctionNumber = 4;
                param.ReadCode = register;
                param.DataType = (int)dataType;
                param.MeasureUnitCode = (int)unit;
                new DbSetParam(uow) { SetId = set, EquipTypeParamId = param, Name = name };
            }
            var group = new DbGroupConnection(uow) { Name = "Счетчик", SystemNodeId = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId), Type = (int)ConnectionTypeEnum.ComPort_RSEthernet, NetworkAddress = "127.0.0.1", NetworkPort = port, TimeOut = 2 };
            var equip = new DbEquip(uow) { Name = "Теплосчетчик", SerialNumber = "1", BusAddress = 1, EquipTypeId = type, GroupConnectionId = group };
            var pollData = PollDataProperties.FromDb(uow);
            pollData.PollData.Enabled = true;
            pollData.PollData.Properties = new PollDataProperties.DataProperties { Data = PollDataTypeEnum.SetParams };
            pollData.ToDb(uow, null);
            uow.CommitChanges();
            return equip.Id;
        }

        /// <summary>The rows of the last poll of the meter in the current-values table, by parameter.</summary>
        static Dictionary<int, (string Value, int Error)> WaitForRows(ServiceTestEnvironment env, int equipId, int count)
        {
            var until = DateTime.UtcNow.AddSeconds(120);
            while (true)
            {
                var rows = new Dictionary<int, (string, int)>();
                try
                {
                    using var connection = new Npgsql.NpgsqlConnection(env.Database.ConnectionString);
                    connection.Open();
                    using var command = new Npgsql.NpgsqlCommand("select \"EquipTypeParamId\", \"Value\", \"Error\" from \"Table_CurVal_Params\" where \"EquipId\" = @equipId order by \"PollTimeUtc\"", connection);
                    command.Parameters.AddWithValue("equipId", equipId);
                    using var reader = command.ExecuteReader();
                    while (reader.Read())
                        rows[reader.GetInt32(0)] = (reader.IsDBNull(1) ? null : reader.GetString(1), reader.GetInt32(2));
                }
                catch (Npgsql.PostgresException) { } // the table is made by the first poll
                if (rows.Count >= count)
                    return rows;
                if (DateTime.UtcNow > until)
                    throw new TimeoutException("No poll stored:" + Environment.NewLine + env.Output("ObvaTo.Services.TransportService") + env.Output("ObvaTo.Services.DataService"));
                Thread.Sleep(500);
            }
        }

        /// <summary>
        /// A Modbus RTU meter on 127.0.0.1: answers a read (function 3 or 4) with the bytes that start at the
        /// requested register; a reply from badChecksumRegister carries a wrong CRC.
        /// </summary>
        sealed class ModbusMeter : IDisposable
        {
            readonly TcpListener listener;
            readonly Dictionary<int, byte[]> registers;
            readonly int? badChecksumRegister;
            readonly int replyDelay;

            public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

            public int Requests;

            /// <summary>Connections the transport service has closed.</summary>
            public int Closed;

            public ModbusMeter(Dictionary<int, byte[]> registers, int? badChecksumRegister = null, int port = 0, int replyDelay = 0)
            {
                listener = new TcpListener(IPAddress.Loopback, port);
                this.registers = registers;
                this.badChecksumRegister = badChecksumRegister;
                this.replyDelay = replyDelay;
                listener.Start();
                new Thread(Accept) { IsBackground = true }.Start();
            }

            void Accept()
            {
                try
                {
                    while (true)
                    {
                        var client = listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { }
                catch (ObjectDisposedException) { }
            }

            void Serve(TcpClient client)
            {
                using (client)
                {
                    var stream = client.GetStream();
                    var request = new byte[8];
                    try
                    {
                        while (ReadFull(stream, request))
                        {
                            Interlocked.Increment(ref Requests);
                            int register = (request[2] << 8) | request[3];
                            var data = registers.TryGetValue(register, out var value) ? value : new byte[request[5] * 2];
                            var reply = new List<byte> { request[0], request[1], (byte)data.Length };
                            reply.AddRange(data);
                            var crc = Crc(reply);
                            if (register == badChecksumRegister)
                                crc ^= 0xFFFF;
                            reply.Add((byte)crc);
                            reply.Add((byte)(crc >> 8));
                            Thread.Sleep(replyDelay);
                            stream.Write(reply.ToArray(), 0, reply.Count);
                        }
                    }
                    catch (System.IO.IOException) { }
                }
                Interlocked.Increment(ref Closed);
            }

            static bool ReadFull(NetworkStream stream, byte[] buffer)
            {
                for (int read = 0, n; read < buffer.Length; read += n)
                    if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0)
                        return false;
                return true;
            }

            static int Crc(IEnumerable<byte> bytes)
            {
                int crc = 0xFFFF;
                foreach (var b in bytes)
                {
                    crc ^= b;
                    for (int i = 0; i < 8; i++)
                        crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
                return crc;
            }

            public void Dispose() => listener.Stop();
        }
    }
}
