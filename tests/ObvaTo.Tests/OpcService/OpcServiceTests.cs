using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using DevExpress.Xpo;
using DevExpress.Xpo.DB;
using ObvaTo.Data;
using ObvaTo.Data.SpDef;
using ObvaTo.Data.Transport;
using ObvaTo.Services.OpcService;
using ObvaTo.Tests.AppService;
using Opc.Ua;
using Opc.Ua.Server;
using Xunit;

namespace ObvaTo.Tests.OpcService
{
    public class OpcServiceTests
    {
        /// <summary>
        /// The OPC server's node manager builds the tree system node, group connection, equipment, set and set
        /// parameter from the database; a client's read of the parameter becomes a task that the OPC service's
        /// transport link hands to the transport service of the node, whose answer comes back to the variable
        /// (here the transport service's answer that it serves no RS-232 group: CorrespondingConnectionTypeNotFound).
        /// </summary>
        [Fact]
        public void ReadOfASetParameterIsAnsweredByTheTransportService()
        {
            using var env = new ServiceTestEnvironment(licenceHolder: true);
            int equipId, groupId;
            using (var database = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists), DataLayerTypeEnum.MultiClient))
            using (var uow = database.CreateUnitOfWork())
            {
                var node = uow.GetObjectByKey<DbSystemNode>(env.SystemNodeId);
                var group = new DbGroupConnection(uow) { Name = "Порт", SystemNodeId = node, Type = (int)ConnectionTypeEnum.ComPort_RS232 };
                var equipType = new DbEquipType(uow) { Name = "АПС-79", Code = (int)EquipTypeCodeEnum.APS79, Guid = Guid.NewGuid().ToString("D") };
                var equip = new DbEquip(uow) { Name = "Адаптер", SerialNumber = "1", EquipTypeId = equipType, GroupConnectionId = group };
                // The parameters the type reads as the catalogue describes them (its settings); the set shows the first.
                var param = EquipTypeHelper.FindEquipType(EquipTypeCodeEnum.APS79).GetEquipSettingProcessInfo(EquipSettingProcessReasonEnum.Poll, 0, null).Requests
                    .Select(it => new DbEquipTypeParam(uow) { Id = it.ParamId, EquipTypeId = equipType, Name = "Параметр " + it.ParamId }).ToArray()[0];
                var set = new DbSet(uow) { Name = "OPC", EquipTypeId = equipType, SystemNodeId = node, AvailableForAll = true, IsOpcAllowed = true };
                new DbSetParam(uow) { SetId = set, EquipTypeParamId = param, Name = "Время" };
                uow.CommitChanges();
                equipId = equip.Id;
                groupId = group.Id;
            }
            env.StartService("ObvaTo.Services.TransportService", env.TransportServicePort, logLevel: (int)VspLogMessageTypeEnum.Debug);

            // The service's settings as its program loads them.
            var configuration = VspGlobal.ServerConfiguration;
            configuration.SetDataSource(env.Database.DataSource);
            configuration.SystemNode.Id = env.SystemNodeId;
            configuration.Network.TransportServicePort = env.TransportServicePort;

            using var opcDatabase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.MultiClient);
            using var session = opcDatabase.CreateSession(true);
            var core = Program.ServiceCore = new ServiceCore(null, env.OpcServicePort);
            core.UpdateGroupConnection(session, session.GetObjectByKey<DbGroupConnection>(groupId));
            core.UpdateEquip(session, session.GetObjectByKey<DbEquip>(equipId));
            var transport = new ObvaTo.Services.OpcService.TransportService(SystemNodeDef.FromDb(session.GetObjectByKey<DbSystemNode>(env.SystemNodeId)));
            using (var ticket = core.TsServers.Write())
                ticket.Object.Add(env.SystemNodeId, transport);
            transport.Start();
            using var server = new VspOpcServer(opcDatabase);
            try
            {
                server.Start(new ApplicationConfiguration { ApplicationName = "test" });

                var manager = server.MasterNodeManager.NodeManagers.OfType<CustomNodeManager2>().Single();
                var nodes = (Dictionary<NodeId, NodeState>)typeof(CustomNodeManager2).GetProperty("PredefinedNodes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
                var variable = nodes.Values.OfType<OpcNodeEquipSetParam>().Single();
                var setNode = Assert.IsType<OpcNodeEquipSet>(variable.Parent);
                var equipNode = Assert.IsType<OpcNodeEquip>(setNode.Parent);
                var groupNode = Assert.IsType<OpcNodeGroupConnection>(equipNode.Parent);
                Assert.Equal(equipId, equipNode.Equip.Id);
                Assert.Equal(groupId, groupNode.GroupConnection.Id);
                Assert.Equal(env.SystemNodeId, Assert.IsType<OpcNodeSystemNode>(groupNode.Parent).SystemNode.Id);

                object value = null;
                Assert.Equal(ServiceResult.Good, variable.OnSimpleReadValue(manager.SystemContext, variable, ref value));

                // The transport service took the OPC service's device request and sent its answer back (it logs
                // the answer after sending it, so the log line may come after the variable's value).
                const string sent = "Отослан ответ \"Response:Ts\\Old\"";
                var until = DateTime.UtcNow.AddSeconds(45);
                while ((variable.Timestamp == default || !env.Output("ObvaTo.Services.TransportService").Contains(sent)) && DateTime.UtcNow < until)
                    Thread.Sleep(200);
                Assert.NotEqual(default, variable.Timestamp);
                Assert.Contains(sent, env.Output("ObvaTo.Services.TransportService"));
            }
            finally
            {
                server.Stop();
                transport.Stop();
            }
        }

        /// <summary>
        /// A client that signs in with a user name is let in only with the password stored for that user (the
        /// account admin that the install makes); another password or an unknown user is rejected.
        /// </summary>
        [Fact]
        public void UserNameSignInChecksTheStoredPassword()
        {
            using var env = new ServiceTestEnvironment();
            var configuration = VspGlobal.ServerConfiguration;
            configuration.SetDataSource(env.Database.DataSource);
            configuration.SystemNode.Id = env.SystemNodeId;
            using var opcDatabase = new VspDatabase(VspDataHelper.GetConnectionProvider(VspDataHelper.GetConnectionString(env.Database.DataSource), AutoCreateOption.SchemaAlreadyExists, true), DataLayerTypeEnum.MultiClient);
            Program.ServiceCore = new ServiceCore(null, env.OpcServicePort);
            using var server = new VspOpcServer(opcDatabase);
            try
            {
                server.Start(new ApplicationConfiguration { ApplicationName = "test" });
                // The server's handler of the session manager's ImpersonateUser event, as the OPC stack calls it.
                var impersonate = (ImpersonateEventHandler)typeof(SessionManager).GetField("ImpersonateUser", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(server.ServerInternal.SessionManager);
                IUserIdentity SignIn(string user, string password)
                {
                    var args = new ImpersonateEventArgs(new UserNameIdentityToken { UserName = user, DecryptedPassword = password });
                    impersonate(new Opc.Ua.Server.Session(), args);
                    return args.Identity;
                }

                Assert.Equal("admin", SignIn("admin", ServiceTestEnvironment.AdminPassword).DisplayName);
                Assert.Throws<ServiceResultException>(() => SignIn("admin", "wrong"));
                Assert.Throws<ServiceResultException>(() => SignIn("nobody", ServiceTestEnvironment.AdminPassword));
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
